/*
 * Turns a host name or address string into an IP address, as text or as an IPAddress.
 * ResolveServer returns IPv4 and IPv6 literals in their normalized text and sends anything else
 * through a DNS lookup in ResolveIp.
 */
using System.Net;

namespace Sputnik.LUtils
{
    public static class USocketUtils
    {
        public static string ResolveIp(string ip)
        {
            try
            {
                var ips = Dns.GetHostAddresses(ip);

                // Only the first of several returned addresses is kept; an empty result or a
                // lookup failure gives "".
                return ips.Length > 0 ? ips[0].ToString() : "";
            }
            catch
            {
                return "";
            }
        }

        public static string ResolveServer(string server)
        {
            if (!IPAddress.TryParse(server, out IPAddress addr))
                return ResolveIp(server);

            switch (addr.AddressFamily)
            {
                case System.Net.Sockets.AddressFamily.InterNetwork:
                    return addr.ToString();
                case System.Net.Sockets.AddressFamily.InterNetworkV6:
                    return addr.ToString();
                // Any other address family is looked up by its original string.
                default:
                    return ResolveIp(server);
            }
        }

        public static IPAddress ResolveToIpAddress(string server)
        {
            // No DNS lookup happens here; an unparseable string gives the IPv4 address 0.0.0.0.
            return !IPAddress.TryParse(server, out IPAddress addr)
                ? new IPAddress(0)
                : addr;
        }
    }
}
