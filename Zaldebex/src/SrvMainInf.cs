/*
 * Holds server-wide settings as public fields with defaults: every integer starts at zero except
 * RadminTcpTimeOut, which starts at 30, and every string starts empty.
 */
using System;
namespace Zaldebex
{
    public class SrvMainInf
    {
        public int WrokMode = 0;
        public String LocalDomains = "";
        public int SrvLogLevel = 0;
        public int RadminLogLevel = 0;
        public int TransportLogLevel = 0;
        public int RadminTcpPort = 0;
        public int CompressLevel = 0;
        public String AdminName = "";
        public String AdminPassword = "";
        public int RadminTcpTimeOut = 30;
    }
}
