/*
 * Data access for the CatchList table in a password-protected SQLite database, mapping rows to
 * TalneNex.Model.CatchList objects or binding them to a WinForms grid. The two readers and the
 * grid binder each open their own connection and set the password before opening it; the insert,
 * update and delete methods pass SQL text to DBSQLiteHelper.ExecuteSql. Every method catches
 * exceptions, logs the message and returns a default (an empty or partial list, 0, or an unchanged
 * grid) rather than rethrowing.
 */
using System;
using System.Collections.Generic;
using TalneNex.Model;
using System.Data;
using System.Data.SQLite;
using System.Windows.Forms;
using TalneNex.Utility;
using TalneNex.DBSqlHelp;

namespace TalneNex.DAL
{
    public class CatchListDAL
    {
        #region 返回集合对象
        /// <summary>
        /// 获得数据列表
        /// </summary>
        public List<TalneNex.Model.CatchList> GetAllCatchListDAL()
        {
            // The list is created before the try block, so a failed query still returns a list,
            // possibly empty, and never null.
            List<TalneNex.Model.CatchList> listInfo = new List<TalneNex.Model.CatchList>();
            string strSql = "select * from CatchList";
            try
            {
                using SQLiteConnection sqlCon = new SQLiteConnection(DBSQLiteHelper.ConnectionSQLite());
                // System.Data.SQLite applies the password when the connection opens, so
                // SetPassword must come before Open.
                sqlCon.SetPassword(CommonHelper.SQLITEPASSWORD);
                sqlCon.Open();
                SQLiteCommand sqlCom = new SQLiteCommand(strSql, sqlCon);
                using SQLiteDataReader sqlReader = sqlCom.ExecuteReader();
                while (sqlReader.Read())
                {
                    TalneNex.Model.CatchList model = new TalneNex.Model.CatchList();
                    // A null catch_id becomes an empty string here, and int.Parse then throws; the
                    // catch block keeps the rows already added, so callers can receive a partial
                    // list.
                    model.CatchId = int.Parse(sqlReader["catch_id"].ToString());
                    model.CatchWebname = sqlReader["catch_webname"].ToString();
                    model.CatchChannelname = sqlReader["catch_channelname"].ToString();
                    model.CatchUrl = sqlReader["catch_url"].ToString();
                    listInfo.Add(model);
                }
                // The using declarations dispose the reader and connection again at the end of the
                // block.
                sqlReader.Dispose();
                sqlCon.Close();
            }
            catch (Exception ex)
            {
                // Errors are only logged, so an empty list cannot be told apart from a failed
                // query.
                Log.SaveErrorLog("绑定CatchList -> " + ex.Message);
            }
            return listInfo;
        }
        #endregion

        #region 返回集合对象--条件检索
        /// <summary>
        /// 获得数据列表
        /// </summary>
        public List<TalneNex.Model.CatchList> GetCatchListByWhereDAL(string strSql)
        {
            // strSql is run exactly as given, so the caller's query must return catch_id,
            // catch_webname, catch_channelname and catch_url, or the indexer lookups throw.
            List<TalneNex.Model.CatchList> listInfo = new List<TalneNex.Model.CatchList>();
            try
            {
                using SQLiteConnection sqlCon = new SQLiteConnection(DBSQLiteHelper.ConnectionSQLite());
                sqlCon.SetPassword(CommonHelper.SQLITEPASSWORD);
                sqlCon.Open();
                SQLiteCommand sqlCom = new SQLiteCommand(strSql, sqlCon);
                using SQLiteDataReader sqlReader = sqlCom.ExecuteReader();
                while (sqlReader.Read())
                {
                    TalneNex.Model.CatchList model = new TalneNex.Model.CatchList();
                    model.CatchId = int.Parse(sqlReader["catch_id"].ToString());
                    model.CatchWebname = sqlReader["catch_webname"].ToString();
                    model.CatchChannelname = sqlReader["catch_channelname"].ToString();
                    model.CatchUrl = sqlReader["catch_url"].ToString();
                    listInfo.Add(model);
                }
                sqlReader.Dispose();
                sqlCon.Close();
            }
            catch (Exception ex)
            {
                Log.SaveErrorLog("绑定CatchList -> " + ex.Message);
            }
            return listInfo;
        }
        #endregion

        #region 添加数据
        /// <summary>
        /// 添加数据
        /// </summary>
        public int InsertCatchListDAL(TalneNex.Model.CatchList ct)
        {
            int result = 0;
            // Text fields pass through EscapeSql so embedded quotes stay inside their literals;
            // numeric fields are concatenated directly.
            string strSql = "insert into CatchList(catch_id,catch_webname,catch_channelname,catch_url,is_catch)  values(" + ct.CatchId + ",'" + EscapeSql(ct.CatchWebname) + "','" + EscapeSql(ct.CatchChannelname) + "','"
                    + EscapeSql(ct.CatchUrl) + "'," + ct.IsCatch+ ")";
            try
            {
                // result keeps 0 when ExecuteSql throws, and otherwise holds whatever ExecuteSql
                // returns.
                result = DBSQLiteHelper.ExecuteSql(strSql);
            }
            catch (Exception ex)
            {
                Log.SaveErrorLog("绑定CatchList -> " + ex.Message);
            }
            return result;
        }

        /// <summary>
        /// 转义字符串中的单引号
        /// </summary>
        private static string EscapeSql(string value)
        {
            // Doubling each quote keeps it as text inside a SQL literal, e.g. O'Brien becomes
            // O''Brien; null stays null, and concatenating null adds nothing, so the column
            // receives ''.
            return value == null ? null : value.Replace("'", "''");
        }
        #endregion

        #region 删除数据
        /// <summary>
        /// 删除数据
        /// </summary>
        public int DeleteCatchListDAL(string strSql)
        {
            int deletecount = 0;
            try
            {
                // The caller supplies the whole statement, including its where clause; 0 is
                // returned when it throws.
                deletecount = DBSQLiteHelper.ExecuteSql(strSql);
            }
            catch (Exception ex)
            {
                Log.SaveErrorLog("绑定CatchList -> " + ex.Message);
            }
            return deletecount;
        }
        #endregion

        #region 修改数据
        /// <summary>
        /// 修改数据
        /// </summary>
        public int UpdateCatchListDAL(TalneNex.Model.CatchList ct)
        {
            int updatecount = 0;
            // Only is_catch changes, matched on catch_id; the name, channel and URL on ct are
            // ignored.
            string strSql = "update CatchList set is_catch=" + ct.IsCatch + " where catch_id=" + ct.CatchId;
            try
            {
                updatecount = DBSQLiteHelper.ExecuteSql(strSql);
            }
            catch (Exception ex)
            {
                Log.SaveErrorLog("绑定CatchList -> " + ex.Message);
            }
            return updatecount;
        }
        #endregion

        #region 绑定列表-查询
        /// <summary>
        /// 绑定数据集合
        /// </summary>
        public void BindCatchListDAL(System.Windows.Forms.DataGridView dgv, string strSql)
        {
            try
            {
                // With auto-generation off, the grid shows only columns defined on it whose
                // DataPropertyName matches a table column, such as ViewCatch.
                dgv.AutoGenerateColumns = false;
                using SQLiteConnection sqlCon = new SQLiteConnection(DBSQLiteHelper.ConnectionSQLite());
                sqlCon.SetPassword(CommonHelper.SQLITEPASSWORD);
                sqlCon.Open();
                SQLiteCommand sqlCom = new SQLiteCommand(strSql, sqlCon);
                using SQLiteDataAdapter sqlAdapter = new SQLiteDataAdapter(sqlCom);
                DataSet ds = new DataSet();
                // Naming the table CatchList lets the following lines fetch it by that name.
                sqlAdapter.Fill(ds, "CatchList");
                //创建参照于原来的列的新列
                ds.Tables["CatchList"].Columns.Add("ViewCatch", typeof(string));//新列
                //计算新列的值
                for (int i = 0; i < ds.Tables["CatchList"].Rows.Count; i++)
                {
                    DataRow dr = ds.Tables["CatchList"].Rows[i];
                    // is_catch is converted as a value, so a Boolean and the integers 0 and 1
                    // both read as false or true.
                    if (System.Convert.ToBoolean(dr["is_catch"]) == true)
                    {
                        // The display text replaces the raw is_catch value for the grid.
                        dr["ViewCatch"] = "采集";
                    }
                    else
                    {
                        dr["ViewCatch"] = "不采集";
                    }

                }
                // Binding to DefaultView lets the grid sort and filter without changing the
                // underlying table.
                dgv.DataSource = ds.Tables["CatchList"].DefaultView;
                sqlAdapter.Dispose();
                sqlCon.Close();
                //无高亮
                dgv.CurrentCell = null;
            }
            catch (System.Exception ex)
            {
                // A failure part-way through can leave AutoGenerateColumns already turned off
                // while the DataSource keeps its old value.
                Log.SaveErrorLog("绑定CatchList -> " + ex.Message);
            }
        }
        #endregion
    }
}
