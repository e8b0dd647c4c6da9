/*
 * A text formatter that keeps typed text as a string and refuses any edit containing a character
 * other than an ASCII digit.
 */
using System;

using Foundation;

namespace TiffSplitter
{
    /// <summary>
    /// The formatter of the split-page field: only the digits 0 to 9 can be typed.
    /// </summary>
    public class NoOnlyText : NSFormatter
    {
        public override string StringFor(NSObject value)
        {
            return (value == null) ? "" : value.ToString();
        }

        public override bool GetObjectValue(out NSObject obj, string str, out NSString error)
        {
            // The object value is the text itself, not a parsed number.
            obj = new NSString(str);
            error = null;
            return true;
        }

        public override bool IsPartialStringValid(string partialString, out string newString, out NSString error)
        {
            newString = null;
            error = null;
            foreach (char c in partialString)
            {
                // An empty string passes, so the field can be cleared; a sign, a space or a
                // non-ASCII digit fails.
                if (c < '0' || c > '9')
                {
                    return false;
                }
            }
            return true;
        }
    }
}
