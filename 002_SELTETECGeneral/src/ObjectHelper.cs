using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace SELTETEC.General
{
    /// <summary>
    /// Ayudante de objetos.
    /// </summary>
    public static class ObjectHelper
    {
        /// <summary>
        /// Copia profunda por serialización binaria; el tipo debe ser [Serializable].
        /// </summary>
        public static O Clone<O>(O pObject)
        {
            if (ReferenceEquals(pObject, null))
                return pObject;

            BinaryFormatter formatter = new BinaryFormatter();
            using (MemoryStream stream = new MemoryStream())
            {
                formatter.Serialize(stream, pObject);
                stream.Position = 0;
                return (O)formatter.Deserialize(stream);
            }
        }
    }
}
