using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using RS232_Display_Controller.COMController;
using System.IO.Ports;
using RS232_Display_Controller.Classes;

namespace RS232_Display_Controller.CommandBuilder
{
    /// <summary>
    /// Builds NEC frames: SOH, reserved, destination, source, the message between STX and ETX, an
    /// XOR check byte, then a carriage return.
    /// </summary>
    public class NECScreenCommandBuilder : ScreenCommandBuilder
    {
        private static readonly String SOH = "01";
        private static readonly String RESERVED = "30";
        private static readonly String SOURCE = "30";
        private static readonly String STX = "02";
        private static readonly String ETX = "03";
        private static readonly String DELIM = "0D";
        private string paramsData = "";
        private List<RSFormat> _rs = new List<RSFormat>();
        private static readonly String DISPLAY = "NEC";

        static readonly SerialPortSpec portSpec
            = new SerialPortSpec(9600, Parity.None, 8, StopBits.One, Handshake.None);

        public NECScreenCommandBuilder()
        {
            // "STX" in each template is replaced with byte 02 when the frame is built.
            this.commandValues.Add(ComController.Commands.POWER_OFF, "41 30 43 STX 43 32 30 33 44 36 30 30 30 34");
            this.commandValues.Add(ComController.Commands.POWER_ON, "41 30 43 STX 43 32 30 33 44 36 30 30 30 31");
            this.commandValues.Add(ComController.Commands.INPUT_VGA, "45 30 41 STX 30 30 36 30 30 30 30 31");
            this.commandValues.Add(ComController.Commands.INPUT_RGB, "45 30 41 STX 30 30 36 30 30 30 30 32");
            this.commandValues.Add(ComController.Commands.INPUT_DVI, "45 30 41 STX 30 30 36 30 30 30 30 33");
            this.commandValues.Add(ComController.Commands.INPUT_HDMI, "45 30 41 STX 30 30 36 30 30 30 30 34");
            this.commandValues.Add(ComController.Commands.INPUT_OPTION, "45 30 41 STX 30 30 36 30 30 30 30 44");
            this.commandValues.Add(ComController.Commands.INPUT_DP, "45 30 41 STX 30 30 36 30 30 30 30 46");
            // Numbers 1 to 100 map to 0x41 onward, e.g. "1" to "41" and "26" to "5A".
            for (var i = 1; i <= 100; i++)
            {
                this.screenIds.Add(i.ToString(), (64 + i).ToString("X"));
            }
            // Letters "A" to "J" map to 0x31 to 0x3A, so "A" gives "31".
            for (var i = 1; i <= 10; i++)
            {
                this.screenIds.Add((new String((char)(64 + i), 1)), (48 + i).ToString("X"));
            }
            this.screenIds.Add("*", "2A");

        }

        public override SerialPortSpec GetSerialPortSpec() {
            return NECScreenCommandBuilder.portSpec;
        }

        public override String BuildCommand(String command, String destinationId, Boolean stripSpaces) {
            var destinationIdNum = "";
            if (!this.screenIds.TryGetValue(destinationId, out destinationIdNum))
            {
                destinationIdNum = this.screenIds["*"];
            }
            var sb = new StringBuilder();
            sb.Append(NECScreenCommandBuilder.SOH + " ");
            sb.Append(NECScreenCommandBuilder.RESERVED + " ");
            sb.Append(destinationIdNum + " ");
            sb.Append(NECScreenCommandBuilder.SOURCE + " ");
            sb.Append(command.Replace("STX", NECScreenCommandBuilder.STX) + " ");
            sb.Append(NECScreenCommandBuilder.ETX + " ");
            // Only SOH is cut out before the check byte is worked out, but Replace removes every
            // "01" in the text, including one inside the body.
            sb.Append(this.CalculateCheckCode(sb.ToString().Replace(NECScreenCommandBuilder.SOH, "")) + " ");
            sb.Append(NECScreenCommandBuilder.DELIM);
            if (stripSpaces)
                sb.Replace(" ", "");
            return sb.ToString();
        }

        public override String BuildCommand(ComController.Commands command, String destinationId,
            Boolean stripSpaces) {
            String cmdText = null;
            var destinationIdNum = "";
            if (!this.screenIds.TryGetValue(destinationId, out destinationIdNum))
            {
                destinationIdNum = this.screenIds["*"];
            }
            var found = this.commandValues.TryGetValue(command, out cmdText);
            if (found)
            {
                var sb = new StringBuilder();
                sb.Append(NECScreenCommandBuilder.SOH + " ");
                sb.Append(NECScreenCommandBuilder.RESERVED + " ");
                sb.Append(destinationIdNum + " ");
                sb.Append(NECScreenCommandBuilder.SOURCE + " ");
                sb.Append(cmdText.Replace("STX", NECScreenCommandBuilder.STX) + " ");
                sb.Append(NECScreenCommandBuilder.ETX + " ");
                sb.Append(this.CalculateCheckCode(sb.ToString().Replace(NECScreenCommandBuilder.SOH, "")) + " ");
                sb.Append(NECScreenCommandBuilder.DELIM);
                if (stripSpaces)
                    sb.Replace(" ", "");
                return sb.ToString();
            }
            throw new InvalidOperationException("This command is not available on this device");
        }

        public override String BuildCommandNew(String command, String destinationId, Boolean stripSpaces)
        {
            var destinationIdNum = "";
            if (!this.screenIds.TryGetValue(destinationId, out destinationIdNum))
            {
                destinationIdNum = this.screenIds["*"];
            }
            var sb = new StringBuilder();
            sb.Append(NECScreenCommandBuilder.SOH + " ");
            sb.Append(NECScreenCommandBuilder.RESERVED + " ");
            sb.Append(destinationIdNum + " ");
            sb.Append(NECScreenCommandBuilder.SOURCE + " ");
            // Unlike BuildCommand, "STX" is not replaced here, so callers must pass byte 02
            // already in place.
            sb.Append(command + " ");
            sb.Append(NECScreenCommandBuilder.ETX + " ");
            sb.Append(this.CalculateCheckCode(sb.ToString().Replace(NECScreenCommandBuilder.SOH, "")) + " ");
            sb.Append(NECScreenCommandBuilder.DELIM);
            if (stripSpaces)
                sb.Replace(" ", "");
            return sb.ToString();
        }

        /// <summary>
        /// XORs the bytes of the body, e.g. "30 41 30" gives 0x41, padded to two digits.
        /// </summary>
        protected override String CalculateCheckCode(String messageBody)
        {
            var ret = 0;
            messageBody = messageBody.Replace(" ", "");
            // An odd count of hex digits or a non-hex pair throws.
            for (var i = 0; i < messageBody.Length; i = i + 2)
            {
                try
                {
                    var inputString = messageBody.Substring(i, 2);
                    var value = Convert.ToInt32(inputString, 16);
                    ret = ret ^ value;
                }
                catch (Exception e)
                {
                    throw new Exception("Error calculating checkcode: " + e.Message);
                }
            }
            return ret.ToString("X").PadLeft(2, '0');
        }

        public override CommandResponse BuildResponse(byte[] buff)
        {
            var ret = new CommandResponse();
            ret.success = true;
            ret.dataBytes = buff;
            var data = new List<string>();
            foreach (byte a in buff)
            {
                // Each byte is read as one character, so an ASCII reply reads back as text.
                data.Add(System.Convert.ToChar(a).ToString());
            }

            var replyText = "";
            // The last character is dropped from data.
            for (var i = 0; i < data.Count - 1; i++)
            {
                replyText += data[i];
            }
            ret.data = replyText;
            return ret;
        }

        public override CommandResponse BuildResponseNew(byte[] buff)
        {
            var ret = new CommandResponse();
            ret.success = true;
            ret.dataBytes = buff;
            var data = new List<string>();
            foreach (byte a in buff)
            {
                data.Add(System.Convert.ToChar(a).ToString());
            }

            // Unlike BuildResponse, the whole buffer is kept and shown as hex.
            ret.data = Calculations.ByteArrayToHexaString(buff);
            return ret;
        }

        /// <summary>
        /// Each number is written as hex digits, and each digit is then sent as its ASCII code,
        /// e.g. 10 gives "0A" and then "3041".
        /// </summary>
        public override void BuildParamsData(List<string> args)
        {
            try
            {
                paramsData = "";
                for (int i = 0; i < args.Count; i++)
                {
                    int arg = Convert.ToInt32(args[i]);
                    string arghex = Calculations.DecToHex(arg);
                    // Pads to two digits only, so values above 0xFF give three or more digits with
                    // no extra pad.
                    if (arghex.Length == 1)
                    {
                        arghex = "0" + arghex;
                    }
                    arghex = arghex.ToUpper();
                    paramsData += Calculations.ConvertStringToHex(arghex);
                }   
            }
            catch (Exception e)
            {
                // probably input mismatch. ignore
            }
        }

        /// <summary>
        /// The message holds a marker "P" plus a count, e.g. "P4"; it is replaced with that many
        /// hex pairs, and the missing leading pairs are filled with "30".
        /// </summary>
        public override string BuildCommandWithParamsData(string currentMessage, string paramsData)
        {
            
            var ret = currentMessage;
            try
            {

                var paddedParams = "";

                // Only the text after the first "P" is read as the count, so a "P" elsewhere in
                // the message breaks the parse and returns the message unchanged.
                var split = ret.Split('P');
                var paramCount = 0;
                if (split.Length > 1)
                {
                    paramCount = Convert.ToInt32(split[1]);
                }
                var chunks = Calculations.GetChunks(paramsData, 2);
                // With more pairs than the count, every pair is still written and nothing is cut.
                if (chunks.Count != paramCount)
                {
                    var missingPairs = paramCount - chunks.Count;
                    for (var i = 0; i < missingPairs; i++)
                    {
                        paddedParams += "30";
                    }
                }
                for (var i = 0; i < chunks.Count; i++)
                {
                    paddedParams += chunks[i];
                }
                ret = ret.Replace("P" + paramCount, paddedParams);
            }
            catch (Exception e)
            {
                // probably input mismatch. ignore
            }
            return ret;
        }
        /// <summary>
        /// Entries are added on each call with no clearing, so calling it twice makes duplicate
        /// entries.
        /// </summary>
        public override void InitRSData()
        {
            var power1Rs = new RSFormat();
            power1Rs.displayName = DISPLAY;
            power1Rs.commandName = "Power On"; // osd commandName
            power1Rs.unityCommand = "power-on"; // unity command
            power1Rs.operation = "write";
            // Uses byte 02 in place of the "STX" token, so these messages suit BuildCommandNew.
            power1Rs.message = "41 30 43 02 43 32 30 33 44 36 30 30 30 31";
            _rs.Add(power1Rs);
            var power0Rs = new RSFormat();
            power0Rs.displayName = DISPLAY;
            power0Rs.commandName = "Power Off"; // osd commandName
            power0Rs.unityCommand = "power-off"; // unity command
            power0Rs.operation = "write";
            power0Rs.message = "41 30 43 02 43 32 30 33 44 36 30 30 30 34";
            _rs.Add(power0Rs);
            var vgaRs = new RSFormat();
            vgaRs.displayName = DISPLAY;
            vgaRs.commandName = "VGA";
            vgaRs.unityCommand = "switch-vga";
            vgaRs.operation = "write";
            vgaRs.message = "45 30 41 02 30 30 36 30 30 30 30 31";
            _rs.Add(vgaRs);
        }

        public override List<RSFormat> GetRSData()
        {
            return _rs;
        }

        public override string GetParamsData()
        {
            return paramsData;
        }
    }
}
