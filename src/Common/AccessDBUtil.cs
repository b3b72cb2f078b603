/*
 * Runs SQL against the Access file info.mdb in the application's base directory through the Jet
 * OLE DB provider. Every public method opens a fresh connection through CreateCommand, runs one
 * statement and disposes the connection before returning, so no connection, transaction or reader
 * outlives a call. Parameters bind by position to the ? markers in the SQL, in array order.
 * Results come back as integers or as a DataSet whose single table is named "ds", which
 * AccessPageUtil reads by that name.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.IO;

namespace Common
{
    /// <summary>
    /// Access数据库（程序目录下的info.mdb）操作类
    /// </summary>
    public static class AccessDBUtil
    {
        /// <summary>
        /// 连接字符串
        /// </summary>
        private static readonly string connectionString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source="
            + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "info.mdb");

        /// <summary>
        /// 打开连接并生成带参数的命令
        /// </summary>
        private static OleDbCommand CreateCommand(OleDbConnection conn, string sql, OleDbParameter[] paras)
        {
            // Opens the connection here, so callers must pass one that is still closed; opening an
            // already open OleDbConnection throws.
            conn.Open();
            OleDbCommand cmd = new OleDbCommand(sql, conn);
            if (paras != null)
                cmd.Parameters.AddRange(paras);
            return cmd;
        }
        /// <summary>
        /// 返回查询结果第一行第一列的整数值
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public static int ExecuteScalar(string sql)
        {
            using (OleDbConnection conn = new OleDbConnection(connectionString))
            {
                // Convert.ToInt32 turns a null scalar, as from a query with no rows, into 0.
                return Convert.ToInt32(CreateCommand(conn, sql, null).ExecuteScalar());
            }
        }
        /// <summary>
        /// 执行增删改，返回受影响的行数
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="paras">按?的顺序排列的参数，可为null</param>
        /// <returns></returns>
        public static int ExecuteNonQuery(string sql, OleDbParameter[] paras)
        {
            using (OleDbConnection conn = new OleDbConnection(connectionString))
            {
                return CreateCommand(conn, sql, paras).ExecuteNonQuery();
            }
        }
        /// <summary>
        /// 执行插入，返回新记录的ID
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="paras"></param>
        /// <returns></returns>
        public static int ExecuteInsert(string sql, OleDbParameter[] paras)
        {
            using (OleDbConnection conn = new OleDbConnection(connectionString))
            {
                // The insert's affected-row count is discarded; only the identity read next is
                // returned.
                CreateCommand(conn, sql, paras).ExecuteNonQuery();
                // @@IDENTITY只在同一连接上给出刚插入的ID
                return Convert.ToInt32(new OleDbCommand("select @@IDENTITY", conn).ExecuteScalar());
            }
        }
        /// <summary>
        /// 执行查询，结果放在DataSet中名为"ds"的表里
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="paras"></param>
        /// <returns></returns>
        public static DataSet ExecuteQuery(string sql, OleDbParameter[] paras)
        {
            using (OleDbConnection conn = new OleDbConnection(connectionString))
            {
                DataSet ds = new DataSet();
                using (IDataReader reader = CreateCommand(conn, sql, paras).ExecuteReader())
                {
                    // Load copies every row into memory, so the DataSet stays usable after the
                    // reader and connection are disposed.
                    ds.Tables.Add("ds").Load(reader);
                }
                return ds;
            }
        }
    }
}
