using System;
// Data de SELTETEC.General
using SELTETEC.General.Entity;

namespace SELTETEC.General.MVP {
    /// <summary>
    /// Interface encargada de gestionar las Pgs.
    /// </summary>
    public interface IBaseViewer {
        /// <summary>
        /// [P_B7] - Obtiene el valor de la IP del usuario
        /// </summary>
        String frmUserHostAddress { get; }

        /// <summary>
        /// [P_C1] - Muestra un mensaje de error en el formulario
        /// </summary>
        String frmErrorMsg { set; }

        /// <summary>
        /// [P_C2] - Muestra un mensaje de aviso en el formulario
        /// </summary>
        String frmWarnMsg { set; }

        /// <summary>
        /// [P_C3] - Muestra un mensaje de información en el formulario
        /// </summary>
        String frmInfoMsg { set; }

        /// <summary>
        /// [PR_B5] - Propiedad que devuelve si el Usuario está autentificado
        /// </summary>
        bool frmIsAuthenticated { get; }

        /// <summary>
        /// [PR_B6] - Propiedad que devuelve el alias del Usuario
        /// </summary>
        String frmUserAlias { get; }

        /// <summary>
        /// [PR_B8] - Propiedad que establece el avance de progreso del paso actual
        /// </summary>
        int CurrentAdvance100 { set; }

        /// <summary>
        /// [PR_B9] - Propiedad que establece una descripcion del paso actual.
        /// </summary>
        String CurrentStepName { set; }

        /// <summary>
        /// [M_C1] - Metodo que gestiona una excepcion al produccion mnesaje de error en la pg actual.
        /// </summary> <param name="pEx">Excepcion</param>
        void LogError(Exception pEx);

        /// <summary>
        /// Cerrar la aplicacion
        /// </summary>
        void CloseApplication();

        /// <summary>
        /// Metodo que determina que hay que borrar la barra de progreso.
        /// </summary>
        void ShowClearProgressDialog();
    }
}
