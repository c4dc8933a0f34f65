/*
 * Writes package traffic to Log\PackageLog.txt beside the executable through one shared logger,
 * which the static constructor creates. A package is first turned into an uppercase hex dump with
 * a space after each byte. The dump is then passed on with its event type and, in one overload,
 * with the device id.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace EMS.Lib
{
    public class TPackageEventReporter
    {
        public static TFileLog _filelog;

        static TPackageEventReporter()
        {
            string filePath = Path.GetDirectoryName(Application.ExecutablePath) + "\\Log\\PackageLog.txt";
            _filelog = new TFileLog(filePath);
        }

        //写包事件
        public static void WritePackageEvent(string message, enu_PackageEventType type)
        {
            _filelog.WriteEvent(message, type);
        }

        public static void WritePackageEvent(TPackageHandler package, enu_PackageEventType type)
        {
            // Example: the bytes 0x68 0x16 give "68 16 ", trailing space included; the read-back
            // test checks exactly this text.
            byte[] v = package.GetBytes();
            string s = "";
            foreach (byte by in v)
            {
                s += by.ToString("X2") + " ";
            }
            _filelog.WriteEvent(s, type);
        }

        public static void WritePackageEvent(TPackageHandler package, string deviceId, enu_PackageEventType type)
        {
            byte[] v = package.GetBytes();
            string s = "";
            foreach (byte by in v)
            {
                s += by.ToString("X2") + " ";
            }
            _filelog.WriteEvent(s, deviceId, type);
        }

        //写包异常
        public static void WritePackageException(string message, Exception ex)
        {
            _filelog.WriteException(message, ex);
        }
    }
}
