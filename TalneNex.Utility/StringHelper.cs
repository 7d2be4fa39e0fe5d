/*
 * Strips HTML comments and tags from text, and measures length with non-ASCII characters counted
 * as two.
 */
using System.Text.RegularExpressions;

namespace TalneNex.Utility
{
    /// <summary>
    /// 字符串处理
    /// </summary>
    public static class StringHelper
    {
        /// <summary>
        /// 去掉HTML注释和标签
        /// </summary>
        public static string CleanHtml(string strHtml)
        {
            // Comments are removed first and lazily, so any tags inside a comment go with it.
            strHtml = Regex.Replace(strHtml, @"<!--[\s\S]*?-->", "");
            return Regex.Replace(strHtml, @"<[^>]*>", "");
        }

        /// <summary>
        /// 字符长度：非ASCII字符算2，ASCII字符算1
        /// </summary>
        public static int GetStringLen(string strText)
        {
            int iLen = 0;
            foreach (char c in strText)
            {
                // For "ab中" this gives 1 + 1 + 2 = 4; each half of a surrogate pair counts as 2.
                iLen += c < 128 ? 1 : 2;
            }
            return iLen;
        }
    }
}
