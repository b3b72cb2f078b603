/*
 * Holds one page of Products together with the page count computed from the record total.
 */
using System.Collections.Generic;

namespace Common
{
    /// <summary>
    /// 分页结果：总页数、当前页码和当前页的数据
    /// </summary>
    public class Page
    {
        private int totalPage;
        private int curPageIndex;
        /// <summary>
        /// Null until a caller assigns the page's rows.
        /// </summary>
        private List<Product> valueList;

        /// <summary>
        /// 按记录总数和每页条数求出总页数
        /// </summary>
        /// <param name="count">记录总数</param>
        /// <param name="pageSize">每页条数</param>
        public Page(int count, int pageSize)
        {
            // Ceiling division: 101 records at 100 per page give (101 + 99) / 100 = 2, and 0
            // records give 0; a pageSize of 0 throws DivideByZeroException.
            totalPage = (count + pageSize - 1) / pageSize;
        }
        /// <summary>
        /// 总页数，没有记录时为0
        /// </summary>
        public int TotalPage
        {
            get { return totalPage; }
        }
        /// <summary>
        /// 当前页码，从0开始
        /// </summary>
        public int CurPageIndex
        {
            get { return curPageIndex; }
            set { curPageIndex = value; }
        }
        /// <summary>
        /// 当前页的数据
        /// </summary>
        public List<Product> ValueList
        {
            get { return valueList; }
            set { valueList = value; }
        }
    }
}
