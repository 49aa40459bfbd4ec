namespace SELTETEC.General.Network.ConfigSettings
{
    using System.Configuration;

    /// <summary>
    /// Pruebas de conexión (ConnectionTestElement) de la sección ConnectionTestingSection, por nombre.
    /// </summary>
    [ConfigurationCollection(typeof(ConnectionTestElement))]
    public class ConnectionTestCollection : ConfigurationElementCollection
    {
        /// <summary>
        /// The new indexers hide the base ones so that callers get a ConnectionTestElement without
        /// casting.
        /// </summary>
        new public ConnectionTestElement this[int index]
        {
            get
            {
                return (ConnectionTestElement)BaseGet(index);
            }
        }

        new public ConnectionTestElement this[string Name]
        {
            get
            {
                return (ConnectionTestElement)BaseGet(Name);
            }
        }

        protected override ConfigurationElement CreateNewElement()
        {
            return new ConnectionTestElement();
        }

        /// <summary>
        /// Elements are keyed by name, and the string indexer looks them up by this same key.
        /// </summary>
        protected override object GetElementKey(ConfigurationElement pElement)
        {
            return ((ConnectionTestElement)pElement).name;
        }
    }
}
