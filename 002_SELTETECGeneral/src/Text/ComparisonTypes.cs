namespace SELTETEC.General.Text {
    /// <summary>
    /// Enumeración que define los diferentes metodos de comparacion
    /// </summary>
    public enum ComparisonTypes {
        /// <summary>
        /// Order is the enum value; reordering renumbers stored or passed values.
        /// </summary>
        Equals,
        LikeFull,
        LikeLeft,
        LikeRight,
        /// <summary>
        /// Los nombres de SELTETEC.Data para los mismos valores: StartsWith da "x%" (LikeRight) y EndsWith "%x" (LikeLeft).
        /// </summary>
        Equal = Equals,
        Contains = LikeFull,
        StartsWith = LikeRight,
        EndsWith = LikeLeft
    }
}
