/*
 * Wraps log4net with static helpers that pick a logger from the runtime type of a passed object
 * and write at a fixed level. Each call first runs Init, which loads log4net settings once from
 * log.set in the working directory and watches that file for changes.
 */
using System;
using System.IO;
using log4net;
using log4net.Repository.Hierarchy;
using log4net.Appender;
using log4net.Layout;
using log4net.Config;
namespace TelsaFen.Common
{
    /// <summary>
    /// 日志帮助类，负责使用log4Net记录日志文件
    /// 注意：所有项目需要引入log4net.dll且log.set置于debug下面与执行文件同目录。
    /// 请修改log.set的文件内容为合适的路径
    /// </summary>
    public static class LogHelper
    {
        static bool bInit = false;

        /// <summary>
        /// 初始化LOG4Net
        /// </summary>
        public static void Init()
        {
            if (!bInit)
            {
                FileInfo file = new FileInfo("log.set");
                log4net.Config.XmlConfigurator.ConfigureAndWatch(file);
                // bInit is set before writing the start banner, since WriteLog calls Init again
                // and would otherwise recurse.
                bInit = true;
                WriteLog(null, LOGLEVEL.LOG_FATAL, "\r\n\r\n------------client----------start---------------------------\r\n\r\n");
            }
        }

		public static void WriteLog(object t, Exception ex)
		{
			Init();

			// Logged at Error level with the exception attached, under a logger named for t's
			// type.
			ILog log = LogManager.GetLogger(t.GetType());
			log.Error("Exception ", ex);
		}

		public static void Error(object t, string msg)
		{
			WriteLog(t, LOGLEVEL.LOG_ERROR, msg);
		}

		public static void Debug(object t, string msg)
		{
			WriteLog(t, LOGLEVEL.LOG_DEBUG, msg);
		}

		public static void Info(object t, string msg)
		{
			WriteLog(t, LOGLEVEL.LOG_INFO, msg);
		}

		public static string GetCodeLineAndFileName()
		{
			System.Diagnostics.StackTrace st = new System.Diagnostics.StackTrace(true); //显示调用堆栈 
			// Frame 1 is the caller of this method; file name and line number are available only
			// when debug symbols can be loaded, otherwise they come back empty or zero.
			System.Diagnostics.StackFrame sf = st.GetFrame(1);   //当前方法的调用者 
			return string.Format(" File: {0}, Line: {1}", sf.GetFileName(), sf.GetFileLineNumber());
		}

		public static void Fatal(object t, string msg, string addition)
		{
			WriteLog(t, LOGLEVEL.LOG_FATAL, msg);
			// Two separate entries are written, message first and addition second.
			WriteLog(t, LOGLEVEL.LOG_FATAL, addition);
		}

		public static void Warn(object t, string msg)
		{
			WriteLog(t, LOGLEVEL.LOG_WARNING, msg);
		}

		public static void Exception(object t, Exception ex)
		{
			WriteLog(t, ex);
		}

        public static void Exception(Exception ex)
        {
            // The exception itself serves as t, so the logger is named for the exception's type.
            WriteLog(ex,ex);
        }

		public static void WriteLog(object t, string msg)
		{
			WriteLog(t, LOGLEVEL.LOG_DEBUG, msg);
		}

		private static void WriteLog(object t, LOGLEVEL logLevel, string msg)
		{
			Init();
            ILog log = null;
            if (t == null)
            {
                // With no object, the logger used is the one for System.String.
                log = LogManager.GetLogger("".GetType());
            }
            else
            {
                log = LogManager.GetLogger(t.GetType());
            }
			switch (logLevel)
			{
				case LOGLEVEL.LOG_DEBUG:
					log.Debug(msg);
					break;
				case LOGLEVEL.LOG_INFO:
					log.Info(msg);
					break;
				case LOGLEVEL.LOG_WARNING:
					log.Warn(msg);
					break;
				case LOGLEVEL.LOG_ERROR:
					log.Error(msg);
					break;
				case LOGLEVEL.LOG_FATAL:
					log.Fatal(msg);
					break;
			}
			
		}
    }
}
