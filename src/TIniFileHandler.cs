/*
 * Reads and writes key values in one INI file through the Windows profile-string API, with one
 * handler for each file path. A read of a key that cannot be found returns a fixed text rather
 * than an empty string.
 */
using System.Text;
using System.IO;
using System.Runtime.InteropServices;

namespace EMS.Lib
{
    public class TIniFileHandler : TBaseFileHandler
    {
        /// <summary>
        /// No CharSet is given, so strings are marshalled as ANSI in the system code page.
        /// </summary>
        [DllImport("kernel32")]
        private static extern long WritePrivateProfileString(
         string section,
         string key,
         string val,
         string filePath);

        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(
         string section,
         string key,
         string def,
         System.Text.StringBuilder retVal,
         int size,
         string filePath);

        private string _filepath;
        private string _dir;
        private object Syncobj = new object();

        public TIniFileHandler(string filepath)
        {
            this._filepath = filepath;
            _dir = Path.GetDirectoryName(filepath);//获取文件所在的文件夹(目录)
        }

        public void INI_WriteValue(string Section, string Key, string Value)
        {
            // The lock belongs to this instance, so it only orders writes made through this
            // handler.
            lock (Syncobj)
            {
                WritePrivateProfileString(Section, Key, Value, this._filepath);
            }
        }

        public string INI_ReadValue(string Section, string Key)
        {
            System.Text.StringBuilder temp = new System.Text.StringBuilder(255);
            // The buffer holds 255 characters including the terminating null, so longer values
            // come back cut to 254.
            GetPrivateProfileString(Section, Key, "发生异常:无法读取对应数值", temp, 255, this._filepath);
            return temp.ToString();
        }
    }
}
