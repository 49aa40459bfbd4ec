using System.Configuration;

namespace SELTETEC.General.Network.ConfigSettings
{
    /// <summary>
    /// Parámetros para realizar la prueba de conexión.
    /// </summary>
    public class ConnectionTestElementParameter : ConfigurationElement
    {
        /// <summary>
        /// Nombre del parámetro.
        /// </summary>
        [ConfigurationProperty("name", IsRequired = false)]
        public string name
        {
            get
            {
                // The lowercase property names are the attribute names used in the configuration
                // file.
                return base["name"] as string;
            }
            set
            {
                base["name"] = value;
            }
        }

        /// <summary>
        /// Valor del parámetro.
        /// </summary>
        [ConfigurationProperty("value", IsRequired = false)]
        public string value
        {
            get
            {
                return base["value"] as string;
            }
            set
            {
                // Inside the setter, value is the assigned value, not this property.
                base["value"] = value;
            }
        }
    }
}
