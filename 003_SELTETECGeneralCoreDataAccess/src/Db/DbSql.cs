using System;
using System.Text;

namespace SELTETEC.General.Core.DataAccess.Db
{
  /// <summary>
  /// Clase con métodos para ejecutar comandos SQL, los cuales no esperan ningún valor de retorno
  /// </summary>
  public static class DbSql
  {
    #region GenerateIN

    /// <summary>
    /// Generar una cadena con los valores para el formato 'IN (A,B,C)' para aquellos casos en los que se
    /// requiere esta cadena en un query
    /// </summary>
    /// <param name="pbytValores">Valores que se incluirán en el IN</param>
    /// <returns>Cadena con los valores del IN (se devuelve un string vacío si no se envía ningún valor)</returns>
    public static string GenerateIN(params byte[] pbytValores)
    {
      //Inicializar el array a utilizar
      object[] larrValores = new object[pbytValores.Length];
      //Traspasar los valores del array al nuevo objeto
      Array.Copy(pbytValores, larrValores, pbytValores.Length);

      //Delegar la llamada
      return GenerarIN(false, larrValores);
    }

    /// <summary>
    /// Generar una cadena con los valores para el formato 'IN (A,B,C)' para aquellos casos en los que se
    /// requiere esta cadena en un query
    /// </summary>
    /// <param name="pshrValores">Valores que se incluirán en el IN</param>
    /// <returns>Cadena con los valores del IN (se devuelve un string vacío si no se envía ningún valor)</returns>
    public static string GenerateIN(params ushort[] pshrValores)
    {
      //Inicializar el array a utilizar
      object[] larrValores = new object[pshrValores.Length];
      //Traspasar los valores del array al nuevo objeto
      Array.Copy(pshrValores, larrValores, pshrValores.Length);

      //Delegar la llamada
      return GenerarIN(false, larrValores);
    }

    /// <summary>
    /// Generar una cadena con los valores para el formato 'IN (A,B,C)' para aquellos casos en los que se
    /// requiere esta cadena en un query
    /// </summary>
    /// <param name="pintValores">Valores que se incluirán en el IN</param>
    /// <returns>Cadena con los valores del IN (se devuelve un string vacío si no se envía ningún valor)</returns>
    public static string GenerateIN(params uint[] pintValores)
    {
      //Inicializar el array a utilizar
      object[] larrValores = new object[pintValores.Length];
      //Traspasar los valores del array al nuevo objeto
      Array.Copy(pintValores, larrValores, pintValores.Length);

      //Delegar la llamada
      return GenerarIN(false, larrValores);
    }

    /// <summary>
    /// Generar una cadena con los valores para el formato 'IN ('A', 'B', 'B')' para aquellos casos en los que se
    /// requiere esta cadena en un query
    /// </summary>
    /// <param name="pstrValores">Valores que se incluirán en el IN</param>
    /// <returns>Cadena con los valores del IN (se devuelve un string vacío si no se envía ningún valor)</returns>
    public static string GenerarINCadena(params string[] pstrValores)
    {
      //Delegar la llamada
      return GenerarIN(true, pstrValores);
    }

    /// <summary>
    /// Generar la cadena IN con los valores enviados
    /// </summary>
    /// <param name="pblnEsCadena">Indica si los datos que se proporcionan son strings</param>
    /// <param name="pobjValores">Valores que se incluirán en el IN</param>
    /// <returns>Cadena con los valores del IN. Se devuelve un string vacío si no se envía ningún valor</returns>
    private static string GenerarIN(bool pblnEsCadena, object[] pobjValores)
    {
      //Validar que la cantidad de elementos en el arreglo sea mayor a 0
      if (pobjValores.Length == 0)
        //No hay valores en la recepción del arreglo, salir del método
        return string.Empty;

      //Crear la variable que almacenará el resultado del método
      System.Text.StringBuilder LsbResultado = new StringBuilder();

      //Incluir el primer elemento en el constructor del resultado
      if (pblnEsCadena)
        LsbResultado.AppendFormat("'{0}'", Convert.ToString(pobjValores[0]).Replace("'", "''"));
      else
        LsbResultado.Append(pobjValores[0]);

      //Recorrer los elementos disponibles en el arreglo
      for (int intValoresIndice = 1; intValoresIndice < pobjValores.Length; intValoresIndice++)
      {
        //Validar si la opción necesita wrappear los datos en comilla simple
        if (pblnEsCadena)
          //Incluir el valor con comillas simples
          LsbResultado.AppendFormat(",'{0}'", pobjValores[intValoresIndice].ToString().Replace("'", "''"));
        else
          //Incluir el resultado en el constructor (separado por coma)
          LsbResultado.AppendFormat(",{0}", pobjValores[intValoresIndice].ToString());
      }//for para procesar cada uno de los elementos disponibles en el arreglo

      //Retornar el resultado
      return LsbResultado.ToString();
    }
    #endregion
  }
}
