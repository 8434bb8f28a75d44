using System;
using System.Collections.Generic;
using RS232_Display_Controller.COMController;
using RS232_Display_Controller.Classes;

namespace RS232_Display_Controller.CommandBuilder
{
    /// <summary>
    /// Base of the display builders: each fills the command templates and screen ids in its
    /// constructor and builds and reads frames in its own protocol.
    /// </summary>
    public abstract class ScreenCommandBuilder
    {
        /// <summary>
        /// Each subclass constructor fills this. A command with no entry here is one that builder
        /// cannot send.
        /// </summary>
        protected Dictionary<ComController.Commands, String> commandValues
            = new Dictionary<ComController.Commands, String>();
        /// <summary>
        /// Maps destination id text to the address written into a frame.
        /// </summary>
        protected Dictionary<String, String> screenIds = new Dictionary<String, String>();

        public abstract SerialPortSpec GetSerialPortSpec();

        public abstract String BuildCommand(String command, String destinationId, Boolean stripSpaces);

        public abstract String BuildCommand(ComController.Commands command, String destinationId,
            Boolean stripSpaces);

        public abstract String BuildCommandNew(String command, String destinationId, Boolean stripSpaces);

        protected abstract String CalculateCheckCode(String messageBody);

        public abstract CommandResponse BuildResponse(byte[] buff);

        public abstract CommandResponse BuildResponseNew(byte[] buff);

        /// <summary>
        /// Keeps its result on the builder, and GetParamsData returns what the last call produced.
        /// </summary>
        public abstract void BuildParamsData(List<string> args);

        public abstract string BuildCommandWithParamsData(string currentMessage, string paramsData);

        /// <summary>
        /// Fills the list that GetRSData returns, so call it first.
        /// </summary>
        public abstract void InitRSData();

        public abstract List<RSFormat> GetRSData();

        public abstract string GetParamsData();
    }
}
