/*
 * Exercises the data access classes against the SQLite database. Rows are written and read through
 * each DAL, bound into a DataGridView whose derived view columns are checked, plotted into Chart
 * series, and exported as text and Excel. The constructor empties every table these tests use, so
 * counts and ids are predictable in each test. Helpers turn grid and chart output into plain
 * arrays for comparison, and ExportToExcel stands in for the web response that the Excel exports
 * write to.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using TalneNex.DAL;
using TalneNex.DBSqlHelp;
using TalneNex.Model;
using Xunit;

namespace TalneNex.Tests
{
    public class DalTests
    {
        /// <summary>
        /// Formatted the same way as the day labels on chart points and in the exports.
        /// </summary>
        static readonly string Today = DateTime.Today.ToString("yyyy-MM-dd");
        static readonly string Yesterday = DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd");
        readonly DataGridView dgv = new DataGridView();

        public DalTests()
        {
            DBSQLiteHelper.ExecuteSql("delete from News; delete from History; delete from CatchList; delete from ExpressSearch");
        }

        /// <summary>
        /// The Bind methods are expected to set the grid's DataSource to a DataView, whose table
        /// carries derived columns such as ViewStatus.
        /// </summary>
        DataRow[] GridRows()
        {
            return ((DataView)dgv.DataSource).Table.Rows.Cast<DataRow>().ToArray();
        }

        /// <summary>
        /// Each name becomes an empty series for the DAL to fill, and one chart area is added to
        /// carry the axis title.
        /// </summary>
        static Chart NewChart(params string[] series)
        {
            Chart chart = new Chart();
            foreach (string name in series)
            {
                chart.Series.Add(name);
            }
            chart.ChartAreas.Add(new ChartArea());
            return chart;
        }

        static string[] Points(Chart chart, string series)
        {
            // Each point becomes label=value, for example 2013-05-04=3.
            return chart.Series[series].Points.Select(p => p.AxisLabel + "=" + p.YValues[0]).ToArray();
        }

        /// <summary>Plays the web host's part for the Excel exports; returns the exported file's lines.</summary>
        static string[] ExportToExcel(Action<string, string> export, string fileName)
        {
            // A request plus a response writing to a StringWriter give the export a current
            // context whose ContentType can be checked afterwards.
            HttpContext.Current = new HttpContext(new HttpRequest("", "http://localhost/", ""), new HttpResponse(new StringWriter()));
            string path = AppDomain.CurrentDomain.BaseDirectory + Path.DirectorySeparatorChar;
            export(path, fileName);
            Assert.Equal("application/ms-excel", HttpContext.Current.Response.ContentType);
            // Cleared so that later calls see no web context.
            HttpContext.Current = null;
            // The file is read as gb2312, the encoding the expected lines are compared in.
            return File.ReadAllLines(path + fileName, Encoding.GetEncoding("gb2312"));
        }

        static void InsertNews(int count)
        {
            NewsDAL dal = new NewsDAL();
            for (int i = 1; i <= count; i++)
            {
                // Ids are expected to follow insertion order from 1, each row with its own link.
                dal.InsertNewsDAL(new News { NewsContent = "新闻" + i, LinkURL = "http://a/" + i });
            }
        }

        [Fact]
        public void NewsPostingStateShowsInTheGrid()
        {
            InsertNews(3);
            NewsDAL dal = new NewsDAL();
            // Each update reports the one row it changed. Afterwards news 1 has is_post 2, news 2
            // has 1 and news 3 has 0.
            Assert.Equal(1, dal.UpdateNewsPostStatus(1));
            Assert.Equal(1, dal.UpdateNewsPostStatusNo(2));
            Assert.Equal(1, dal.UpdateNewsStautsDAL(new News { NewsID = 3 }));
            DBSQLiteHelper.ExecuteSql("update News set set_time='2013-05-04 08:00' where news_id=3");

            dal.BindNewsDAL(dgv, "select * from News order by news_id");

            DataRow[] rows = GridRows();
            Assert.Equal(new[] { "2", "1", "0" }, rows.Select(r => r["is_post"].ToString()));
            // ViewStatus is expected to read as posted for both 2 and 0, and as not posted for 1.
            Assert.Equal(new[] { "已发布", "未发布", "已发布" }, rows.Select(r => r["ViewStatus"]));
            // Rows without set_time show the not-set text, while row 3 shows its set_time exactly
            // as written.
            Assert.Equal(new[] { "未设定时间", "未设定时间", "2013-05-04 08:00" }, rows.Select(r => r["ViewTime"]));
            Assert.Equal(rows[0]["post_time"].ToString(), rows[0]["ViewDate"]);
        }

        [Fact]
        public void NewsStatisticsCountEachDay()
        {
            InsertNews(4);
            NewsDAL dal = new NewsDAL();
            dal.UpdateNewsPostStatus(1);
            dal.UpdateNewsPostStatus(2);
            // Moving one unposted row back a day spreads the data over two dates.
            DBSQLiteHelper.ExecuteSql("update News set post_time=datetime(post_time, '-1 day') where news_id=4");

            Chart chart = NewChart("Series1", "Series2", "Series3");
            dal.ChartForArticle(chart, "篇数", true, true);

            // Series1 counts all articles per day, Series2 the posted ones and Series3 the
            // unposted ones. Yesterday holds news 4 alone (1, 0, 1). Today holds news 1 to 3, of
            // which 1 and 2 are posted (3, 2, 1).
            Assert.Equal(new[] { Yesterday + "=1", Today + "=3" }, Points(chart, "Series1"));
            Assert.Equal(new[] { Yesterday + "=0", Today + "=2" }, Points(chart, "Series2"));
            Assert.Equal(new[] { Yesterday + "=1", Today + "=1" }, Points(chart, "Series3"));
            Assert.Equal(MarkerStyle.Circle, chart.Series["Series3"].MarkerStyle);
            Assert.Equal("篇数", chart.ChartAreas[0].AxisY.Title);
            // Counts today's rows whose is_post equals the given value, which is 2 here.
            Assert.Equal(2, dal.GetArticleCountNum(Today, "2"));
            // The text export has a header row numbered 0, then tab-separated day rows numbered
            // from 1, each line ending in CRLF.
            Assert.Equal("0\t采集日期\t文章总数\t已发布\t未发布\r\n1\t" + Yesterday + "\t1\t0\t1\r\n2\t" + Today + "\t3\t2\t1\r\n", dal.ExportArticleForTxt());
            Assert.Equal(new[] { "序号,日期,总数量,已发布,未发布", "1," + Yesterday + ",1,0,1", "2," + Today + ",3,2,1" },
                ExportToExcel(dal.ExportArticleForExcel, "article.xls"));
        }

        [Fact]
        public void HistoryIsStoredReadChangedAndRemoved()
        {
            HistoryDAL dal = new HistoryDAL();
            // Only the content is required, so the second row leaves type and status unset.
            Assert.Equal(1, dal.InsertHistoryDAL(new History { HistoryContent = "微博一", TalneNexType = "新浪", PostStatus = "成功" }));
            Assert.Equal(1, dal.InsertHistoryDAL(new History { HistoryContent = "微博二" }));

            var all = dal.GetAllHistoryDAL();
            Assert.Equal(new[] { 1, 2 }, all.Select(h => h.HistoryID));
            Assert.Equal(new[] { "微博一", "新浪", "成功" }, new[] { all[0].HistoryContent, all[0].TalneNexType, all[0].PostStatus });
            // PostTime is stamped at insert, so it lies within minutes of now.
            Assert.True((DateTime.Now - all[0].PostTime).TotalMinutes < 5);
            // With two rows stored, the next id is expected to be 3.
            Assert.Equal(3, dal.GetAutoAddNum());
            Assert.True(dal.CheckHistoryIsExist("2"));

            Assert.Equal(1, dal.UpdateHistoryDAL(new History { HistoryID = 2, HistoryContent = "改过" }));
            // After these two calls row 1 has is_post 0 and row 2 has 2, as the grid shows below.
            Assert.Equal(1, dal.UpdateHistoryStautsDAL(new History { HistoryID = 1 }));
            Assert.Equal(1, dal.UpdateHistoryPostStatus(2));
            Assert.Equal("改过", dal.GetHistoryByWhereDAL("select * from History where history_id=2")[0].HistoryContent);
            dal.BindHistoryDAL(dgv, "select * from History order by history_id");
            Assert.Equal(new[] { "0", "2" }, GridRows().Select(r => r["is_post"].ToString()));
            Assert.Equal(GridRows()[1]["post_time"].ToString(), GridRows()[1]["ViewDate"]);

            Assert.Equal(1, dal.DeleteHistoryDAL("delete from History where history_id=1"));
            Assert.False(dal.CheckHistoryIsExist("1"));
            Assert.Single(dal.GetAllHistoryDAL());
        }

        [Fact]
        public void HistoryStatisticsCountEachDay()
        {
            HistoryDAL dal = new HistoryDAL();
            for (int i = 0; i < 3; i++)
            {
                dal.InsertHistoryDAL(new History { HistoryContent = "微博" + i });
            }
            // Shifting history 1 back a day gives one post yesterday and two today.
            DBSQLiteHelper.ExecuteSql("update History set post_time=datetime(post_time, '-1 day') where history_id=1");

            Chart chart = NewChart("Series1");
            dal.ChartForPost(chart, "条数", false, false);

            Assert.Equal(new[] { Yesterday + "=1", Today + "=2" }, Points(chart, "Series1"));
            // With both flags false the series is expected to be a Line, whereas the article test
            // passed true and got Circle markers on Series3.
            Assert.Equal(SeriesChartType.Line, chart.Series["Series1"].ChartType);
            Assert.Equal("0\t日期\t发送数量\r\n1\t" + Yesterday + "\t1\r\n2\t" + Today + "\t2\r\n", dal.ExportPostHistoryForTxt());
            Assert.Equal(new[] { "序号,日期,发送数量", "1," + Yesterday + ",1", "2," + Today + ",2" },
                ExportToExcel(dal.ExportPostHistoryForExcel, "history.xls"));
        }

        [Fact]
        public void CatchListSitesAreStoredChangedAndShown()
        {
            CatchListDAL dal = new CatchListDAL();
            // The apostrophe in the name is expected to be stored and read back intact.
            Assert.Equal(1, dal.InsertCatchListDAL(new CatchList { CatchId = 1, CatchWebname = "It's 新浪", CatchChannelname = "新闻", CatchUrl = "http://a/", IsCatch = 1 }));
            Assert.Equal(1, dal.InsertCatchListDAL(new CatchList { CatchId = 2, CatchWebname = "优酷", IsCatch = 1 }));

            var all = dal.GetAllCatchListDAL();
            Assert.Equal(new[] { "It's 新浪", "优酷" }, all.Select(c => c.CatchWebname));
            Assert.Equal(new[] { "新闻", "http://a/" }, new[] { all[0].CatchChannelname, all[0].CatchUrl });
            Assert.Equal(1, dal.UpdateCatchListDAL(new CatchList { CatchId = 2, IsCatch = 0 }));
            Assert.Equal(2, dal.GetCatchListByWhereDAL("select * from CatchList where catch_id=2")[0].CatchId);

            dal.BindCatchListDAL(dgv, "select * from CatchList order by catch_id");
            // IsCatch 1 shows as collect and 0 as do not collect.
            Assert.Equal(new[] { "采集", "不采集" }, GridRows().Select(r => r["ViewCatch"]));

            Assert.Equal(1, dal.DeleteCatchListDAL("delete from CatchList where catch_id=1"));
            Assert.Single(dal.GetAllCatchListDAL());
        }

        [Fact]
        public void ExpressSearchHitsAreStoredChangedAndShown()
        {
            ExpressSearchDAL dal = new ExpressSearchDAL();
            // On an empty table the next id is 1, and after the first insert it becomes 2.
            Assert.Equal(1, dal.GetAutoAddNum());
            Assert.Equal(1, dal.InsertExpressSearchDAL(new ExpressSearch { KuaiDiID = 1, StatusID = "3560001", ScreenName = "用户", ExpressContent = "快递到了", IsCatch = 1 }));
            Assert.Equal(1, dal.InsertExpressSearchDAL(new ExpressSearch { KuaiDiID = dal.GetAutoAddNum(), StatusID = "3560002", IsCatch = 0 }));

            var all = dal.GetAllExpressSearchDAL();
            Assert.Equal(new[] { 1, 2 }, all.Select(e => e.KuaiDiID));
            Assert.Equal(new[] { 1, 0 }, all.Select(e => e.IsCatch));
            Assert.Equal(new[] { "3560001", "用户", "快递到了" }, new[] { all[0].StatusID, all[0].ScreenName, all[0].ExpressContent });
            Assert.Equal(DateTime.Today, Convert.ToDateTime(all[0].AddDate).Date);
            Assert.True(dal.CheckStatusIsExist("3560002"));
            // CheckStatusIsExist matches on StatusID, not on the id, so "1" is not found even
            // though row 1 exists.
            Assert.False(dal.CheckStatusIsExist("1"));

            Assert.Equal(1, dal.UpdateExpressSearchDAL(new ExpressSearch { KuaiDiID = 2, IsCatch = 1 }));
            Assert.Equal(1, dal.GetExpressSearchByWhereDAL("select * from ExpressSearch where kuaidi_id=2")[0].IsCatch);
            Assert.Equal(1, dal.UpdateExpressSearchDAL(new ExpressSearch { KuaiDiID = 1, IsCatch = 0 }));
            dal.BindExpressSearchDAL(dgv, "select * from ExpressSearch order by kuaidi_id");
            // Row 1 was set back to IsCatch 0 and row 2 raised to 1, giving no, then yes.
            Assert.Equal(new[] { "否", "是" }, GridRows().Select(r => r["ViewCatch"]));

            Assert.Equal(1, dal.DeleteExpressSearchDAL("delete from ExpressSearch where kuaidi_id=1"));
            Assert.Single(dal.GetAllExpressSearchDAL());
        }

        [Fact]
        public void FailedStatementsAreLoggedAndGiveDefaults()
        {
            // Deleted first so that only this test's failures are counted.
            string log = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log", "ErrorLog.txt");
            File.Delete(log);
            InsertNews(2);
            // A post_time that cannot be read as a date makes reading row 2 fail.
            DBSQLiteHelper.ExecuteSql("update News set post_time='not a date' where news_id=2");
            NewsDAL dal = new NewsDAL();

            // Failures do not throw. The test expects only news 1 back here, an empty list when
            // the selected columns are too few, and 0 for a statement on a table that does not
            // exist.
            Assert.Equal(new[] { 1 }, dal.GetAllNewsDAL().Select(n => n.NewsID));
            Assert.Empty(dal.GetNewsByWhereDAL("select news_id from News"));
            Assert.Equal(0, dal.DeleteNewsDAL("delete from Nothing"));
            Assert.Empty(new CatchListDAL().GetCatchListByWhereDAL("select missing from CatchList"));
            // This test sets no HttpContext, so the export is expected to fail and be logged.
            dal.ExportArticleForExcel(AppDomain.CurrentDomain.BaseDirectory + Path.DirectorySeparatorChar, "nohost.xls");

            string text = File.ReadAllText(log);
            // Splitting on the prefix and subtracting one counts its occurrences, so three News
            // failures give four pieces.
            Assert.Equal(3, text.Split(new[] { "绑定News -> " }, StringSplitOptions.None).Length - 1);
            Assert.Contains("绑定CatchList -> ", text);
            Assert.Contains("导出文章到Excel -> ", text);
        }
    }
}
