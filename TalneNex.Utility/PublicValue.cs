/*
 * Collects status messages in one process-wide buffer that only grows. GetMessage returns the
 * whole history, so callers redisplay everything after each save.
 */
using System.Text;

namespace TalneNex.Utility
{
    /// <summary>
    /// 进程内共享的采集消息
    /// </summary>
    public static class PublicValue
    {
        private static readonly StringBuilder m_Message = new StringBuilder();

        /// <summary>
        /// 保存一条消息（每条一行）
        /// </summary>
        public static void SaveMessage(string strMessage)
        {
            lock (m_Message)
            {
                // Every message ends with CRLF, so a message that itself begins with CRLF leaves a
                // blank line before it.
                m_Message.Append(strMessage).Append("\r\n");
            }
        }

        /// <summary>
        /// 按顺序返回已保存的全部消息
        /// </summary>
        public static string GetMessage()
        {
            lock (m_Message)
            {
                return m_Message.ToString();
            }
        }
    }
}
