/*
 * Base presenter that holds the viewer and writes info and error messages to it; LogError logs an
 * exception and shows its client message on the viewer.
 */
using SELTETEC.General.Entity;
using System;

namespace SELTETEC.General.MVP
{
    public class BasePresenter<I>
        where I : IBaseViewer
    {
        protected Type[] _ExtraSerializableTypes;
        protected I _Viewer;

        /// <summary>
        /// This constructor leaves _Viewer unset; only the public constructor assigns it, and that
        /// one passes no extra serializable types.
        /// </summary>
        protected BasePresenter(params Type[] pExtraSerializableTypes)
        {
            _ExtraSerializableTypes = pExtraSerializableTypes;
        }

        public BasePresenter(I pViewer) : this(new Type[0])
        {
            _Viewer = pViewer;
        }

        public virtual void Clear()
        {
        }

        public virtual void Load()
        {
        }

        public void SetSavedMsg()
        {
            _Viewer.frmInfoMsg = "Los datos han sido almacenados";
        }

        public void SetDeletedMsg()
        {
            _Viewer.frmInfoMsg = "El(Los) elemento(s) seleccionado(s) han sido eliminado(s)";
        }

        public void LogError(Exception pEx)
        {
            Log.Error(pEx);
            // The log receives the full exception, while the viewer gets only the text that
            // GenericException.GetClientMessage returns for it.
            _Viewer.frmErrorMsg = GenericException.GetClientMessage(pEx);
        }

        public void ClearError()
        {
            _Viewer.frmErrorMsg = string.Empty;
        }
    }
}
