using System;

namespace RS232_Display_Controller.COMController
{
    /// <summary>
    /// What a builder reads from a display's reply.
    /// </summary>
    public class CommandResponse
    {
        public Boolean success;
        public String data;
        public byte[] dataBytes;
        public int errorCode;
    }
}
