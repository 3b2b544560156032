/*
 * Builds the uppercase letters A to Z as one-character strings.
 */
using System.Collections.Generic;
using DevExpress.XtraEditors;

namespace CopyMouseAndKeys
{
    class CommonHelper
    {
        /// <summary>
        /// 获取字母键集合A-Z
        /// </summary>
        /// <returns></returns>
        public static List<string> GetLetters()
        {
            List<string> ls = new List<string>();
            // 65 and 90 are the ASCII codes of 'A' and 'Z', giving 26 entries.
            for (int i = 65; i <= 90; i++)
            {
                ls.Add(((char)i).ToString());
            }
            return ls;
        }
    }
}
