/*
 * Reads, inserts, updates and deletes rows of the SQLite ExpressSearch table, and binds query
 * results to a grid. Each method opens its own password-protected connection or hands a statement
 * to DBSQLiteHelper.ExecuteSql, so no connection or state is shared between calls. Every method
 * catches all exceptions, logs the message and returns its default: an empty or partial list, 0,
 * or false. Several methods take a complete SQL statement from the caller and run it unchanged, so
 * the caller decides the filtering and ordering.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SQLite;
using System.Data;
using System.Windows.Forms;
using TalneNex.Model;
using TalneNex.DBSqlHelp;
using TalneNex.Utility;


namespace TalneNex.DAL
{
    /// <summary>
    /// 快递查询数据库操作类
    /// </summary>
    public class ExpressSearchDAL
    {
        /// <summary>
        /// 读取快递查询所有数据
        /// </summary>
        /// <returns></returns>
        public List<ExpressSearch> GetAllExpressSearchDAL()
        {
            // Created before the try block so the catch path still returns it, whether it is empty
            // or partly filled.
            List<ExpressSearch> list = new List<ExpressSearch>();

            //sql语句
            string strSql = "select * from ExpressSearch";

            try
            {
                //打开数据库
              
                using SQLiteConnection conn = new SQLiteConnection(DBSQLiteHelper.ConnectionSQLite());
                // The password has to be set before Open so the encrypted database file can be
                // read. Every method repeats this pair because none of them keeps a connection.
                conn.SetPassword(CommonHelper.SQLITEPASSWORD);
                conn.Open();


                SQLiteCommand cmd = new SQLiteCommand(strSql, conn);
                using SQLiteDataReader reader = cmd.ExecuteReader();

                // Each row maps onto one ExpressSearch. The column names used below must match the
                // table exactly, because the reader's name indexer throws on an unknown column.
                while (reader.Read())
                {
                    ExpressSearch es = new ExpressSearch();
                    // int.Parse throws on a null or non-numeric kuaidi_id, which ends the loop and
                    // returns only the rows already added. is_catch is a bit column read back as a
                    // Boolean, which Convert.ToInt32 turns into 1 or 0.
                    es.KuaiDiID = int.Parse(reader["kuaidi_id"].ToString());
                    // ToString on a DBNull gives an empty string, so NULL text columns come back
                    // as "" rather than null.
                    es.StatusID = reader["status_id"].ToString();
                    es.ScreenName = reader["screen_name"].ToString();
                    es.ExpressContent = reader["express_content"].ToString();
                    es.IsCatch = Convert.ToInt32(reader["is_catch"]);
                    // add_date is taken through ToString rather than parsed, so its text is
                    // whatever the provider returns for that column.
                    es.AddDate = reader["add_date"].ToString();

                    list.Add(es);
                }

                // The using declarations dispose the reader and connection again at the end of the
                // scope. A second dispose has no further effect.
                reader.Dispose();
                conn.Close();
            }
            catch (Exception ex)
            {
                // The exception is swallowed after logging, so callers cannot tell a failed read
                // from an empty table.
                Log.SaveErrorLog("绑定ExpressSearch -> " + ex.Message);
            }

            return list;
        }

        /// <summary>
        /// 读取快递查询指定条件数据
        /// </summary>
        /// <param name="strSql">sql语句</param>
        /// <returns>List<ExpressSearch></returns>
        public List<ExpressSearch> GetExpressSearchByWhereDAL(string strSql)
        {
            // Uses the same mapping as GetAllExpressSearchDAL. The caller's statement must return
            // kuaidi_id, status_id, screen_name, express_content, is_catch and add_date, or
            // reading the first row throws and an empty list comes back.
            List<ExpressSearch> list = new List<ExpressSearch>();

            try
            {
               
                using SQLiteConnection conn = new SQLiteConnection(DBSQLiteHelper.ConnectionSQLite());
                conn.SetPassword(CommonHelper.SQLITEPASSWORD);
                conn.Open();

                // strSql runs exactly as given, with no parameters, so it carries its own WHERE
                // and ORDER BY.
                SQLiteCommand cmd = new SQLiteCommand(strSql, conn);
                using SQLiteDataReader reader = cmd.ExecuteReader();

                while (reader.Read())
                {
                    ExpressSearch es = new ExpressSearch();
                    es.KuaiDiID = int.Parse(reader["kuaidi_id"].ToString());
                    es.StatusID = reader["status_id"].ToString();
                    es.ScreenName = reader["screen_name"].ToString();
                    es.ExpressContent = reader["express_content"].ToString();
                    es.IsCatch = Convert.ToInt32(reader["is_catch"]);
                    es.AddDate = reader["add_date"].ToString();
                    

                    list.Add(es);
                }

                reader.Dispose();
                conn.Close();
            }
            catch (Exception ex)
            {
                Log.SaveErrorLog("绑定ExpressSearch -> " + ex.Message);
            }

            return list;
        }

        /// <summary>
        /// 添加微博快递查询记录
        /// </summary>
        /// <param name="es">微博快递查询model</param>
        /// <returns>int</returns>
        public int InsertExpressSearchDAL(ExpressSearch es)
        {
            // Holds the row count from ExecuteNonQuery: 1 after a successful insert, and 0 if
            // anything threw.
            int iFlag = 0;

            //sql语句
            string strSql = "insert into ExpressSearch(kuaidi_id,status_id,screen_name,express_content,is_catch,add_date) ";
            // SQLite fills add_date with the current local time, so any AddDate set on the model
            // is ignored.
            strSql += " values(@kuaidi_id,@status_id,@screen_name,@express_content,@is_catch,datetime('now','localtime'))";

            try
            {
                using SQLiteConnection conn = new SQLiteConnection(DBSQLiteHelper.ConnectionSQLite());
                conn.SetPassword(CommonHelper.SQLITEPASSWORD);
                conn.Open();

                SQLiteCommand cmd = new SQLiteCommand(strSql, conn);
                // The id comes from the model and is not computed here, so the caller supplies it,
                // for example from GetAutoAddNum.
                cmd.Parameters.AddWithValue("@kuaidi_id", es.KuaiDiID);
                cmd.Parameters.AddWithValue("@status_id", es.StatusID);
                // A null screen name or content becomes an empty string before binding. StatusID
                // and IsCatch are bound unchanged.
                cmd.Parameters.AddWithValue("@screen_name", es.ScreenName ?? "");
                cmd.Parameters.AddWithValue("@express_content", es.ExpressContent ?? "");
                cmd.Parameters.AddWithValue("@is_catch", es.IsCatch);

                //执行sql语句
                iFlag = cmd.ExecuteNonQuery();

                conn.Close();
            }
            catch (Exception ex)
            {
                Log.SaveErrorLog("绑定ExpressSearch -> " + ex.Message);
            }

            return iFlag;
        }

        /// <summary>
        /// 删除快递查询数据
        /// </summary>
        /// <param name="strSql">sql语句</param>
        /// <returns>int</returns>
        public int DeleteExpressSearchDAL(string strSql)
        {
            // Returns whatever DBSQLiteHelper.ExecuteSql gives for the caller's statement, or 0 if
            // it throws.
            int iFlag = 0;

            try
            {
                //执行sql语句
                iFlag = DBSQLiteHelper.ExecuteSql(strSql);
            }
            catch (Exception ex)
            {
                Log.SaveErrorLog("绑定ExpressSearch -> " + ex.Message);
            }

            return iFlag;
        }

        /// <summary>
        /// 修改快递查询记录 是否抓取
        /// </summary>
        /// <param name="es">微博快递查询model</param>
        /// <returns>int</returns>
        public int UpdateExpressSearchDAL(ExpressSearch es)
        {
            int iFlag = 0;

            //sql语句
            string strSql = "update ExpressSearch set is_catch=" + es.IsCatch + " where kuaidi_id=" + es.KuaiDiID;

            try
            {
                //执行sql语句
                iFlag = DBSQLiteHelper.ExecuteSql(strSql);
            }
            catch (Exception ex)
            {
                Log.SaveErrorLog("绑定ExpressSearch -> " + ex.Message);
            }

            return iFlag;
        }

        /// <summary>
        /// 绑定ExpressSearch数据到DataGridView
        /// </summary>
        /// <param name="strSql">sql语句</param>
        public void BindExpressSearchDAL(DataGridView dgv, string strSql)
        {
            try
            {
                // With generation off, the grid shows only the columns already defined on it, each
                // bound by its DataPropertyName to a table column, including ViewCatch.
                dgv.AutoGenerateColumns = false;

                
                using SQLiteConnection conn = new SQLiteConnection(DBSQLiteHelper.ConnectionSQLite());
                conn.SetPassword(CommonHelper.SQLITEPASSWORD);
                conn.Open();

                SQLiteCommand cmd = new SQLiteCommand(strSql, conn);
                using SQLiteDataAdapter sda = new SQLiteDataAdapter(cmd);

                DataSet ds = new DataSet();
                // The table name given here is the one the lines below use to look the table up.
                sda.Fill(ds, "ExpressSearch");

                // ViewCatch is a display column added after the fill. It holds yes or no text for
                // each row's is_catch.
                ds.Tables["ExpressSearch"].Columns.Add("ViewCatch", typeof(string));
                for (int i = 0; i < ds.Tables["ExpressSearch"].Rows.Count; i++)
                {
                    DataRow dr = ds.Tables["ExpressSearch"].Rows[i];
                    // is_catch is converted as a value, so a Boolean and the integers 0 and 1
                    // that the insert stores both read as false or true.
                    if (Convert.ToBoolean(dr["is_catch"]))
                    {
                        dr["ViewCatch"] = "是";
                    }
                    else
                    {
                        dr["ViewCatch"] = "否";
                    }
                    
                }

                // Binding the DefaultView lets the grid sort through the view without running
                // another query.
                dgv.DataSource = ds.Tables["ExpressSearch"].DefaultView;

                sda.Dispose();
                conn.Close();

                //取消默认选中（第一个）
                dgv.CurrentCell = null;
            }
            catch (Exception ex)
            {
                Log.SaveErrorLog("绑定ExpressSearch -> " + ex.Message);
            }
        }

        /// <summary>
        /// 获取自动添加的ID号
        /// </summary>
        public int GetAutoAddNum()
        {
            // Stays 0 if the query throws, so a return of 0 means failure rather than a usable id.
            int iNum = 0;

            try
            {
               
                using SQLiteConnection conn = new SQLiteConnection(DBSQLiteHelper.ConnectionSQLite());
                conn.SetPassword(CommonHelper.SQLITEPASSWORD);
                conn.Open();

                // Takes the largest kuaidi_id and adds one. For example, ids 3, 7 and 5 give 8,
                // and an empty table gives 1. Gaps left by deletes below the maximum are not
                // reused.
                string strSql = "select kuaidi_id from ExpressSearch order by kuaidi_id desc limit 1";
                SQLiteCommand cmd = new SQLiteCommand(strSql, conn);
                using SQLiteDataReader reader = cmd.ExecuteReader();
                
                if (reader.Read())
                {
                    iNum = int.Parse(reader["kuaidi_id"].ToString()) + 1;
                }
                else
                {
                    iNum = 1;
                }

                reader.Dispose();
                conn.Close();
            }
            catch (Exception ex)
            {
                Log.SaveErrorLog("绑定ExpressSearch -> " + ex.Message);
            }

            return iNum;
        }

        /// <summary>
        /// 检测ExpressSearch是否存在
        /// </summary>
        /// <param name="strStatusID">微博ID</param>
        /// <returns>bool</returns>
        public bool CheckStatusIsExist(string strStatusID)
        {
            // Only whether a first row exists matters. A failed query also reports false.
            bool IsExist = false;

            try
            {
               
                using SQLiteConnection conn = new SQLiteConnection(DBSQLiteHelper.ConnectionSQLite());
                conn.SetPassword(CommonHelper.SQLITEPASSWORD);
                conn.Open();


                string strSql = "select kuaidi_id from ExpressSearch where status_id=@status_id";
                SQLiteCommand cmd = new SQLiteCommand(strSql, conn);
                // The status id is bound as a parameter and compared as given.
                cmd.Parameters.AddWithValue("@status_id", strStatusID);
                using SQLiteDataReader reader = cmd.ExecuteReader();

                if (reader.Read())
                {
                    IsExist = true;
                }
                else
                {
                    IsExist = false;
                }

                reader.Dispose();
                conn.Close();
            }
            catch (Exception ex)
            {
                Log.SaveErrorLog("检测是否已存在数据库中 -> " + ex.Message);
            }

            return IsExist;
        }
    }
}
