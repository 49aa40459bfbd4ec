/*
 * Presenter for paged browse screens. Browse reads the paging state from the viewer, asks the
 * overridable GetPagedResults for a page and its filter, and passes both back to the viewer
 * through the after-browse hooks. Delete removes the viewer's selected items through the
 * overridable Delete(List) and then browses again to refresh the page.
 */
using SELTETEC.General.Entity;
using System;
using System.Collections.Generic;

namespace SELTETEC.General.MVP
{
    public class BaseBrowsePagedPresenter<O, IO> : BasePresenter<IO>
        where IO : IBaseBrowsePagedViewer<O>
    {
        protected PaggingInfo CurrentPaggingInfo
        {
            get
            {
                return _Viewer.frmPaggingInfo;
            }
        }

        public BaseBrowsePagedPresenter(IO pViewer) : base(pViewer)
        {
        }

        public override void Load()
        {
        }

        public override void Clear()
        {
            _Viewer.Results = null;
        }

        protected virtual void AfterBrowse(O pFilter, PaggingInfo pPagInfo)
        {
            _Viewer.AfterBrowse(pFilter, pPagInfo);
        }

        protected virtual void AfterDoBrowse(O pFilter, PaggingInfo pPagInfo)
        {
            _Viewer.AfterDoBrowse(pFilter, pPagInfo);
        }

        protected virtual BrowseResults<O> GetPagedResults(PaggingInfo pPaggingInfo, out O pFilter)
        {
            // Unless overridden, this returns no results and a default filter.
            pFilter = default(O);
            return null;
        }

        public virtual void Delete(List<O> pSelectedItems)
        {
        }

        public void Delete()
        {
            var selectedItems = _Viewer.SelectedItems;

            // An empty selection sets an error message and deletes nothing.
            if (DataHelper.IsEmpty<O>(selectedItems))
            {
                _Viewer.frmErrorMsg = "Seleccione al menos un elemento para borrar";
                return;
            }

            try
            {
                Delete(selectedItems);
                SetDeletedMsg();
                // This refresh passes pFromButton as false, so AfterDoBrowse does not run; if
                // Delete throws, neither the message nor the refresh happens.
                Browse();
            }
            catch (Exception ex)
            {
                LogError(ex);
            }
        }

        public void Browse(bool pFromButton = false)
        {
            try
            {
                O filter;

                var paggingInfo = CurrentPaggingInfo;

                _Viewer.Results = GetPagedResults(paggingInfo, out filter);
                AfterBrowse(filter, paggingInfo);

                if (pFromButton)
                {
                    // AfterDoBrowse runs only when the browse comes from the button, while
                    // AfterBrowse runs on every successful fetch.
                    AfterDoBrowse(filter, paggingInfo);
                }
            }
            catch (Exception ex)
            {
                LogError(ex);
                // Results are cleared on failure so the viewer does not keep a stale page.
                _Viewer.Results = null;
            }
        }
    }
}
