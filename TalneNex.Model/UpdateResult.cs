/*
 * Defines two plain data holders, one for a status and one for a comment, with lower-case,
 * underscore-separated property names. Each property maps one to one onto a private field with no
 * validation or conversion, so values are kept exactly as the filling code sets them. The two
 * types are linked only through long ids: a comment's status_id has the same type as a status's
 * id, and the reply and retweet fields hold ids rather than nested objects.
 */
using System;

namespace TalneNex.Model
{
    /// <summary>
    /// 新浪微博返回实体类
    /// </summary>
    public class SinaStatus
    {
        /// <summary>
        /// Only the author's id is stored here, as a long, not a user object.
        /// </summary>
        private long _user_id;
        private long _id;
        /// <summary>
        /// DateTime cannot be null, so an unset created time reads back as DateTime.MinValue.
        /// </summary>
        private DateTime _created_at;
        private string _text;
        private string _source;
        private bool _favorited;
        private bool _truncated;
        /// <summary>
        /// The reply ids default to 0 when never set, so readers cannot tell an unset value from an
        /// explicit 0.
        /// </summary>
        private long _in_reply_to_status_id;
        private long _in_reply_to_user_id;
        /// <summary>
        /// Only the screen name of the reply target is kept, not its full user record.
        /// </summary>
        private string _in_reply_to_screen_name;
        /// <summary>
        /// The three picture fields are separate strings that stay null unless filled, and nothing
        /// derives one size from another.
        /// </summary>
        private string _thumbnail_pic;
        private string _bmiddle_pic;
        private string _original_pic;
        /// <summary>
        /// This holds just the id of the reposted status, not the status itself, so its text and
        /// user must be found elsewhere.
        /// </summary>
        private long _retweeted_status_id;

        /// <summary>
        /// 用户Id
        /// </summary>
        public long user_id
        {
            get { return _user_id; }
            set { _user_id = value; }
        }

        /// <summary>
        /// 微博Id
        /// </summary>
        public long id
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// 发布时间
        /// </summary>
        public DateTime created_at
        {
            get { return _created_at; }
            set { _created_at = value; }
        }

        /// <summary>
        /// 发布文本
        /// </summary>
        public string text
        {
            get { return _text; }
            set { _text = value; }
        }

        /// <summary>
        /// 来源
        /// </summary>
        public string source
        {
            get { return _source; }
            set { _source = value; }
        }

        /// <summary>
        /// 是否收藏
        /// </summary>
        public bool favorited
        {
            get { return _favorited; }
            set { _favorited = value; }
        }

        /// <summary>
        /// 文字是否截取
        /// </summary>
        public bool truncated
        {
            get { return _truncated; }
            set { _truncated = value; }
        }

        /// <summary>
        /// 父Id
        /// </summary>
        public long in_reply_to_status_id
        {
            get { return _in_reply_to_status_id; }
            set { _in_reply_to_status_id = value; }
        }

        /// <summary>
        /// 回复用户Id
        /// </summary>
        public long in_reply_to_user_id
        {
            get { return _in_reply_to_user_id; }
            set { _in_reply_to_user_id = value; }
        }

        /// <summary>
        /// 回复用户昵称
        /// </summary>
        public string in_reply_to_screen_name
        {
            get { return _in_reply_to_screen_name; }
            set { _in_reply_to_screen_name = value; }
        }

        /// <summary>
        /// 缩略图
        /// </summary>
        public string thumbnail_pic
        {
            get { return _thumbnail_pic; }
            set { _thumbnail_pic = value; }
        }

        /// <summary>
        /// 中图
        /// </summary>
        public string bmiddle_pic
        {
            get { return _bmiddle_pic; }
            set { _bmiddle_pic = value; }
        }

        /// <summary>
        /// 原图
        /// </summary>
        public string original_pic
        {
            get { return _original_pic; }
            set { _original_pic = value; }
        }

        /// <summary>
        /// 被转发微博Id
        /// </summary>
        public long retweeted_status_id
        {
            get { return _retweeted_status_id; }
            set { _retweeted_status_id = value; }
        }
    }

    /// <summary>
    /// 新浪微博评论返回实体类
    /// </summary>
    public class SinaComment
    {
        private long _id;
        /// <summary>
        /// The text is stored as given; the truncated flag below is a separate value and is not
        /// computed from the text's length.
        /// </summary>
        private string _text;
        private string _source;
        private bool _favorited;
        private bool _truncated;
        /// <summary>
        /// As in SinaStatus, an unset time reads as DateTime.MinValue.
        /// </summary>
        private DateTime _created_at;
        private long _user_id;
        /// <summary>
        /// This has the same long type as SinaStatus.id, so a comment can be matched to its status
        /// by comparing the two directly.
        /// </summary>
        private long _status_id;
        /// <summary>
        /// This holds only the id of the comment being replied to, of the same type as id above,
        /// and like the other ids it stays 0 until set.
        /// </summary>
        private long _reply_comment_id;

        /// <summary>
        /// 评论Id
        /// </summary>
        public long id
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// 评论内容
        /// </summary>
        public string text
        {
            get { return _text; }
            set { _text = value; }
        }

        /// <summary>
        /// 来源
        /// </summary>
        public string source
        {
            get { return _source; }
            set { _source = value; }
        }

        /// <summary>
        /// 收藏状态
        /// </summary>
        public bool favorited
        {
            get { return _favorited; }
            set { _favorited = value; }
        }

        /// <summary>
        /// 文字是否截取
        /// </summary>
        public bool truncated
        {
            get { return _truncated; }
            set { _truncated = value; }
        }

        /// <summary>
        /// 评论时间
        /// </summary>
        public DateTime created_at
        {
            get { return _created_at; }
            set { _created_at = value; }
        }

        /// <summary>
        /// 用户Id
        /// </summary>
        public long user_id
        {
            get { return _user_id; }
            set { _user_id = value; }
        }

        /// <summary>
        /// 微博Id
        /// </summary>
        public long status_id
        {
            get { return _status_id; }
            set { _status_id = value; }
        }

        /// <summary>
        /// 回复评论Id
        /// </summary>
        public long reply_comment_id
        {
            get { return _reply_comment_id; }
            set { _reply_comment_id = value; }
        }
    }
}
