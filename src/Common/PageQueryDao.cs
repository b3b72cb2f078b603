/*
 * Reads, pages, inserts, updates and deletes rows of the Access table info through AccessDBUtil
 * and AccessPageUtil, and turns each row into a Product with Row2Product. getProducts counts the
 * matching rows and builds a Page from that count and AccessPageUtil.PageSize. It then clamps the
 * requested page index into range, fetches that page and fills Page.ValueList. insertinfo calls
 * getByRepeat first, so a URL equal to the newest row's URL is not inserted again.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;

namespace Common
{
    /// <summary>
    /// 数据库批量查询操作类
    /// </summary>
    public class PageQueryDao
    {

        /// <summary>
        /// All members are static, so the private constructor keeps the class from being
        /// instantiated.
        /// </summary>
        private PageQueryDao() { }
        #region Product
        /// <summary>
        /// 查询分页的产品数据
        /// </summary>
        /// <param name="curPageIndex"></param>
        /// <returns></returns>
        public static Page getProducts(int curPageIndex)
        {
            // A null condition leaves both queries without a where clause.
            return getProducts(curPageIndex, null);
        }
        /// <summary>
        /// 按条件求取分页产品数据
        /// </summary>
        /// <param name="curPageIndex">当期所处的页码值</param>
        /// <param name="condition">查询条件</param>
        /// <returns></returns>
        public static Page getProducts(int curPageIndex, Product condition)
        {
            string sql = "select * from info order by intime desc";      //第一步：形成分页查询Sql语文
            string sql_count = "select count(*) from info";    //第二步：求取产品记录总数量

            string whereSql = "";
            // With a condition, " where 1=1" is spliced in before " order by" and appended to the
            // count query, so both queries select the same rows; no property of condition is read
            // here.
            if (condition != null)
            {
                string whereItems = " where 1=1";
                sql = sql.Replace(" order by", whereItems + whereSql + " order by");
                sql_count += whereItems;
            }
            int count = AccessDBUtil.ExecuteScalar(sql_count);  //执行求取产品总数量语文

            Page page = new Page(count, AccessPageUtil.PageSize);   //构造Page实例对象
            // Clamps the page index: with TotalPage 3 a request for 5 becomes 2, and with
            // TotalPage 0 the index becomes -1 and is then raised to 0.
            if (curPageIndex >= page.TotalPage)   //修正当前页码值
                curPageIndex = page.TotalPage - 1;
            if (curPageIndex < 0)
                curPageIndex = 0;
            page.CurPageIndex = curPageIndex;  //将页码值填充到Page实例对象中

            // The paged query gets the same sql and count that built the Page, so the page index
            // and the row total agree.
            DataSet ds = AccessPageUtil.query(sql, curPageIndex, count);    //第三步：基于分页Sql查询
            List<Product> list = new List<Product>();           //第四步：解析数据集DataSet
            foreach (DataRow row in ds.Tables["ds"].Rows)     //遍历DataSet数据集中每一行
            {
                list.Add(Row2Product(row));
            }
            //第五步：从Sql数据记录转换成Product对象
            page.ValueList = list;   //将List列表封装到page实例对象中
            return page;      //第六步：返回Page实例对象
        }
        /// <summary>
        /// 将数据库中的一条记录表示为Product类型对象
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        private static Product Row2Product(DataRow row)
        {
            Product p = new Product();
            // A null or malformed ID or intime value makes int.Parse or DateTime.Parse throw;
            // getByRepeat and getByUrl catch any such exception and fall back to their default
            // result.
            p.Id = int.Parse(row["ID"].ToString());
            p.Name = row["title"].ToString();
            p.Url = row["url"].ToString();
            p.InTime = DateTime.Parse(row["intime"].ToString());
            return p;
        }
        /// <summary>
        /// 删除记录
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static int deleteById(int id)
        {
            string sql = "delete from info where id=?";
            OleDbParameter[] paras = new OleDbParameter[1];
            // OleDb binds ? placeholders by position, so the order of the parameters matters and
            // their names do not.
            paras[0] = new OleDbParameter("@ID", OleDbType.Integer);
            paras[0].Value = id;
            return AccessDBUtil.ExecuteNonQuery(sql, paras);
        }
        /// <summary>
        /// 删除多余记录，保留top条数据
        /// </summary>
        /// <param name="top"></param>
        /// <returns></returns>
        public static int deleteAssign(int top)
        {
            // Keeps the top rows ordered by intime descending and deletes the rest; for example,
            // top 100 on a 150-row table deletes the 50 oldest rows.
            string sql = "delete from info where id not in (select top " + top + " id from info order by intime desc)";
            return AccessDBUtil.ExecuteNonQuery(sql, null);
        }
        /// <summary>
        /// 清空
        /// </summary>
        /// <returns></returns>
        public static int deleteAll()
        {
            string sql = "delete from info";
            return AccessDBUtil.ExecuteNonQuery(sql, null);
        }
        /// <summary>
        /// 插入操作
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        public static int insertinfo(Product p)
        {
            // Returns 0 without writing when the URL matches the newest row; otherwise it returns
            // whatever ExecuteInsert reports.
            if (getByRepeat(p.Url))
            {
                return 0;
            }
            string sql = "insert into info(title,url,intime)values(?,?,?);";
            OleDbParameter[] paras = new OleDbParameter[3];
            paras[0] = new OleDbParameter("@title", OleDbType.VarChar);
            paras[0].Value = p.Name;
            paras[1] = new OleDbParameter("@url", OleDbType.VarChar);
            paras[1].Value = p.Url;
            paras[2] = new OleDbParameter("@intime", OleDbType.Date);
            paras[2].Value = p.InTime;
            return AccessDBUtil.ExecuteInsert(sql, paras);
        }
        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        public static int updateinfo(Product p)
        {
            // The url placeholder is both set to and matched against p.Url, so the URL stays the
            // same and only title changes, and only among the five newest rows by intime.
            string sql = "update info set title=?,url=? where url=? and id in (select top 5 id from info order by intime desc)";
            OleDbParameter[] paras = new OleDbParameter[3];
            paras[0] = new OleDbParameter("@title", OleDbType.VarChar);
            paras[0].Value = p.Name;
            paras[1] = new OleDbParameter("@url", OleDbType.VarChar);
            paras[1].Value = p.Url;
            // This second url parameter fills the where clause's placeholder; positional binding
            // needs it even though it repeats paras[1].
            paras[2] = new OleDbParameter("@url", OleDbType.VarChar);
            paras[2].Value = p.Url;
            return AccessDBUtil.ExecuteNonQuery(sql, paras);
        }
        /// <summary>
        /// 重复判断
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public static bool getByRepeat(string url)
        {
            // Only the first row of this newest-first list is compared, so a URL that appears only
            // in an older row still counts as not repeated.
            string sql = "select ID,title,url,intime from info order by intime desc";
            DataSet ds = AccessDBUtil.ExecuteQuery(sql, null);
            try
            {
                Product model = Row2Product(ds.Tables["ds"].Rows[0]);
                if (model.Url == url)
                {
                    return true;
                }
                return false;
            }
            catch
            {
                // An empty table makes Rows[0] throw, which lands here and reports no repeat.
                return false;
            }

        }
        /// <summary>
        /// 按Url地址查询
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public static Product getByUrl(string url)
        {
            string sql = "select ID,title,url,intime from info where url=?";
            OleDbParameter[] paras = new OleDbParameter[1];
            paras[0] = new OleDbParameter("@url", OleDbType.VarChar);
            paras[0].Value = url;
            DataSet ds = AccessDBUtil.ExecuteQuery(sql, paras);
            try
            {
                return Row2Product(ds.Tables["ds"].Rows[0]);
            }
            catch {
                return new Product();
            }
        }
        #endregion
    }
}
