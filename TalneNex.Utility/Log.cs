/*
 * Appends timestamped error lines to Log\ErrorLog.txt under the program folder, and swallows every
 * failure so that logging never breaks its caller.
 */
using System;
using System.IO;

namespace TalneNex.Utility
{
    /// <summary>
    /// 错误日志
    /// </summary>
    public static class Log
    {
        private static readonly object m_Lock = new object();

        /// <summary>
        /// 将错误信息追加到程序目录下 Log\ErrorLog.txt，本方法从不抛出异常
        /// </summary>
        public static void SaveErrorLog(string strText)
        {
            try
            {
                string strDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log");
                // The lock serialises appends, so lines written by different threads cannot
                // interleave.
                lock (m_Lock)
                {
                    Directory.CreateDirectory(strDir);
                    // Each call opens, appends to and closes the file, creating it if it is
                    // missing.
                    File.AppendAllText(Path.Combine(strDir, "ErrorLog.txt"), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + strText + Environment.NewLine);
                }
            }
            catch
            {
            }
        }
    }
}
