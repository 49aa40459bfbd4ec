namespace SELTETEC.General.GUI
{
    /// <summary>
    /// Diálogo de progreso (ventana de tipo W) que actualiza GUIHelper.SetAdvance.
    /// </summary>
    public interface IProgressDialog<W>
    {
        string Title { get; set; }

        string CurrentStepName { get; set; }

        double PercentageAdvance100 { get; set; }

        bool HideWhenComplete { get; set; }

        void Hide();
    }
}
