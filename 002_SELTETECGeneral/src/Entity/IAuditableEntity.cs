using System;

namespace SELTETEC.General.Entity
{
    /// <summary>
    /// Entidad con fechas y alias de usuario de creación y última actualización.
    /// </summary>
    public interface IAuditableEntity
    {
        DateTime? CreationDateTime { get; set; }

        DateTime? LastUpdateDateTime { get; set; }

        string UserCreationAlias { get; set; }

        string UserLastUpdateAlias { get; set; }
    }
}
