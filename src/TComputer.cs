/*
 * Resolves the local machine's own host name and returns the first address in that host entry, or
 * null when the entry lists none. A resolution failure is passed on to the caller.
 */
using System;
using System.Net;

namespace EMS.Lib
{
    public class TComputer
    {
        public TComputer() { }

        public static IPAddress GetLocalIPAddress()
        {
            try
            {
                IPHostEntry host = Dns.GetHostEntry(Dns.GetHostName());//该进程所在机器的IP
                IPAddress[] ips = host.AddressList;
                // The first address may be IPv4 or IPv6, depending on the order in which the
                // resolver lists them.
                if ((ips != null) && (ips.Length > 0))
                    return host.AddressList[0];
                return null;
            }
            catch (Exception ex) { throw ex; }
        }
    }
}
