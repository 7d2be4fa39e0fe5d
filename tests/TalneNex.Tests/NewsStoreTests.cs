/*
 * Takes one row set through the whole News cycle: rows inserted via NewsBLL are read back, looked
 * up by link, edited and deleted via NewsDAL. The table is cleared first, so ids are expected to
 * start at 1.
 */
using System;
using TalneNex.BLL;
using TalneNex.DAL;
using TalneNex.DBSqlHelp;
using TalneNex.Model;
using Xunit;

namespace TalneNex.Tests
{
    public class NewsStoreTests
    {
        [Fact]
        public void NewsAreStoredReadChangedAndRemoved()
        {
            DBSQLiteHelper.ExecuteSql("delete from News");
            NewsBLL bll = new NewsBLL();
            Assert.Equal(1, bll.InsertNewsBLL(new News { NewsContent = "标题一", NewsDetails = "正文", PicURL = "/p.jpg", LinkURL = "http://a/1", SiteType = "sina", CatchID = 3, UrlCheck = "u1" }));
            // A row given only a link is expected to read back with an empty string as
            // NewsContent, not null.
            Assert.Equal(1, bll.InsertNewsBLL(new News { LinkURL = "http://a/2" }));

            NewsDAL dal = new NewsDAL();
            var all = dal.GetAllNewsDAL();
            Assert.Equal(new[] { 1, 2 }, all.ConvertAll(n => n.NewsID));
            Assert.Equal("标题一", all[0].NewsContent);
            Assert.Equal("", all[1].NewsContent);
            Assert.Equal(DateTime.Today, all[0].PostTime.Date);

            var found = dal.GetNewsByWhereDAL("select * from News where news_id=1")[0];
            Assert.Equal(new object[] { "正文", "/p.jpg", "http://a/1", "sina", 3, "u1" },
                new object[] { found.NewsDetails, found.PicURL, found.LinkURL, found.SiteType, found.CatchID, found.UrlCheck });
            // CheckNewsIsExist matches on LinkURL, so the second row's link is found and an unused
            // one is not.
            Assert.True(dal.CheckNewsIsExist("http://a/2"));
            Assert.False(dal.CheckNewsIsExist("http://a/3"));

            Assert.Equal(1, dal.UpdateNewsDAL(new News { NewsID = 2, NewsContent = "改过" }));
            Assert.Equal("改过", dal.GetNewsByWhereDAL("select * from News where news_id=2")[0].NewsContent);
            Assert.Equal(1, dal.DeleteNewsDAL("delete from News where news_id=1"));
            Assert.Equal(new[] { 2 }, dal.GetAllNewsDAL().ConvertAll(n => n.NewsID));
        }
    }
}
