using System;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading;

namespace SELTETEC.General
{
    /// <summary>
    /// A Tcp Helper static Class
    /// </summary>
    public static class TcpHelper
    {

        
        /// <summary>
        /// Takes an IpEndPoint, extracts the port number and check if this port is available by calling <c>TcpHelper.FindNextAvailablePort(int, bool)</c>
        /// </summary>
        /// <param name="pEndPoint">The IpEndPoint to check</param>
        /// <returns>The same IpEndPoint that was passed as parameter.</returns>
        public static IPEndPoint CheckAvailable(IPEndPoint pEndPoint)
        {
            return CheckAvailable(pEndPoint, false);
        }

        
        /// <summary>
        /// Takes an IpEndPoint, extracts the port number and check if this port is available by calling <c>TcpHelper.FindNextAvailablePort(int, bool)</c>
        /// </summary>
        /// <param name="pEndPoint">The IpEndPoint to check</param>
        /// <returns>The same IpEndPoint that was passed as parameter.</returns>
        public static IPEndPoint CheckAvailable(IPEndPoint pEndPoint, bool pAllowSearchPort)
        {
            // The port found is discarded and the endpoint comes back unchanged. What matters is
            // the exception: with pAllowSearchPort false, a busy port throws GenericException.
            FindNextAvailablePort(pEndPoint.Port, pAllowSearchPort);
            return pEndPoint;
        }


        /// <summary>
        /// Checks if pStartPort is available, if so returns it, 
        /// otherwise will increment by 1 unit the port and retries.
        /// If no port is available a GenericException is thrown.
        /// </summary>
        /// <param name="pStartPort">A port from which stating to search for available ports.</param>
        /// <returns>An availabe port.</returns>
        public static int FindNextAvailablePort(int pStartPort)
        {
            return FindNextAvailablePort(pStartPort, true);
        } 


        /// <summary>
        /// Checks if pStartPort is available, if so returns it, 
        /// otherwise will increment by 1 unit the port and retries.
        /// If no port is available a GenericException is thrown.
        /// </summary>
        /// <param name="pStartPort">A port from which stating to search for available ports.</param>
        /// <param name="pAllowSearchPort">Boolean to allows or disallow searching plus one for free ports.</param>
        /// <returns>An availabe port.</returns>
        public static int FindNextAvailablePort(int pStartPort, bool pAllowSearchPort)
        {
            int port = pStartPort;
            bool isPortFree = true;

            IPGlobalProperties prop;
            IPEndPoint[] list;

            Mutex mut = new Mutex(false, @"Global/" + Guid.NewGuid().ToString());

            mut.WaitOne();

            try
            {
                prop = IPGlobalProperties.GetIPGlobalProperties();
                // Ports are checked against one snapshot of the active TCP listeners, taken before
                // the loop. A port can be taken after this check.
                list = prop.GetActiveTcpListeners();

                // Starting at 8080 with 8080 and 8081 listening, the loop returns 8082. The search
                // stops at 65535.
                do
                {
                    if (!isPortFree)
                    {
                        port++;
                        isPortFree = true;
                    }

                    foreach (IPEndPoint ep in list)
                    {
                        if (ep.Port == port)
                        {
                            isPortFree = false;
                            break;
                        }
                    }

                } while (pAllowSearchPort && !isPortFree && (port < 65535));

                // The method throws when the start port is busy and searching is off, or when no
                // port up to 65535 is free.
                if (!isPortFree)
                {
                    throw new GenericException("CRITICAL_NOAVAILABLEPORTS", string.Format("No fueron encontrados puertos libres a partir del {0}", pStartPort));
                }

                return port;
            }
            finally
            {
                mut.ReleaseMutex();
            }
        }
    }
}
