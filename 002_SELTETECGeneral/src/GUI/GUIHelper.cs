/*
 * Pushes a progress snapshot into a dialog, setting its title, a status line and a percentage
 * based on finished plus failed items, and hides the dialog at exactly 100 if it is set to hide on
 * completion.
 */
namespace SELTETEC.General.GUI
{
    public class GUIHelper
    {
        public static void SetAdvance<W>(IProgressDialog<W> pProgressDialog, string pMessage = "", int pTotalWorkCount = 0, int pReadyWorkCount = 0, int pTotalErrors = 0, long pItemElapsedMs = 0)
        {
            // Failed items count as done, so with 10 total, 8 ready and 2 errors, 10 is passed as
            // the finished count.
            double percentAdvance = ProcessHelper.GetAdvancePercentage100(
                pTotalWorkCount, pReadyWorkCount + pTotalErrors);
            pProgressDialog.Title = "Procesando...";
            pProgressDialog.CurrentStepName = (string.IsNullOrEmpty(pMessage) ? string.Empty : pMessage + "... ") + 
                string.Format("Procesados {0} de {1}{3}: {2:0.##}%",
                    pReadyWorkCount, pTotalWorkCount, percentAdvance, pTotalErrors > 0 ? string.Format(" con {0} errores", pTotalErrors) : string.Empty);
            pProgressDialog.PercentageAdvance100 = percentAdvance;
            if (percentAdvance == 100 && pProgressDialog.HideWhenComplete)
            {
                pProgressDialog.Hide();
            }
        }
    }
}
