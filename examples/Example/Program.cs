/*
 * Runs a console walkthrough of EMS.Lib: it starts the system log, writes a message and an event,
 * builds a framed package and logs it as received from terminal A0003, counts that package in a
 * mixed byte stream, writes and reads back one ini value, prints the local IP and stops the log.
 */
using System;
using System.Collections;
using EMS.Lib;

namespace EMS.Lib.Example
{
    /// <summary>
    /// Uses each part of EMS.Lib once. Logs go to the Log folder beside this program.
    /// </summary>
    class Program
    {
        static void Main()
        {
            TSystemEventReporter.SystemLogStart();
            TEventReporter.WriteMessage("example started");
            TEventReporter.WriteEvent("terminal A0003 logged in", enu_EventType.SUCCEED);

            // A package: its body, the body's checksum, then the end byte 0x16.
            byte[] body = TPackageHandler.Concatenate(new byte[] { 0x68, 0x52, 0x00, 0x01, 0x68 }, new byte[] { 0x24, 0x00 });
            byte[] package = TPackageHandler.Concatenate(TPackageHandler.Concatenate(body, TPackageHandler.GetCheckSum(body)), (byte)0x16);
            Console.WriteLine("package:  " + TPackageHandler.ChangeArryToStringUseSeparator(package, ' '));
            TPackageEventReporter.WritePackageEvent(new TPackageHandler(package), "A0003", enu_PackageEventType.Receive);

            ArrayList stream = new ArrayList();
            stream.Add(package);
            // The stream holds the package twice, with two unrelated bytes between the copies; it
            // is flattened into one byte sequence and searched for the package, with false as the
            // filter's last argument.
            stream.Add(new byte[] { 0x00, 0x11 });
            stream.Add(package);
            Console.WriteLine("packages in the stream: " + TPackageHandler.AppointedPackageFilter(TPackageHandler.Concatenate(stream), package, false));

            // The ini file lives in the program's own directory, joined with a backslash.
            TIniFileHandler ini = new TIniFileHandler(TBaseFileHandler.GetExecutableDirectoryName() + "\\example.ini");
            ini.INI_WriteValue("Terminal", "DeviceId", "A0003");
            Console.WriteLine("ini Terminal.DeviceId = " + ini.INI_ReadValue("Terminal", "DeviceId"));

            Console.WriteLine("local IP: " + TComputer.GetLocalIPAddress());
            // The log is stopped only after every log write above.
            TSystemEventReporter.SystemLogStop();
            Console.WriteLine("logs: " + TBaseFileHandler.GetExecutableDirectoryName() + "/Log");
        }
    }
}
