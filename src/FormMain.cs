/*
 * A Windows Forms utility that reads and writes a device's IP address, net mask, controller
 * address and gateway, either over UDP or over a serial port. The text of lblMode holds the mode:
 * SetMode writes it, and the Get, Send and DHCP buttons branch on it to the Ethernet or the serial
 * routines. Over Ethernet, CreatePayload packs the checked fields behind a bit mask and
 * SetEthernet wraps them in a 16-byte header sent to port 812. RefreshEthernet sends a 16-byte
 * request and decodes the reply into the text boxes. Over serial, text commands go through
 * SingleSerial.GetSingleSerial() to the port chosen in the combo box, and the values can be saved
 * to or loaded from settings.ini in the working directory.
 */
using System;
using System.IO;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Net;
using System.Net.Sockets;
using System.IO.Ports;
using System.Collections.Generic;

namespace NetworkConfigurationInterface
{
    public class FormMain : System.Windows.Forms.Form
    {
        /// <summary>
        /// Shared by every status and error balloon in the form; each caller sets ToolTipTitle
        /// before Show because the title stays set between calls.
        /// </summary>
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.TextBox txtIP;
        private System.Windows.Forms.TextBox txtNM;
        private System.Windows.Forms.TextBox txtGW;
        private System.Windows.Forms.TextBox txtC1;
        private System.Windows.Forms.TextBox txtDest;
        private System.Windows.Forms.Label lblIPAddr;
        private System.Windows.Forms.Label lblNetMask;
        private System.Windows.Forms.Label lblGatewayIP;
        private System.Windows.Forms.Label lblController1;
        private System.Windows.Forms.Label lblUdpDest;
        private System.Windows.Forms.Button btnSet;
        private System.Windows.Forms.Button btnRefresh;
        private System.Windows.Forms.Button btnDHCP;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.Label lblRemote;
        /// <summary>
        /// Shows the connected controller address read back from the device, "Not Connected" when
        /// that address is all zeros, or a single space after ResetParams.
        /// </summary>
        private System.Windows.Forms.Label lblRemoteValue;
        /// <summary>
        /// The four checkboxes decide which fields an Ethernet send includes and which text boxes
        /// are editable; serial mode disables them and always sends all four fields.
        /// </summary>
        private System.Windows.Forms.CheckBox cbC1Addr;
        private System.Windows.Forms.CheckBox cbGWAddr;
        private System.Windows.Forms.CheckBox cbNMAddr;
        private System.Windows.Forms.CheckBox cbIPAddr;
        private System.Windows.Forms.Label lblSetValue;
        /// <summary>
        /// Its Text, "Ethernet" or "Serial", is the form's mode state; the button handlers compare
        /// against these exact strings.
        /// </summary>
        private System.Windows.Forms.Label lblMode;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem newToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem openToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem toolsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem aboutToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem setProtocolToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem EthernetToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem SerialToolStripMenuItem;
        /// <summary>
        /// The designer fills it with the items 1 to 4, but the constructor's GetComPorts call
        /// replaces them with the system's port names before the form is shown.
        /// </summary>
        private System.Windows.Forms.ComboBox comboBox1;
        private System.Windows.Forms.Label label1;



        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // The designer-created components, such as toolTip1, are released only on an explicit
            // dispose, not on finalization.
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Created once with the main form and reused by each About click.
        /// </summary>
        private FormAbout fAbout = new FormAbout();  	//	Declare a form object

        public FormMain()
        {
            // The layout must be built first, because every later step reads or changes controls.
            // SetMode("Ethernet") then calls enableTxtFeilds, and since all checkboxes start
            // unchecked, the four address boxes and the Set button begin disabled.
            InitializeComponent();
            GetComPorts();
            ResetParams();
            SetMode("Ethernet");

        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormMain));
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.lblController1 = new System.Windows.Forms.Label();
            this.lblSetValue = new System.Windows.Forms.Label();
            this.cbC1Addr = new System.Windows.Forms.CheckBox();
            this.txtC1 = new System.Windows.Forms.TextBox();
            this.cbGWAddr = new System.Windows.Forms.CheckBox();
            this.cbNMAddr = new System.Windows.Forms.CheckBox();
            this.cbIPAddr = new System.Windows.Forms.CheckBox();
            this.lblRemote = new System.Windows.Forms.Label();
            this.lblRemoteValue = new System.Windows.Forms.Label();
            this.lblIPAddr = new System.Windows.Forms.Label();
            this.txtIP = new System.Windows.Forms.TextBox();
            this.txtNM = new System.Windows.Forms.TextBox();
            this.txtGW = new System.Windows.Forms.TextBox();
            this.lblNetMask = new System.Windows.Forms.Label();
            this.lblGatewayIP = new System.Windows.Forms.Label();
            this.btnRefresh = new System.Windows.Forms.Button();
            this.btnDHCP = new System.Windows.Forms.Button();
            this.lblUdpDest = new System.Windows.Forms.Label();
            this.txtDest = new System.Windows.Forms.TextBox();
            this.btnSet = new System.Windows.Forms.Button();
            this.lblMode = new System.Windows.Forms.Label();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.newToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.setProtocolToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.EthernetToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.SerialToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.comboBox1 = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            this.menuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.lblController1);
            this.groupBox1.Controls.Add(this.lblSetValue);
            this.groupBox1.Controls.Add(this.cbC1Addr);
            this.groupBox1.Controls.Add(this.txtC1);
            this.groupBox1.Controls.Add(this.cbGWAddr);
            this.groupBox1.Controls.Add(this.cbNMAddr);
            this.groupBox1.Controls.Add(this.cbIPAddr);
            this.groupBox1.Controls.Add(this.lblRemote);
            this.groupBox1.Controls.Add(this.lblRemoteValue);
            this.groupBox1.Controls.Add(this.lblIPAddr);
            this.groupBox1.Controls.Add(this.txtIP);
            this.groupBox1.Controls.Add(this.txtNM);
            this.groupBox1.Controls.Add(this.txtGW);
            this.groupBox1.Controls.Add(this.lblNetMask);
            this.groupBox1.Controls.Add(this.lblGatewayIP);
            this.groupBox1.Location = new System.Drawing.Point(12, 37);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(296, 158);
            this.groupBox1.TabIndex = 8;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "IP Parameters";
            // 
            // lblController1
            // 
            this.lblController1.AutoSize = true;
            this.lblController1.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblController1.Location = new System.Drawing.Point(6, 75);
            this.lblController1.Name = "lblController1";
            this.lblController1.Size = new System.Drawing.Size(73, 17);
            this.lblController1.TabIndex = 6;
            this.lblController1.Text = "Controller:";
            // 
            // lblSetValue
            // 
            this.lblSetValue.AutoSize = true;
            this.lblSetValue.Location = new System.Drawing.Point(266, 10);
            this.lblSetValue.Name = "lblSetValue";
            this.lblSetValue.Size = new System.Drawing.Size(23, 13);
            this.lblSetValue.TabIndex = 20;
            this.lblSetValue.Text = "Set";
            this.lblSetValue.Click += new System.EventHandler(this.lblSetValue_Click);
            // 
            // cbC1Addr
            // 
            this.cbC1Addr.AutoSize = true;
            this.cbC1Addr.Location = new System.Drawing.Point(269, 78);
            this.cbC1Addr.Name = "cbC1Addr";
            this.cbC1Addr.Size = new System.Drawing.Size(15, 14);
            this.cbC1Addr.TabIndex = 8;
            this.cbC1Addr.UseVisualStyleBackColor = true;
            this.cbC1Addr.Click += new System.EventHandler(this.CheckBox_Click);
            // 
            // txtC1
            // 
            this.txtC1.Location = new System.Drawing.Point(92, 76);
            this.txtC1.Name = "txtC1";
            this.txtC1.Size = new System.Drawing.Size(171, 20);
            this.txtC1.TabIndex = 3;
            this.txtC1.Text = "255.255.255.255";
            // 
            // cbGWAddr
            // 
            this.cbGWAddr.AutoSize = true;
            this.cbGWAddr.Location = new System.Drawing.Point(269, 105);
            this.cbGWAddr.Name = "cbGWAddr";
            this.cbGWAddr.Size = new System.Drawing.Size(15, 14);
            this.cbGWAddr.TabIndex = 8;
            this.cbGWAddr.UseVisualStyleBackColor = true;
            this.cbGWAddr.Click += new System.EventHandler(this.CheckBox_Click);
            // 
            // cbNMAddr
            // 
            this.cbNMAddr.AutoSize = true;
            this.cbNMAddr.Location = new System.Drawing.Point(269, 52);
            this.cbNMAddr.Name = "cbNMAddr";
            this.cbNMAddr.Size = new System.Drawing.Size(15, 14);
            this.cbNMAddr.TabIndex = 8;
            this.cbNMAddr.UseVisualStyleBackColor = true;
            this.cbNMAddr.Click += new System.EventHandler(this.CheckBox_Click);
            // 
            // cbIPAddr
            // 
            this.cbIPAddr.AutoSize = true;
            this.cbIPAddr.Location = new System.Drawing.Point(270, 26);
            this.cbIPAddr.Name = "cbIPAddr";
            this.cbIPAddr.Size = new System.Drawing.Size(15, 14);
            this.cbIPAddr.TabIndex = 8;
            this.cbIPAddr.UseVisualStyleBackColor = true;
            this.cbIPAddr.Click += new System.EventHandler(this.CheckBox_Click);
            // 
            // lblRemote
            // 
            this.lblRemote.AutoSize = true;
            this.lblRemote.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.lblRemote.Location = new System.Drawing.Point(6, 129);
            this.lblRemote.Name = "lblRemote";
            this.lblRemote.Size = new System.Drawing.Size(73, 17);
            this.lblRemote.TabIndex = 9;
            this.lblRemote.Text = "Controller:";
            // 
            // lblRemoteValue
            // 
            this.lblRemoteValue.AutoSize = true;
            this.lblRemoteValue.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblRemoteValue.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
            this.lblRemoteValue.Location = new System.Drawing.Point(89, 130);
            this.lblRemoteValue.Name = "lblRemoteValue";
            this.lblRemoteValue.Size = new System.Drawing.Size(12, 16);
            this.lblRemoteValue.TabIndex = 8;
            this.lblRemoteValue.Text = " ";
            // 
            // lblIPAddr
            // 
            this.lblIPAddr.AutoSize = true;
            this.lblIPAddr.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblIPAddr.Location = new System.Drawing.Point(6, 23);
            this.lblIPAddr.Name = "lblIPAddr";
            this.lblIPAddr.Size = new System.Drawing.Size(80, 17);
            this.lblIPAddr.TabIndex = 6;
            this.lblIPAddr.Text = "IP Address:";
            this.lblIPAddr.Click += new System.EventHandler(this.lblIPAddr_Click);
            // 
            // txtIP
            // 
            this.txtIP.Location = new System.Drawing.Point(92, 23);
            this.txtIP.Name = "txtIP";
            this.txtIP.Size = new System.Drawing.Size(171, 20);
            this.txtIP.TabIndex = 1;
            this.txtIP.Text = "0.0.0.0";
            // 
            // txtNM
            // 
            this.txtNM.Location = new System.Drawing.Point(92, 50);
            this.txtNM.Name = "txtNM";
            this.txtNM.Size = new System.Drawing.Size(171, 20);
            this.txtNM.TabIndex = 2;
            this.txtNM.Text = "0.0.0.0";
            // 
            // txtGW
            // 
            this.txtGW.Location = new System.Drawing.Point(92, 102);
            this.txtGW.Name = "txtGW";
            this.txtGW.Size = new System.Drawing.Size(171, 20);
            this.txtGW.TabIndex = 4;
            this.txtGW.Text = "0.0.0.0";
            // 
            // lblNetMask
            // 
            this.lblNetMask.AutoSize = true;
            this.lblNetMask.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblNetMask.Location = new System.Drawing.Point(6, 49);
            this.lblNetMask.Name = "lblNetMask";
            this.lblNetMask.Size = new System.Drawing.Size(71, 17);
            this.lblNetMask.TabIndex = 6;
            this.lblNetMask.Text = "Net Mask:";
            // 
            // lblGatewayIP
            // 
            this.lblGatewayIP.AutoSize = true;
            this.lblGatewayIP.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblGatewayIP.Location = new System.Drawing.Point(6, 102);
            this.lblGatewayIP.Name = "lblGatewayIP";
            this.lblGatewayIP.Size = new System.Drawing.Size(67, 17);
            this.lblGatewayIP.TabIndex = 6;
            this.lblGatewayIP.Text = "Gateway:";
            // 
            // btnRefresh
            // 
            this.btnRefresh.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnRefresh.Location = new System.Drawing.Point(186, 255);
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.Size = new System.Drawing.Size(122, 24);
            this.btnRefresh.TabIndex = 7;
            this.btnRefresh.Text = "GET PARAMETERS";
            this.btnRefresh.UseVisualStyleBackColor = true;
            this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
            // 
            // btnDHCP
            // 
            this.btnDHCP.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnDHCP.Location = new System.Drawing.Point(82, 285);
            this.btnDHCP.Name = "btnDHCP";
            this.btnDHCP.Size = new System.Drawing.Size(98, 24);
            this.btnDHCP.TabIndex = 7;
            this.btnDHCP.Text = "ENABLE DHCP";
            this.btnDHCP.UseVisualStyleBackColor = true;
            this.btnDHCP.Click += new System.EventHandler(this.btnDHCP_Click);
            // 
            // lblUdpDest
            // 
            this.lblUdpDest.AutoSize = true;
            this.lblUdpDest.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblUdpDest.Location = new System.Drawing.Point(15, 212);
            this.lblUdpDest.Name = "lblUdpDest";
            this.lblUdpDest.Size = new System.Drawing.Size(70, 17);
            this.lblUdpDest.TabIndex = 9;
            this.lblUdpDest.Text = "Target IP:";
            this.lblUdpDest.Click += new System.EventHandler(this.lblUdpDest_Click);
            // 
            // txtDest
            // 
            this.txtDest.Location = new System.Drawing.Point(101, 211);
            this.txtDest.Name = "txtDest";
            this.txtDest.Size = new System.Drawing.Size(171, 20);
            this.txtDest.TabIndex = 5;
            this.txtDest.Text = "0.0.0.0";
            this.txtDest.TextChanged += new System.EventHandler(this.txtDest_TextChanged);
            // 
            // btnSet
            // 
            this.btnSet.BackColor = System.Drawing.SystemColors.Control;
            this.btnSet.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold);
            this.btnSet.Location = new System.Drawing.Point(186, 285);
            this.btnSet.Name = "btnSet";
            this.btnSet.Size = new System.Drawing.Size(122, 24);
            this.btnSet.TabIndex = 6;
            this.btnSet.Text = "SEND PARAMETERS\r\n";
            this.btnSet.UseVisualStyleBackColor = false;
            this.btnSet.Click += new System.EventHandler(this.btnSet_Click);
            // 
            // lblMode
            // 
            this.lblMode.AutoSize = true;
            this.lblMode.BackColor = System.Drawing.SystemColors.Control;
            this.lblMode.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblMode.ForeColor = System.Drawing.Color.MediumBlue;
            this.lblMode.Location = new System.Drawing.Point(250, 8);
            this.lblMode.Name = "lblMode";
            this.lblMode.Size = new System.Drawing.Size(61, 16);
            this.lblMode.TabIndex = 22;
            this.lblMode.Text = "Ethernet";
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.toolsToolStripMenuItem,
            this.helpToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(321, 24);
            this.menuStrip1.TabIndex = 10;
            this.menuStrip1.Text = "menuStrip1";
            this.menuStrip1.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.menuStrip1_ItemClicked);
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.newToolStripMenuItem,
            this.openToolStripMenuItem,
            this.saveToolStripMenuItem,
            this.exitToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new System.Drawing.Size(37, 20);
            this.fileToolStripMenuItem.Text = "&File";
            // 
            // newToolStripMenuItem
            // 
            this.newToolStripMenuItem.Name = "newToolStripMenuItem";
            this.newToolStripMenuItem.Size = new System.Drawing.Size(103, 22);
            this.newToolStripMenuItem.Text = "&New";
            this.newToolStripMenuItem.Click += new System.EventHandler(this.newToolStripMenuItem_Click);
            // 
            // openToolStripMenuItem
            // 
            this.openToolStripMenuItem.Name = "openToolStripMenuItem";
            this.openToolStripMenuItem.Size = new System.Drawing.Size(103, 22);
            this.openToolStripMenuItem.Text = "&Open";
            this.openToolStripMenuItem.Click += new System.EventHandler(this.openToolStripMenuItem_Click);
            // 
            // saveToolStripMenuItem
            // 
            this.saveToolStripMenuItem.Name = "saveToolStripMenuItem";
            this.saveToolStripMenuItem.Size = new System.Drawing.Size(103, 22);
            this.saveToolStripMenuItem.Text = "&Save";
            this.saveToolStripMenuItem.Click += new System.EventHandler(this.saveToolStripMenuItem_Click);
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Size = new System.Drawing.Size(103, 22);
            this.exitToolStripMenuItem.Text = "E&xit";
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // toolsToolStripMenuItem
            // 
            this.toolsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.setProtocolToolStripMenuItem});
            this.toolsToolStripMenuItem.Name = "toolsToolStripMenuItem";
            this.toolsToolStripMenuItem.Size = new System.Drawing.Size(58, 20);
            this.toolsToolStripMenuItem.Text = "Settings";
            // 
            // setProtocolToolStripMenuItem
            // 
            this.setProtocolToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.EthernetToolStripMenuItem,
            this.SerialToolStripMenuItem});
            this.setProtocolToolStripMenuItem.Name = "setProtocolToolStripMenuItem";
            this.setProtocolToolStripMenuItem.Size = new System.Drawing.Size(130, 22);
            this.setProtocolToolStripMenuItem.Text = "&Set Mode";
            // 
            // EthernetToolStripMenuItem
            // 
            this.EthernetToolStripMenuItem.Name = "EthernetToolStripMenuItem";
            this.EthernetToolStripMenuItem.Size = new System.Drawing.Size(127, 22);
            this.EthernetToolStripMenuItem.Text = "&Ethernet";
            this.EthernetToolStripMenuItem.Click += new System.EventHandler(this.ethernetToolStripMenuItem_Click);
            // 
            // SerialToolStripMenuItem
            // 
            this.SerialToolStripMenuItem.Name = "SerialToolStripMenuItem";
            this.SerialToolStripMenuItem.Size = new System.Drawing.Size(127, 22);
            this.SerialToolStripMenuItem.Text = "&Serial";
            this.SerialToolStripMenuItem.Click += new System.EventHandler(this.serialToolStripMenuItem_Click);
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.aboutToolStripMenuItem});
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            this.helpToolStripMenuItem.Size = new System.Drawing.Size(40, 20);
            this.helpToolStripMenuItem.Text = "&Help";
            // 
            // aboutToolStripMenuItem
            // 
            this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            this.aboutToolStripMenuItem.Size = new System.Drawing.Size(114, 22);
            this.aboutToolStripMenuItem.Text = "&About";
            this.aboutToolStripMenuItem.Click += new System.EventHandler(this.aboutToolStripMenuItem_Click);
            // 
            // comboBox1
            // 
            this.comboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox1.FormattingEnabled = true;
            this.comboBox1.Items.AddRange(new object[] {
            "1",
            "2",
            "3",
            "4"});
            this.comboBox1.Location = new System.Drawing.Point(187, 211);
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.Size = new System.Drawing.Size(121, 21);
            this.comboBox1.TabIndex = 23;
            this.comboBox1.SelectedIndexChanged += new System.EventHandler(this.comboBox1_SelectedIndexChanged);
            this.comboBox1.Click += new System.EventHandler(this.comboBox1_OnMouseClick);

            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(18, 212);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(73, 17);
            this.label1.TabIndex = 24;
            this.label1.Text = "COM Port:";
            // 
            // FormMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(321, 341);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.comboBox1);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.lblMode);
            this.Controls.Add(this.menuStrip1);
            this.Controls.Add(this.txtDest);
            this.Controls.Add(this.lblUdpDest);
            this.Controls.Add(this.btnRefresh);
            this.Controls.Add(this.btnSet);
            this.Controls.Add(this.btnDHCP);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FormMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Panel IP Configuration Utility";
            this.Load += new System.EventHandler(this.FormMain_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #region Form Events

        /// <summary>
        /// Validating fires when focus leaves a box. Canceling it keeps focus there, so a bad
        /// address cannot be left in place by tabbing away. Disabled boxes never take focus and so
        /// are not checked.
        /// </summary>
        private void FormMain_Load(object sender, EventArgs e)
        {

            txtIP.Validating += new System.ComponentModel.CancelEventHandler(this.txtIP_Validation);
            txtNM.Validating += new System.ComponentModel.CancelEventHandler(this.txtNM_Validation);
            txtGW.Validating += new System.ComponentModel.CancelEventHandler(this.txtGW_Validation);
            txtC1.Validating += new System.ComponentModel.CancelEventHandler(this.txtC1_Validation);

            // The target box uses the same rule as the address fields: digits and dots only, four
            // octets of at most 255, and not all four equal to 255.
            txtDest.Validating += new System.ComponentModel.CancelEventHandler(this.txtDest_Validation);
        }

        #endregion

        #region BUTTON MANAGERS

        /// <summary>
        /// Button Manager for DHCP Button.
        /// </summary>
        private void btnDHCP_Click(object sender, EventArgs e)
        {
            if (lblMode.Text == "Ethernet")
            {
                SetValuesToDHCP();
                SetEthernet();
                enableTxtFeilds();
            }
            else if (lblMode.Text == "Serial")
            {
                // Serial sends ignore the checkboxes, so the net mask and gateway currently shown
                // are sent along with the DHCP values.
                SetValuesToDHCP();
                SetSerial();
            }
            else
                MessageBox.Show("Nothing refreshed.");
        }

        /// <summary>
        /// Checkbox Manager for all parameter checkboxes.
        /// </summary>
        private void CheckBox_Click(object sender, EventArgs e)
        {
            // Runs after the click has already toggled Checked, so the enable state follows the
            // new value.
            enableTxtFeilds();

        }

        /// <summary>
        /// Button Manager for SET button.
        /// </summary>
        private void btnSet_Click(object sender, EventArgs e)
        {
            if (lblMode.Text == "Ethernet")
                SetEthernet();
            else if (lblMode.Text == "Serial")
                SetSerial();
            else
                MessageBox.Show("Nothing sent.");        
        }
    
        /// <summary>
        /// Button Manager for GET button.
        /// </summary>
        private void btnRefresh_Click(object sender, EventArgs e)
        {
            // The blink runs before the request, because the network or serial call that follows
            // blocks the UI thread until it returns or times out.
            BlinkDisplay();
            if (lblMode.Text == "Ethernet")
                RefreshEthernet();
            else if (lblMode.Text == "Serial")
                RefreshSerial();
            else
                MessageBox.Show("Nothing refreshed.");
        }

        /// <summary>
        /// This method enables textboxes and buttons only if the corresponding checkboxes are checked.
        /// </summary>
        private void enableTxtFeilds()
        {
            // A field is editable only while its checkbox is ticked, which is also the rule
            // CreatePayload uses to decide what is sent.
            txtIP.Enabled = cbIPAddr.Checked;
            txtC1.Enabled = cbC1Addr.Checked;
            txtGW.Enabled = cbGWAddr.Checked;
            txtNM.Enabled = cbNMAddr.Checked;

            // With nothing checked, a send would carry only a zero mask, so the Set button is
            // disabled instead.
            if (!(cbIPAddr.Checked | cbC1Addr.Checked | cbGWAddr.Checked | cbNMAddr.Checked))
                btnSet.Enabled = false;
            else
                btnSet.Enabled = true;
        }

        /// <summary> 
        /// This method sets the IP parameters over Ethernet.
        /// </summary>
        private void SetEthernet()
        {

            // Used both as the local port this client binds to and as the destination port on the
            // device.
            const int serverPort = 812;//	The port over which we communicate with the device.

            byte[] TxDatagram;											//	The datagram that is sent to the device.

            // Binding to a fixed local port means the constructor throws if another socket on this
            // machine already holds port 812; that happens before the try below.
            UdpClient sClient = new UdpClient(serverPort);		//	The communications class.

            IPEndPoint dest = new IPEndPoint(						//	The address of the target device.					
                IPAddress.Parse(txtDest.Text),
                serverPort);

            // The frame is built from the checked boxes, so a text that byte.Parse rejects throws
            // here rather than in the send's try block.
            byte[] TxFrame = CreatePayload();						//	Create the frame portion of the datagram.
            // The length field counts the whole datagram, meaning the 16 header bytes plus the
            // frame. For example, IP and gateway checked give a 12-byte frame and a length of 28
            // (0x1C).
            byte[] TxHeader = BitConverter.GetBytes(16 + TxFrame.Length);

            // Layout: bytes 0 to 3 hold the opcode, 4 to 7 are zero, 8 to 11 hold the total
            // length, 12 to 15 hold the type code, and the frame follows from byte 16.
            TxDatagram = new byte[16 + TxFrame.Length];					//	Allocate memory for the datagram.

            /*OPCODE*/
            TxDatagram[0] = 0x00;										//	This opcode is the constant value of 0x0000000A.
            // Every multi-byte field is written with its most significant byte first.
            TxDatagram[1] = 0x00;
            TxDatagram[2] = 0x00;
            TxDatagram[3] = 0x0A;

            /*RESERVED*/
            TxDatagram[4] = 0x00;
            TxDatagram[5] = 0x00;
            TxDatagram[6] = 0x00;
            TxDatagram[7] = 0x00;

            /*HEADER*/
            TxDatagram[8] = TxHeader[3];								//	Send a complete header.
            TxDatagram[9] = TxHeader[2];
            TxDatagram[10] = TxHeader[1];
            TxDatagram[11] = TxHeader[0];

            /*TLCODE*/
            TxDatagram[12] = 0x00;
            TxDatagram[13] = 0x00;
            TxDatagram[14] = 0x00;
            // A read request in RefreshEthernet uses type 0x04 in this same byte.
            TxDatagram[15] = 0x02;										//	Always write type Link Configuration frames.

            /*FRAME*/
            for (int i = 0; i < TxFrame.Length; i++)
                TxDatagram[16 + i] = TxFrame[i];						//	Attach the parameter they want set.

            // No reply is awaited, so success only means the datagram left this machine.
            try
            {
                sClient.Send(TxDatagram, TxDatagram.Length, dest);		//	Wrap up & send the datagram to the device.

                sClient.Close();
            }
            catch (Exception)
            {
                // The client is closed on both paths so that port 812 is freed for the next send
                // or get.
                sClient.Close();
                toolTip1.ToolTipTitle = "ERROR";
                toolTip1.Show("Unable to send datagram.", btnSet, 0, -10, 2000);
            }
        }

        /// <summary>
        /// This method refreshes the IP parameters over Ethernet.
        /// </summary>
        private void RefreshEthernet()
        {

            // The request goes out from an ephemeral port, while the reply is expected on local
            // port 812, which the separate receive socket binds.
            const int serverPort = 812;

            IPEndPoint remoteEp = new IPEndPoint(				//	Remote server end point (IP+Port).
                IPAddress.Any,
                serverPort);

            IPEndPoint dest = new IPEndPoint(					//	Outbound server end point (IP+Port).
                IPAddress.Parse(txtDest.Text),
                serverPort);

            UdpClient sClient = new UdpClient();				//	Outbound client object.
            // A raw socket is used for receiving so that a timeout can be set on it; the UdpClient
            // above is only for sending.
            Socket socket = new Socket(AddressFamily.InterNetwork,
                            SocketType.Dgram,
                            ProtocolType.Udp);					//	Set the protocol.

            // Receive waits at most 1000 ms. A device that does not answer raises a
            // SocketException, which lands in the catch below.
            socket.SetSocketOption(SocketOptionLevel.Socket,
                SocketOptionName.ReceiveTimeout,
                1000);                            // Set timeout

            // The request is 16 zero bytes apart from the opcode low byte 0x0A and the type byte
            // 0x04, with no frame behind it.
            byte[] TxDatagram = new byte[16];
            byte[] RxDatagram = new byte[256];

            TxDatagram[3] = 0x0A;								//	THIS SEQUENCE IS USED TO READ THE
            TxDatagram[15] = 0x04;								//	IP PARAMS FROM DEVICE AS IP!

            try
            {
                // The socket is bound before the request is sent, so a fast reply cannot arrive
                // before anything is listening on port 812.
                if (txtDest.Text != "0.0.0.0")
                {
                    // Bind
                    socket.Bind(remoteEp);

                    //	Send refresh request.
                    sClient.Send(TxDatagram, TxDatagram.Length, dest);	//	Send to configurator.

                    sClient.Close();
                    // Receive
                    socket.Receive(RxDatagram);
                    socket.Close();

                }
                else
                {
                    throw new Exception();
                }
            }
            catch (Exception)
            {
                RxDatagram[0] = 1;

                MessageBox.Show("No response.");

                sClient.Close();
                socket.Close();

                // On any failure the receive buffer keeps zeros in bytes 16 to 19, so the marker
                // test below fails and the reset fields stay as they are.
                ResetParams();
            }

            // A reply is accepted only if bytes 16 to 19 are all 0xFF. The values then follow as
            // four-byte groups in the order IP (20), mask (24), controller (28) and gateway (32),
            // with the connected controller at 42.
            if (RxDatagram[16] == 0xff &&
                RxDatagram[17] == 0xff &&
                RxDatagram[18] == 0xff &&
                RxDatagram[19] == 0xff)			//	It looks like we got a valid response...
            {
                txtIP.Text = RxDatagram[20] + "." +		//	update all textboxes with new data.
                    RxDatagram[21] + "." +
                    RxDatagram[22] + "." +
                    RxDatagram[23];
                txtNM.Text = RxDatagram[24] + "." +
                    RxDatagram[25] + "." +
                    RxDatagram[26] + "." +
                    RxDatagram[27];
                txtC1.Text = RxDatagram[28] + "." +
                    RxDatagram[29] + "." +
                    RxDatagram[30] + "." +
                    RxDatagram[31];
                txtGW.Text = RxDatagram[32] + "." +
                    RxDatagram[33] + "." +
                    RxDatagram[34] + "." +
                    RxDatagram[35];
                // Bytes are never negative, so the sum is zero only when all four bytes are zero,
                // which is read as no controller connected.
                if (RxDatagram[42] + RxDatagram[43] + RxDatagram[44] + RxDatagram[45] != 0)
                    lblRemoteValue.Text = RxDatagram[42] + "." +
                    RxDatagram[43] + "." +
                    RxDatagram[44] + "." +
                    RxDatagram[45];
                else
                    lblRemoteValue.Text = "Not Connected";
            }
        }

        /// <summary>
        /// This method sets the IP parameters over serial line.
        /// </summary>
        private void SetSerial()
        {
            try
            {
                // The frame always holds all four addresses, in the order IP, mask, controller and
                // gateway at offsets 0, 4, 8 and 12; the checkboxes are ignored in this mode.
                byte[] TxFrame = new byte[16];									//	Setup parameters frame array.
                TxFrame = ParseAddress(txtIP.Text, TxFrame, 0);		//	Write IP.
                TxFrame = ParseAddress(txtNM.Text, TxFrame, 4);		//	Write NM.
                TxFrame = ParseAddress(txtC1.Text, TxFrame, 8);		//	Write C1.
                TxFrame = ParseAddress(txtGW.Text, TxFrame, 12);		//	Write GW.

                // The inner handlers cover port failures only. A text that byte.Parse rejects, or
                // an exception not listed here, such as the one from an empty port selection,
                // reaches the outer catch.
                try
                {
                    //	Try opening the COM port.
                    
                    SingleSerial.GetSingleSerial().PortName = comboBox1.SelectedItem.ToString();
                    SingleSerial.GetSingleSerial().Open();                            //	Open COM port. 

                    // The command is the text "ips", then 16 raw address bytes, then a newline.
                    // The port is closed right after, so each send opens it afresh.
                    SingleSerial.GetSingleSerial().Write("ips");                      //	Send command to device.
                    SingleSerial.GetSingleSerial().Write(TxFrame, 0, 16);             //	Write Tx Frame.
                    SingleSerial.GetSingleSerial().Write("\n");                       //	Write line terminator.

                    SingleSerial.GetSingleSerial().Close();                           //	Close COM port.
                    toolTip1.ToolTipTitle = "SERIAL SET";
                    toolTip1.Show("IP Params sent to serial port: " + SingleSerial.GetSingleSerial().PortName, btnSet, 0, -10, 2000);
                }
                catch (UnauthorizedAccessException)
                {
                    ResetParams();
                    SingleSerial.GetSingleSerial().Close();
                    // The error flag is recorded on the shared serial object before the message is
                    // shown.
                    SingleSerial.SetErrorFlag(true);
                    toolTip1.ToolTipTitle = "UnauthorizedAccessException.";
                    toolTip1.Show("Com Port is busy.", btnRefresh, 0, -10, 2000);
                }
                catch (InvalidOperationException)
                {
                    ResetParams();
                    SingleSerial.GetSingleSerial().Close();
                    SingleSerial.SetErrorFlag(true);
                    toolTip1.ToolTipTitle = "InvalidOperationException.";
                    toolTip1.Show("Com Port was already open.", btnRefresh, 0, -10, 2000);
                }
                catch (System.IO.IOException)
                {
                    // The IOException path shows the message without closing the port.
                    ResetParams();
                    toolTip1.ToolTipTitle = "IOException.";
                    toolTip1.Show("Invalid COM Port Selected", btnRefresh, 0, -10, 2000);
                }
            }
            catch (Exception)
            {
                toolTip1.ToolTipTitle = "TxFrame Invalid.";
                toolTip1.Show("The TxFrame is invalid.", btnSet, 0, -10, 2000);
            }
        }


        /// <summary>
        /// This method refreshes the IP parameters over serial line.
        /// </summary>
        private void RefreshSerial()
        {
            try
            {
                //	Try opening the COM port.
                SingleSerial.GetSingleSerial().PortName = comboBox1.SelectedItem.ToString();
                // The timeout is in milliseconds and applies to each ReadLine separately. If any
                // of the three reads below waits longer, a TimeoutException reaches its catch.
                SingleSerial.GetSingleSerial().ReadTimeout = 500;
                SingleSerial.GetSingleSerial().Open();                            //	Open COM port.     

                // After sending "ipg", two reply lines are read and dropped, and only the third is
                // decoded.
                SingleSerial.GetSingleSerial().Write("ipg\n");                    //	Send command to device.

                string RxLine;
                // Each ReadLine waits for the port's newline sequence, so a device that sends
                // fewer than three lines ends in the TimeoutException handler.
                RxLine = SingleSerial.GetSingleSerial().ReadLine();                    //	Read first line into dump.
                RxLine = SingleSerial.GetSingleSerial().ReadLine();                    //	Read second line into dump.
                RxLine = SingleSerial.GetSingleSerial().ReadLine();                    //	Read out Values.

                SingleSerial.GetSingleSerial().Close();         

                // The value line holds five groups of 8 hex digits: IP, net mask, controller,
                // gateway and connected controller, 40 characters in all. A shorter or non-hex line
                // ends in the last catch, which resets the fields.
                txtIP.Text = HexToIP(RxLine.Substring(0, 8));		//	Parse into fields.
                txtNM.Text = HexToIP(RxLine.Substring(8, 8));
                txtC1.Text = HexToIP(RxLine.Substring(16, 8));
                txtGW.Text = HexToIP(RxLine.Substring(24, 8));
                lblRemoteValue.Text = HexToIP(RxLine.Substring(32, 8));
                if (lblRemoteValue.Text == "0.0.0.0")
                    lblRemoteValue.Text = "Not Connected";

            }
            catch (UnauthorizedAccessException)
            {
                ResetParams();
                SingleSerial.GetSingleSerial().Close();
                SingleSerial.SetErrorFlag(true);
                toolTip1.ToolTipTitle = "UnauthorizedAccessException.";
                toolTip1.Show("Com Port is busy.", btnRefresh, 0, -10, 2000);
            }
            catch (InvalidOperationException)
            {
                ResetParams();
                SingleSerial.GetSingleSerial().Close();
                SingleSerial.SetErrorFlag(true);
                toolTip1.ToolTipTitle = "InvalidOperationException.";
                toolTip1.Show("Com Port was already open.", btnRefresh, 0, -10, 2000);
            }
            catch (System.IO.IOException)
            {
                ResetParams();
                toolTip1.ToolTipTitle = "IOException.";
                toolTip1.Show("Invalid COM Port Selected", btnRefresh, 0, -10, 2000);
            }
            catch (TimeoutException)
            {
                ResetParams();
                SingleSerial.GetSingleSerial().Close();
                toolTip1.ToolTipTitle = "TimeoutException.";
                toolTip1.Show("Check Serial Cable", btnRefresh, 0, -10, 2000);
            }
            catch (NullReferenceException)
            {
                // SelectedItem is null when no port is listed or chosen, so its ToString call
                // throws before the port is opened.
                ResetParams();
                toolTip1.ToolTipTitle = "NullReferenceException.";
                toolTip1.Show("No COM Port Selected", btnRefresh, 0, -10, 2000);
            }
            catch (Exception ex) when (ex is FormatException || ex is ArgumentOutOfRangeException)
            {
                ResetParams();
                toolTip1.ToolTipTitle = "Invalid Response.";
                toolTip1.Show("Check Device", btnRefresh, 0, -10, 2000);
            }
        }

        #endregion
        #region MENU CONTROLERS
        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Exits the whole application, not only this form.
            Application.Exit();
        }

        //Open form Having software Information
        private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The same About instance is shown on every click.
            fAbout.Show();	//	Display the form.
        }

        #endregion

        #region TEXTBOX_VALIDATION

        /// <summary>
        /// IP validation for txtIP.
        /// </summary>
        private void txtIP_Validation(object sender, System.ComponentModel.CancelEventArgs ce)
        {
            ValidateIP(txtIP, ce, false);	//	Do not allow Bcast.
        }

        /// <summary>
        /// IP validation for txtNM.
        /// </summary>
        private void txtNM_Validation(object sender, System.ComponentModel.CancelEventArgs ce)
        {
            ValidateIP(txtNM, ce, false);	//	Do not allow Bcast.
        }

        /// <summary>
        /// IP validation for txtGW.
        /// </summary>
        private void txtGW_Validation(object sender, System.ComponentModel.CancelEventArgs ce)
        {
            ValidateIP(txtGW, ce, false);	//	Do not allow Bcast.
        }

        /// <summary>
        /// IP validation for txtC1.
        /// </summary>
        private void txtC1_Validation(object sender, System.ComponentModel.CancelEventArgs ce)
        {
            ValidateIP(txtC1, ce, true);	//	Allow Bcast.
        }

        /// <summary>
        /// IP validation for txtDest.
        /// </summary>
        private void txtDest_Validation(object sender, System.ComponentModel.CancelEventArgs ce)
        {
            ValidateIP(txtDest, ce, false);	//	Do not allow Bcast.
        }

        /// <summary>
        /// MAC validation for validate MAC box.
        /// </summary>
        private void ValidateMAC(TextBox uiTextBox, System.ComponentModel.CancelEventArgs ce)
        {
            // Accepts only the layout XX:XX:XX:XX:XX:XX with uppercase hex digits. Lowercase
            // letters fail the character scan, and text shorter than 17 characters makes a
            // Substring call throw, which rejects the input.
            try
            {
                for (int DataLocation = 0; DataLocation < uiTextBox.Text.Length; DataLocation++)
                {
                    switch (uiTextBox.Text.Substring(DataLocation, 1))
                    {
                        case "0":									//	All valid chars are up till here...
                        case "1":
                        case "2":
                        case "3":
                        case "4":
                        case "5":
                        case "6":
                        case "7":
                        case "8":
                        case "9":
                        case "A":
                        case "B":
                        case "C":
                        case "D":
                        case "E":
                        case "F":
                        case ":":
                            break;

                        default:
                            throw new Exception("Invalid Character");	//	Throw an exception if we hit one.
                    }
                }

                // Each pair starts three characters after the previous one, skipping the colon, so
                // the pairs sit at positions 0, 3, 6, 9, 12 and 15.
                int uiFF = int.Parse(uiTextBox.Text.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
                int uiEE = int.Parse(uiTextBox.Text.Substring(3, 2), System.Globalization.NumberStyles.HexNumber);
                int uiDD = int.Parse(uiTextBox.Text.Substring(6, 2), System.Globalization.NumberStyles.HexNumber);
                int uiCC = int.Parse(uiTextBox.Text.Substring(9, 2), System.Globalization.NumberStyles.HexNumber);
                int uiBB = int.Parse(uiTextBox.Text.Substring(12, 2), System.Globalization.NumberStyles.HexNumber);
                int uiAA = int.Parse(uiTextBox.Text.Substring(15, 2), System.Globalization.NumberStyles.HexNumber);
                if (uiFF > 255 || uiEE > 255 || uiDD > 255 || uiCC > 255 || uiBB > 255 || uiAA > 255)
                    throw new Exception("Scope Error");							//	Throw an exception if a value is out of range...
            }
            catch (Exception e)
            {
                // Canceling the Validating event keeps focus in the box, and the exception's
                // message becomes the tooltip title.
                ce.Cancel = true;										//	Cancel any changes made to the textbox value.
                toolTip1.ToolTipTitle = e.Message;
                toolTip1.Show("Input Rejected: one or more values are invalid.", uiTextBox, 0, -10, 2000);
            }
        }

        /// <summary>
        /// IP validation for validate IP box.
        /// </summary>
        private void ValidateIP(TextBox uiTextBox, System.ComponentModel.CancelEventArgs ce, bool allowBcast)
        {
            try
            {
                // The scan admits only digits and dots, so signs, spaces and letters fail before
                // any parsing.
                for (int DataLocation = 0; DataLocation < uiTextBox.Text.Length; DataLocation++)
                {
                    switch (uiTextBox.Text.Substring(DataLocation, 1))
                    {
                        case "0":								//	All valid chars are up till here...
                        case "1":
                        case "2":
                        case "3":
                        case "4":
                        case "5":
                        case "6":
                        case "7":
                        case "8":
                        case "9":
                        case ".":
                            break;

                        default:
                            throw new Exception("Invalid Character");	//	Throw an exception if we hit one.
                    }
                }

                // When there are fewer than three dots, IndexOf returns -1 and a following
                // Substring gets a negative length and throws. For example, "10.0.0" gives
                // uiIndex3 = -1, so the input is rejected, and empty text fails the same way.
                int uiIndex1 = uiTextBox.Text.IndexOf('.', 0);					//	Placemarkers for the
                int uiIndex2 = uiTextBox.Text.IndexOf('.', uiIndex1 + 1);		//	'.' characters in the
                int uiIndex3 = uiTextBox.Text.IndexOf('.', uiIndex2 + 1);		//	IP addresss value.

                int uiB3 = Int32.Parse(uiTextBox.Text.Substring(0, uiIndex1));		//	Parse IP Address from
                int uiB2 = Int32.Parse(uiTextBox.Text.Substring(uiIndex1 + 1, uiIndex2 - uiIndex1 - 1));	//	components.
                int uiB1 = Int32.Parse(uiTextBox.Text.Substring(uiIndex2 + 1, uiIndex3 - uiIndex2 - 1));
                // The last octet runs to the end of the text, so a fourth dot leaves text such as
                // "4.5" here, which Int32.Parse rejects.
                int uiB0 = Int32.Parse(uiTextBox.Text.Substring(uiIndex3 + 1, uiTextBox.Text.Length - uiIndex3 - 1));

                if (uiB3 > 255 || uiB2 > 255 || uiB1 > 255 || uiB0 > 255)
                    throw new Exception("Scope Error");					//	Throw an exception if a value is out of range...
                // After the range check each octet is at most 255, so the sum equals 1020 only
                // when all four octets are 255.
                if (uiB3 + uiB2 + uiB1 + uiB0 == 4 * 255 && !allowBcast)
                    throw new Exception("Cannot Set IP to Broadcast");	//	Special validation for what goes in Control.

            }
            catch (Exception e)
            {
                ce.Cancel = true;										//	Cancel any changes made to the textbox value.
                toolTip1.ToolTipTitle = e.Message;
                toolTip1.Show("Input Rejected: one or more values are invalid.", uiTextBox, 0, -10, 2000);
            }
        }

        #endregion

        #region Functions

        /// <summary>
        /// Interface Helper methods -- used to provide visual feedback
        ///  to the user.
        /// </summary>
        private void BlinkDisplay()
        {
            // Gray is set, Application.DoEvents lets the controls repaint, and white is set again,
            // giving a brief flash before a blocking refresh.
            txtC1.BackColor = SystemColors.InactiveBorder;
            txtGW.BackColor = SystemColors.InactiveBorder;
            txtIP.BackColor = SystemColors.InactiveBorder;
            txtNM.BackColor = SystemColors.InactiveBorder;
            txtDest.BackColor = SystemColors.InactiveBorder;

            Application.DoEvents();

            txtC1.BackColor = SystemColors.Window;
            txtGW.BackColor = SystemColors.Window;
            txtIP.BackColor = SystemColors.Window;
            txtNM.BackColor = SystemColors.Window;
            txtDest.BackColor = SystemColors.Window;

        }

        /// <summary>
        /// Reset all the Values in the textboxes of the settings form.
        /// </summary>
        private void ResetParams()
        {
            // Restores the designer's starting values. txtDest and the checkboxes are left
            // unchanged.
            txtC1.Text = "255.255.255.255";
            txtGW.Text = "0.0.0.0";
            txtIP.Text = "0.0.0.0";
            txtNM.Text = "0.0.0.0";

            lblRemoteValue.Text = " ";
        }


        /// <summary>
        /// Get all the avaliable COM ports, add them to the COM port combo
        /// box and select the first one.
        /// </summary>
        private void GetComPorts()
        {
            // With Sorted on, names come out in string order, so COM10 comes before COM2. The list
            // is rebuilt each time the combo box is clicked or Serial mode is chosen; the port
            // chosen before stays selected while it is still listed, else the first one is.
            string[] ports = SerialPort.GetPortNames();
            // The current selection is read before Clear, which would otherwise wipe it.
            String previousPort = comboBox1.Text;
            comboBox1.Items.Clear();

            comboBox1.Sorted = true;

            foreach (string port in ports)
            {
                comboBox1.Items.Add(port);
            }
            
            if (comboBox1.Items.Count > 0)
                comboBox1.SelectedIndex = Math.Max(0, comboBox1.Items.IndexOf(previousPort));
           
        }


        /// <summary>
        /// Sets the IP and controller fields to the values sent for dynamic IP
        /// assignment and checks their checkboxes so that they are sent.
        /// </summary>
        private void SetValuesToDHCP()
        {
            // Only the address texts and the two checkboxes are changed; enableTxtFeilds is not
            // called, so the callers refresh the enable state.
            txtC1.Text = "255.255.255.255";
            txtIP.Text = "0.0.0.0";

            cbIPAddr.Checked = true;
            cbC1Addr.Checked = true;
        }

      
        /// <summary>
        /// Autoload the settings.ini file if it exists in the working directory.  The settings file
        /// is a simple text file that is user-edited and contains 4 fields to Parse into the UI.
        /// </summary>
        private void Read_ini_settings()
        {
            // The path is built from the current working directory, not from the program's folder,
            // so the file used depends on where the process was started.
            FileInfo ini_file = new FileInfo(string.Format("{0}\\settings.ini", Directory.GetCurrentDirectory()));

            if (ini_file.Exists)    //  Open the ini file and parse the information in it.
            {
                using (var tinyReader = new StreamReader(ini_file.FullName))
                {
                    string line_in;
                    string line;

                    // A line starting with "[" names a section, and the single line after it is
                    // its value. Lines outside a recognized section are skipped without any
                    // message.
                    while ((line_in = tinyReader.ReadLine()) != null)
                    {
                        if (line_in.StartsWith("["))
                        {
                            // Upper-casing lets "[ip]" and "[IP]" match the same case.
                            line = line_in.ToUpper();        //  Unconditionally convert!

                            switch (line)               //  Supports indexing by either UPPER or lower
                            {
                                case "[IP]":
                                    // The IP value also fills the target box, so loading a file
                                    // points Ethernet requests at that address.
                                    txtIP.Text = txtDest.Text = tinyReader.ReadLine();
                                    continue;

                                case "[NETMASK]":
                                    // Values are assigned as read from the file. The Validating
                                    // handlers run only when focus leaves a box, so a malformed
                                    // address surfaces at the next send.
                                    txtNM.Text = tinyReader.ReadLine();
                                    continue;

                                case "[CONTROLLER]":
                                    txtC1.Text = tinyReader.ReadLine();
                                    continue;

                                case "[GATEWAY]":
                                    txtGW.Text = tinyReader.ReadLine();
                                    continue;
                            }


                            // A bracketed line that matches none of the four sections reaches this
                            // message; each recognized section skips it by continuing the loop.
                            MessageBox.Show("Settings file contains invalid characters.");
                        }




                    }

                }
            }
        }

        /// <summary>
        /// Write the current IP parameters and store them in an ini
        /// </summary>
        private void Write_ini_settings()
        {
            try
            {

                FileInfo ini_file = new FileInfo(string.Format("{0}\\settings.ini", Directory.GetCurrentDirectory()));
                // StreamWriter overwrites any existing file. The four sections are written in the
                // order and form that Read_ini_settings reads; txtDest is not saved separately.
                using (var tinyWriter = new StreamWriter(ini_file.FullName))
                {
                    tinyWriter.WriteLine("[IP]");
                    tinyWriter.WriteLine(txtIP.Text);
                    tinyWriter.WriteLine("[NETMASK]");
                    tinyWriter.WriteLine(txtNM.Text);
                    tinyWriter.WriteLine("[CONTROLLER]");
                    tinyWriter.WriteLine(txtC1.Text);
                    tinyWriter.WriteLine("[GATEWAY]");
                    tinyWriter.WriteLine(txtGW.Text);

                }
            }
            catch (Exception )
            {
                toolTip1.ToolTipTitle = "Write Error.";
                // The tooltip is anchored to whichever control currently has focus.
                toolTip1.Show("Unable to record this operation.", this.ActiveControl, 0, -10, 2000);
            }
        }

        /// <summary>
        /// Changes the mode between Serial and Ethernet Mode for refreshing and manage
        /// some graphical UIs.
        /// </summary>
        /// <param name="mode">Ethernet or Serial as the new mode.</param>
        private void SetMode(string mode)
        {
            if (mode == "Ethernet")
            {

                // Ethernet mode hides the COM port picker and shows the target IP box; any string
                // other than "Ethernet" or "Serial" leaves everything unchanged.
                comboBox1.Enabled = false;
                label1.Enabled = false;
                comboBox1.Hide();
                label1.Hide();

                lblMode.Text = "Ethernet";
                lblMode.ForeColor = Color.MediumBlue;

                lblUdpDest.Show();
                txtDest.Show();

                cbC1Addr.Enabled =
                cbGWAddr.Enabled =
                cbIPAddr.Enabled =
                cbNMAddr.Enabled =
                lblSetValue.Enabled = true;

                EthernetToolStripMenuItem.Checked = true;
                SerialToolStripMenuItem.Checked = false;

                // The enable state of the text boxes and Set is taken again from the checkboxes,
                // undoing the all-enabled state that serial mode sets.
                enableTxtFeilds();
            }
            else if (mode == "Serial")
            {

                comboBox1.Enabled = true;
                label1.Enabled = true;
                comboBox1.Show();
                label1.Show();

                lblMode.Text = "Serial";
                lblMode.ForeColor = Color.DarkGreen;

                lblUdpDest.Hide();
                txtDest.Hide();

                cbC1Addr.Enabled =
                cbGWAddr.Enabled =
                cbIPAddr.Enabled =
                cbNMAddr.Enabled =
                lblSetValue.Enabled = false;

                // Serial sends always include all four fields, so every box is made editable and
                // Set is enabled regardless of the now disabled checkboxes.
                txtIP.Enabled =
                txtC1.Enabled =
                txtGW.Enabled =
                txtNM.Enabled = true;

                btnSet.Enabled = true;

                EthernetToolStripMenuItem.Checked = false;
                SerialToolStripMenuItem.Checked = true;


            }
        }



        /// <summary>
        /// Builds the Ethernet frame. Bytes 0 to 3 hold a mask with one high bit per field
        /// (0x80000000 IP, 0x40000000 mask, 0x20000000 controller, 0x10000000 gateway), followed by
        /// four bytes per checked field in that order. With the IP and gateway checked, the mask is
        /// 0x90000000 and the frame is 12 bytes: 90 00 00 00, then the IP, then the gateway.
        /// </summary>
        private byte[] CreatePayload()
        {
            UInt32 uiRefresh = 0x00;									//	Container for the refresh parameterss
            int uiFrameMark = 4;
            byte[] TxFrameBuffer = new byte[255];

            if (cbIPAddr.Checked)
            {
                uiRefresh += 0x80000000;
                TxFrameBuffer = ParseAddress(txtIP.Text, TxFrameBuffer, uiFrameMark);
                uiFrameMark += 4;
            }
            if (cbNMAddr.Checked)
            {
                uiRefresh += 0x40000000;
                TxFrameBuffer = ParseAddress(txtNM.Text, TxFrameBuffer, uiFrameMark);
                uiFrameMark += 4;
            }
            if (cbC1Addr.Checked)
            {
                uiRefresh += 0x20000000;
                TxFrameBuffer = ParseAddress(txtC1.Text, TxFrameBuffer, uiFrameMark);
                uiFrameMark += 4;
            }
            if (cbGWAddr.Checked)
            {
                uiRefresh += 0x10000000;
                TxFrameBuffer = ParseAddress(txtGW.Text, TxFrameBuffer, uiFrameMark);
                uiFrameMark += 4;
            }

            byte[] temp = BitConverter.GetBytes(uiRefresh);
            // BitConverter returns machine-order bytes, and writing them from index 3 down puts
            // the high byte of the mask first on a little-endian host.
            for (int i = 0; i <= 3; i++)
                TxFrameBuffer[3 - i] = temp[i];					//	Write the refresh header

            // uiFrameMark ends as 4 plus 4 times the number of checked fields, so only the bytes
            // actually written are copied out of the 255-byte buffer.
            byte[] TxFrame = new byte[uiFrameMark];
            for (int i = 0; i < uiFrameMark; i++)
                TxFrame[i] = TxFrameBuffer[i];

            return TxFrame;


        }

        /// <summary>
        /// Parse IP Address string into byte array.
        /// Note: These indexes must be in linear order for function to work properly.
        /// </summary>
        /// <param name="uiAddressString">Address to send.</param>
        /// <param name="TxFrame">Datagram Payload of the Command.</param>
        /// <param name="uiStartLoc">Start of the IP Octet.</param>
        /// <returns>The datagram with the IP information added to it.</returns>
        private byte[] ParseAddress(string uiAddressString, byte[] TxFrame, int uiStartLoc)
        {
            int[] EndIndex = new int[5] { -1, 0, 0, 0, 0 };						//	Placemarkers for the '.' characters in the
            int uiIndex = 0;

            for (int i = 1; i < 4; i++) { EndIndex[i] = uiAddressString.IndexOf('.', uiIndex); uiIndex = EndIndex[i] + 1; }
            EndIndex[4] = uiAddressString.Length;

            // byte.Parse throws on an empty octet or on one above 255. The bytes are written into
            // the array passed in, which is also the array returned.
            TxFrame[uiStartLoc + 0] = byte.Parse(uiAddressString.Substring(0, EndIndex[1]));	//	address and binary
            TxFrame[uiStartLoc + 1] = byte.Parse(uiAddressString.Substring(EndIndex[1] + 1, EndIndex[2] - EndIndex[1] - 1));
            TxFrame[uiStartLoc + 2] = byte.Parse(uiAddressString.Substring(EndIndex[2] + 1, EndIndex[3] - EndIndex[2] - 1));
            TxFrame[uiStartLoc + 3] = byte.Parse(uiAddressString.Substring(EndIndex[3] + 1));

            return TxFrame;
        }

        /// <summary>
        /// Numer Parser for MAC address.
        /// </summary>
        private byte[] ParseMAC(String uiMACString, byte[] TxFrame, int uiStartLoc)
        {
            // Reads two hex digits at positions 0, 3, 6, 9, 12 and 15, skipping the separator
            // between pairs.
            for (int i = 0; i < 6; i++)
                TxFrame[uiStartLoc + i] = (byte)int.Parse(uiMACString.Substring(3 * i, 2), System.Globalization.NumberStyles.HexNumber);

            return TxFrame;
        }

        /// <summary>
        /// Convert a HEX string of format "00ABC123" to an IP adress of form
        /// "[3].[2].[1].[0]" where [x] is the HEX address between 00 and FF.
        /// </summary>
        /// <param name="uiIn">The HEX string.</param>
        /// <returns>The IP address string.</returns>
        private string HexToIP(string uiIn)
        {
            int[] Temp = new int[4];

            for (int i = 0; i < 4; i++)
                Temp[3 - i] = Int32.Parse(uiIn.Substring(i * 2, 2), System.Globalization.NumberStyles.HexNumber);

            return Temp[3] + "." + Temp[2] + "." + Temp[1] + "." + Temp[0];
        }

        #endregion
        #region Edit/View Clipboard bypass
        private void cutToolStripMenuItem_Click(object sender, EventArgs e)
        {

        }

        private void copyToolStripMenuItem_Click(object sender, EventArgs e)
        {

        }

        private void pasteToolStripMenuItem_Click(object sender, EventArgs e)
        {

        }

        #endregion

        #region TOP-MENU CONTROLS: Protocol Selection
        private void ethernetToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SetMode("Ethernet");
        }

        private void serialToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The port list is rebuilt before the picker is shown, so ports attached since startup
            // appear.
            GetComPorts();
            SetMode("Serial");
        }
        #endregion
        #region TOP-MENU CONTROLS: Load/Save/Create new preset
        private void newToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ResetParams();
        }

        private void openToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Loads values from the file straight into the text boxes without changing the mode or
            // the checkboxes.
            Read_ini_settings();
        }

        private void saveToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Write_ini_settings();
        }

        #endregion

        private void txtDest_TextChanged(object sender, EventArgs e)
        {

        }

        private void lblSetValue_Click(object sender, EventArgs e)
        {

        }

        private void lblIPAddr_Click(object sender, EventArgs e)
        {

        }

        private void lblUdpDest_Click(object sender, EventArgs e)
        {

        }

        private void menuStrip1_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {

        }

        private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        private void comboBox1_OnMouseClick(object sender, EventArgs e)
        {
            // The click rebuilds the list just before it drops down, keeping the chosen port when
            // it is still present.
            GetComPorts();

        }
    }
}
