/*
 * A typed collection of ConnectionTestElementParameter entries from a configuration section, keyed
 * by each entry's name. Lookups, adds and removals go through the ConfigurationElementCollection
 * base methods. CreateNewElement and GetElementKey tell the base how to build and key entries.
 */
namespace SELTETEC.General.Network.ConfigSettings
{
    using System.Configuration;

    [ConfigurationCollection(typeof(ConnectionTestElement))]
    public class ConnectionTestElementParameterCollection : ConfigurationElementCollection
    {
        new public ConnectionTestElementParameter this[int index]
        {
            get
            {
                return (ConnectionTestElementParameter)BaseGet(index);
            }
            set
            {
                // When replacing, any entry already at the index is removed first, so the new one
                // takes that slot.
                if (BaseGet(index) != null)
                {
                    BaseRemoveAt(index);
                }
                BaseAdd(index, value);
            }
        }

        new public ConnectionTestElementParameter this[string Name]
        {
            get
            {
                return (ConnectionTestElementParameter)BaseGet(Name);
            }
        }
        public int IndexOf(ConnectionTestElementParameter item)
        {
            return BaseIndexOf(item);
        }

        public void Add(ConnectionTestElementParameter item)
        {
            BaseAdd(item);
        }

        protected override void BaseAdd(ConfigurationElement element)
        {
            // Passing false for throwIfExists means adding an element whose name is already
            // present does not throw.
            BaseAdd(element, false);
        }
        public void Remove(ConnectionTestElementParameter pCnnTestElem)
        {
            // Membership is checked first, so removing an item not in the collection does nothing.
            // The actual removal is by name key.
            if (BaseIndexOf(pCnnTestElem) >= 0)
                BaseRemove(pCnnTestElem.name);
        }

        protected override ConfigurationElement CreateNewElement()
        {
            return new ConnectionTestElementParameter();
        }

        protected override object GetElementKey(ConfigurationElement pElement)
        {
            // The name serves as the key for duplicate detection, the string indexer and Remove.
            return ((ConnectionTestElementParameter)pElement).name;
        }
    }
}
