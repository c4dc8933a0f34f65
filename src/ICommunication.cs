namespace EMS.Lib
{
	/// <summary>
	/// 终端读写表计通讯设备的接口抽象类，任何一种通讯方式实际的通讯类都是由它派生下来的
	/// </summary>
	public interface ICommunication
	{
		/// <summary>
		/// 读取数据
		/// </summary>
		byte[] Read();

		/// <summary>
		/// synchronoursly Read desired amount of bytes or wait for ReadTimeout expired.
		/// </summary>
		int Read(byte[] buffer, int offset, int count);

		/// <summary>
		/// synchronoursly write byte array
		/// </summary>
		void Write(byte[] buffer);
		/// <summary>
		/// synchronoursly write desired amount of bytes.
		/// </summary>
		void Write(byte[] buffer,int offset,int count);


		/// <summary>
		/// 关闭可能打开的通讯端口
		/// </summary>
		void Close();

	}

	/// <summary>
	/// 通用记录事件的方法
	/// </summary>
	public delegate void dlg_Logging(string logString);

	/// <summary>
	/// 可能使用在TSet表格填写引起的事件
	/// </summary>
	public delegate void dlg_NotifyEvent();
}
