using System;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Xml;
using SELTETEC.General.Util.General;

namespace SELTETEC.General.Core.DataAccess.Db
{
  /// <summary>
  /// Clase para exportar los datos
  /// </summary>
  public static class DbExport
  {
    /// <summary>
    /// Ejecutar el comando sql en un formato XML
    /// </summary>
    /// <param name="pstrConnectionName">Nombre de la conexión</param>
    /// <param name="pdbcCommand">Sentencia SQL a ejecutar</param>
    /// <param name="pstrTablaNombre">Nombre de la sección</param>
    /// <param name="pstrFilaNombre">Nombre de la fila</param>
    /// <returns>Datos en formato XML</returns>
    public static string ToXml(string pstrConnectionName, DbCommand pdbcCommand, string pstrTablaNombre, string pstrFilaNombre)
    {
      //Declarar el objeto que contendrá los datos
      string strResultado;

      //Llamar el método que genera el XML
      DbExport.ToXml(pstrConnectionName, pdbcCommand, pstrTablaNombre, pstrFilaNombre, out strResultado);
      //Devolverlo
      return strResultado;
    }

    /// <summary>
    /// Ejecutar el comando sql en un formato XML
    /// </summary>
    /// <param name="pstrConnectionName">Nombre de la conexión</param>
    /// <param name="pdbcCommand">Sentencia SQL a ejecutar</param>
    /// <param name="pstrTablaNombre">Nombre de la sección</param>
    /// <param name="pstrFilaNombre">Nombre de la fila</param>
    /// <param name="pstrResultado">Datos en formato XML</param>
    public static void ToXml(string pstrConnectionName, DbCommand pdbcCommand, string pstrTablaNombre, string pstrFilaNombre, out string pstrResultado)
    {
      //Declarar el contador de registros
      ulong llngConteoRegistros;

      //Llamar el método para generar el archivo XML
      DbExport.ToXml(pstrConnectionName, pdbcCommand, pstrTablaNombre, pstrFilaNombre, out pstrResultado, out llngConteoRegistros);
    }

    /// <summary>
    /// Ejecutar el comando sql en un formato XML
    /// </summary>
    /// <param name="pstrConnectionName">Nombre de la conexión</param>
    /// <param name="pdbcCommand">Sentencia SQL a ejecutar</param>
    /// <param name="pstrTablaNombre">Nombre de la sección</param>
    /// <param name="pstrFilaNombre">Nombre de la fila</param>
    /// <param name="pstrResultado">Datos en formato XML</param>
    /// <param name="pintConteoRegistros">Conteo de registros realizados</param>
    public static void ToXml(string pstrConnectionName, DbCommand pdbcCommand, string pstrTablaNombre, string pstrFilaNombre, out string pstrResultado, out ulong pintConteoRegistros)
    {
      //Declarar el Constructor de la Cadena
      System.Text.StringBuilder lsbResultado = new System.Text.StringBuilder();

      //Llamar el método para generar el archivo XML
      DbExport.ToXml(pstrConnectionName, pdbcCommand, pstrTablaNombre, pstrFilaNombre, new StringWriter(lsbResultado), 0, false, out pintConteoRegistros);

      //Asignar el resultado
      pstrResultado = lsbResultado.ToString();
    }

    /// <summary>
    /// Ejecutar el comando sql en un formato XML
    /// </summary>
    /// <param name="pstrConnectionName">Nombre de la conexión</param>
    /// <param name="pdbcCommand">Sentencia SQL a ejecutar</param>
    /// <param name="pstrTablaNombre">Nombre de la sección</param>
    /// <param name="pstrFilaNombre">Nombre de la fila</param>
    /// <param name="pstrRutaArchivo">Ruta y nombre del archivo</param>
    /// <param name="pshrFlushCadaXLinea">Cada cuantas filas hacer Flush al archivo</param>
    /// <param name="pintConteoRegistros">Conteo de registros realizados</param>
    public static void ToXml(string pstrConnectionName, DbCommand pdbcCommand, string pstrTablaNombre, string pstrFilaNombre, string pstrRutaArchivo,
      ushort pshrFlushCadaXLinea, out ulong pintConteoRegistros)
    {
      //-------------------------------------------------------
      // Generar el archivo en el servidor
      //-------------------------------------------------------
      try
      {
        //Llamar el método ToXml para generar el archivo
        DbExport.ToXml(pstrConnectionName, pdbcCommand, pstrTablaNombre, pstrFilaNombre, File.CreateText(pstrRutaArchivo),
                       pshrFlushCadaXLinea, false, out pintConteoRegistros);
      }
      catch (Exception ex)
      {
        //En caso de error, Borrar el archivo
        if (File.Exists(pstrRutaArchivo)) File.Delete(pstrRutaArchivo);

        //Lanzar la excepción
        throw new GenericException("FILE_ERROR", string.Format("No pudo generarse el archivo en {0}", pstrRutaArchivo), ex);
      }
    }

    /// <summary>
    /// Ejecutar el comando sql en un formato XML
    /// </summary>
    /// <param name="pstrConnectionName">Nombre de la conexión</param>
    /// <param name="pdbcCommand">Sentencia SQL a ejecutar</param>
    /// <param name="pstrTablaNombre">Nombre de la sección</param>
    /// <param name="pstrFilaNombre">Nombre de la fila</param>
    /// <param name="pobjTextWriter">Objeto TextWrite que contendrá el resultado</param>
    /// <param name="pshrFlushCadaXLinea">Cada cuantas filas hacer Flush al archivo</param>
    /// <param name="pblnUseXmlElementsData">Indica si el XML será generado con Elementos en lugar de con Atributos</param>
    /// <param name="pintConteoRegistros">Conteo de registros realizados</param>
    private static void ToXml(string pstrConnectionName, DbCommand pdbcCommand, string pstrTablaNombre, string pstrFilaNombre, TextWriter pobjTextWriter, 
      ushort pshrFlushCadaXLinea, bool pblnUseXmlElementsData, out ulong pintConteoRegistros)
    {
      // The reader stays null until GetReader returns, so the finally block closes it only if the
      // query actually ran. CommandTimeout 0 lets the command run with no time limit, since a full
      // export can take a long time. The scroll counter counts rows since the last flush. A
      // pshrFlushCadaXLinea of 0 turns periodic flushing off, which is what the string overloads
      // pass. The counter is reset on reaching the threshold, so with a threshold of 500 a flush
      // happens after rows 500, 1000, 1500 and so on. The row count is a ulong so that very large
      // exports do not overflow it. Every public overload passes false for pblnUseXmlElementsData,
      // so each column becomes an attribute of the row element. A NULL column is left out entirely
      // rather than written as an empty value. When the query returns no rows, not even the root
      // element is written, so the string overloads return an empty string.
      DbDataReader prvdbrReader = null;

      //Definir el Timeout como ilimitado
      pdbcCommand.CommandTimeout = 0;

      //Declarar e Inicializar el Contador de Scrolls
      ushort prvintContadorScroll = 0;

      //Indicar que se devolverá un archivo XML
      XmlTextWriter prvxmlOutput = new XmlTextWriter(pobjTextWriter);

      //Inicializar el conteo de registros
      pintConteoRegistros = 0;

      // This path never opens the connection here and relies on GetReader to provide a working
      // reader. The finally block still closes the connection whenever it is found open, so the
      // command's connection is never left open after the export. It also closes the
      // XmlTextWriter, which closes the TextWriter it wraps. For a file this releases the handle,
      // and for a string the StringBuilder keeps the text already written.
      try
      {
        //Ejecutar la sentencia SQL
        prvdbrReader = DbReader.GetReader(pstrConnectionName, pdbcCommand);

        //Si hay información
        if (prvdbrReader.HasRows)
        {
          //Establecer el nombre de la sección del XML de resultado en la salida
          prvxmlOutput.WriteStartElement(pstrTablaNombre);

          //Recorrer el resultado de la consulta
          while (prvdbrReader.Read())
          {
            //Establecer el nombre de la fila
            prvxmlOutput.WriteStartElement(pstrFilaNombre);

            //Recorrer los campos del registro actual
            for (int intCamposIndice = 0; intCamposIndice < prvdbrReader.FieldCount; intCamposIndice++)
            {
              //Si el campo es NULL, omitirlo
              if (prvdbrReader.IsDBNull(intCamposIndice))
                continue;

              //Si la Opción indica que deben generarse Elementos en lugar de atributos
              if (pblnUseXmlElementsData)
                //Incluir el elemento del archivo XML
                prvxmlOutput.WriteElementString(prvdbrReader.GetName(intCamposIndice), Convert.ToString(prvdbrReader[intCamposIndice]));
              else
                //Incluir el atributo del archivo XML
                prvxmlOutput.WriteAttributeString(prvdbrReader.GetName(intCamposIndice), Convert.ToString(prvdbrReader[intCamposIndice]));
            }//For que recorre cada uno de los campos de la consulta

            //Cerrar la etiqueta de la fila con la consulta
            prvxmlOutput.WriteEndElement();

            //Incrementar el contador de scroll
            prvintContadorScroll += 1;

            //Validar si corresponde realizar un flush
            if (pshrFlushCadaXLinea > 0 && prvintContadorScroll == pshrFlushCadaXLinea)
            {
              //Reiniciar el contador de scroll
              prvintContadorScroll = 0;

              // Realizar un flush
              prvxmlOutput.Flush();
            }

            //Incrementar el conteo de registros
            pintConteoRegistros++;
          }//While que recorre los registros disponibles

          //Cerrar el nodo inicial del archivo
          prvxmlOutput.WriteEndElement();

        }
      }
      catch (Exception ex)
      {
        // Any failure, whether from the query, from reading or from writing, is rethrown wrapped
        // together with the command. The finally block still releases the reader, connection and
        // writer. The file overload catches this exception and deletes the partial file before
        // throwing its own exception.
        throw new DbGenericException(ex, pdbcCommand);
      }
      finally
      {
        //----------------------------
        // Cerrar los recursos utilizados
        //----------------------------
        //Si el lector fue cargado, cerrarlo
        if (prvdbrReader != null) prvdbrReader.Close();

        //Si la conexión está abierta
        if (pdbcCommand.Connection.State == ConnectionState.Open)
          pdbcCommand.Connection.Close();

        //Liberar el uso del escritor
        if (prvxmlOutput != null) prvxmlOutput.Close();
      }
    }

    /// <summary>
    /// Ejecutar el comando sql en un formato XSV
    /// </summary>
    /// <param name="pstrConnectionName">Nombre de la conexión</param>
    /// <param name="pdbcCommand">Sentencia SQL a ejecutar</param>
    /// <param name="pchrSeparador">Caracter que separa los campos</param>
    /// <param name="pstrResultado">Datos en formato XSV</param>
    /// <param name="pintConteoRegistros">Conteo de registros realizados</param>
    public static void ToXSV(string pstrConnectionName, DbCommand pdbcCommand, char pchrSeparador, out string pstrResultado, out ulong pintConteoRegistros)
    {
      //Declarar el Constructor de la Cadena
      System.Text.StringBuilder lsbResultado = new System.Text.StringBuilder();

      //Llamar el método para Exportar a XSV
      DbExport.ToXSV(pstrConnectionName, pdbcCommand, new StringWriter(lsbResultado), 0, pchrSeparador, out pintConteoRegistros);

      //Asignar el resultado
      pstrResultado = lsbResultado.ToString();
    }

    /// <summary>
    /// Ejecutar el comando sql en un formato XSV
    /// </summary>
    /// <param name="pstrConnectionName">Nombre de la conexión</param>
    /// <param name="pdbcCommand">Sentencia SQL a ejecutar</param>
    /// <param name="pchrSeparador">Caracter que separa los campos</param>
    /// <param name="pstrRutaArchivo">Ruta y nombre del archivo</param>
    /// <param name="pshrFlushCadaXLinea">Cada cuantas filas hacer Flush al archivo</param>
    /// <param name="pintConteoRegistros">Conteo de registros realizados</param>
    public static void ToXSV(string pstrConnectionName, DbCommand pdbcCommand, string pstrRutaArchivo, ushort pshrFlushCadaXLinea,
      char pchrSeparador, out ulong pintConteoRegistros)
    {
      //Revisar si existe el archivo
      if (File.Exists(pstrRutaArchivo))
        //Eliminar el archivo
        File.Delete(pstrRutaArchivo);

      //-------------------------------------------------------
      // Generar el archivo en el servidor
      //-------------------------------------------------------
      try
      {
        //Llamar el método ToXSV para generar el archivo
        DbExport.ToXSV(pstrConnectionName, pdbcCommand, File.CreateText(pstrRutaArchivo), pshrFlushCadaXLinea, pchrSeparador, out pintConteoRegistros);
      }
      catch (Exception)
      {
        //Si existe el archivo
        if (File.Exists(pstrRutaArchivo))
          //En caso de error, Borrar el archivo
          File.Delete(pstrRutaArchivo);

        //Propagar el error
        throw;
      }
    }

    /// <summary>
    /// Ejecutar el comando sql en un formato XSV
    /// </summary>
    /// <param name="pstrConnectionName">Nombre de la conexión</param>
    /// <param name="pdbcCommand">Sentencia SQL a ejecutar</param>
    /// <param name="pobjTextWriter">Objeto TextWrite que contendrá el resultado</param>
    /// <param name="pshrFlushCadaXLinea">Cada cuantas filas hacer Flush al archivo</param>
    /// <param name="pchrSeparador">Caracter que separa los campos</param>
    /// <param name="pintConteoRegistros">Conteo de registros realizados</param>
    private static void ToXSV(string pstrConnectionName, DbCommand pdbcCommand, TextWriter pobjTextWriter, ushort pshrFlushCadaXLinea,
      char pchrSeparador, out ulong pintConteoRegistros)
    {
      // The XSV header comes from the name of each result column, alias included. Every header name and
      // every field value is followed by the separator, so each line ends with one. A NULL field
      // writes nothing but still writes its separator, which keeps the columns aligned. For
      // example, columns A and B with separator ';' and a row (1, NULL) produce "A;B;" and then
      // "1;;". Values are written through Convert.ToString; one holding the separator, a quote or a
      // line break is quoted, its quotes doubled. When the query
      // returns no rows, neither the header nor any line is written. The file overload deletes an
      // existing file before creating a new one, and deletes the partial file again if any
      // exception escapes from here.
      DbDataReader prvdbrReader = null;

      //Definir el Timeout como ilimitado
      pdbcCommand.CommandTimeout = 0;

      //Declarar e Inicializar el Contador de Scrolls
      ushort prvintContadorScroll = 0;

      //Inicializar el contador de registros
      pintConteoRegistros = 0;

      // Unlike the XML export, this method opens the connection itself before asking DbReader for
      // the reader. The finally block closes the reader, then the connection if it is still open,
      // and then the writer. Closing the writer releases the file handle in the file overload. It
      // also ends the StringWriter in the string overload, whose StringBuilder can still be read
      // afterwards. The flush counter works the same way as in the XML export, with 0 meaning no
      // periodic flush.
      try
      {
        //Abrir la conexión
        pdbcCommand.Connection.Open();

        //Ejecutar la sentencia SQL
        prvdbrReader = DbReader.GetReader(pstrConnectionName, pdbcCommand);

        //Si hay información
        if (prvdbrReader.HasRows)
        {
          //-------------------------------------
          //Crear el CSV con los nombres de las variables
          //-------------------------------------
          //Recorrer los campos del registro
          for (int intCamposIndice = 0; intCamposIndice < prvdbrReader.FieldCount; intCamposIndice++)
            //Incluir el nombre de la variable separado por el caracter
            pobjTextWriter.Write(string.Format("{0}{1}", prvdbrReader.GetName(intCamposIndice), pchrSeparador));

          //Incluir el salto de línea del archivo
          pobjTextWriter.Write(pobjTextWriter.NewLine);

          //Recorrer el resultado de la consulta
          while (prvdbrReader.Read())
          {
            //Recorrer los campos del registro actual
            for (int intCamposIndice = 0; intCamposIndice < prvdbrReader.FieldCount; intCamposIndice++)
            {
              //Validar que el campo no sea NULL
              if (!prvdbrReader.IsDBNull(intCamposIndice))
              {
                //Incluir el valor del campo
                string strValor = Convert.ToString(prvdbrReader[intCamposIndice]);
                if (strValor.IndexOfAny(new char[] { pchrSeparador, '"', '\r', '\n' }) >= 0)
                  strValor = "\"" + strValor.Replace("\"", "\"\"") + "\"";
                pobjTextWriter.Write(strValor);
              }

              //Incluir el caracter separador
              pobjTextWriter.Write(pchrSeparador);
            }

            //Incluir el salto de línea del archivo
            pobjTextWriter.Write(pobjTextWriter.NewLine);

            //Incrementar el contador de scroll
            prvintContadorScroll += 1;

            //Validar si corresponde realizar un flush
            if (pshrFlushCadaXLinea > 0 && prvintContadorScroll == pshrFlushCadaXLinea)
            {
              //Reiniciar el contador de scroll
              prvintContadorScroll = 0;

              // Realizar un flush
              pobjTextWriter.Flush();
            }

            //Incrementar el conteo de registros
            pintConteoRegistros++;
          }//While que recorre los registros disponibles
        }
      }
      catch (Exception ex)
      {
        //Propagar la excepción
        throw new DbGenericException(ex, pdbcCommand);
      }
      finally
      {
        //Si el lector fue cargado, cerrarlo
        if (prvdbrReader != null) 
          prvdbrReader.Close();

        //Si la conexión está abierta
        if (pdbcCommand.Connection.State == ConnectionState.Open)
          pdbcCommand.Connection.Close();

        //Liberar el uso del escritor
        if (pobjTextWriter != null)
          pobjTextWriter.Close();
      }
    }
  }
}
