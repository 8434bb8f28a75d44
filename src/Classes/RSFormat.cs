using System;

namespace RS232_Display_Controller.Classes
{
    /// <summary>
    /// One entry of a display's table of RS commands.
    /// </summary>
    public class RSFormat
    {
        public String displayName;
        public String commandName;
        public String unityCommand;
        public String operation;
        public String message;
    }
}
