using System;
using System.Text;

namespace MyClassLibraly.TOOL
{
    /// <summary>
    /// Keeps only characters legal in XML 1.0 text; tab, line feed and carriage return are the only
    /// kept controls.
    /// </summary>
    public static class Sanitize
    {
        /// <summary>
        /// If a string contains a control character such as HTML or XML metacharacter, that character is removed from the string.
        /// </summary>
        /// <param name="s">String to be sanitized.</param>
        /// <returns>The sanitized string is returned.</returns>
        public static string cleaning(string s)
        {
            StringBuilder wResult = null;

            //NULL、空文字の場合
            if(string.IsNullOrEmpty(s) == true) return null;

            try
            {
                wResult = new StringBuilder();

                for (int i = 0; i < s.Length; i++)
                {
                    // A surrogate pair is read as one character, so that the 0x10000-0x10FFFF test
                    // keeps it whole; a lone surrogate unit (0xD800-0xDFFF) matches no range and
                    // is dropped.
                    int w = char.IsSurrogatePair(s, i) ? char.ConvertToUtf32(s, i) : s[i];
                    if (w > 0xFFFF) i++;

                    switch (w)
                    {
                        case 0x09:  // Horizontal Tab
                        case 0x0A:  // Line Feed 
                        case 0x0D:  // Carriage Return
                            wResult.Append(char.ConvertFromUtf32(w));
                            break;
                        default:
                            if ((0x20 <= w && w <= 0xD7FF) ||
                                (0xE000 <= w && w <= 0xFFFD) ||
                                (0x10000 <= w && w <= 0x10FFFF))
                                wResult.Append(char.ConvertFromUtf32(w));
                            break;
                    }
                }

                // Empty or null input returns null, not an empty string, so callers must handle
                // null.
                return wResult.ToString();
            }
            catch
            {
                throw;
            }
        }


    }
}
