namespace SELTETEC.General.Entity
{
    /// <summary>
    /// Claves de una referencia básica: ID, Code y Name.
    /// </summary>
    public interface IBasicReference
    {
        int? ID { get; set; }

        string Code { get; set; }

        string Name { get; set; }
    }
}
