/*
 * Adds the entity's non-column members used in list editing and on the server: a serialized Value,
 * lists of files and children, and a dictionary of extra values kept out of both serializers. The
 * constructor fills every collection with an empty instance, stamps both audit times with the
 * local clock and marks the entry enabled, so a new instance never holds a null list. ToString
 * gives the Name, or an empty string.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Runtime.Serialization;

using System.Xml.Serialization;

namespace SELTETEC.General.Entity
{
    public partial class BasicReference
    {
        [DataMember]
        public string Value { get; set; }

        /// <summary>
        /// The class is a DataContract, so without DataMember this list, and Children below, are
        /// left out when the data contract serializer writes the entity.
        /// </summary>
        public List<FileReference> Files { get; set; }

        public List<BasicReference> Children { get; set; }

        /// <summary>
        /// Valores adicionales en edición de lista, que
        /// generalmente no son coincidentes con las propiedades
        /// de clase -para no afectar el tratado de la consulta a BD
        /// </summary>
        [IgnoreDataMember]
        [XmlIgnore]
        public Dictionary<string, object> ExtraValues { get; set; }
        
        public BasicReference()
        {
            this.Files = new List<FileReference>();
            this.Children = new List<BasicReference>();
            this.ExtraValues = new Dictionary<string, object>();
            // Each time comes from its own DateTime.Now read, so the two stamps can differ
            // slightly.
            this.CreationDateTime = DateTime.Now;
            this.LastUpdateDateTime = DateTime.Now;
            this.IsEnabled = true;
        }
        #region Metodos STATIC
        public override string ToString()
        {
            string lReturned = string.Empty;
            // A null or empty Name yields an empty string, never null.
            if (!string.IsNullOrEmpty(Name)) lReturned += this.Name;
            return lReturned;
        }
        public static string Concatenate<BR>(string pSeparator, List<BR> pList) where BR : BasicReference
        {
            return TextHelper.Concatenate<BR>(pSeparator, pList);
        }
        #endregion

        public int calVirtualRowCount { get; set; }
    }
}
