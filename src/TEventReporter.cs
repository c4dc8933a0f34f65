/*
 * Sends the application's log messages, events and exceptions to one file logger that is shared by
 * the whole process and writes to Log\Log.txt beside the executable.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace EMS.Lib
{
    public class TEventReporter
    {
        /// <summary>
        /// The static constructor runs once, before the first call to any writer below. The logger
        /// therefore exists on every call, and the start event is the first entry this class
        /// writes.
        /// </summary>
        static TEventReporter()
        {
            string filePath = Path.GetDirectoryName(Application.ExecutablePath) + "\\Log\\Log.txt";
            System.Console.WriteLine("[Debug] File path is :" + filePath);
            _filelog = new TFileLog(filePath);
            _filelog.WriteEvent("系统日志启动:" + filePath, enu_EventType.SYSTEMSTART);
        }

        //写消息
        public static void WriteMessage(string message)
        {
            _filelog.WriteMessage(message);
        }

        //写事件
        public static void WriteEvent(string message, enu_EventType type)
        {
            _filelog.WriteEvent(message, type);
        }

        //写异常
        public static void WriteException(string message, Exception ex)
        {
            _filelog.WriteException(message, ex);
        }

        private static TFileLog _filelog;
    }
}
