/*
 * Wraps one SQLite database file in the application's base directory. CreateDB sets the path and
 * builds a connection without opening it; RunCmd, ReadData and BeginTransaction open that
 * connection when they find it closed. With no transaction active, RunCmd closes the connection
 * after every statement. After BeginTransaction the connection stays open and each command is
 * enlisted until CommitTransaction or RollbackTransaction closes it. CreateDB must run before the
 * other instance methods, since they all use the connection it creates.
 */
using TelsaFen.Common;
using System;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.IO;
using System.Text;

namespace GARNOVIA.Common
{
    public class SQLiteDBWriter
    {
        /// <summary>
        /// db完整路径
        /// </summary>
        protected string dbPath;

        /// <summary>
        /// db连接字符串
        /// </summary>
        protected string dbConnectStr;

        /// <summary>
        /// connection是线程安全的
        /// </summary>
        protected SQLiteConnection connection;

        /// <summary>
        /// Is Table Existed in FileDBWrapper
        /// </summary>
        /// <param name="name">表名</param>
        /// <returns>is_existed true /false </returns>
        public bool IsTableExist(string name)
        {
            // Counts rows in sqlite_master with type 'table' and the given name, so the result is
            // 0 or 1; the reader is closed here because ReadData hands it back still open.
            SQLiteCommand cmd = new SQLiteCommand();
            cmd.CommandText = "Select COUNT(*) FROM sqlite_master where type='table' and name=@name";
            cmd.Parameters.AddWithValue("@name", name);
            DbDataReader dataReader = this.ReadData(cmd);
            dataReader.Read();
            int i = dataReader.GetInt32(0);
            dataReader.Close();
            return i > 0 ? true : false;
        }

        /// <summary>
        /// 创建DB，如果已经存在，则不再创建
        /// </summary>
        /// <returns>true表示创建db，false表示没有重新创建</returns>
        public bool CreateDB(string strDBName)
        {
            // The path is the application base directory with the name appended as given, so a
            // name such as data.db lands next to the executable.
            dbPath = System.AppDomain.CurrentDomain.SetupInformation.ApplicationBase + strDBName;
            bool is_added = false;
            if (!System.IO.File.Exists(dbPath))
            {
                // CreateFile makes an empty database file; the return value reports only whether
                // this call created the file.
                SQLiteConnection.CreateFile(dbPath);
                is_added = true;
            }
            else
            {
                is_added = false;
            }
            // The connection is only constructed here; later calls open it when they find it
            // closed.
            this.connection = new SQLiteConnection("Data Source =" + dbPath);
            return is_added;
        }

        /// <summary>
        /// Scratch buffer for ConvertFromUtf8, kept between calls on this instance and replaced by
        /// a larger one when a column does not fit.
        /// </summary>
        protected byte[] buf = new byte[1000];
        /// <summary>
        /// Current transaction, or null; RunCmd and ReadData attach it to each command, and RunCmd
        /// uses it to decide whether to close the connection afterwards.
        /// </summary>
        SQLiteTransaction dbTrans = null;
        /// <summary>
        /// 开始数据库事务处理
        /// </summary>
        public void BeginTransaction()
        {
            // Opened here and left open, because the transaction lives on this connection until
            // commit or rollback closes it.
            if (this.connection.State == ConnectionState.Closed)
            {
                this.connection.Open();
            }
            dbTrans = connection.BeginTransaction();
        }

        /// <summary>
        /// 提交数据库事务
        /// </summary>
        public void CommitTransaction()
        {
            // Without an active transaction this does nothing, so an extra call has no effect.
            if (dbTrans != null)
            {
                dbTrans.Commit();
                this.connection.Close();
                dbTrans = null;
            }
        }

        /// <summary>
        /// 回滚数据库事务
        /// </summary>
        public void RollbackTransaction()
        {
            if (dbTrans != null)
            {
                // Rolls back, closes the connection and clears the field so later commands run
                // outside any transaction again.
                dbTrans.Rollback();
                this.connection.Close();
                dbTrans = null;
            }
        }

        /// <summary>
        /// 执行非查询SQL语句
        /// </summary>
        /// <param name="sql">sql语句</param>
        /// <returns>影响行数</returns>
        public long RunCmd(string sql)
        {
            // Wraps the raw SQL text in a command with no parameters and runs it through the
            // DbCommand overload.
            SQLiteCommand cmd = new SQLiteCommand();
            cmd.CommandText = sql;
            return RunCmd(cmd);
        }
        public long RunCmd(DbCommand cmd)
        {
            // Runs the non-query under a lock on this instance and returns the connection's
            // LastInsertRowId, not a count of affected rows, or -1 after an exception has been
            // logged.
            lock (this)
            {
                if (this.connection.State == ConnectionState.Closed)
                {
                    this.connection.Open();
                }
                //如果有事务就用事务
                if (dbTrans != null)
                {
                    cmd.Transaction = dbTrans;
                }
                try
                {
                    cmd.Connection = this.connection;
                    cmd.ExecuteNonQuery();
                    cmd.Dispose();
                    // Read while the connection is still open, since the row id is a property of
                    // that connection.
                    long ret = this.connection.LastInsertRowId;
                    if (dbTrans == null) this.connection.Close();
                    return ret;
                }
                catch (Exception er)
                {
                    LogHelper.Exception("SqlexecError:", er);
                    LogHelper.Error("SqlDetail:", cmd.CommandText);
                    // The exception is not rethrown, so callers see only the -1 return value.
                    if (dbTrans == null) this.connection.Close();
                    return -1;
                }
            }
        }

        /// <summary>
        /// 读取数据，如果数据比较多，就不是很合适
        /// </summary>
        /// <param name="cmd">单个select语句</param>
        /// <returns>datareader</returns>
        public DbDataReader ReadData(DbCommand cmd)
        {
            // A null command returns null without touching the connection; on failure the
            // exception is logged and null is returned.
            if (cmd == null) return null;
            lock (this)
            {
                if (this.connection.State == ConnectionState.Closed)
                {
                    this.connection.Open();
                }
                if (dbTrans != null)
                {
                    cmd.Transaction = dbTrans;
                }
                cmd.Connection = this.connection;
                try
                {
                    // The connection is not closed here, because the returned reader still reads
                    // from it; the caller must close the reader.
                    return cmd.ExecuteReader() as SQLiteDataReader;
                }
                catch (Exception er)
                {
                    LogHelper.Exception("SqlexecError:", er);
                    LogHelper.Error("SqlDetail:", cmd.CommandText);
                    return null;
                }
            }
        }
        public DbDataReader ReadData(string sql)
        {
            // A null SQL string returns null without opening the connection.
            if (sql == null) return null;
            SQLiteCommand cmd = new SQLiteCommand();
            cmd.CommandText = sql;
            return ReadData(cmd);
        }
        /// <summary>
        /// Takes the string's bytes in the system default code page, converts them to UTF-8 and
        /// binds that byte array as a String parameter sized to its length; null is treated as an
        /// empty string.
        /// </summary>
        public byte[] ConvertToUtf8(SQLiteCommand cmd, string strValue, string paramName)
        {
            if (strValue == null)
            {
                strValue = "";
            }

            byte[] cdt = Encoding.Default.GetBytes(strValue);
            byte[] cutf = Encoding.Convert(Encoding.Default, Encoding.UTF8, cdt, 0, cdt.Length);
            cmd.Parameters.Add(paramName, DbType.String, cutf.Length).Value = cutf;
            return cutf;
        }
        /// <summary>
        /// 将utf8格式的列数据转换为字符串
        /// </summary>
        /// <param name="aReader">数据读取器</param>
        /// <param name="columnIndex">列序号</param>
        /// <returns>转换后的字符串</returns>
        protected string ConvertFromUtf8(DbDataReader aReader, int columnIndex)
        {
            // GetBytes with a null buffer returns the column's total byte length without copying
            // anything.
            long len = aReader.GetBytes(columnIndex, 0, null, 0, 0);
            // For example a 1500-byte column exceeds the 1000-byte buffer, so a 2500-byte buffer
            // replaces it and the read below copies up to 2499 bytes.
            if (len > buf.Length)
            {
                buf = new byte[len + 1000];
            }
            len = aReader.GetBytes(columnIndex, 0, buf, 0, buf.Length - 1);
            // Converts the UTF-8 bytes back to the default code page and decodes them, the reverse
            // of ConvertToUtf8.
            byte[] cgb = Encoding.Convert(Encoding.UTF8, Encoding.Default, buf, 0, (int)len);
            return Encoding.Default.GetString(cgb);
        }
    
        /// <summary>
        /// 获取MD5编码
        /// </summary>
        /// <returns></returns>
        public static string GetMD5(Byte[] xmlBytes)
        {
            // Hashes the bytes with MD5 and writes the digest as lowercase hex, two characters per
            // byte, so the 16-byte hash gives a 32-character string.
            System.Security.Cryptography.MD5 md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
            Byte[] pwd = md5.ComputeHash(xmlBytes);
            string strResult = null;
            for (int i = 0; i < pwd.Length; i++)
            {
                strResult += pwd[i].ToString("x2");
            }
            return strResult;
        }
        /// <summary>
        /// sqlite中创建命令
        /// </summary>
        public static DbCommand CreateDbCmd()
        {
            // The command has no connection yet; RunCmd or ReadData attaches one.
            return new SQLiteCommand();
        }
        /// <summary>
        /// 添加二进制类型参数
        /// </summary>
        public static void AddBinaryValue(string name, DbCommand cmdSet, byte[] value)
        {
            // Only a SQLiteCommand receives the parameter; any other DbCommand, or null, is left
            // unchanged.
            SQLiteCommand cmd = cmdSet as SQLiteCommand;
            if (cmd != null)
            {
                cmd.Parameters.Add(name, DbType.Binary).Value = value;
            }
        }
        /// <summary>
        /// 在xml中添加md校验参数
        /// </summary>
        public static string AddMd5Param(byte[] xmlbytes,  DbCommand cmd_comm,string paramName)
        {
            // Adds the hex MD5 of the bytes as a String parameter and returns it; for a command
            // that is not a SQLiteCommand nothing is added and null is returned.
            SQLiteCommand cmd = cmd_comm as SQLiteCommand;
            if (cmd != null)
            {
                string md5Str = GetMD5(xmlbytes);
                cmd.Parameters.Add(paramName, DbType.String).Value = md5Str;
                return md5Str;
            }
            return null;
        }
    }
}
