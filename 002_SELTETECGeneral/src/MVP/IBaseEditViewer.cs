using System;

namespace SELTETEC.General.MVP {
    /// <summary>
    /// Representa una vista de edición de un elemento
    /// </summary>
    public interface IBaseEditViewer : IBaseViewer {
        /// <summary>
        /// Id del elemento a editar
        /// </summary>
        Nullable<int> ItemID { get; set; }

        /// <summary>
        /// [PL_E1] - Fecha de creación del Registro.
        /// </summary>
        DateTime? CreationDateTime { set; }

        /// <summary>
        /// [PL_E2] - Fecha de última actualización del Registro.
        /// </summary>
        DateTime? LastUpdateDateTime { set; }

        /// <summary>
        /// [PL_E3] - Usuario que ha realizado la última acción sobre el registro
        /// </summary>
        String UserLastUpdateAlias { set; }

        /// <summary>
        /// [PL_E4] - Usuario que ha creado el Registro.
        /// </summary>
        String UserCreationAlias { get; set; }
    }
}
