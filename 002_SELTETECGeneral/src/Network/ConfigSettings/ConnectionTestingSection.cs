using System.Configuration;

namespace SELTETEC.General.Network.ConfigSettings
{
    /// <summary>
    /// Sección de configuración para manejar automático de pruebas de conexión.
    /// </summary>
    public class ConnectionTestingSection : ConfigurationSection
    {

        /// <summary>
        /// Obtienen pruebas de conexión configuradas.
        /// </summary>
        [ConfigurationProperty("ConnectionTests", IsDefaultCollection = false)]
        [ConfigurationCollection(typeof(ConnectionTestCollection), AddItemName = "add",
            ClearItemsName = "clear", RemoveItemName = "remove")]
        public ConnectionTestCollection ConnectionTests
        {
            // The configuration system creates this collection, which is read from the
            // ConnectionTests element with add, clear and remove entries.
            get
            {
                return (ConnectionTestCollection)base["ConnectionTests"];
            }
        }
    }
}
