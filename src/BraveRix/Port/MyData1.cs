/*
 * Parses a text reply into an integer: the frame's bytes are decoded and the first run of digits
 * becomes Data.
 */
using System.Text;
using System.Text.RegularExpressions;

namespace BraveRix.Port
{
    public class MyData1 : TextAnalyzeResult<int>
    {
        public MyData1()
        {
            BeginOfLine = "^&";
            EndOfLine = "\r\n";
        }
        public override void Analyze()
        {
            string resString  = Encoding.GetString(this.Raw);
            // "v12 x34" gives 12; with no digits Valid is left unchanged, and a digit run beyond
            // int range makes int.Parse throw.
            var match = Regex.Match(resString, "\\d+");
            if (match.Success)
            {
                Data = int.Parse(match.Value);
                Valid = true;
            }
        }
    }
}
