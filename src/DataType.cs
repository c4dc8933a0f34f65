namespace EMS.Lib
{
	/// <summary>
	/// log写入的信息类型格式
	/// </summary>
	public enum enu_EventType:byte{SUCCEED,INFO,ERROR,WARNING,DEBUG,OTHER,SYSTEMSTART}
	/// <summary>
	/// 包事件的类型，此类型将写到log包事件类中
	/// </summary>
	public enum enu_PackageEventType:byte{Receive, ReceiveHeartBeat, ReceiveAlarm, ReceiveIntClock, ReceiveIntClockContinue, UnKnownPackage, UnregistedUnknownPackage, ServerCommand, UnParsedPackage}
	/// <summary>
	/// 终端同步通信的状态类型
	/// </summary>
    public enum enu_ICommSyncResult : int { Using, NotReady, Ready, Limited, InputError, UnRegeditedDevice = 9 };
}
