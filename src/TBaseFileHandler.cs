/*
 * Gives static access to where the running program lives: the full path of its executable and the
 * folder holding it, both taken from Application.ExecutablePath. The log and test files elsewhere
 * are placed relative to that folder.
 */
using System.Windows.Forms;
using System.IO;

namespace EMS.Lib
{
    public class TBaseFileHandler
    {
        /// <summary>
        /// 获取当前可执行程序所在文件夹的完整路径
        /// </summary>
        /// <returns></returns>
        public static string GetExecutableDirectoryName()
        {
            return Path.GetDirectoryName(Application.ExecutablePath);
        }

        /// <summary>
        /// 获取当前可执行程序的完整路径
        /// </summary>
        /// <returns></returns>
        public static string GetExecutablePath()
        {
            return Application.ExecutablePath;
        }
    }
}
