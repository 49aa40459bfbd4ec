using System;
using System.Net;
using System.Linq;
using System.Configuration;
using System.Collections.Specialized;

namespace SELTETEC.General.Network.ConfigSettings
{
    /// <summary>
    /// Setting for a connection test (just if it is reachable)
    /// </summary>
    public class ConnectionTestElement : ConfigurationElement
    {
        [ConfigurationProperty("name", IsRequired = false)]
        public string name
        {
            get
            {
                return this["name"] as string;
            }
            set
            {
                this["name"] = value;
            }
        }

        /// <summary>
        /// Dirección IP a determinar
        /// </summary>
        [ConfigurationProperty("IPAddress", IsRequired = false)]
        public string IPAddress
        {
            get
            {
                return this["IPAddress"] as string;
            }
            set
            {
                this["IPAddress"] = value;
            }
        }

        /// <summary>
        /// Alternativa a la dirección IP, es un alias de DNS para generar la dirección IP a evaluar
        /// </summary>
        [ConfigurationProperty("DNSAddress", IsRequired = false)]
        public string DNSAddress
        {
            get
            {
                return this["DNSAddress"] as string;
            }
            set
            {
                this["DNSAddress"] = value;
            }
        }

        /// <summary>
        /// Nos abstraemos de la dirección del Host, nos enfocamos en la dirección del servicio web
        /// </summary>
        [ConfigurationProperty("WSAddress", IsRequired = false)]
        public string WSAddress
        {
            get
            {
                return this["WSAddress"] as string;
            }
            set
            {
                this["WSAddress"] = value;
            }
        }

        [ConfigurationProperty("port", IsRequired = false)]
        public int? port
        {
            get
            {
                return this["port"] as int?;
            }
            set
            {
                this["port"] = value;
            }
        }

        [ConfigurationProperty("httpMethod", IsRequired = false)]
        public string httpMethod
        {
            get
            {
                return this["httpMethod"] as string;
            }
            set
            {
                this["httpMethod"] = value;
            }
        }

        [ConfigurationProperty("isWeb", IsRequired = false, DefaultValue = false)]
        public bool isWeb
        {
            get
            {
                // The null check keeps the getter from throwing when the stored value is missing;
                // otherwise DefaultValue supplies false.
                return this["isWeb"] != null && (bool)this["isWeb"];
            }
            set
            {
                this["isWeb"] = value;
            }
        }

        /// <summary>
        /// Obtiene el punto de conexión por IP, probablemente si opta por DNS tiene que determinar la dirección IP a usar.
        /// </summary>
        /// <param name="pOriginalDestination">Indica la dirección original de destino, a partir de alli se determino el IPEndPoint.</param>
        /// <returns></returns>
        public IPEndPoint GetIPEndPoint(out string pOriginalDestination)
        {
            // At least one address source is required; when both are given, IPAddress wins and
            // DNSAddress is ignored.
            if (string.IsNullOrEmpty(this.IPAddress) && string.IsNullOrEmpty(this.DNSAddress))
            {
                throw new Exception(string.Format("No ha sido definida ni la ip ni el alias DNS para {0}", this.name));
            }
            if (!string.IsNullOrEmpty(this.IPAddress))
            {
                pOriginalDestination = this.IPAddress;
                IPAddress ipAddress;

                if (!System.Net.IPAddress.TryParse(this.IPAddress, out ipAddress))
                {
                    throw new Exception(string.Format("La dirección {0} es invalida", this.IPAddress));
                }
                // port is optional in configuration, but port.Value throws
                // InvalidOperationException here when no port was set.
                return new System.Net.IPEndPoint(ipAddress, port.Value);
            }
            else
            {
                try
                {
                    pOriginalDestination = this.DNSAddress;
                    System.Net.IPHostEntry hostEntry = System.Net.Dns.GetHostEntry(this.DNSAddress);
                    // Only the first resolved address is used, so the choice between IPv4 and IPv6
                    // follows the resolver's order.
                    if (hostEntry.AddressList.Count() == 0)
                    {
                        throw new Exception(string.Format("La dirección por DNS {0} no fue encontrada", this.DNSAddress));
                    }
                    return new System.Net.IPEndPoint(hostEntry.AddressList[0], port.Value);
                }
                catch (Exception ex)
                {
                    // The not-found exception thrown above is caught here as well and wrapped once
                    // more, so callers always see this message with the cause as inner exception.
                    throw new Exception(string.Format("La dirección por DNS {0} no fue encontrada", this.DNSAddress), ex);
                }
            }
        }

        [ConfigurationCollection(typeof(ConnectionTestElementParameterCollection))]
        [ConfigurationProperty("Parameters")]
        public ConnectionTestElementParameterCollection Parameters
        {
            get
            {
                return (ConnectionTestElementParameterCollection)this["Parameters"];
            }
        }

        /// <summary>
        /// Obtiene los parametros como una colección de parametros con Key y Value
        /// </summary>
        /// <returns></returns>
        public NameValueCollection GetParameters()
        {
            // A null result and an empty collection mean different things to callers: null only
            // when the Parameters element is absent.
            if (this.Parameters == null)
            {
                return null;
            }
            else
            {
                System.Collections.Specialized.NameValueCollection retVal =
                    new System.Collections.Specialized.NameValueCollection(this.Parameters.Count);

                // NameValueCollection.Add appends, so repeated parameter names end up as one key
                // with comma-joined values rather than overwriting.
                foreach (ConnectionTestElementParameter param in this.Parameters)
                {
                    retVal.Add(param.name, param.value);
                }

                return retVal;
            }
        }

    }
}
