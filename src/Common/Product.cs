/*
 * Plain data holder for one link record (ID, title, URL and collection time) with no logic of its
 * own.
 */
using System;

namespace Common
{
    /// <summary>
    /// 采集到的链接，对应表info中的一条记录
    /// </summary>
    public class Product
    {
        /// <summary>
        /// Stays 0 on a Product that was never filled, which getByUrl's tests expect for an absent
        /// URL.
        /// </summary>
        private int id;
        private string name;
        private string url;
        /// <summary>
        /// Defaults to DateTime.MinValue when not set, as on the Products built for updateinfo.
        /// </summary>
        private DateTime inTime;

        /// <summary>
        /// 记录编号（ID）
        /// </summary>
        public int Id
        {
            get { return id; }
            set { id = value; }
        }
        /// <summary>
        /// 标题（title）
        /// </summary>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        /// <summary>
        /// 链接地址（url）
        /// </summary>
        public string Url
        {
            get { return url; }
            set { url = value; }
        }
        /// <summary>
        /// 采集时间（intime）
        /// </summary>
        public DateTime InTime
        {
            get { return inTime; }
            set { inTime = value; }
        }
    }
}
