/*
 * Pages a query in memory: the whole result of sql is loaded, then every row outside the requested
 * window is removed.
 */
using System;
using System.Data;

namespace Common
{
    /// <summary>
    /// Access分页查询类
    /// </summary>
    public static class AccessPageUtil
    {
        /// <summary>
        /// 每页条数，PageQueryDao.getProducts也用它构造Page
        /// </summary>
        internal const int PageSize = 100;

        /// <summary>
        /// 查询一页数据：按sql的顺序，从第curPageIndex*100行起最多100行
        /// </summary>
        /// <param name="sql">分页前的查询语句</param>
        /// <param name="curPageIndex">页码，从0开始</param>
        /// <param name="count">记录总数</param>
        /// <returns>DataSet，表名"ds"</returns>
        public static DataSet query(string sql, int curPageIndex, int count)
        {
            DataSet ds = AccessDBUtil.ExecuteQuery(sql, null);
            DataRowCollection rows = ds.Tables["ds"].Rows;
            // For curPageIndex 1 and count 101, start is 100 and end is min(200, 101) = 101, so
            // only row 100 is kept.
            int start = curPageIndex * PageSize;
            int end = Math.Min(start + PageSize, count);
            // Walks backwards so that removing a row does not shift the indices still to be
            // visited.
            for (int i = rows.Count - 1; i >= 0; i--)
            {
                if (i < start || i >= end)
                    rows.RemoveAt(i);
            }
            return ds;
        }
    }
}
