/*
 * Stores and reads post history rows in the SQLite History table and binds them to a grid. It also
 * summarizes posts per day as a chart, as tab-separated text, or as a comma-separated file sent as
 * a download. Each method opens its own password-protected connection or passes a statement to
 * DBSQLiteHelper.ExecuteSql, and logs every exception instead of throwing it. InsertHistoryDAL
 * first calls GetAutoAddNum on a separate connection to pick the next history_id, then inserts on
 * a second connection. The three reporting methods share one query that groups rows by the date
 * part of post_time and counts them, so their figures agree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.SQLite;
using System.Data;
using System.Windows.Forms;
using TalneNex.Model;
using TalneNex.DBSqlHelp;
using System.Web;
using System.IO;
using TalneNex.Utility;
using System.Drawing;
using System.Windows.Forms.DataVisualization.Charting;

namespace TalneNex.DAL
{
    /// <summary>
    /// 微博发布历史记录数据库操作类
    /// </summary>
    public class HistoryDAL
    {
        /// <summary>
        /// 读取微博发布历史记录所有数据
        /// </summary>
        /// <returns></returns>
        public List<History> GetAllHistoryDAL()
        {
            // Created before the try block so a failed read still returns the rows mapped so far.
            List<History> list = new List<History>();

            //sql语句
            string strSql = "select * from History";

            try
            {
                //打开数据库
               
                using SQLiteConnection conn = new SQLiteConnection(DBSQLiteHelper.ConnectionSQLite());
                // The password must be set before Open for the encrypted file. Each method repeats
                // this because no connection is kept between calls.
                conn.SetPassword(CommonHelper.SQLITEPASSWORD);
                conn.Open();


                SQLiteCommand cmd = new SQLiteCommand(strSql, conn);
                using SQLiteDataReader reader = cmd.ExecuteReader();

                while (reader.Read())
                {
                    History ns = new History();
                    // int.Parse and Convert.ToDateTime throw on a null or unparseable value. That
                    // ends the loop, and the exception is logged and the partial list returned.
                    ns.HistoryID = int.Parse(reader["history_id"].ToString());
                    ns.HistoryContent = reader["history_content"].ToString();
                    ns.TalneNexType = reader["talnenex_type"].ToString();
                    // post_time goes through ToString before it is parsed, so its text must be a
                    // date the current culture can read.
                    ns.PostTime = Convert.ToDateTime(reader["post_time"].ToString());
                    ns.PostStatus = reader["post_status"].ToString();

                    list.Add(ns);
                }

                reader.Dispose();
                conn.Close();
            }
            catch (Exception ex)
            {
                Log.SaveErrorLog("绑定History -> " + ex.Message);
            }

            return list;
        }

        /// <summary>
        /// 读取微博发布历史记录指定条件数据
        /// </summary>
        /// <param name="strSql">sql语句</param>
        /// <returns>List<History></returns>
        public List<History> GetHistoryByWhereDAL(string strSql)
        {
            // The caller's statement is run unchanged and must return history_id, history_content,
            // talnenex_type, post_time and post_status or the first row throws.
            List<History> list = new List<History>();

            try
            {
               
                using SQLiteConnection conn = new SQLiteConnection(DBSQLiteHelper.ConnectionSQLite());
                conn.SetPassword(CommonHelper.SQLITEPASSWORD);
                conn.Open();

                // The caller's statement runs unchanged, with no parameters.
                SQLiteCommand cmd = new SQLiteCommand(strSql, conn);
                using SQLiteDataReader reader = cmd.ExecuteReader();

                while (reader.Read())
                {
                    History ns = new History();
                    ns.HistoryID = int.Parse(reader["history_id"].ToString());
                    ns.HistoryContent = reader["history_content"].ToString();
                    ns.TalneNexType = reader["talnenex_type"].ToString();
                    ns.PostTime = Convert.ToDateTime(reader["post_time"].ToString());
                    ns.PostStatus = reader["post_status"].ToString();

                    list.Add(ns);
                }

                reader.Dispose();
                conn.Close();
            }
            catch (Exception ex)
            {
                Log.SaveErrorLog("绑定History -> " + ex.Message);
            }

            return list;
        }

        /// <summary>
        /// 添加微博发布历史记录
        /// </summary>
        /// <param name="ns">微博发布历史记录model</param>
        /// <returns>int</returns>
        public int InsertHistoryDAL(History ns)
        {
            // The row count from the insert: 1 on success, and 0 if the insert threw.
            int iFlag = 0;

            //sql语句
            string strSql = "insert into History(history_id,history_content,talnenex_type,post_time,post_status) ";
            // SQLite sets post_time to the current local time, so the model's PostTime is not
            // used.
            strSql += " values(@history_id,@history_content,@talnenex_type,datetime('now','localtime'),@post_status)";
            // GetAutoAddNum runs before the insert on its own connection and returns the highest
            // history_id plus one, for example 12 when the highest is 11. If it fails it returns
            // 0, and that value is bound as the id.
            int iHistoryID = GetAutoAddNum();

            try
            {
                using SQLiteConnection conn = new SQLiteConnection(DBSQLiteHelper.ConnectionSQLite());
                conn.SetPassword(CommonHelper.SQLITEPASSWORD);
                conn.Open();

                SQLiteCommand cmd = new SQLiteCommand(strSql, conn);
                cmd.Parameters.AddWithValue("@history_id", iHistoryID);
                // A null content, type or status becomes an empty string before binding.
                cmd.Parameters.AddWithValue("@history_content", ns.HistoryContent ?? "");
                cmd.Parameters.AddWithValue("@talnenex_type", ns.TalneNexType ?? "");
                cmd.Parameters.AddWithValue("@post_status", ns.PostStatus ?? "");

                //执行sql语句
                iFlag = cmd.ExecuteNonQuery();

                conn.Close();
            }
            catch (Exception ex)
            {
                Log.SaveErrorLog("绑定History -> " + ex.Message);
            }

            return iFlag;
        }

        /// <summary>
        /// 删除微博发布历史记录数据
        /// </summary>
        /// <param name="strSql">sql语句</param>
        /// <returns>int</returns>
        public int DeleteHistoryDAL(string strSql)
        {
            // 0 if ExecuteSql throws; otherwise whatever it returns for the caller's statement.
            int iFlag = 0;

            try
            {
                //执行sql语句
                iFlag = DBSQLiteHelper.ExecuteSql(strSql);
            }
            catch (Exception ex)
            {
                Log.SaveErrorLog("绑定History -> " + ex.Message);
            }

            return iFlag;
        }

        /// <summary>
        /// 修改微博发布历史记录
        /// </summary>
        /// <param name="ns">微博发布历史记录model</param>
        /// <returns>int</returns>
        public int UpdateHistoryDAL(History ns)
        {
            int iFlag = 0;

            //sql语句
            string strSql = "update History set History_content=@history_content where History_id=" + ns.HistoryID;

            try
            {
                using SQLiteConnection conn = new SQLiteConnection(DBSQLiteHelper.ConnectionSQLite());
                conn.SetPassword(CommonHelper.SQLITEPASSWORD);
                conn.Open();

                SQLiteCommand cmd = new SQLiteCommand(strSql, conn);
                cmd.Parameters.AddWithValue("@history_content", ns.HistoryContent ?? "");

                //执行sql语句
                iFlag = cmd.ExecuteNonQuery();

                conn.Close();
            }
            catch (Exception ex)
            {
                Log.SaveErrorLog("绑定History -> " + ex.Message);
            }

            return iFlag;
        }

        /// <summary>
        /// 修改微博发布历史记录
        /// </summary>
        /// <param name="ns">微博发布历史记录model</param>
        /// <returns>int</returns>
        public int UpdateHistoryStautsDAL(History ns)
        {
            // Sets is_post to 0 for one history id through DBSQLiteHelper.ExecuteSql. Returns its
            // result, or 0 on failure.
            int iFlag = 0;

            //sql语句
            string strSql = "update History set is_post=0 where History_id=" + ns.HistoryID;

            try
            {
                //执行sql语句
                iFlag = DBSQLiteHelper.ExecuteSql(strSql);
            }
            catch (Exception ex)
            {
                Log.SaveErrorLog("绑定History -> " + ex.Message);
            }

            return iFlag;
        }

        /// <summary>
        /// 更改发送微博状态
        /// </summary>
        /// <param name="iHistoryID">微博id</param>
        /// <returns>int</returns>
        public int UpdateHistoryPostStatus(int iHistoryID)
        {
            // Has the same shape as UpdateHistoryStautsDAL but writes is_post 2. The two differ
            // only in that value and in the log text.
            int iFlag = 0;

            //sql语句
            string strSql = "update History set is_post=2 where History_id=" + iHistoryID;

            try
            {
                //执行sql语句
                iFlag = DBSQLiteHelper.ExecuteSql(strSql);
            }
            catch (Exception ex)
            {
                Log.SaveErrorLog("更新新闻状态 -> " + ex.Message);
            }

            return iFlag;
        }

        /// <summary>
        /// 绑定微博发布历史记录数据到DataGridView
        /// </summary>
        /// <param name="strSql">sql语句</param>
        public void BindHistoryDAL(DataGridView dgv, string strSql)
        {
            try
            {
                // Only the columns already defined on the grid are shown, each bound by its
                // DataPropertyName, including the ViewDate column added below.
                dgv.AutoGenerateColumns = false;

               
                using SQLiteConnection conn = new SQLiteConnection(DBSQLiteHelper.ConnectionSQLite());
                conn.SetPassword(CommonHelper.SQLITEPASSWORD);
                conn.Open();

                SQLiteCommand cmd = new SQLiteCommand(strSql, conn);
                using SQLiteDataAdapter sda = new SQLiteDataAdapter(cmd);

                DataSet ds = new DataSet();
                sda.Fill(ds, "History");

                //添加ViewDate列
                ds.Tables["History"].Columns.Add("ViewDate", typeof(string));
                // Each row's ViewDate gets post_time converted with ToString into a string column.
                // A NULL post_time gives an empty string.
                for (int i = 0; i < ds.Tables["History"].Rows.Count; i++)
                {
                    DataRow dr = ds.Tables["History"].Rows[i];
                    string strPostTime = dr["post_time"].ToString();
                    dr["ViewDate"] = strPostTime;
                }

                // The grid binds to the table's DefaultView, so sorting in the grid goes through
                // that view.
                dgv.DataSource = ds.Tables["History"].DefaultView;

                sda.Dispose();
                conn.Close();

                //取消默认选中（第一个）
                dgv.CurrentCell = null;
            }
            catch (Exception ex)
            {
                Log.SaveErrorLog("绑定History -> " + ex.Message);
            }
        }

        /// <summary>
        /// 获取自动添加的ID号
        /// </summary>
        public int GetAutoAddNum()
        {
            // Stays 0 when the lookup throws, and InsertHistoryDAL then binds 0 as the id.
            int iNum = 0;

            try
            {
               
                using SQLiteConnection conn = new SQLiteConnection(DBSQLiteHelper.ConnectionSQLite());
                conn.SetPassword(CommonHelper.SQLITEPASSWORD);
                conn.Open();

                // Returns the highest id plus one, or 1 for an empty table. Ids freed by deletes
                // below the maximum are not reused.
                string strSql = "select history_id from History order by history_id desc limit 1";
                SQLiteCommand cmd = new SQLiteCommand(strSql, conn);
                using SQLiteDataReader reader = cmd.ExecuteReader();
                
                if (reader.Read())
                {
                    iNum = int.Parse(reader["history_id"].ToString()) + 1;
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
                Log.SaveErrorLog("绑定History -> " + ex.Message);
            }

            return iNum;
        }

        /// <summary>
        /// 检测History是否存在
        /// </summary>
        /// <param name="strURL">微博URL</param>
        /// <returns>bool</returns>
        public bool CheckHistoryIsExist(string strURL)
        {
            bool IsExist = false;

            try
            {
                //打开数据库
                
                using SQLiteConnection conn = new SQLiteConnection(DBSQLiteHelper.ConnectionSQLite());
                conn.SetPassword(CommonHelper.SQLITEPASSWORD);
                conn.Open();


                string strSql = "select history_id from History where history_id=@history_id";
                SQLiteCommand cmd = new SQLiteCommand(strSql, conn);
                cmd.Parameters.AddWithValue("@history_id", strURL ?? "");
                using SQLiteDataReader reader = cmd.ExecuteReader();

                // Only whether a first row exists is checked; its value is not read. A failed
                // query also returns false.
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

        /// <summary>
        /// 统计每天发送的微博（按照天数统计图表）
        /// </summary>
        /// <param name="chart">图表控件</param>
        /// <param name="strAxisYTitle">Y轴标题</param>
        /// <param name="bShowAsLabel">是否显示数值</param>
        /// <param name="bShowMarker">是否显示标记</param>
        public void ChartForPost(Chart chart, string strAxisYTitle, bool bShowAsLabel, bool bShowMarker)
        {
            try
            {
                // Existing points are cleared first so a repeated call redraws instead of
                // appending. The chart must already hold a series named Series1 and at least one
                // chart area; otherwise the lookup throws and the error is logged.
                chart.Series["Series1"].Points.Clear();

                
                using SQLiteConnection conn = new SQLiteConnection(DBSQLiteHelper.ConnectionSQLite());
                conn.SetPassword(CommonHelper.SQLITEPASSWORD);
                conn.Open();

                // Groups rows by the date part of post_time. For example, posts at 09:00 and 21:30
                // on the same day give one row with cnum 2. Days without posts produce no row and
                // so have no point.
                string strSql = "SELECT strftime('%Y-%m-%d', post_time) AS gdate, COUNT(history_id) AS cnum FROM History GROUP BY strftime('%Y-%m-%d', post_time)";
                SQLiteCommand cmd = new SQLiteCommand(strSql, conn);
                using SQLiteDataReader reader = cmd.ExecuteReader();

                while (reader.Read())
                {
                    string strTime = reader["gdate"].ToString();
                    string strNum = reader["cnum"].ToString();

                    // X is the date text and Y is the count text. Points are added in the order
                    // the reader returns the groups.
                    chart.Series["Series1"].Points.AddXY(strTime, strNum);
                }

                reader.Dispose();
                conn.Close();


                //设置图表显示样式
                chart.Series["Series1"].IsVisibleInLegend = false;
                //显示数值
                chart.Series["Series1"].IsValueShownAsLabel = bShowAsLabel;

                // Markers are styled only when requested. Otherwise the series keeps whatever
                // marker settings it already had.
                if (bShowMarker)
                {
                    //设置标记点类型（Cross, Diamond , Square ,Star10:, Triangle,Circle）
                    chart.Series["Series1"].MarkerStyle = MarkerStyle.Circle;
                    //大小
                    chart.Series["Series1"].MarkerSize = 10;
                    //颜色
                    chart.Series["Series1"].MarkerColor = Color.FromArgb(150, 203, 40);
                    //边框颜色
                    chart.Series["Series1"].MarkerBorderColor = Color.FromArgb(255, 251, 222);
                    //边框宽度
                    chart.Series["Series1"].MarkerBorderWidth = 1;
                }

                // Color, width, chart type and axis styling are set after loading the points on
                // every call, so any earlier values for these are overwritten.
                chart.Series["Series1"].Color = Color.FromArgb(150, 203, 40);
                chart.Series["Series1"].BorderWidth = 3;
                chart.Series["Series1"].ChartType = SeriesChartType.Line;

                //左边灰线颜色
                chart.ChartAreas[0].AxisX.MajorGrid.LineColor = Color.FromArgb(247, 227, 173);
                //下方横线颜色
                chart.ChartAreas[0].AxisY.MajorGrid.LineColor = Color.FromArgb(247, 227, 173);

               
                chart.ChartAreas[0].BackColor = Color.FromArgb(255, 251, 222);
                chart.ChartAreas[0].AxisX.LineColor = Color.FromArgb(123, 65, 16);
                chart.ChartAreas[0].AxisX.LineWidth = 2;
                // The X axis title includes today's date in the yyyy年M月d日 pattern, so it changes
                // with the day the chart is drawn.
                chart.ChartAreas[0].AxisX.Title = "微博成功发送走势图(" + DateTime.Now.ToString("yyyy年M月d日") + ") http://www.sample-site.example";
                chart.ChartAreas[0].AxisX.MajorTickMark.LineColor = Color.FromArgb(123, 65, 16);
                chart.ChartAreas[0].AxisX.MajorTickMark.LineWidth = 2;

                chart.ChartAreas[0].AxisY.LineColor = Color.FromArgb(123, 65, 16);
                chart.ChartAreas[0].AxisY.LineWidth = 2;
                // The Y axis title is the only text that comes from the caller.
                chart.ChartAreas[0].AxisY.Title = strAxisYTitle;
                chart.ChartAreas[0].AxisY.MajorTickMark.LineColor = Color.FromArgb(123, 65, 16);
                chart.ChartAreas[0].AxisY.MajorTickMark.LineWidth = 2;
            }
            catch (Exception ex)
            {
                Log.SaveErrorLog("绘制发送微博历史记录图表 -> " + ex.Message);
            }
        }

        /// <summary>
        /// 导出发布历史记录为Txt格式
        /// </summary>
        /// <returns>发布历史记录</returns>
        public string ExportPostHistoryForTxt()
        {
            // Starts empty so that a failed query still returns the header line on its own.
            string strHistory = "";

            try
            {
                
                using SQLiteConnection conn = new SQLiteConnection(DBSQLiteHelper.ConnectionSQLite());
                conn.SetPassword(CommonHelper.SQLITEPASSWORD);
                conn.Open();

                // Numbering starts at 1 because the header line uses 0 in the same column.
                int i = 1;

                string strSql = "SELECT strftime('%Y-%m-%d', post_time) AS gdate, COUNT(history_id) AS cnum FROM History GROUP BY strftime('%Y-%m-%d', post_time)";
                SQLiteCommand cmd = new SQLiteCommand(strSql, conn);
                using SQLiteDataReader reader = cmd.ExecuteReader();

                while (reader.Read())
                {
                    string strTime = reader["gdate"].ToString();
                    string strNum = reader["cnum"].ToString();

                    // Each line is the index, the date and the count, separated by tabs and ended
                    // with CRLF. For example, the first day with 5 posts gives 1, that date and 5.
                    string strLine = i + "\t" + strTime + "\t" + strNum + "\r\n";

                    strHistory += strLine;

                    i++;
                }

                reader.Dispose();
                conn.Close();
            }
            catch (Exception ex)
            {
                Log.SaveErrorLog("导出发布微博历史记录 -> " + ex.Message);
            }

            // The header is prepended after the try block, so it is present even when the query
            // fails.
            return "0\t日期\t发送数量\r\n" + strHistory;
        }

        /// <summary>
        /// 导出发布历史记录为Excel表格
        /// </summary>
        /// <param name="strPath">导出路径（../Excel/）</param>
        /// <param name="strFileName">导出文件名（2013年5月27日.xls）</param>
        public void ExportPostHistoryForExcel(string strPath, string strFileName)
        {
            try
            {
               
                using SQLiteConnection conn = new SQLiteConnection(DBSQLiteHelper.ConnectionSQLite());
                conn.SetPassword(CommonHelper.SQLITEPASSWORD);
                conn.Open();

                string strSql = "SELECT strftime('%Y-%m-%d', post_time) AS gdate, COUNT(history_id) AS cnum FROM History GROUP BY strftime('%Y-%m-%d', post_time)";
                using SQLiteDataAdapter sda = new SQLiteDataAdapter(strSql, conn);

                DataSet ds = new DataSet();
                sda.Fill(ds, "History");
                DataTable dt = ds.Tables["History"];


                int i = 1;

                // The path is joined by plain concatenation, so strPath must already end with a
                // directory separator.
                string strFilePath = strPath + strFileName;
                using FileStream objFileStream = new FileStream(strFilePath, FileMode.Create, FileAccess.Write);
                // FileMode.Create replaces any existing file of the same name. The text is written
                // in the gb2312 encoding.
                StreamWriter objStreamWriter = new StreamWriter(objFileStream, Encoding.GetEncoding("gb2312"));

                //写标题 
                objStreamWriter.WriteLine("序号,日期,发送数量");

                //写内容 
                foreach (DataRow dr in dt.Rows)
                {
                    // Each line is the index, the date and the count joined by commas. Neither
                    // value contains a comma, so no quoting is needed.
                    objStreamWriter.WriteLine(i + "," + dr["gdate"] + "," + dr["cnum"]);

                    i++;
                }

                // Closing the writer flushes it and closes the underlying file stream, which must
                // happen before WriteFile reads the file back.
                objStreamWriter.Close();


                //下载Excel表格
                HttpContext.Current.Response.AddHeader("Content-Disposition", "attachment; filename=" + HttpContext.Current.Server.UrlEncode(strFileName));
                // This step needs a current HTTP request; outside one, HttpContext.Current is
                // null, and the resulting exception is logged.
                HttpContext.Current.Response.ContentType = "application/ms-excel";
                HttpContext.Current.Response.WriteFile(strFilePath);
                // Response.End stops the request by throwing, so the disposal lines after it are
                // not reached on that path; the using declarations release the file and connection.
                HttpContext.Current.Response.End();


                sda.Dispose();
                conn.Close();

            }
            catch (Exception ex)
            {
                Log.SaveErrorLog("导出历史记录到Excel -> " + ex.Message);
            }
        }
    }
}
