/*
 * Records process start and stop times in Log\systemLog.txt and creates the Log folder on first
 * use if it is missing. Start stores the current time in a static field, and Stop logs the time
 * elapsed since then. Each call takes one shared lock, opens the file for appending and closes it
 * again before returning.
 */
using System;
using System.IO;

using System.Windows.Forms;
namespace EMS.Lib
{
    public class TSystemEventReporter
    {
        static TSystemEventReporter()
        {
            filepath = Path.GetDirectoryName(Application.ExecutablePath) + "\\Log\\systemLog.txt";
            string dir = Path.GetDirectoryName(filepath);
            System.Console.WriteLine("path:" + dir);
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
        }
        static string filepath;
        /// <summary>
        /// One value for all callers. Stop measures from the most recent Start made by any caller,
        /// or from DateTime.MinValue if Start was never called.
        /// </summary>
        static DateTime startedtime;
        static object Syncobj = new object();
        /// <summary>
        /// 系统启动，向系统日志写入启动信息（时分秒）
        /// </summary>
        public  static void SystemLogStart()
        {
            lock (Syncobj)
            {
                // StreamWriter writes UTF-8 by default, so this file is read back without naming
                // an encoding.
                using (StreamWriter flow = new StreamWriter(filepath, true))
                {
                    startedtime = DateTime.Now;
                    flow.WriteLine(string.Format("系统启动:  {0,8}", DateTime.Now));
                }
            }
        }


        /// <summary>
        /// 系统停止，向系统日志写入停止信息和本次运行时间
        /// </summary>
        public static void SystemLogStop()
        {
            lock (Syncobj)
            {
                using (StreamWriter flow = new StreamWriter(filepath, true))
                {
                    flow.WriteLine(string.Format("系统停止:  {0,8}", DateTime.Now));
                    // The "\n" adds an empty line after each stop record, which separates one run
                    // from the next.
                    flow.WriteLine(string.Format("本次运行时间=>  {0,8}\n", DateTime.Now - startedtime));

                }
            }
        }
    }
}
