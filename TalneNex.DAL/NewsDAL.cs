/*
 * Reads and writes the News table of a password-protected SQLite database. It turns the rows into
 * News objects, a DataGridView source, a three-line chart, and tab-separated or comma-separated
 * exports. Every method opens its own connection from DBSQLiteHelper.ConnectionSQLite(), sets
 * CommonHelper.SQLITEPASSWORD before Open, and closes it before returning, so no connection is
 * shared between calls. Publication state lives in the is_post column: UpdateNewsPostStatus writes
 * 2 and UpdateNewsPostStatusNo writes 1, and the grid, chart and exports read those values back.
 * Most methods catch every exception, log it with Log.SaveErrorLog and return an empty list, 0 or
 * false; GetArticleCountNum does not, and relies on its callers' try blocks.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Windows.Forms;
using System.IO;
using System.Web;
using System.Text;
using System.Data;
using TalneNex.Utility;
using TalneNex.Model;
using TalneNex.DBSqlHelp;
using System.Windows.Forms.DataVisualization.Charting;
using System.Drawing;

namespace TalneNex.DAL
{
    /// <summary>
    /// Holds no fields, so any instance can be created per call; all state is in the database.
    /// </summary>
    public class NewsDAL
    {
        /// <summary>
        /// 获取所有新闻
        /// </summary>
        /// <returns></returns>
        public List<News> GetAllNewsDAL()
        {
            // Rows already added stay in this list if a later row throws, so on failure the caller
            // gets a partial list rather than an empty one.
            List<News> lst = new List<News>();
            string strSql = "select * from News";

            try
            {
                using SQLiteConnection conn = new SQLiteConnection(DBSQLiteHelper.ConnectionSQLite());
                // The password has to be set before Open so the encrypted database can be read.
                conn.SetPassword(CommonHelper.SQLITEPASSWORD);
                conn.Open();
                SQLiteCommand cmd = new SQLiteCommand(strSql, conn);
                using SQLiteDataReader dr = cmd.ExecuteReader();
                while (dr.Read())
                {
                    News ns = new News();
                    // news_id and catch_id go through int.Parse on their text form, so a NULL or
                    // non-numeric value throws and ends the loop at that row.
                    ns.NewsID = int.Parse(dr["news_id"].ToString());
                    ns.NewsContent = dr["news_content"].ToString();
                    ns.NewsDetails = dr["news_details"].ToString();
                    ns.PicURL = dr["pic_url"].ToString();
                    ns.SiteType = dr["site_type"].ToString();
                    // Convert.ToDateTime parses the stored text with the current culture; an empty
                    // post_time throws and stops the read.
                    ns.PostTime = Convert.ToDateTime(dr["post_time"].ToString());
                    // link_url is not read here, so LinkURL keeps the default value of News for
                    // every row returned by this method.
                    ns.CatchID = int.Parse(dr["catch_id"].ToString());
                    ns.UrlCheck = dr["url_check"].ToString();
                    lst.Add(ns);
                }
                dr.Dispose();
                conn.Close();
            }
            catch (Exception ee)
            {
                Log.SaveErrorLog("绑定News -> " + ee.Message);
            }
            return lst;
        }

        /// <summary>
        /// 根据条件获取新闻
        /// </summary>
        /// <param name="strSql"></param>
        /// <returns></returns>
        public List<News> GetNewsByWhereDAL(string strSql)
        {
            // Runs whatever statement the caller passes; it must return news_id, news_content,
            // news_details, pic_url, link_url, post_time, site_type, catch_id and url_check, or
            // the first row throws and an empty list comes back.
            List<News> lst = new List<News>();

            try
            {
                using SQLiteConnection conn = new SQLiteConnection(DBSQLiteHelper.ConnectionSQLite());
                conn.SetPassword(CommonHelper.SQLITEPASSWORD);
                conn.Open();
                SQLiteCommand cmd = new SQLiteCommand(strSql, conn);
                using SQLiteDataReader dr = cmd.ExecuteReader();
                while (dr.Read())
                {
                    News ns = new News();
                    ns.NewsID = int.Parse(dr["news_id"].ToString());
                    ns.NewsContent = dr["news_content"].ToString();
                    ns.NewsDetails = dr["news_details"].ToString();
                    ns.PicURL = dr["pic_url"].ToString();
                    // Unlike GetAllNewsDAL, this reader also fills LinkURL, so the caller's query
                    // must select link_url.
                    ns.LinkURL = dr["link_url"].ToString();
                    ns.PostTime = Convert.ToDateTime(dr["post_time"].ToString());
                    ns.SiteType = dr["site_type"].ToString();
                    ns.CatchID = int.Parse(dr["catch_id"].ToString());
                    ns.UrlCheck = dr["url_check"].ToString();
                    lst.Add(ns);
                }
                dr.Dispose();
                conn.Close();
            }
            catch (Exception ee)
            {
                Log.SaveErrorLog("绑定News -> " + ee.Message);
            }
            return lst;
        }

        /// <summary>
        /// 从数据库中插入新闻
        /// </summary>
        /// <param name="ns"></param>
        /// <returns></returns>
        public int InsertNewsDAL(News ns)
        {
            int iRtn = 0;
            // The id is computed on a separate connection before the insert, as highest existing
            // news_id plus one, so an empty table gives 1 and a highest id of 41 gives 42; if that
            // lookup fails it returns 0 and the row is inserted with id 0.
            int iNewsID = this.GetAutoAddNum();

            // post_time is not taken from ns but filled by SQLite with
            // datetime('now','localtime'), which stores local time as text in the form YYYY-MM-DD
            // HH:MM:SS.
            string strSql = "insert into News(news_id,"
                + "news_content,"
                + "news_details,"
                + "pic_url,"
                + "post_time,"
                + "link_url,"
                + "site_type,"
                + "catch_id,"
                + "url_check) " + " values("
                + "@news_id,"
                + "@news_content,"
                + "@news_details,"
                + "@pic_url,"
                + "datetime('now','localtime'),"
                + "@link_url,"
                + "@site_type,"
                + "@catch_id,"
                + "@url_check)";

            try
            {
                using SQLiteConnection conn = new SQLiteConnection(DBSQLiteHelper.ConnectionSQLite());
                conn.SetPassword(CommonHelper.SQLITEPASSWORD);
                conn.Open();
                SQLiteCommand cmd = new SQLiteCommand(strSql, conn);
                cmd.Parameters.AddWithValue("@news_id", iNewsID);
                // Null strings are stored as empty strings, so CheckNewsIsExist and
                // CheckNewsPicUrlIsExist with a null argument, which they also turn into "", match
                // such rows.
                cmd.Parameters.AddWithValue("@news_content", ns.NewsContent ?? "");
                cmd.Parameters.AddWithValue("@news_details", ns.NewsDetails ?? "");
                cmd.Parameters.AddWithValue("@pic_url", ns.PicURL ?? "");
                cmd.Parameters.AddWithValue("@link_url", ns.LinkURL ?? "");
                cmd.Parameters.AddWithValue("@site_type", ns.SiteType ?? "");
                cmd.Parameters.AddWithValue("@catch_id", ns.CatchID);
                cmd.Parameters.AddWithValue("@url_check", ns.UrlCheck ?? "");
                // Returns the affected row count, 1 on success, or 0 when anything in the try
                // block throws.
                iRtn = cmd.ExecuteNonQuery();
                conn.Close();
            }
            catch (Exception ee)
            {
                Log.SaveErrorLog("绑定News -> " + ee.Message);
            }
            return iRtn;
        }

        /// <summary>
        /// 删除新闻
        /// </summary>
        /// <param name="strSql"></param>
        /// <returns></returns>
        public int DeleteNewsDAL(string strSql)
        {
            int iRtn = 0;
            try
            {
                // The whole statement comes from the caller; the result is whatever
                // DBSQLiteHelper.ExecuteSql returns, or 0 after a logged exception.
                iRtn = DBSQLiteHelper.ExecuteSql(strSql);
            }
            catch (Exception ee)
            {
                Log.SaveErrorLog("绑定News -> " + ee.Message);
            }
            return iRtn;
        }

        /// <summary>
        /// 更新新闻
        /// </summary>
        /// <param name="ns"></param>
        /// <returns></returns>
        public int UpdateNewsDAL(News ns)
        {
            int iRtn = 0;

            // Only news_content is changed; the id is appended as an integer and the content goes
            // in as a parameter. Zero is returned when no row has that id.
            string strSql = "update News set news_content=@news_content where news_id=" + ns.NewsID;

            try
            {
                using SQLiteConnection conn = new SQLiteConnection(DBSQLiteHelper.ConnectionSQLite());
                conn.SetPassword(CommonHelper.SQLITEPASSWORD);
                conn.Open();
                SQLiteCommand cmd = new SQLiteCommand(strSql, conn);
                cmd.Parameters.AddWithValue("@news_content", ns.NewsContent ?? "");
                iRtn = cmd.ExecuteNonQuery();
                conn.Close();
            }
            catch (Exception ee)
            {
                Log.SaveErrorLog("绑定News -> " + ee.Message);
            }
            return iRtn;
        }

        public int UpdateNewsStautsDAL(News ns)
        {
            int iRtn = 0;
            // Sets is_post to 0. A row in that state falls into the else branch of BindNewsDAL and
            // is not counted by GetArticleCountNum with "1" or "2".
            string strSql = "update News set is_post=0 where news_id=" + ns.NewsID;
            try
            {
                iRtn = DBSQLiteHelper.ExecuteSql(strSql);
            }
            catch (Exception ee)
            {
                Log.SaveErrorLog("绑定News -> " + ee.Message);
            }
            return iRtn;
        }

        /// <summary>
        /// 更新新闻状态
        /// </summary>
        /// <param name="iNewsID"></param>
        /// <returns></returns>
        public int UpdateNewsPostStatus(int iNewsID)
        {
            int iRtn = 0;
            // Value 2 is the one GetArticleCountNum counts as published.
            string strSql = "update News set is_post=2 where news_id=" + iNewsID;
            try
            {
                iRtn = DBSQLiteHelper.ExecuteSql(strSql);
            }
            catch (Exception ee)
            {
                Log.SaveErrorLog("更新新闻状态 -> " + ee.Message);
            }
            return iRtn;
        }

        /// <summary>
        /// 更新新闻状态
        /// </summary>
        /// <param name="iNewsID"></param>
        /// <returns></returns>
        public int UpdateNewsPostStatusNo(int iNewsID)
        {
            int iRtn = 0;
            // Value 1 is the one BindNewsDAL shows as unpublished and GetArticleCountNum counts
            // with "1".
            string strSql = "update News set is_post=1 where news_id=" + iNewsID;
            try
            {
                iRtn = DBSQLiteHelper.ExecuteSql(strSql);
            }
            catch (Exception ee)
            {
                Log.SaveErrorLog("更新新闻状态 -> " + ee.Message);
            }
            return iRtn;
        }

        /// <summary>
        /// gridview绑定新闻
        /// </summary>
        /// <param name="dgv"></param>
        public void BindNewsDAL(DataGridView dgv, string strSql)
        {
            try
            {
                // With AutoGenerateColumns off, the grid shows only the columns already defined on
                // it, bound through their DataPropertyName to the columns built below.
                dgv.AutoGenerateColumns = false;
                using SQLiteConnection conn = new SQLiteConnection(DBSQLiteHelper.ConnectionSQLite());
                conn.SetPassword(CommonHelper.SQLITEPASSWORD);
                conn.Open();
                // The caller's query must return post_time, set_time and is_post, because each row
                // reads them by name and a missing column throws before the grid is bound.
                SQLiteCommand cmd = new SQLiteCommand(strSql, conn);
                using SQLiteDataAdapter sda = new SQLiteDataAdapter(cmd);
                DataSet ds = new DataSet();
                sda.Fill(ds, "News");
                // Three display-only string columns are added to the filled table, so the grid can
                // show text that is not stored in the database.
                ds.Tables["News"].Columns.Add("ViewTime", typeof(string));
                ds.Tables["News"].Columns.Add("ViewDate", typeof(string));
                ds.Tables["News"].Columns.Add("ViewStatus", typeof(string));
                for (int i = 0; i < ds.Tables["News"].Rows.Count; i++)
                {
                    DataRow dr = ds.Tables["News"].Rows[i];
                    string pt = dr["post_time"].ToString();
                    dr["ViewDate"] = pt;
                    string st = dr["set_time"].ToString();
                    // An empty or NULL set_time is shown as the "not set" text instead of a blank
                    // cell.
                    if (string.IsNullOrEmpty(st))
                    {
                        dr["ViewTime"] = "未设定时间";
                    }
                    else
                    {
                        dr["ViewTime"] = st;
                    }

                    string strStatus = dr["is_post"].ToString();
                    // Only the text "1" counts as unpublished; any other value, including 0, 2 or
                    // NULL, is shown as published.
                    if (strStatus == "1")
                    {
                        dr["ViewStatus"] = "未发布";
                    }
                    else
                    {
                        dr["ViewStatus"] = "已发布";
                    }
                }
                // Binding to DefaultView rather than the table lets the grid sort through the
                // view.
                dgv.DataSource = ds.Tables["News"].DefaultView;
                sda.Dispose();
                conn.Close();
                // Clearing CurrentCell after binding leaves no cell selected when the grid first
                // appears.
                dgv.CurrentCell = null;
            }
            catch (Exception ee)
            {
                Log.SaveErrorLog("绑定News -> " + ee.Message);
            }
        }

        /// <summary>
        /// 获取自动添加ID
        /// </summary>
        public int GetAutoAddNum()
        {
            // Stays 0 if the query throws, which InsertNewsDAL then uses as the new id.
            int iNum = 0;
            try
            {
                using SQLiteConnection conn = new SQLiteConnection(DBSQLiteHelper.ConnectionSQLite());
                conn.SetPassword(CommonHelper.SQLITEPASSWORD);
                conn.Open();
                // Sorting descending with limit 1 reads the highest news_id without a second
                // aggregate query.
                string strSql = "select news_id from News order by news_id desc limit 1";
                SQLiteCommand cmd = new SQLiteCommand(strSql, conn);
                using SQLiteDataReader dr = cmd.ExecuteReader();
                if (dr.Read())
                {
                    iNum = int.Parse(dr["news_id"].ToString()) + 1;
                }
                else
                {
                    iNum = 1;
                }
                dr.Dispose();
                conn.Close();
            }
            catch (Exception ee)
            {
                Log.SaveErrorLog("绑定News -> " + ee.Message);
            }
            return iNum;
        }

        /// <summary>
        /// 检测新闻是否已存在数据库中
        /// </summary>
        /// <param name="strURL"></param>
        /// <returns></returns>
        public bool CheckNewsIsExist(string strURL)
        {
            // A failed query is logged and reported as false, the same as "not found".
            bool bRtn = false;
            try
            {
                using SQLiteConnection conn = new SQLiteConnection(DBSQLiteHelper.ConnectionSQLite());
                conn.SetPassword(CommonHelper.SQLITEPASSWORD);
                conn.Open();
                // Duplicates are detected by exact, case-sensitive equality of link_url, so the
                // same address written differently counts as new.
                string strSql = "select news_id from News where link_url=@link_url";
                SQLiteCommand cmd = new SQLiteCommand(strSql, conn);
                cmd.Parameters.AddWithValue("@link_url", strURL ?? "");
                using SQLiteDataReader dr = cmd.ExecuteReader();
                if (dr.Read())
                {
                    bRtn = true;
                }
                else
                {
                    bRtn = false;
                }
                dr.Dispose();
                conn.Close();
            }
            catch (Exception ee)
            {
                Log.SaveErrorLog("检测是否已存在数据库中 -> " + ee.Message);
            }
            return bRtn;
        }

        /// <summary>
        /// 检测新闻图片是否已存在数据库中(对比图片URL是否存在)
        /// </summary>
        /// <param name="strURL"></param>
        /// <returns></returns>
        public bool CheckNewsPicUrlIsExist(string strURL)
        {
            // Same pattern as CheckNewsIsExist, but the match is on url_check instead of link_url.
            bool bRtn = false;
            try
            {
                using SQLiteConnection conn = new SQLiteConnection(DBSQLiteHelper.ConnectionSQLite());
                conn.SetPassword(CommonHelper.SQLITEPASSWORD);
                conn.Open();
                // url_check is compared with the given string exactly; any row with that value
                // makes the result true.
                string strSql = "select news_id from News where url_check=@url_check";
                SQLiteCommand cmd = new SQLiteCommand(strSql, conn);
                cmd.Parameters.AddWithValue("@url_check", strURL ?? "");
                using SQLiteDataReader dr = cmd.ExecuteReader();
                if (dr.Read())
                {
                    bRtn = true;
                }
                else
                {
                    bRtn = false;
                }
                dr.Dispose();
                conn.Close();
            }
            catch (Exception ee)
            {
                Log.SaveErrorLog("检测是否已存在数据库中 -> " + ee.Message);
            }
            return bRtn;
        }

        /// <summary>
        /// 绘制文章数量图表
        /// </summary>
        /// <param name="chart"></param>
        /// <param name="strAxisYTitle"></param>
        /// <param name="bShowAsLabel"></param>
        /// <param name="bShowMarker"></param>
        public void ChartForArticle(Chart chart, string strAxisYTitle, bool bShowAsLabel, bool bShowMarker)
        {
            try
            {
                // Existing points are cleared first so repeated calls redraw the chart instead of
                // appending to it; the chart must already contain series named Series1, Series2
                // and Series3.
                chart.Series["Series1"].Points.Clear();
                chart.Series["Series2"].Points.Clear();
                chart.Series["Series3"].Points.Clear();

                using SQLiteConnection conn = new SQLiteConnection(DBSQLiteHelper.ConnectionSQLite());
                conn.SetPassword(CommonHelper.SQLITEPASSWORD);
                conn.Open();
                // Groups rows by the calendar day of post_time, giving one point per day that has
                // at least one article.
                string strSql = "SELECT strftime('%Y-%m-%d', post_time) AS gdate, COUNT(news_id) AS cnum FROM News GROUP BY strftime('%Y-%m-%d', post_time)";
                SQLiteCommand cmd = new SQLiteCommand(strSql, conn);
                using SQLiteDataReader dr = cmd.ExecuteReader();
                while (dr.Read())
                {
                    string strGDate = dr["gdate"].ToString();
                    string strCount = dr["cnum"].ToString();
                    // Two more queries run per day, each on its own connection, while this reader
                    // is still open. Series1 holds the day total, Series2 the is_post=2 count and
                    // Series3 the is_post=1 count. A day with 5 rows, 3 at is_post 2, 1 at 1 and 1
                    // at 0 plots 5, 3 and 1.
                    int iNo = GetArticleCountNum(strGDate, "1");
                    int iYes = GetArticleCountNum(strGDate, "2");

                    chart.Series["Series1"].Points.AddXY(strGDate, strCount);
                    chart.Series["Series2"].Points.AddXY(strGDate, iYes);
                    chart.Series["Series3"].Points.AddXY(strGDate, iNo);
                }
                dr.Dispose();
                conn.Close();

                // The three series get the same setup and differ only in legend text and colour;
                // markers are applied only when bShowMarker is true.
                chart.Series["Series1"].IsVisibleInLegend = true;
                chart.Series["Series1"].LegendText = "总数量";
                chart.Series["Series1"].IsValueShownAsLabel = bShowAsLabel;
                if (bShowMarker)
                {
                    chart.Series["Series1"].MarkerStyle = MarkerStyle.Circle;
                    chart.Series["Series1"].MarkerSize = 10;
                    chart.Series["Series1"].MarkerColor = Color.FromArgb(150, 203, 40);
                    chart.Series["Series1"].MarkerBorderColor = Color.FromArgb(255, 251, 222);
                    chart.Series["Series1"].MarkerBorderWidth = 1;
                }
                chart.Series["Series1"].Color = Color.FromArgb(150, 203, 40);
                chart.Series["Series1"].BorderWidth = 3;
                chart.Series["Series1"].ChartType = SeriesChartType.FastLine;

                chart.Series["Series2"].IsVisibleInLegend = true;
                chart.Series["Series2"].LegendText = "已发布";
                chart.Series["Series2"].IsValueShownAsLabel = bShowAsLabel;
                if (bShowMarker)
                {
                    chart.Series["Series2"].MarkerStyle = MarkerStyle.Circle;
                    chart.Series["Series2"].MarkerSize = 10;
                    chart.Series["Series2"].MarkerColor = Color.FromArgb(255, 70, 31);
                    chart.Series["Series2"].MarkerBorderColor = Color.FromArgb(255, 251, 222);
                    chart.Series["Series2"].MarkerBorderWidth = 1;
                }
                chart.Series["Series2"].Color = Color.FromArgb(255, 70, 31);
                chart.Series["Series2"].BorderWidth = 3;
                chart.Series["Series2"].ChartType = SeriesChartType.FastLine;

                chart.Series["Series3"].IsVisibleInLegend = true;
                chart.Series["Series3"].LegendText = "未发布";
                chart.Series["Series3"].IsValueShownAsLabel = bShowAsLabel;
                if (bShowMarker)
                {
                    chart.Series["Series3"].MarkerStyle = MarkerStyle.Circle;
                    chart.Series["Series3"].MarkerSize = 10;
                    chart.Series["Series3"].MarkerColor = Color.FromArgb(22, 133, 169);
                    chart.Series["Series3"].MarkerBorderColor = Color.FromArgb(255, 251, 222);
                    chart.Series["Series3"].MarkerBorderWidth = 1;
                }
                chart.Series["Series3"].Color = Color.FromArgb(22, 133, 169);
                chart.Series["Series3"].BorderWidth = 3;
                chart.Series["Series3"].ChartType = SeriesChartType.FastLine;

                // Styles only the first chart area, so the chart must have at least one; an
                // exception anywhere is logged and leaves the chart half-updated.
                chart.ChartAreas[0].AxisX.MajorGrid.LineColor = Color.FromArgb(247, 227, 173);
                chart.ChartAreas[0].AxisY.MajorGrid.LineColor = Color.FromArgb(247, 227, 173);
                chart.ChartAreas[0].BackColor = Color.FromArgb(255, 251, 222);
                chart.ChartAreas[0].AxisX.LineColor = Color.FromArgb(123, 65, 16);
                chart.ChartAreas[0].AxisX.LineWidth = 2;
                // The X-axis title includes today's date in the form year年month日 without leading
                // zeros, so it reflects when the chart was drawn, not the data range.
                chart.ChartAreas[0].AxisX.Title = "文章采集与发布对比图(" + DateTime.Now.ToString("yyyy年M月d日") + ") http://www.newstool.example";
                chart.ChartAreas[0].AxisX.MajorTickMark.LineColor = Color.FromArgb(123, 65, 16);
                chart.ChartAreas[0].AxisX.MajorTickMark.LineWidth = 2;
                chart.ChartAreas[0].AxisY.LineColor = Color.FromArgb(123, 65, 16);
                chart.ChartAreas[0].AxisY.LineWidth = 2;
                chart.ChartAreas[0].AxisY.Title = strAxisYTitle;
                chart.ChartAreas[0].AxisY.MajorTickMark.LineColor = Color.FromArgb(123, 65, 16);
                chart.ChartAreas[0].AxisY.MajorTickMark.LineWidth = 2;
            }
            catch (Exception ee)
            {
                Log.SaveErrorLog("绘制文章数量图表 -> " + ee.Message);
            }
        }

        /// <summary>
        /// 获取文章数量
        /// </summary>
        /// <param name="strDate"></param>
        /// <param name="strPostStatus">1为未发布,2为已发布</param>
        /// <returns></returns>
        public int GetArticleCountNum(string strDate, string strPostStatus)
        {
            // Has no try block, so a database error propagates; every caller in this class wraps
            // the call in its own try.
            int iCount = 0;
            using SQLiteConnection conn = new SQLiteConnection(DBSQLiteHelper.ConnectionSQLite());
            conn.SetPassword(CommonHelper.SQLITEPASSWORD);
            conn.Open();
            // strPostStatus is passed as text and cast to INTEGER in SQL, and the date must match
            // the YYYY-MM-DD form produced by strftime in the grouping queries.
            string strSql = "SELECT COUNT(news_id) AS cnum FROM News where (is_post=CAST(@post_status AS INTEGER)) and (strftime('%Y-%m-%d', post_time) = @post_date)";
            SQLiteCommand cmd = new SQLiteCommand(strSql, conn);
            cmd.Parameters.AddWithValue("@post_status", strPostStatus ?? "");
            cmd.Parameters.AddWithValue("@post_date", strDate ?? "");
            using SQLiteDataReader dr = cmd.ExecuteReader();
            if (dr.Read())
            {
                // COUNT always yields one row, so the result is 0 rather than missing for a day
                // with no matching rows.
                iCount = int.Parse(dr["cnum"].ToString());
            }
            dr.Dispose();
            conn.Close();
            return iCount;
        }

        /// <summary>
        /// 导出文章历史记录(文本)
        /// </summary>
        public string ExportArticleForTxt()
        {
            string historyContent = "";
            try
            {
                // Data rows are numbered from 1, because the header line added on return takes
                // number 0.
                int pid = 1;
                using SQLiteConnection conn = new SQLiteConnection(DBSQLiteHelper.ConnectionSQLite());
                conn.SetPassword(CommonHelper.SQLITEPASSWORD);
                conn.Open();
                string strSql = "SELECT strftime('%Y-%m-%d', post_time) AS gdate, COUNT(news_id) AS cnum FROM News GROUP BY strftime('%Y-%m-%d', post_time)";
                SQLiteCommand cmd = new SQLiteCommand(strSql, conn);
                using SQLiteDataReader dr = cmd.ExecuteReader();
                while (dr.Read())
                {
                    string strGDate = dr["gdate"].ToString();
                    string strCount = dr["cnum"].ToString();
                    // Output column order is number, date, total, published (status 2),
                    // unpublished (status 1), so iYes is written before iNo.
                    int iNo = this.GetArticleCountNum(strGDate, "1");
                    int iYes = this.GetArticleCountNum(strGDate, "2");
                    // Tab-separated fields with CRLF line endings; for example
                    // "3\t2020-01-05\t5\t3\t1\r\n" would be the third day.
                    string s = pid + "\t" + strGDate + "\t" + strCount + "\t" + iYes + "\t" + iNo + "\r\n";
                    historyContent = historyContent + s;
                    pid++;
                }
                dr.Dispose();
                conn.Close();
            }
            catch (Exception ee)
            {
                Log.SaveErrorLog("导出文章历史记录 -> " + ee.Message);
            }
            // The header is prepended even when the query failed, so an error yields a header-only
            // string rather than an empty one.
            return "0\t采集日期\t文章总数\t已发布\t未发布\r\n" + historyContent;
        }

        /// <summary>
        /// 导出文章到Excel
        /// </summary>
        /// <param name="strPath"></param>
        /// <param name="strFileName"></param>
        public void ExportArticleForExcel(string strPath, string strFileName)
        {
            try
            {
                int pid = 1;
                using SQLiteConnection conn = new SQLiteConnection(DBSQLiteHelper.ConnectionSQLite());
                conn.SetPassword(CommonHelper.SQLITEPASSWORD);
                conn.Open();
                // Uses the same per-day grouping as ChartForArticle, but fills a DataTable first
                // so the file is written from memory.
                string strSql = "SELECT strftime('%Y-%m-%d', post_time) AS gdate, COUNT(news_id) AS cnum FROM News GROUP BY strftime('%Y-%m-%d', post_time)";
                using SQLiteDataAdapter sda = new SQLiteDataAdapter(strSql, conn);
                DataSet ds = new DataSet();
                sda.Fill(ds, "History");
                DataTable dt = ds.Tables["History"];

                // Path and name are joined by plain concatenation, so strPath must end with a
                // directory separator, as in "C:\out\" + "history.csv".
                string fileName = strPath + strFileName;
                using FileStream fileStream = new FileStream(fileName, FileMode.Create, FileAccess.Write);
                // Writes comma-separated text in the gb2312 encoding despite the Excel naming;
                // FileMode.Create overwrites any existing file.
                StreamWriter streamWriter = new StreamWriter(fileStream, System.Text.Encoding.GetEncoding("gb2312"));
                // Columns match the text export: number, date, total, published, unpublished.
                streamWriter.WriteLine("序号,日期,总数量,已发布,未发布");
                foreach (DataRow row in dt.Rows)
                {
                    string strDate = row["gdate"].ToString();
                    int iNo = this.GetArticleCountNum(strDate, "1");
                    int iYes = this.GetArticleCountNum(strDate, "2");
                    streamWriter.WriteLine(pid + "," + row["gdate"] + "," + row["cnum"] + "," + iYes + "," + iNo);
                    pid++;
                }
                // The writer is closed before the file is sent, so all buffered lines are on disk
                // when WriteFile reads it.
                streamWriter.Close();

                //下载文件
                HttpContext.Current.Response.AddHeader("Content-Disposition", "attachment; filename=" + HttpContext.Current.Server.UrlEncode(strFileName));
                // The file goes back through the current HTTP response as an attachment, with the
                // name URL-encoded in the Content-Disposition header.
                HttpContext.Current.Response.ContentType = "application/ms-excel";
                HttpContext.Current.Response.WriteFile(fileName);
                HttpContext.Current.Response.End();

                // Runs only when Response.End returns normally; otherwise the using declarations
                // still release the adapter and the connection.
                sda.Dispose();
                conn.Close();
            }
            catch (Exception ee)
            {
                // Any failure in the query, the file write or the response is only logged; the
                // method returns nothing to report it.
                Log.SaveErrorLog("导出文章到Excel -> " + ee.Message);
            }
        }
    }
}
