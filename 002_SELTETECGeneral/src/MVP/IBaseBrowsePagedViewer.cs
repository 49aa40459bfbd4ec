using System;
using SELTETEC.General.Entity;
using System.Collections.Generic;

namespace SELTETEC.General.MVP {
    /// <summary>
    /// Representa una vista con Browse y Post   
    /// </summary>
    /// <typeparam name="O">Type del los BrowseResults de la vista</typeparam>
    public interface IBaseBrowsePagedViewer<O> : IBaseViewer {
        /// <summary>
        /// [PR_B1] - Obtiene el valor del Filtro
        /// </summary>
        PaggingInfo frmPaggingInfo { get; }

        /// <summary>
        /// [PR_B1] - Tabla de datos para el Browse
        /// </summary>
        BrowseResults<O> Results { set; }

        /// <summary>
        /// [PR_B2] - Obtiene los ids Seleccionados en el Browse
        /// </summary>
        List<String> SelectedIDs { get; }

        /// <summary>
        /// [PR_B3] - Campo por el cual ordenar la busqueda
        /// </summary>
        String[] Orderby { get; }

        /// <summary>
        /// [PR_B4] - Dirección del Orden (Ascendiente o Descendiente)
        /// </summary>
        String OrderDirection { get; }

        /// <summary>
        /// Selected items of the result type O, as opposed to SelectedIDs, which gives only their
        /// string ids. The view need not keep both lists in the same order or the same length
        /// unless the presenter relies on it. O is also the filter type in AfterBrowse and
        /// AfterDoBrowse, so one type serves as filter, result row and selection. Implementers
        /// should return an empty list rather than null when nothing is selected, if callers
        /// iterate it.
        /// </summary>
        List<O> SelectedItems { get; }

        /// <summary>
        /// Evento lanzado al cambiar la propiedad PagingInfo
        /// </summary>
        void OnPaggingInfoChange(PaggingInfo pPagInfo);

        /// <summary>
        /// Evento lanzado al realizar un Browse
        /// </summary>
        /// <param name="pFilter">Objeto filtro de la consula browse</param>
        /// <param name="pPagInfo">Objeto con la información necesaria para paginación del browse</param>
        void AfterBrowse(O pFilter, PaggingInfo pPagInfo);

        /// <summary>
        /// Evento lanzado despues de realizar el dobrowse
        /// </summary>
        /// <param name="pFilter">Objeto filtro de la consula browse</param>
        /// <param name="pPagInfo">Objeto con la información necesaria para paginación del browse</param>
        void AfterDoBrowse(O pFilter, PaggingInfo pPagInfo);
    }
}
