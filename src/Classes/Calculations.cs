using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace RS232_Display_Controller.Classes
{
    public static class Calculations
    {
        /// <summary>
        /// Uppercase hex with no pad, e.g. 10 gives "A" and 300 gives "12C".
        /// </summary>
        public static String DecToHex(int value)
        {
            return value.ToString("X");
        }

        /// <summary>
        /// Each character as its ASCII code in two hex digits, e.g. "0A" gives "3041".
        /// </summary>
        public static String ConvertStringToHex(String text)
        {
            var sb = new StringBuilder();
            foreach (var c in text)
            {
                sb.Append(((int)c).ToString("X2"));
            }
            return sb.ToString();
        }

        /// <summary>
        /// Cuts the text into pieces of the given length, keeping a shorter last piece.
        /// </summary>
        public static List<String> GetChunks(String text, int chunkSize)
        {
            var chunks = new List<String>();
            for (var i = 0; i < text.Length; i += chunkSize)
            {
                chunks.Add(text.Substring(i, Math.Min(chunkSize, text.Length - i)));
            }
            return chunks;
        }

        /// <summary>
        /// Two uppercase hex digits a byte, separated by single spaces, e.g. "01 30 0D".
        /// </summary>
        public static String ByteArrayToHexaString(byte[] bytes)
        {
            return String.Join(" ", bytes.Select(b => b.ToString("X2")));
        }
    }
}
