/*
 * Gives callers the connection string of a password-protected SQLite file in the program folder,
 * creating the file from an embedded schema script when it is absent. ExecuteSql repeats that file
 * check before every statement, and Execute opens, uses and closes a new connection each time.
 */
using System;
using System.Data.SQLite;
using System.IO;
using TalneNex.Utility;

namespace TalneNex.DBSqlHelp
{
    /// <summary>
    /// 程序目录下的加密SQLite数据库
    /// </summary>
    public static class DBSQLiteHelper
    {
        private static readonly object m_Lock = new object();

        /// <summary>
        /// 数据库连接字符串；数据库文件不存在时按 TalneNex.sql 创建（带密码）
        /// </summary>
        public static string ConnectionSQLite()
        {
            string strFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TalneNex.db");
            string strConn = "Data Source=" + strFile;
            // The lock stops two threads from both finding no file and both running the schema
            // script.
            lock (m_Lock)
            {
                if (!File.Exists(strFile))
                {
                    string strSchema;
                    // If no resource named TalneNex.sql is embedded, the stream is null,
                    // StreamReader throws and no connection string is returned.
                    using (StreamReader sr = new StreamReader(typeof(DBSQLiteHelper).Assembly.GetManifestResourceStream("TalneNex.sql")))
                    {
                        strSchema = sr.ReadToEnd();
                    }
                    Execute(strConn, strSchema);
                }
            }
            return strConn;
        }

        /// <summary>
        /// 执行SQL语句，返回影响的行数；出错时抛出异常
        /// </summary>
        public static int ExecuteSql(string strSql)
        {
            return Execute(ConnectionSQLite(), strSql);
        }

        private static int Execute(string strConn, string strSql)
        {
            using (SQLiteConnection conn = new SQLiteConnection(strConn))
            {
                // The password is set before Open, so the same key is used when the file is first
                // created and on every later open.
                conn.SetPassword(CommonHelper.SQLITEPASSWORD);
                conn.Open();
                using (SQLiteCommand cmd = new SQLiteCommand(strSql, conn))
                {
                    return cmd.ExecuteNonQuery();
                }
            }
        }
    }
}
