using System;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Windows.Forms;
using NetworkConfigurationInterface;
using Xunit;

// One port 812 and one /dev/ttyACM0 on the machine: the tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the real FormMain through its controls. Run as root with MONO_IOMAP=all and
/// LD_PRELOAD=stubs/ptyshim.so, as the README's test command does.
/// </summary>
public class FormMainTests : IDisposable
{
    /// <summary>
    /// Selects private instance members: FormMain's designer fields, Control.OnClick and the
    /// message box's text field.
    /// </summary>
    const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;
    /// <summary>
    /// Four levels up from the test output directory; Device runs panel_device.py from here.
    /// </summary>
    static readonly string Stubs = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs"));
    readonly FormMain form = new FormMain();

    public FormMainTests()
    {
        // Visible reads false on the controls of a form that isn't shown, so the mode tests need
        // this; DoEvents then handles the messages that showing queued.
        form.Show();
        Application.DoEvents();
    }

    public void Dispose()
    {
        form.Dispose();
    }

    /// <summary>The form's control or menu item of that designer name.</summary>
    T Get<T>(string name) => (T)typeof(FormMain).GetField(name, Private).GetValue(form);

    string Text(string name) => Get<Control>(name).Text;

    void Click(string name)
    {
        // Menu items are not Controls, so the field is fetched as object; controls without
        // PerformClick get their protected OnClick invoked, which raises Click as the mouse would.
        object item = Get<object>(name);
        if (item is ToolStripItem)
            ((ToolStripItem)item).PerformClick();
        else if (item is Button)
            ((Button)item).PerformClick();
        else    // a checkbox or combo box, clicked as by the mouse
            typeof(Control).GetMethod("OnClick", Private).Invoke(item, new object[] { EventArgs.Empty });
    }

    void Fill(string ip, string netmask, string controller, string gateway)
    {
        Get<TextBox>("txtIP").Text = ip;
        Get<TextBox>("txtNM").Text = netmask;
        Get<TextBox>("txtC1").Text = controller;
        Get<TextBox>("txtGW").Text = gateway;
    }

    /// <summary>
    /// Same order as Defaults, whose last entry is the single space a reset leaves in the remote
    /// label.
    /// </summary>
    string[] Fields() => new[] { Text("txtIP"), Text("txtNM"), Text("txtC1"), Text("txtGW"), Text("lblRemoteValue") };

    static readonly string[] Defaults = { "0.0.0.0", "0.0.0.0", "255.255.255.255", "0.0.0.0", " " };

    /// <summary>Plays the device: the one datagram that clicking sends to 127.0.0.2:812.</summary>
    byte[] Sent(string button)
    {
        Get<TextBox>("txtDest").Text = "127.0.0.2";
        using (var device = new UdpClient())
        {
            // ReuseAddress lets this bind share port 812 with the socket the form sends from,
            // which is the port asserted below.
            device.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            device.Client.Bind(new IPEndPoint(IPAddress.Parse("127.0.0.2"), 812));
            // If nothing is sent within two seconds, Receive throws and the test fails instead of
            // hanging.
            device.Client.ReceiveTimeout = 2000;
            // The click runs synchronously, so the datagram is already waiting in this socket when
            // Receive is called.
            Click(button);
            IPEndPoint from = null;
            byte[] datagram = device.Receive(ref from);
            Assert.Equal(812, from.Port);
            return datagram;
        }
    }

    /// <summary>Runs stubs/panel_device.py; disposing it stops it, which removes its link.</summary>
    sealed class Device : IDisposable
    {
        readonly Process process;

        public Device(params string[] args)
        {
            // The arguments are joined with spaces and not quoted, so none may contain a space;
            // output is redirected only so the constructor can wait for the first line.
            process = Process.Start(new ProcessStartInfo("python3", Stubs + "/panel_device.py " + string.Join(" ", args))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            });
            process.StandardOutput.ReadLine();    // the device is serving
        }

        public void Signal(string signal)
        {
            // Waits for the kill command, so the signal has been sent before the caller's next
            // step; the tests use STOP and CONT to freeze and resume the stub.
            Process.Start("kill", "-" + signal + " " + process.Id).WaitForExit();
        }

        public void Dispose()
        {
            // Waiting for exit means the stub's link is gone before the next test starts another.
            Signal("TERM");
            process.WaitForExit();
            process.Dispose();
        }
    }

    void SerialMode()
    {
        Click("SerialToolStripMenuItem");
        Get<ComboBox>("comboBox1").SelectedItem = "/dev/ttyACM0";
    }

    [Fact]
    public void StartsInEthernetModeWithDefaultsAndTheMachinesPorts()
    {
        Assert.Equal("Panel IP Configuration Utility", form.Text);
        Assert.Equal("Ethernet", Text("lblMode"));
        Assert.Equal(Defaults.Take(4), Fields().Take(4));
        Assert.Equal("0.0.0.0", Text("txtDest"));
        Assert.False(Get<Button>("btnSet").Enabled);
        Assert.Equal(SerialPort.GetPortNames().OrderBy(p => p, StringComparer.Ordinal), Get<ComboBox>("comboBox1").Items.Cast<string>());
    }

    [Fact]
    public void SetModeSwitchesTransportAndControls()
    {
        Click("SerialToolStripMenuItem");
        Assert.Equal("Serial", Text("lblMode"));
        Assert.True(Get<ComboBox>("comboBox1").Visible && !Get<TextBox>("txtDest").Visible);
        // In serial mode every field and Set are enabled without any box checked, while cbIPAddr
        // is greyed.
        Assert.True(new[] { "txtIP", "txtNM", "txtC1", "txtGW", "btnSet" }.All(name => Get<Control>(name).Enabled));
        Assert.False(Get<CheckBox>("cbIPAddr").Enabled);

        Click("EthernetToolStripMenuItem");
        Assert.Equal("Ethernet", Text("lblMode"));
        Assert.True(!Get<ComboBox>("comboBox1").Visible && Get<TextBox>("txtDest").Visible);
        Assert.False(Get<TextBox>("txtIP").Enabled || Get<Button>("btnSet").Enabled);
    }

    [Fact]
    public void SetCheckboxesEnableTheirFieldAndSend()
    {
        // Set stays enabled while any box is checked: NM on enables it, GW on and then NM off
        // keeps it, and GW off leaves none checked, which disables it.
        Click("cbNMAddr");
        Assert.True(Get<TextBox>("txtNM").Enabled && Get<Button>("btnSet").Enabled);
        Assert.False(Get<TextBox>("txtIP").Enabled);
        Click("cbGWAddr");
        Click("cbNMAddr");
        Assert.True(Get<Button>("btnSet").Enabled);
        Click("cbGWAddr");
        Assert.False(Get<TextBox>("txtGW").Enabled || Get<Button>("btnSet").Enabled);
    }

    [Theory]
    [InlineData("txtIP", "1.2.3", false)]
    [InlineData("txtNM", "300.1.1.1", false)]
    [InlineData("txtGW", "1.a.3.4", false)]
    [InlineData("txtDest", "255.255.255.255", false)]
    [InlineData("txtC1", "255.255.255.255", true)]
    [InlineData("txtIP", "192.168.1.20", true)]
    public void LeavingAFieldValidatesTheAddress(string field, string text, bool accepted)
    {
        Get<TextBox>(field).Text = text;
        // ValidateChildren is false when any Validating handler cancels: three parts, 300, a
        // letter and a broadcast target are refused, while the same broadcast in txtC1 passes.
        Assert.Equal(accepted, form.ValidateChildren());
    }

    [Fact]
    public void SendOverEthernetSendsTheCheckedFields()
    {
        Fill("10.1.2.3", "255.255.0.0", "10.1.2.9", "10.1.2.254");
        Click("cbIPAddr");
        Click("cbGWAddr");
        Assert.Equal(new byte[] { 0, 0, 0, 0x0A, 0, 0, 0, 0, 0, 0, 0, 28, 0, 0, 0, 2,
                                  0x90, 0, 0, 0, 10, 1, 2, 3, 10, 1, 2, 254 }, Sent("btnSet"));

        Get<TextBox>("txtDest").Text = "127.255.255.255";    // a broadcast address: the send is refused
        Click("btnSet");
        Assert.Equal("ERROR", Get<ToolTip>("toolTip1").ToolTipTitle);
        // /proc/net/udp lists local addresses in hex, 032C being port 812 on address 00000000; its
        // absence shows the form closed its socket after the refusal.
        Assert.DoesNotContain(" 00000000:032C ", File.ReadAllText("/proc/net/udp"));    // port 812 let go
    }

    [Fact]
    public void EnableDhcpSendsZeroIpAndBroadcastController()
    {
        Fill("10.1.2.3", "255.255.0.0", "10.1.2.9", "10.1.2.254");
        Assert.Equal(new byte[] { 0, 0, 0, 0x0A, 0, 0, 0, 0, 0, 0, 0, 28, 0, 0, 0, 2,
                                  0xA0, 0, 0, 0, 0, 0, 0, 0, 255, 255, 255, 255 }, Sent("btnDHCP"));
        Assert.True(Get<CheckBox>("cbIPAddr").Checked && Get<CheckBox>("cbC1Addr").Checked);
    }

    [Fact]
    public void GetOverEthernetFillsFieldsFromTheDevice()
    {
        Get<TextBox>("txtDest").Text = "127.0.0.2";
        using (new Device("--ip", "10.0.0.5", "--connected", "10.0.0.7"))
        {
            Click("btnRefresh");
            // Values not passed to the stub come from its own defaults; without --connected it
            // reports no remote.
            Assert.Equal(new[] { "10.0.0.5", "255.255.255.0", "192.168.1.1", "192.168.1.254", "10.0.0.7" }, Fields());
        }
        using (new Device())
        {
            Click("btnRefresh");
            Assert.Equal("Not Connected", Text("lblRemoteValue"));
        }
    }

    [Fact]
    public void GetOverEthernetWithoutReplySaysNoResponseAndResets()
    {
        Fill("10.1.2.3", "255.255.0.0", "10.1.2.9", "10.1.2.254");
        string message = null;
        // The No response box is modal and blocks the click; this UI-thread timer still ticks
        // inside its loop, reads the box's text by reflection and closes it, so the click returns.
        var closer = new Timer { Interval = 100 };
        closer.Tick += (s, e) =>
        {
            Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm");
            message = (string)box?.GetType().GetField("msgbox_text", Private).GetValue(box);
            box?.Close();
        };
        closer.Start();
        Click("btnRefresh");    // Target IP is 0.0.0.0
        closer.Stop();
        Assert.Equal("No response.", message);
        Assert.Equal(Defaults, Fields());
    }

    [Fact]
    public void SendOverSerialWritesAllFourAddresses()
    {
        using (new Device())
        {
            SerialMode();
            Fill("10.13.0.10", "255.255.255.0", "13.10.10.13", "10.13.1.1");
            Click("btnSet");
            Assert.Equal("SERIAL SET", Get<ToolTip>("toolTip1").ToolTipTitle);
            // Resetting before reading back shows that the values came from the stub, not from the
            // form.
            Click("newToolStripMenuItem");
            Click("btnRefresh");
            Assert.Equal(new[] { "10.13.0.10", "255.255.255.0", "13.10.10.13", "10.13.1.1", "Not Connected" }, Fields());
        }
    }

    [Fact]
    public void GetOverSerialFillsFieldsOrResetsWithoutAnswer()
    {
        using (var device = new Device("--gateway", "172.16.0.1", "--connected", "172.16.0.9"))
        {
            SerialMode();
            Click("btnRefresh");
            Assert.Equal(new[] { "192.168.1.20", "255.255.255.0", "192.168.1.1", "172.16.0.1", "172.16.0.9" }, Fields());

            // A stopped stub never answers, so the read times out; CONT comes before Dispose
            // because a stopped process would not act on TERM.
            device.Signal("STOP");
            Click("btnRefresh");
            device.Signal("CONT");
            Assert.Equal(Defaults, Fields());
            Assert.Equal("TimeoutException.", Get<ToolTip>("toolTip1").ToolTipTitle);
        }
        // One reply is too short and the other holds a non-hex character; either one resets the
        // fields.
        foreach (string values in new[] { "C0A80114", "C0A80114FFFFFF00C0A80101C0A801FE0000000Z" })
            using (new Device("--values", values))
            {
                Click("btnRefresh");
                Assert.Equal(Defaults, Fields());
                Assert.Equal("Invalid Response.", Get<ToolTip>("toolTip1").ToolTipTitle);
            }

        Get<ComboBox>("comboBox1").Items.Clear();    // as GetComPorts leaves it on a machine with no ports
        Click("btnRefresh");
        Assert.Equal("NullReferenceException.", Get<ToolTip>("toolTip1").ToolTipTitle);
    }

    [Fact]
    public void ClickingComPortListRebuildsItAndKeepsThePick()
    {
        using (new Device("--bind", "127.0.0.3", "--link", "/dev/ttyACM1"))
        {
            Click("SerialToolStripMenuItem");
            var ports = Get<ComboBox>("comboBox1");
            ports.SelectedItem = "/dev/ttyACM1";
            using (new Device())
            {
                // Clicking the list rebuilds it from the ports now present: /dev/ttyACM0 sorts
                // first, and the earlier pick survives.
                Click("comboBox1");
                Assert.Equal("/dev/ttyACM0", ports.Items[0]);
                Assert.Equal("/dev/ttyACM1", ports.SelectedItem);
            }
        }
    }

    [Fact]
    public void AboutShowsEachTimeItIsChosen()
    {
        var about = Get<Form>("fAbout");
        for (int i = 0; i < 2; i++)
        {
            Click("aboutToolStripMenuItem");
            Assert.True(about.Visible);
            // The loop checks that the hidden form can be shown again from the menu.
            about.Close();
            Assert.False(about.Visible);
        }
        var labels = about.Controls.Cast<Control>().Select(c => c.Text).ToList();
        Assert.Contains("Panel IP Configuration Utility", labels);
        Assert.Contains("Version " + typeof(FormAbout).Assembly.GetName().Version, labels);
    }

    [Fact]
    public void FileMenuSavesResetsLoadsAndExits()
    {
        string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Directory.CreateDirectory(dir);
        string before = Directory.GetCurrentDirectory();
        // Save and Open use settings.ini in the current directory, so the test works in a fresh
        // temporary directory and restores the old one before deleting it.
        Directory.SetCurrentDirectory(dir);
        try
        {
            Fill("10.0.0.5", "255.0.0.0", "10.0.0.1", "10.0.0.254");
            Click("saveToolStripMenuItem");
            Assert.Equal("[IP]\n10.0.0.5\n[NETMASK]\n255.0.0.0\n[CONTROLLER]\n10.0.0.1\n[GATEWAY]\n10.0.0.254\n",
                         File.ReadAllText(Path.Combine(dir, "settings.ini")).Replace("\r\n", "\n"));

            Click("newToolStripMenuItem");
            Assert.Equal(Defaults, Fields());

            // Lowercase section name, swapped order and no netmask or controller: Open matches
            // names case-insensitively, leaves absent fields at their defaults and copies the IP
            // into txtDest.
            File.WriteAllText(Path.Combine(dir, "settings.ini"), "[gateway]\r\n172.16.0.1\r\n[IP]\r\n172.16.0.5\r\n");
            Click("openToolStripMenuItem");
            Assert.Equal(new[] { "172.16.0.5", "0.0.0.0", "255.255.255.255", "172.16.0.1" }, Fields().Take(4));
            Assert.Equal("172.16.0.5", Text("txtDest"));

            Click("exitToolStripMenuItem");
            Assert.True(form.IsDisposed);
        }
        finally
        {
            Directory.SetCurrentDirectory(before);
            Directory.Delete(dir, true);
        }
    }
}
