namespace RS232_Display_Controller.COMController
{
    public class ComController
    {
        /// <summary>
        /// The commands a builder can turn into a frame; a display that lacks one throws.
        /// </summary>
        public enum Commands
        {
            POWER_OFF,
            POWER_ON,
            INPUT_VGA,
            INPUT_RGB,
            INPUT_DVI,
            INPUT_HDMI,
            INPUT_OPTION,
            INPUT_DP,
            STATUS,
            SERIAL
        }
    }
}
