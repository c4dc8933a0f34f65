/*
 * Checks the INI handler against a freshly written test.ini beside the executable. Setup deletes
 * any old copy and writes four sections. Each test reads known keys, and one test overwrites some
 * of them and reads them back. Teardown deletes the file, so every test starts from the same
 * contents.
 */
using System;
using NUnit.Framework;
using System.IO;

namespace EMS.Lib
{
    [TestFixture]
    public class Test_TIniFileHandler
    {
        private string inifile, currentpath;

        [SetUp]
        public void test_Setup()
        {
            currentpath = TBaseFileHandler.GetExecutableDirectoryName();
            inifile = currentpath + "\\test.ini";
            StreamWriter flow = null;
            if (File.Exists(inifile))
            {
                File.Delete(inifile);
            }
            // If writing fails, the bare throw rethrows the original exception, so setup fails
            // instead of tests running on a partial file.
            try
            {
                //创建test.ini文件
                flow = File.CreateText(inifile);
                Console.WriteLine("创建文件：" + inifile);

                // The content is plain ASCII, so the UTF-8 written by CreateText reads the same
                // through the ANSI profile API.
                flow.WriteLine("[Option]");
                flow.WriteLine("CheckDefault=1");
                flow.WriteLine("CheckRepeatHomePage=0");
                flow.WriteLine("AudioBlock=0");
                flow.WriteLine("");
                flow.WriteLine("[Main]");
                flow.WriteLine("UsedTime=1286893686");
                flow.WriteLine("FileVersion=3.2.0.9");
                flow.WriteLine("");
                flow.WriteLine("[SideBar]");
                flow.WriteLine("Width=270");
                flow.WriteLine("AlignRight=0");
                flow.WriteLine("WidthNormal=270");
                flow.WriteLine("");

                flow.WriteLine("[FAV]");
                flow.WriteLine("customsort=1");
            }
            catch
            {
                Console.WriteLine("Error occured!");
                throw;
            }
            finally
            {
                // Closing flushes the writer's buffer. The profile API reads the file from disk,
                // so the text must be there before a test starts.
                if (flow != null) flow.Close();
            }
        }

        [Test]
        public void test_WriteAndReadValue()
        {
            // Keys in two sections, Option and FAV, are read, overwritten and read again, all
            // through the same handler.
            TIniFileHandler tTest = new TIniFileHandler(inifile);
            //默认的读
            Assert.AreEqual("1", tTest.INI_ReadValue("Option", "CheckDefault"));
            Assert.AreEqual("0", tTest.INI_ReadValue("Option", "CheckRepeatHomePage"));
            Assert.AreEqual("0", tTest.INI_ReadValue("Option", "AudioBlock"));
            Assert.AreEqual("1", tTest.INI_ReadValue("FAV", "customsort"));
            //写
            tTest.INI_WriteValue("Option", "CheckDefault", "9");
            tTest.INI_WriteValue("Option", "CheckRepeatHomePage", "8");
            tTest.INI_WriteValue("Option", "AudioBlock", "7");
            tTest.INI_WriteValue("FAV", "customsort", "6");

            //读两边确认是否正确
            Assert.AreEqual("9", tTest.INI_ReadValue("Option", "CheckDefault"));
            Assert.AreEqual("8", tTest.INI_ReadValue("Option", "CheckRepeatHomePage"));
            Assert.AreEqual("7", tTest.INI_ReadValue("Option", "AudioBlock"));
            Assert.AreEqual("6", tTest.INI_ReadValue("FAV", "customsort"));
        }

        [Test]
        public void test_ReadMissingKey()
        {
            // A missing key returns the default text given to GetPrivateProfileString, not an
            // empty string.
            TIniFileHandler tTest = new TIniFileHandler(inifile);
            //不存在的键返回默认文字
            Assert.AreEqual("发生异常:无法读取对应数值", tTest.INI_ReadValue("Option", "NoSuchKey"));
        }

        [TearDown]
        public void test_TearDown()
        {
            Console.WriteLine("测试即将结束..");
            // The delete runs after every test, so a value written in one test never leaks into
            // the next.
            if (File.Exists(inifile))
            {
                File.Delete(inifile);
                Console.WriteLine("销毁文件：" + inifile);
            }
        }
    }
}
