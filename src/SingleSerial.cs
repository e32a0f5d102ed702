using System.IO.Ports;

namespace NetworkConfigurationInterface
{
    /// <summary>
    /// Holds the program's one serial port, shared by every serial operation.
    /// </summary>
    public static class SingleSerial
    {
        private static SerialPort serialPort = new SerialPort();
        private static bool errorFlag = false;

        /// <summary>
        /// Returns the same SerialPort on every call.
        /// </summary>
        public static SerialPort GetSingleSerial()
        {
            return serialPort;
        }

        /// <summary>
        /// Records whether a serial operation failed.
        /// </summary>
        public static void SetErrorFlag(bool flag)
        {
            errorFlag = flag;
        }
    }
}
