/*
 * Writes time-stamped text lines to a log file in GB2312 and moves the file into a "bak" subfolder
 * once it reaches a size limit. Each public write method builds a header line with the current
 * time and an event type, then hands every line to the private WriteLine. WriteLine opens the
 * file, checks its size, rotates it if needed, appends one line and closes it again, all under a
 * per-instance lock. The NUnit fixtures at the end check the line layout, the rotation and
 * repeated writes from several threads.
 */
using System;
using System.Text;
using System.IO;
using NUnit.Framework;

namespace EMS.Lib
{
	public class TFileLog : TBaseFileHandler
	{
		/// <summary>
		/// 写日志文件,建议使用绝对路径
		/// </summary>
		/// <param name="filepath">文件的绝对路径</param>
		/// <param name="filesizeKB">文件的最大允许大小，单位是KB</param>
		public TFileLog(string filepath, int filesizeKB)
		{
			// The directory is kept apart so WriteLine can recreate it, and the backup path is
			// built under it.
			this._dir=Path.GetDirectoryName(filepath);
			this._filepath = filepath;
			// Backup name is the log's base name plus a "yyyyMMdd.HHmmss" stamp, always with a
			// .txt extension, under dir\bak.
			this._bakfilepath = _dir + "\\bak\\" + Path.GetFileNameWithoutExtension(this._filepath) + "[" + DateTime.Now.ToString("yyyyMMdd.HHmmss") + "].txt";
			// Limit in bytes, e.g. 1 gives 1024 and the default 1024 gives 1,048,576.
			this._filelength = filesizeKB * 1024;
		}

		/// <summary>
		/// 写日志文件，默认为1M
		/// 文件的最大允许大小，超过此大小就备份，并新建一个文件
		/// </summary>
		public TFileLog(string filepath):this(filepath,1024){}

		/// <summary>
		/// 具体要写入的信息
		/// </summary>
		public void WriteMessage(string message)
		{
			// {1,7} right-aligns the type name in seven places, so INFO appears as "[   INFO]".
			this.WriteLine(string.Format("[{0}] [{1,7}] {2}",
				DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
				enu_EventType.INFO,
				message));
		}

		/// <summary>
		/// 写日志文件
		/// </summary>
		public void WriteEvent(string message, enu_EventType eventtype)
		{
			this.WriteLine(string.Format("[{0}] [{1,7}] {2}",
				DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
				eventtype,
				message));
		}

		/// <summary>
		/// 写包事件
		/// </summary>
		public void WriteEvent(string message, enu_PackageEventType eventtype)
		{
			// Package events use a 16-place type field and put the message on its own line after
			// the header.
			this.WriteLine(string.Format("[{0}] [{1,16}]",
				DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
				eventtype));
			this.WriteLine(message);
		}

		/// <summary>
		/// 写包事件
		/// </summary>
		public void WriteEvent(string message, string deviceid, enu_PackageEventType eventtype)
		{
			this.WriteLine(string.Format("[{0}] [{1,16}] [ID : {2}]",
				DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
				eventtype,
				deviceid));
			this.WriteLine(message);
		}

		/// <summary>
		/// 写异常
		/// </summary>
		public void WriteException(string message, Exception ex)
		{
			this.WriteLine(string.Format("[{0}] [{1,7}] {2}",
				DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
				enu_EventType.ERROR,
				message));
			// The embedded \n splits this into two file lines: one of four tabs, then the detail
			// text.
			this.WriteLine("\t\t\t\t\n异常详细信息:" + ex.Message);
		}

		private string _filepath;
		private string _bakfilepath;
		private string _dir;
		private long _filelength;

		/// <summary>
		/// Serializes writes within one instance only; two TFileLog objects on the same path do not
		/// share this lock.
		/// </summary>
		private object Syncobj=new System.Object();

		/// <summary>
		/// 具体的写方法
		/// </summary>
		private void WriteLine(string line)
		{
			lock (Syncobj)
			{
				if (!Directory.Exists(this._dir))
				{
					Directory.CreateDirectory(this._dir);
				}
				FileStream fs1 = null;
				StreamWriter sw = null;
				try
				{
					// The stamp is taken at each write, so a rotation gets the time it happens,
					// not the construction time.
					this._bakfilepath= this._dir + "\\bak\\" + Path.GetFileNameWithoutExtension(this._filepath) + "[" + DateTime.Now.ToString("yyyyMMdd.HHmmss") + "].txt";
					fs1 = File.Open(this._filepath, FileMode.Append);
					// Size is checked before the new line is written, so a file can pass the limit
					// by one line; with 1 KB and lines of about 100 bytes, the twelfth write is
					// the one that rotates.
					if (fs1.Length >= _filelength)
					{
						fs1.Close();
						if (!Directory.Exists(Path.GetDirectoryName(_bakfilepath)))
							Directory.CreateDirectory(Path.GetDirectoryName(_bakfilepath));
						// Two rotations in the same second produce the same name, and the older
						// backup is deleted to let Move succeed.
						if (File.Exists(_bakfilepath))
							File.Delete(_bakfilepath);
						File.Move(_filepath, _bakfilepath);
						// The fresh empty file replaces the closed stream, so the line below goes
						// into the new file.
						fs1 = File.Create(_filepath);
					}
					// The writer wraps the append stream, so text lands after the existing
					// content.
					sw = new StreamWriter(fs1, Encoding.GetEncoding("GB2312"));
					sw.WriteLine(line);
				}
				catch (Exception ex)
				{
					if (sw != null)
						sw.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "转移文件时发生错误: " + ex.Message);
				}
				finally
				{
					// Closing the writer also closes the stream under it; the stream is closed
					// alone only when the writer was never made.
					if (sw != null)
					{
						sw.Close();
						sw.Dispose();
					}
					else if (fs1 != null)
					{
						fs1.Close();
					}
				}
			}

		}

	}

	[TestFixture()]
	public class Test_TFileLog
	{
		private string m_logfilepath;
		private TFileLog m_filelog;

		[SetUp]
		public void test_Setup()
		{
			this.m_logfilepath = TBaseFileHandler.GetExecutableDirectoryName() + "\\log\\log.txt";
			// A 1 KB limit makes rotation likely during the fixture's writes.
			m_filelog = new TFileLog(this.m_logfilepath, 1);
		}

		[Test]
		public void test_WriteMessage()
		{
			m_filelog.WriteMessage("这是一个测试：WriteMessage()");
			m_filelog.WriteException("这是一个测试：WriteException()", new Exception("发生一个异常，信息如下:"));
			m_filelog.WriteEvent("终端[A0003]登录成功", enu_EventType.SUCCEED);
		}

		[Test]
		public void test_ReadBackLines()
		{
			string path = TBaseFileHandler.GetExecutableDirectoryName() + "\\Log\\readback.txt";
			if (File.Exists(path))
				File.Delete(path);
			TFileLog filelog = new TFileLog(path);
			filelog.WriteEvent("终端[A0003]登录成功", enu_EventType.SUCCEED);
			filelog.WriteException("写入失败", new Exception("磁盘已满"));
			// Read as GB2312 with no byte order mark to go by, so another encoding shows.
			System.Collections.Generic.List<string> lines = new System.Collections.Generic.List<string>();
			using (StreamReader reader = new StreamReader(path, Encoding.GetEncoding("GB2312"), false))
				while (!reader.EndOfStream)
					lines.Add(reader.ReadLine());
			File.Delete(path);
			// The time stamp, then the type right-aligned in 7 places.
			StringAssert.IsMatch(@"^\[\d{4}-\d\d-\d\d \d\d:\d\d:\d\d\] \[SUCCEED\] 终端\[A0003\]登录成功$", lines[0]);
			StringAssert.IsMatch(@"^\[[-\d: ]{19}\] \[  ERROR\] 写入失败$", lines[1]);
			Assert.AreEqual("\t\t\t\t", lines[2]);
			Assert.AreEqual("异常详细信息:磁盘已满", lines[3]);
			Assert.AreEqual(4, lines.Count);
		}

		[Test]
		public void test_MoveToBak()
		{
			string dir = TBaseFileHandler.GetExecutableDirectoryName() + "\\Log";
			string path = dir + "\\rotate.txt";
			if (File.Exists(path))
				File.Delete(path);
			TFileLog filelog = new TFileLog(path, 1);
			// Each line is 100 bytes with its line end, so the file passes 1 KB after line 11 and
			// line 12 begins a new file.
			for (int i = 1; i <= 12; i++)
				filelog.WriteMessage(string.Format("line {0:D2}", i).PadRight(67, '.'));
			// The pattern matches this log's stamped backups, and the test expects exactly one
			// after twelve lines.
			string[] baks = Directory.GetFiles(dir + "\\bak", "rotate[*].txt");
			Assert.AreEqual(1, baks.Length);
			string[] old = File.ReadAllLines(baks[0]), now = File.ReadAllLines(path);
			File.Delete(baks[0]);
			File.Delete(path);
			Assert.AreEqual(11, old.Length);
			StringAssert.Contains("line 01", old[0]);
			Assert.AreEqual(1, now.Length);
			StringAssert.Contains("line 12", now[0]);
		}


		[TearDown]
		public void test_TearDown()
		{
			Console.WriteLine("测试即将结束..");
			if (File.Exists(this.m_logfilepath))
			{
				File.Delete(this.m_logfilepath);
				Console.WriteLine("销毁文件：" + this.m_logfilepath);
			}
		}
	}
	[TestFixture()]
	public class Test_TFileLog_MultThreading
	{
		private string m_logfilepath;
		private TFileLog m_filelog;
		/// <summary>
		/// Five threads share one TFileLog and the count field below.
		/// </summary>
		private System.Threading.Thread[] threads=new System.Threading.Thread[5];
		private object Syncobj = null;

		[SetUp]
		public void test_Setup()
		{
			this.m_logfilepath = TBaseFileHandler.GetExecutableDirectoryName() + "\\log\\log.txt";
			m_filelog = new TFileLog(this.m_logfilepath,1024);
			Syncobj=new object();
		}

		int count=0;
		[Test]
		public void test_WriteMessage_MultThreading()
		{
			for (int i = 0; i < threads.Length; i++)
			{
				threads[i] = new System.Threading.Thread(Run);
				threads[i].Name = "T" + i.ToString("D2");
				threads[i].Start();
				// Join right after Start makes the threads run one after another rather than at
				// the same time.
				threads[i].Join();
			}
		}

		private void Run()
		{
			try
			{
				// Each thread resets the shared counter, so each writes its own 1000 lines from
				// zero.
				count = 0;
				Console.WriteLine("count={0}\tCurrentThread.Name={1}\tEnter", count,System.Threading.Thread.CurrentThread.Name);
				while (count < 1000)
				{
					this.m_filelog.WriteMessage(string.Format("测试进行中,Count={0}\tThreadName={1}", count, System.Threading.Thread.CurrentThread.Name));
					count++;
				}
				Console.WriteLine("count={0}\tCurrentThread.Name={1}\tExit", count, System.Threading.Thread.CurrentThread.Name);
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.Message);
			}
		}
		[TearDown]
		public void test_TearDown()
		{
			Console.WriteLine("测试即将结束..");
			if (File.Exists(this.m_logfilepath))
			{
				File.Delete(this.m_logfilepath);
				Console.WriteLine("销毁文件：" + this.m_logfilepath);
			}
		}
	}
}
