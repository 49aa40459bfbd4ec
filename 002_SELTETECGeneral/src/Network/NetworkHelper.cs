/*
 * Network helpers: a socket connect bounded by a timeout, and checks that a string is an IP
 * literal or a host name that DNS can resolve. All three VerifyIPorFQDN overloads follow one rule:
 * a string that parses as an IP address succeeds with no lookup. Otherwise success only means
 * GetHostEntry returned without throwing, since any exception yields false. The single-address
 * overload delegates to the list overload and takes its first entry.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Collections.Generic;
using System.Linq;

namespace SELTETEC.General.Network
{
    /// <summary>
    /// Ayudante de consultas de red
    /// </summary>
    public static class NetworkHelper
    {
        public static void Connect(this Socket pSocket, EndPoint pEndpoint, TimeSpan pTimeout)
        {
            // Starts the asynchronous connect, then blocks on its wait handle for at most
            // pTimeout. EndConnect then completes the call and rethrows any error from the connect
            // itself.
            var result = pSocket.BeginConnect(pEndpoint, null, null);
            bool success = result.AsyncWaitHandle.WaitOne(pTimeout, true);
            if (success)
            {
                pSocket.EndConnect(result);
            }
            else
            {
                // On timeout the socket is closed before throwing, so the pending connect is
                // abandoned and this socket is disposed for any later use.
                pSocket.Close();
                throw new SocketException((int)SocketError.TimedOut);
            }
        }

        /// <summary>
        /// Determina si la IP o el nombre de un dispositivo en red existe o responde
        /// </summary>
        /// <param name="pIPorHostName"></param>
        /// <returns></returns>
        public static bool VerifyIPorFQDN(string pIPorHostName)
        {
            try
            {
                IPAddress ip;

                if (IPAddress.TryParse(pIPorHostName, out ip))
                    return true;

                System.Net.Dns.GetHostEntry(pIPorHostName);
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }

        public static bool VerifyIPorFQDN(string pIPorHostName, out IPAddress pFirstIPAddresses)
        {
            List<IPAddress> ips;
            bool result = VerifyIPorFQDN(pIPorHostName, out ips);
            // ips is null only when the list overload failed, so the out address is null on
            // failure. It can also be null on success if the resolved address list is empty.
            pFirstIPAddresses = (ips == null) ? null : ips.FirstOrDefault();
            return result;
        }

        public static bool VerifyIPorFQDN(string pIPorHostName, out List<IPAddress> pIPAddresses)
        {
            try
            {
                IPAddress ip;
                if (IPAddress.TryParse(pIPorHostName, out ip))
                {
                    pIPAddresses = new List<IPAddress>() { ip };
                    return true;
                }

                pIPAddresses = new List<IPAddress>(System.Net.Dns.GetHostEntry(pIPorHostName).AddressList);
                return true;
            }
            catch (System.Exception)
            {
                pIPAddresses = null;
                return false;
            }
        }
    }
}
