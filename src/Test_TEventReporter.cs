/*
 * Tests the reporters by writing through them and reading the log files back, checking only the
 * last lines. One test runs five threads that write to the event and system logs at once and fails
 * if any thread throws. The read-back tests rely on each write having reached the file before the
 * call returns.
 */
using System;
using System.IO;
using System.Text;
using NUnit.Framework;
using System.Threading;

namespace EMS.Lib
{
    [TestFixture]
    public class Test_TEventReporter
    {
        private string m_logfilepath;
        private TFileLog m_filelog;

        [SetUp]
        public void test_Setup()
        {
            m_logfilepath = TBaseFileHandler.GetExecutableDirectoryName() + "\\log\\log.txt";
            m_filelog = new TFileLog(m_logfilepath, 1024);
            Syncobj = new object();
        }


        /// <summary>
        /// Five threads of 1000 passes each make 10000 event writes and 5000 start/stop pairs in
        /// all.
        /// </summary>
        private Thread[] threads = new Thread[5];

        private object Syncobj = null;
        /// <summary>
        /// Set by any thread whose loop throws, and a later failure overwrites an earlier one. The
        /// test only checks that no failure occurred.
        /// </summary>
        private Exception error = null;

        [Test]
        public void test_WriteEvent_MultThreading()
        {
            for (int i = 0; i < threads.Length; i++)
            {
                threads[i] = new Thread(new ThreadStart(Run));
                threads[i].Name = "T" + i.ToString("D2");
                threads[i].Start();
            }
            // Each thread is joined only after all five have started, so the runs overlap.
            foreach (Thread thread in threads)
                thread.Join();
            Assert.IsNull(error, "a thread failed");
        }

        private void Run()
        {
            try
            {
                // Each thread counts its own 1000 iterations.
                int count = 0;
                System.Console.WriteLine("count={0}\tCurrentThread.Name={1}\tEnter", count, Thread.CurrentThread.Name);
                while (count < 1000)
                {
                    //测试TEventReporter线程安全
                    TEventReporter.WriteEvent(string.Format("TEventReporter.WriteEvent()测试,Count={0}\tThreadName={1}", count, Thread.CurrentThread.Name), enu_EventType.INFO);

                    //测试TSystemEventReporter线程安全
                    TSystemEventReporter.SystemLogStart();
                    TEventReporter.WriteEvent(string.Format("TEventReporter.WriteEvent()测试,Count={0}\tThreadName={1}", count, Thread.CurrentThread.Name), enu_EventType.INFO);
                    TSystemEventReporter.SystemLogStop();
                    count++;
                }
                System.Console.WriteLine("count={0}\tCurrentThread.Name={1}\tExit", count, Thread.CurrentThread.Name);
            }
            catch (Exception ex)
            {
                // Catching here keeps an exception on a worker thread from ending the process and
                // hands it to the test thread through error.
                System.Console.WriteLine(ex.Message);
                error = ex;
            }
        }

        [Test]
        public void test_WriteEvent_ReadBack()
        {
            // The Guid makes the text unique, so finding it at the end of the last line shows that
            // this call's write reached the file.
            string message = "终端[A0003]登录超时 " + Guid.NewGuid();
            TEventReporter.WriteEvent(message, enu_EventType.WARNING);
            string[] lines = File.ReadAllLines(TBaseFileHandler.GetExecutableDirectoryName() + "\\Log\\Log.txt", Encoding.GetEncoding("GB2312"));
            StringAssert.EndsWith("] [WARNING] " + message, lines[lines.Length - 1]);
        }

        [Test]
        public void test_WritePackageEvent_ReadBack()
        {
            TPackageHandler package = new TPackageHandler(0x68, 0x16);
            TPackageEventReporter.WritePackageEvent(package, enu_PackageEventType.ReceiveHeartBeat);
            TPackageEventReporter.WritePackageEvent(package, "A0003", enu_PackageEventType.Receive);
            string[] lines = File.ReadAllLines(TBaseFileHandler.GetExecutableDirectoryName() + "\\Log\\PackageLog.txt", Encoding.GetEncoding("GB2312"));
            int n = lines.Length;
            // Each package event takes two lines, a header and then the hex dump. Type names are
            // right-aligned to the 16 characters of ReceiveHeartBeat, as the padded Receive header
            // shows.
            StringAssert.EndsWith("] [ReceiveHeartBeat]", lines[n - 4]);
            Assert.AreEqual("68 16 ", lines[n - 3]);
            StringAssert.EndsWith("] [         Receive] [ID : A0003]", lines[n - 2]);
            Assert.AreEqual("68 16 ", lines[n - 1]);
        }

        [Test]
        public void test_SystemLogStartStop_ReadBack()
        {
            TSystemEventReporter.SystemLogStart();
            TSystemEventReporter.SystemLogStop();
            // Read with the default UTF-8 decoding, which matches what StreamWriter writes. The
            // other logs are read as GB2312.
            string[] lines = File.ReadAllLines(TBaseFileHandler.GetExecutableDirectoryName() + "\\Log\\systemLog.txt");
            int n = lines.Length;
            // The run time line ends in an empty line of its own.
            StringAssert.StartsWith("系统启动:  ", lines[n - 4]);
            StringAssert.StartsWith("系统停止:  ", lines[n - 3]);
            StringAssert.StartsWith("本次运行时间=>  ", lines[n - 2]);
            // The TimeSpan text is longer than the format's width of 8, so no padding sits between
            // the prefix and the value that Substring cuts out.
            Assert.Less(TimeSpan.Parse(lines[n - 2].Substring("本次运行时间=>  ".Length)), TimeSpan.FromMinutes(1));
            Assert.AreEqual("", lines[n - 1]);
        }

        [TearDown]
        public void test_TearDown()
        {

        }
    }
}
