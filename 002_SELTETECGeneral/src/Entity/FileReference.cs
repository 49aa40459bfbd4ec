using System;

namespace SELTETEC.General.Entity
{
    /// <summary>
    /// Archivo asociado a una referencia básica (BasicReference.Files).
    /// </summary>
    [Serializable]
    public class FileReference
    {
    }
}
