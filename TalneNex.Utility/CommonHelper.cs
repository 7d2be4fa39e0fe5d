/*
 * Holds the SQLite database password and builds strings of random decimal digits from one
 * generator shared by all callers.
 */
using System;
using System.Text;

namespace TalneNex.Utility
{
    /// <summary>
    /// 公共方法
    /// </summary>
    public static class CommonHelper
    {
        /// <summary>
        /// 数据库密码
        /// </summary>
        public const string SQLITEPASSWORD = "TalneNex@2013";

        private static readonly Random m_Random = new Random();

        /// <summary>
        /// 生成指定位数的随机数字
        /// </summary>
        public static string GenerateRandomNum(int iLength)
        {
            StringBuilder sb = new StringBuilder();
            // Random is not thread-safe, so every call locks the one shared instance while drawing
            // digits.
            lock (m_Random)
            {
                for (int i = 0; i < iLength; i++)
                {
                    // Next(10) gives 0 to 9, so a length of 3 might yield "407"; leading zeros
                    // stay, and a length of 0 or less gives an empty string.
                    sb.Append(m_Random.Next(10));
                }
            }
            return sb.ToString();
        }
    }
}
