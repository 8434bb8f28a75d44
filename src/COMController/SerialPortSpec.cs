using System.IO.Ports;

namespace RS232_Display_Controller.COMController
{
    /// <summary>
    /// The settings a serial port needs to talk to a display.
    /// </summary>
    public class SerialPortSpec
    {
        public int baudRate;
        public Parity parity;
        public int dataBits;
        public StopBits stopBits;
        public Handshake handshake;

        public SerialPortSpec(int baudRate, Parity parity, int dataBits, StopBits stopBits, Handshake handshake)
        {
            this.baudRate = baudRate;
            this.parity = parity;
            this.dataBits = dataBits;
            this.stopBits = stopBits;
            this.handshake = handshake;
        }
    }
}
