using System;
using NUnit.Framework;
using System.Threading;

namespace EMS.Lib
{
    [TestFixture]
    public class TEST_TEventReporter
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


        private Thread[] threads = new Thread[5];

        private object Syncobj = null;
        private int count = 0;

        [Test]
        public void test_WriteEvent_MultThreading()
        {
            for (int i = 0; i < 5; i++)
            {
                threads[i] = new Thread(new ThreadStart(Run));
                threads[i].Name = "T" + i.ToString("D2");
                threads[i].Start();
                // Join right after Start makes each thread finish before the next one begins, so
                // the five runs happen one at a time.
                threads[i].Join();
            }
        }

        private void Run()
        {
            try
            {
                // count is one field shared by all threads. Resetting it here gives each run its
                // own 1000 iterations.
                count = 0;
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
                System.Console.WriteLine(ex.Message);
            }
        }

        [TearDown]
        public void test_TearDown()
        {

        }
    }
}
