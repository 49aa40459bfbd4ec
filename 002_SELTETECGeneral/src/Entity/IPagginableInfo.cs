namespace SELTETEC.General.Entity
{
    /// <summary>
    /// Entidad que lleva su número de fila virtual en un resultado paginado.
    /// </summary>
    public interface IPagginableInfo
    {
        int calVirtualRowCount { get; set; }
    }
}
