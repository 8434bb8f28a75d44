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
    /// Builds Samsung frames as space-separated hex byte pairs: head, command template with the
    /// screen id filled in, then a one-byte additive checksum.
    /// </summary>
    public class SamsungScreenCommandBuilder : ScreenCommandBuilder
    {
        static readonly String HEAD = "AA";
        private string paramsData = "";

        static readonly SerialPortSpec portSpec
            = new SerialPortSpec(9600, Parity.None, 8, StopBits.One, Handshake.None);

        public SamsungScreenCommandBuilder()
        {
            // Each template carries the literal token "ID", which BuildCommand swaps for the
            // two-digit hex screen id.
            this.commandValues.Add(ComController.Commands.POWER_OFF, "11 ID 01 00");
            this.commandValues.Add(ComController.Commands.POWER_ON, "11 ID 01 01");
            this.commandValues.Add(ComController.Commands.INPUT_VGA, "14 ID 01 14");
            this.commandValues.Add(ComController.Commands.INPUT_RGB, "14 ID 01 08");
            this.commandValues.Add(ComController.Commands.INPUT_DVI, "14 ID 01 18");
            this.commandValues.Add(ComController.Commands.INPUT_HDMI, "14 ID 01 21");
            this.commandValues.Add(ComController.Commands.STATUS, "00 ID 00");
            this.commandValues.Add(ComController.Commands.SERIAL, "0B ID 00");
            
            // Ids "1" to "99" map to two-digit hex, e.g. "10" gives "0A" and "99" gives "63"; the
            // zero pad keeps every id one byte wide.
            for (var i = 1; i <= 99; i++)
            {
                var id = i.ToString("X");
                if (id.Length == 1) id = "0" + id;
                this.screenIds.Add(i.ToString(), id);
            }
            // Unknown ids in the build methods fall back to this "*" entry, so a mistyped id
            // addresses "FE" rather than failing.
            this.screenIds.Add("*", "FE");
            this.screenIds.Add("0", "FF");
        }

        public override SerialPortSpec GetSerialPortSpec() {
            return SamsungScreenCommandBuilder.portSpec;
        }

        /// <summary>
        /// Command text carries the "ID" token, so this gives what BuildCommandNew gives.
        /// </summary>
        public override String BuildCommand(String command, String destinationId, Boolean stripSpaces) {
            return this.BuildCommandNew(command, destinationId, stripSpaces);
        }

        public override String BuildCommand(ComController.Commands command, String destinationId,
             Boolean stripSpaces) {
            String cmdText = null;
            var destinationIdNum = "";
            // A null destinationId makes TryGetValue throw, since the dictionary takes no null
            // key.
            if (!this.screenIds.TryGetValue(destinationId, out destinationIdNum))
            {
                destinationIdNum = this.screenIds["*"];
            }
            var found = this.commandValues.TryGetValue(command, out cmdText);
            if (found)
            {
                var sb = new StringBuilder();
                sb.Append(SamsungScreenCommandBuilder.HEAD + " ");
                sb.Append(cmdText.Replace("ID", destinationIdNum) + " ");
                // The checksum covers everything after the head; the head text is cut out before
                // summing.
                sb.Append(this.CalculateCheckCode(sb.ToString().Substring(SamsungScreenCommandBuilder.HEAD.Length)));
                // Stripping runs after the checksum is added, so the checksum is already part of
                // the stripped text.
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
            // An empty command yields an empty string, with no head or checksum.
            if (command != "")
            {
                var sb = new StringBuilder();
                sb.Append(SamsungScreenCommandBuilder.HEAD + " ");
                sb.Append(command.Replace("ID", destinationIdNum) + " ");
                sb.Append(this.CalculateCheckCode(sb.ToString().Substring(SamsungScreenCommandBuilder.HEAD.Length)));
                if (stripSpaces)
                    sb.Replace(" ", "");
                return sb.ToString();
            }
            return "";
        }

        /// <summary>
        /// Sums the bytes of the body as hex pairs and keeps the low byte, e.g. "11 01 01 01" sums
        /// to 0x14 and gives "14", while a sum of 0x1A3 gives "A3".
        /// </summary>
        protected override String CalculateCheckCode(String messageBody)
        {
            var ret = 0;
            messageBody = messageBody.Replace(" ", "");
            // The body must have an even count of hex digits after spaces are removed; an odd tail
            // or a non-hex pair throws.
            for (var i = 0; i < messageBody.Length; i = i + 2)
            {
                try
                {
                    var inputString = messageBody.Substring(i, 2);
                    var value = Convert.ToInt32(inputString, 16);
                    ret = ret + value;
                }
                catch (Exception e)
                {
                    throw new Exception("Error calculating checkcode: " + e.Message);
                }
            }
            var rethex = ret.ToString("X");
            if (rethex.Length >= 3)
            {
                return rethex.Substring(rethex.Length - 2, 2);
            }
            else if (rethex.Length == 2)
            {
                return rethex;
            }
            else
            {
                return "0" + rethex;
            }
        }

        /// <summary>
        /// Reads a reply where byte 4 is the ACK/NACK marker and byte 6 onward is data, with the
        /// final byte left out of data.
        /// </summary>
        public override CommandResponse BuildResponse(byte[] buff)
        {
            var ret = new CommandResponse();
            try
            {
                var cmd = new List<String>();
                // Bytes become two-digit uppercase hex, e.g. 0x41 becomes "41", so they compare
                // against the marker strings.
                foreach (var b in buff)
                {
                    var h = b.ToString("X");
                    if (h.Length == 1)
                    {
                        h = "0" + h;
                    }
                    cmd.Add(h);
                }
                if (cmd[4] == "41") // ACK
                {
                    ret.success = true;
                }
                else if (cmd[4] == "4E") // NACK
                {
                    ret.success = false;
                }
                else
                {
                    // With no valid marker, a reply whose first byte is 0 is taken as a broadcast
                    // that no screen answers.
                    if (cmd[0] == "00")
                    {
                        ret.success = true;
                        ret.data = "Sent to all, no response expected";
                        return ret;
                    }
                    throw new Exception("Invalid ACK/NACK byte");
                }
                if (ret.success)
                {
                    // -2 marks success with data; -1 below marks a reply that could not be read.
                    ret.errorCode = -2;
                    var data = "";
                    var first = true;
                    // Joins bytes 6 to the one before last with dashes, e.g. "01-02".
                    for (var i = 6; i <= cmd.Count - 2; i++)
                    {
                        if (!first)
                        {
                            data += "-";
                        }
                        first = false;
                        data += cmd[i];
                    }
                    ret.data = data;
                }
                else
                {
                    // On NACK, byte 6 is read as the error code in hex.
                    ret.errorCode = Int32.Parse(cmd[6], System.Globalization.NumberStyles.HexNumber);
                }
            }
            catch (Exception e)
            {
                ret.success = false;
                ret.errorCode = -1;
            }

            return ret;
        }

        public override CommandResponse BuildResponseNew(byte[] buff)
        {
            var ret = new CommandResponse();
            try
            {
                var cmd = new List<String>();
                foreach (var b in buff)
                {
                    var h = b.ToString("X");
                    if (h.Length == 1)
                    {
                        h = "0" + h;
                    }
                    cmd.Add(h);
                }
                if (cmd[4] == "41") // ACK
                {
                    ret.success = true;
                }
                else if (cmd[4] == "4E") // NACK
                {
                    ret.success = false;
                }
                else
                {
                    if (cmd[0] == "00")
                    {
                        ret.success = true;
                        ret.data = "Sent to all, no response expected";
                        return ret;
                    }
                    throw new Exception("Invalid ACK/NACK byte");
                }
                if (ret.success)
                {
                    ret.errorCode = -2;
                    var data = "";
                    var first = true;
                    for (var i = 6; i <= cmd.Count - 2; i++)
                    {
                        if (!first)
                        {
                            data += "-";
                        }
                        first = false;
                        data += cmd[i];
                    }
                    ret.data = data;
                }
                else
                {
                    ret.errorCode = Int32.Parse(cmd[6], System.Globalization.NumberStyles.HexNumber);
                }
            }
            catch (Exception e)
            {
                ret.success = false;
                ret.errorCode = -1;
            }

            return ret;
        }


        /// <summary>
        /// Each argument becomes hex padded to an even digit count, e.g. 5 gives "05" and 300 gives
        /// "012C", all joined with no separators; a non-numeric argument throws.
        /// </summary>
        public override void BuildParamsData(List<string> args)
        {
            paramsData = "";
            for (int i = 0; i < args.Count; i++)
            {
                int arg = Convert.ToInt32(args[i]);
                string arghex = Calculations.DecToHex(arg);
                if (arghex.Length % 2 != 0)
                {
                    arghex = "0" + arghex;
                }
                paramsData += arghex;
            }
        }

        /// <summary>
        /// Appends with no space or checksum; the caller decides where this goes in the frame.
        /// </summary>
        public override string BuildCommandWithParamsData(string currentMessage, string paramsData)
        {
            return currentMessage + paramsData;
        }

        public override void InitRSData()
        {
        }

        public override List<RSFormat> GetRSData()
        {
            return new List<RSFormat>();
        }

        public override string GetParamsData()
        {
            return paramsData;
        }
    }
}
