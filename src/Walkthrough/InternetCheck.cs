using System;
using System.Net.NetworkInformation;

namespace WinPadTrainingApp.Walkthrough
{
    public static class InternetCheck
    {
        /// <summary>
        /// True when the host answers a ping within a second.
        /// </summary>
        public static bool PingIpOrDomainName(string hostOrIp)
        {
            try
            {
                using (Ping ping = new Ping())
                {
                    return ping.Send(hostOrIp, 1000).Status == IPStatus.Success;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
