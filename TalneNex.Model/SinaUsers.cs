/*
 * Holds one account's profile in static fields, so every part of the program that reads these
 * properties sees the same values, and a write from anywhere replaces them for all readers. The
 * class is static and cannot be instantiated, so it holds only one account at a time, and
 * switching accounts means overwriting each property. Nothing here loads or saves the values, and
 * the getters return null, 0 or false until some caller assigns them. There is no locking, so
 * callers on several threads must order their own reads and writes.
 */
namespace TalneNex.Model
{
    /// <summary>
    /// 用户实体类
    /// </summary>
    public static class SinaUsers
    {
        /// <summary>
        /// Like every field here, this is a static that keeps its value for the life of the
        /// application domain unless a caller overwrites it.
        /// </summary>
        private static string strUserName;
        private static string strPassword;
        /// <summary>
        /// This is stored apart from the user name and password: setting those two does not change
        /// this field, and setting this one does not split into them, so callers must keep all
        /// three consistent themselves.
        /// </summary>
        private static string strUserNamePassword;
        /// <summary>
        /// The id is a long rather than an int, so ids beyond the int range fit without overflow.
        /// </summary>
        private static long lID;
        private static string strScreenName;
        private static string strName;
        private static string strURL;
        private static string strProfileImageUrl;
        private static string strDomain;
        private static string strGender;
        /// <summary>
        /// The four counts are longs stored exactly as assigned, and nothing here keeps them
        /// non-negative or recomputes them.
        /// </summary>
        private static long lFollowersCount;
        private static long lFriendsCount;
        private static long lStatusesCount;
        private static long lFavouritesCount;
        /// <summary>
        /// This is kept as raw text and never parsed, so its format is whatever the caller
        /// supplied.
        /// </summary>
        private static string strCreatedAt;
        /// <summary>
        /// Both flags default to false until they are assigned.
        /// </summary>
        private static bool bFollowing;
        private static bool bVerified;
        /// <summary>
        /// Province and city are plain integers stored apart from the location text, and nothing
        /// ties the two forms together, so updating one does not update the other.
        /// </summary>
        private static int iProvince;
        private static int iCity;
        private static string strLocation;
        private static string strDescription;


        /// <summary>
        /// 用户名
        /// </summary>
        public static string UserName
        {
            get { return strUserName; }
            set { strUserName = value; }
        }

        /// <summary>
        /// 密码
        /// </summary>
        public static string Password
        {
            get { return strPassword; }
            set { strPassword = value; }
        }

        /// <summary>
        /// 用户名密码
        /// </summary>
        public static string UserNamePassword
        {
            get { return strUserNamePassword; }
            set { strUserNamePassword = value; }
        }

        /// <summary>
        /// ID
        /// </summary>
        public static long ID
        {
            get { return lID; }
            set { lID = value; }
        }

        /// <summary>
        /// 呢称
        /// </summary>
        public static string ScreenName
        {
            get { return strScreenName; }
            set { strScreenName = value; }
        }

        /// <summary>
        /// 姓名
        /// </summary>
        public static string Name
        {
            get { return strName; }
            set { strName = value; }
        }

        /// <summary>
        /// Url
        /// </summary>
        public static string Url
        {
            get { return strURL; }
            set { strURL = value; }
        }

        /// <summary>
        /// 头像图片地址
        /// </summary>
        public static string ProfileImageUrl
        {
            get { return strProfileImageUrl; }
            set { strProfileImageUrl = value; }
        }

        /// <summary>
        /// 个性域名
        /// </summary>
        public static string Domain
        {
            get { return strDomain; }
            set { strDomain = value; }
        }

        /// <summary>
        /// 性别
        /// </summary>
        public static string Gender
        {
            get { return strGender; }
            set { strGender = value; }
        }

        /// <summary>
        /// 粉丝数
        /// </summary>
        public static long FollowersCount
        {
            get { return lFollowersCount; }
            set { lFollowersCount = value; }
        }

        /// <summary>
        /// 关注数
        /// </summary>
        public static long FriendsCount
        {
            get { return lFriendsCount; }
            set { lFriendsCount = value; }
        }

        /// <summary>
        /// 微博数
        /// </summary>
        public static long StatusesCount
        {
            get { return lStatusesCount; }
            set { lStatusesCount = value; }
        }

        /// <summary>
        /// 收藏数
        /// </summary>
        public static long FavouritesCount
        {
            get { return lFavouritesCount; }
            set { lFavouritesCount = value; }
        }

        /// <summary>
        /// 创建时间
        /// </summary>
        public static string CreatedAt
        {
            get { return strCreatedAt; }
            set { strCreatedAt = value; }
        }

        /// <summary>
        /// 关注状态
        /// </summary>
        public static bool Following
        {
            get { return bFollowing; }
            set { bFollowing = value; }
        }

        /// <summary>
        /// 认证状态
        /// </summary>
        public static bool Verified
        {
            get { return bVerified; }
            set { bVerified = value; }
        }

        /// <summary>
        /// 省份
        /// </summary>
        public static int Province
        {
            get { return iProvince; }
            set { iProvince = value; }
        }

        /// <summary>
        /// 城市
        /// </summary>
        public static int City
        {
            get { return iCity; }
            set { iCity = value; }
        }

        /// <summary>
        /// 地区
        /// </summary>
        public static string Location
        {
            get { return strLocation; }
            set { strLocation = value; }
        }

        /// <summary>
        /// 签名
        /// </summary>
        public static string Description
        {
            get { return strDescription; }
            set { strDescription = value; }
        }
    }
}
