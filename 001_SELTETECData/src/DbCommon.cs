/*
 * Wraps an ADO.NET provider factory, chosen by the provider name of a configured connection
 * string, and builds commands, connections and parameters for that provider. Most parameter
 * helpers lead into one AddParameter overload. That overload derives the DbType from the value's
 * runtime type, turns blank strings into DBNull and adds LIKE wildcards. It then calls a private
 * overload that prefixes the provider's separator and replaces any parameter of the same name. The
 * separator is set once in the constructor and drives name formatting, the scan that binds unset
 * placeholders to NULL, and the rewrite of named placeholders into question marks. Static helpers
 * render a command as SQL-like text for the debug log, and commit or roll back a command's
 * transaction and close its connection, wrapping failures in DbGenericException.
 */
using System;
using System.Collections.Specialized;
using System.Data;
using System.Runtime.CompilerServices;
using System.Xml;
using SELTETEC.General;

namespace SELTETEC.Data
{
  /// <summary>
  /// Only protected constructors exist, so the class is used through a subclass; each instance is
  /// bound to one configured connection and the provider factory that matches it.
  /// </summary>
  public class DbCommon
  {
    #region "Atributos"

    /// <summary>
    /// Timeout in seconds for every CreateCommand and CreateSPCommand overload that takes no
    /// timeout; the WithoutTimeout overloads pass 0 instead, which providers such as SqlClient take
    /// as waiting without limit.
    /// </summary>
    private const int DEFAULTCOMMANDTIMEOUTSECONDS = 60;

    /// <summary>
    /// Set by the settings constructor and read by ConnectionName, ProviderName and
    /// ConnectionString; the parameterless constructor leaves it unset.
    /// </summary>
    private System.Configuration.ConnectionStringSettings _ConnSettings;
    /// <summary>
    /// Every command, connection and data adapter this class creates comes from this factory, so
    /// they all belong to the same provider.
    /// </summary>
    private System.Data.Common.DbProviderFactory _DbFactory;

    //Esta propiedad se utiliza para todos los Providers que manejan Parametros de la siguiente forma -> ?
    public bool TransformParametersQuestionMark;

    //Esta propiedad se utiliza para indicar si el client permitira o no grabar cadenas vacias para variables de tipo String
    public bool AllowEmptyStrings;

    //carecter de separacion que se utlizara en la generacion de los parametros
    protected string _ParameterSeparator = null;

    //el arreglo de los parametros de la cadena de conexion
    public string[] ConnectionStringParams = null;

    #endregion

    public delegate void AddExtraParameters(System.Data.IDbCommand pCommand);

    #region "Constructores"

    /// <summary>
    /// Sets the defaults both flags keep unless a caller changes them: empty strings are not kept
    /// as empty strings, and named placeholders are not rewritten to question marks.
    /// </summary>
    protected DbCommon()
    {
      this.AllowEmptyStrings = false;
      this.TransformParametersQuestionMark = false;
    }

    /// <summary>
    /// Inicializa la Instancia de ConnSettings con el valor de pSettings 
    /// </summary>
    /// <param name="pSettings">Objeto contenedor de la infromacion de las configuraciones de la conexion a la base de datos</param> 
    protected DbCommon(System.Configuration.ConnectionStringSettings pSettings, params string[] pParams) : this()
    {

      this._ConnSettings = pSettings;
      // GetFactory looks the provider up among the registered DbProviderFactories by its invariant
      // name and throws if it is not registered, so an unknown provider stops construction at this
      // point.
      this._DbFactory = System.Data.Common.DbProviderFactories.GetFactory(this._ConnSettings.ProviderName);
      // Kept for the ConnectionString property, which formats these values into the stored string
      // each time it is read; the one-argument constructor reaches here with an empty array.
      this.ConnectionStringParams = pParams;

      // Only these providers get the "@" prefix. For every other provider the separator is
      // empty, and names and regex patterns use the bare word.
      switch (this.ProviderName)
      {
        case "System.Data.SqlClient": 
        case "System.Data.OleDb": 
        case "System.Data.SQLite": 
        case "MySql.Data.MySqlClient":
        case "MySqlConnector":
          this._ParameterSeparator = "@";
          break;
        default:
          this._ParameterSeparator = string.Empty;
          break;
      }
    }
    
    /// <summary>
    /// Este metodo de encarga de buscar y leer la cadena de conexion a la base de datos
    /// </summary>
    /// <param name="pConnectionName">Nombre de la cadena de conexion</param>
    protected DbCommon(string pConnectionName) : this(ReadConfig.GetConnectionSetting(pConnectionName))
    {
    }

    /// <summary>
    /// Same as the settings constructor, with pParams filling the format placeholders of the stored
    /// connection string.
    /// </summary>
    protected DbCommon(string pConnectionName, params string[] pParams) : this(ReadConfig.GetConnectionSetting(pConnectionName), pParams)
    {
    }

    #endregion
    
    #region "Propiedades"

    public string ConnectionName { get { return this._ConnSettings.Name; } }
    
    public string ProviderName { get { return this._ConnSettings.ProviderName; } }
    
    /// <summary>
    /// Built anew on every read with string.Format, so a configured Server={0};Database={1} with
    /// two parameters comes back with both values filled in; literal braces in the configured
    /// string must be doubled or the format call throws.
    /// </summary>
    public string ConnectionString { get { return string.Format(this._ConnSettings.ConnectionString, this.ConnectionStringParams); } }

    #endregion

    #region "Metodos"

    #region "Logger"

    /// <summary>
    /// First of three calls, StartExec, RegCmdExec and EndExec, that build one debug log entry per
    /// execution; all three do nothing unless debug logging is on, and the caller must pass the
    /// same builder and stopwatch to each.
    /// </summary>
    protected void StartExec(System.Text.StringBuilder pstbLog, System.Diagnostics.Stopwatch pSWatch)
    {
      if (Log.IsDebugLogEnabled)
      {
        if (pstbLog == null) { pstbLog = new System.Text.StringBuilder(); }
        if (pSWatch == null) { pSWatch = new System.Diagnostics.Stopwatch(); }

        // The stopwatch runs from here until EndExec stops it, so the logged time covers whatever
        // the caller runs between the two calls.
        pSWatch.Start();
        pstbLog.AppendLine(new string('-', 80));
        pstbLog.AppendFormat("Executing Start at {0}", System.DateTime.Now);
        pstbLog.AppendLine();
      }
    }

    /// <summary>
    /// Appends the command dump from ToString(IDbCommand), which picks its layout from this
    /// instance's provider name.
    /// </summary>
    protected void RegCmdExec(System.Text.StringBuilder pstbLog, System.Data.IDbCommand pCmd)
    {
      if (Log.IsDebugLogEnabled)
      {
        pstbLog.AppendLine(this.ToString(pCmd));
        pstbLog.AppendLine();
      }
    }

    /// <summary>
    /// Stops the timer, appends the elapsed time and the current call stack, and writes the whole
    /// builder as one database log entry.
    /// </summary>
    protected void EndExec(System.Text.StringBuilder pstbLog, System.Diagnostics.Stopwatch pSWatch)
    {
      if (Log.IsDebugLogEnabled)
      {
        System.Diagnostics.StackTrace ldtbCallStackInfo;

        // Captured inside EndExec, so the first frames listed are EndExec itself and then its
        // caller.
        ldtbCallStackInfo = new System.Diagnostics.StackTrace();

        pSWatch.Stop();
        pstbLog.AppendFormat("Completed at {0} in {1}", System.DateTime.Now, SELTETEC.General.TextHelper.ToStringMS(pSWatch.ElapsedMilliseconds));

        pstbLog.AppendLine();
        pstbLog.AppendLine(new string('-', 80));

        pstbLog.AppendLine("Call Stacktrace:");
        foreach (System.Diagnostics.StackFrame item in ldtbCallStackInfo.GetFrames())
        {
          // Each frame is written as module: method name, giving the chain of calls that led to
          // this execution.
          pstbLog.AppendFormat("{0}: {1}", item.GetMethod().Module, item.GetMethod().Name);
          pstbLog.AppendLine();
        }

        pstbLog.AppendLine(new string('-', 80));
        Log.WriteLineDataBase(pstbLog.ToString());
      }
    }

    #endregion

    #region "Commandos"

    /// <summary>
    /// Text command with the default 60 second timeout and empty text; the caller sets CommandText
    /// and Connection before running it.
    /// </summary>
    public System.Data.IDbCommand CreateCommand()
    {
      return this.CreateCommand(DEFAULTCOMMANDTIMEOUTSECONDS);
    }

    /// <summary>
    /// Timeout 0 lets the command run as long as the provider allows.
    /// </summary>
    public System.Data.IDbCommand CreateCommandWithoutTimeout()
    {
      return this.CreateCommand(0);
    }

    public System.Data.IDbCommand CreateCommand(int pCommandTimeoutSeconds)
    {
      return this.CreateCommand(string.Empty, pCommandTimeoutSeconds);
    }

    /// <summary>
    /// Stored procedure commands differ from the text ones only in CommandType; CommandText must
    /// then hold the procedure name.
    /// </summary>
    public System.Data.IDbCommand CreateSPCommand()
    {
      return this.CreateSPCommand(DEFAULTCOMMANDTIMEOUTSECONDS);
    }

    public System.Data.IDbCommand CreateSPCommandWithoutTimeout()
    {
      return this.CreateSPCommand(0);
    }

    public System.Data.IDbCommand CreateSPCommand(int pCommandTimeoutSeconds)
    {
      return this.CreateSPCommand(string.Empty, pCommandTimeoutSeconds);
    }

    public System.Data.IDbCommand CreateCommand(string pCommandSQL)
    {
      return this.CreateCommand(pCommandSQL, DEFAULTCOMMANDTIMEOUTSECONDS);
    }

    public System.Data.IDbCommand CreateCommandWithoutTimeout(string pCommandSQL)
    {
      return this.CreateCommand(pCommandSQL, 0);
    }

    public System.Data.IDbCommand CreateCommand(string pCommandSQL, int pCommandTimeoutSeconds)
    {
      return this.CreateCommand(pCommandSQL, System.Data.CommandType.Text, pCommandTimeoutSeconds);
    }

    public System.Data.IDbCommand CreateSPCommand(string pCommandSQL)
    {
      return this.CreateSPCommand(pCommandSQL, DEFAULTCOMMANDTIMEOUTSECONDS);
    }

    public System.Data.IDbCommand CreateSPCommandWithoutTimeout(string pCommandSQL)
    {
      return this.CreateSPCommand(pCommandSQL, 0);
    }

    public System.Data.IDbCommand CreateSPCommand(string pCommandSQL, int pCommandTimeoutSeconds)
    {
      return this.CreateCommand(pCommandSQL, System.Data.CommandType.StoredProcedure, pCommandTimeoutSeconds);
    }

    /// <summary>
    /// Every public overload ends here. The command comes from the provider factory with no
    /// connection or transaction attached, so the caller must assign both before executing.
    /// </summary>
    private System.Data.IDbCommand CreateCommand(string pCommandSQL, System.Data.CommandType pobjCommandType, int pCommandTimeoutSeconds)
    {
      System.Data.IDbCommand ldbCmd;

      ldbCmd = this._DbFactory.CreateCommand();
      ldbCmd.CommandType = pobjCommandType;
      ldbCmd.CommandText = pCommandSQL;
      ldbCmd.CommandTimeout = pCommandTimeoutSeconds;

      return ldbCmd;
    }

    #endregion

    #region "Conexion"

    /// <summary>
    /// Returns a new connection carrying the formatted connection string but not yet opened;
    /// closing it is left to the caller, for example through Confirm or Stop.
    /// </summary>
    public System.Data.IDbConnection CreateConnection()
    {
      System.Data.IDbConnection ldbConn;

      ldbConn = this._DbFactory.CreateConnection();
      ldbConn.ConnectionString = this.ConnectionString;
      return ldbConn;
    }

    /// <summary>
    /// Adapter from the same factory, returned with no commands assigned.
    /// </summary>
    protected System.Data.IDbDataAdapter CreateDataAdapter()
    {
      return this._DbFactory.CreateDataAdapter();
    }

    #endregion

    #region "Parametros"

    #region "AddParameter Wrappers"
    
    #region "Combinaciones de Referencias Basicas"

    /// <summary>
    /// Null is sent as a NULL parameter; a value goes through the int overload, which also turns 0
    /// into NULL.
    /// </summary>
    public void AddIDParameter(System.Data.IDbCommand pCommand, string pName, int? pValue)
    {
      if (!pValue.HasValue)
      {
        this.AddNullParameter(pCommand, pName);
      }
      else
      {
        this.AddIDParameter(pCommand, pName, pValue.Value);
      }
    }

    /// <summary>
    /// A null reference becomes NULL; otherwise its ID is passed on to the AddIDParameter overload
    /// that matches the ID's type.
    /// </summary>
    public void AddIDParameter(System.Data.IDbCommand pCommand, string pName, SELTETEC.General.Entity.IBasicReference pValue)
    {
      if (pValue == null)
      {
        this.AddNullParameter(pCommand, pName);
      }
      else
      {
        this.AddIDParameter(pCommand, pName, pValue.ID);
      }
    }

    /// <summary>
    /// Uses exact comparison, so the name is sent trimmed but without wildcards.
    /// </summary>
    public void AddNameParameter(System.Data.IDbCommand pCommand, string pName, SELTETEC.General.Entity.BasicReference pValue)
    {
      this.AddNameParameter(pCommand, pName, pValue, SELTETEC.General.Text.ComparisonTypes.Equal);
    }

    /// <summary>
    /// The reference's Name goes through the string branch of AddParameter, so with Contains a name
    /// abc becomes %abc%, and a blank name is handled like any empty string.
    /// </summary>
    public void AddNameParameter(System.Data.IDbCommand pCommand, string pName, SELTETEC.General.Entity.BasicReference pValue, SELTETEC.General.Text.ComparisonTypes pComparisonType)
    {
      if (pValue == null)
      {
        this.AddNullParameter(pCommand, pName);
      }
      else
      {
        this.AddParameter(pCommand, pName, pValue.Name, pComparisonType );
      }
    }

    #endregion

    #region "TRUE, FALSE, SI, NO"

    public void AddTRUEFALSEParameter(System.Data.IDbCommand pCommand, string pName, bool? pValue)
    {
      this.AddTextBoolParameter(pCommand, pName, pValue, "TRUE", "FALSE");
    }

    public void AddYESNOParameter(IDbCommand pCommand, string pName, bool? pValue)
    {
      this.AddTextBoolParameter(pCommand, pName, pValue, "YES", "NO");
    }

    public void AddSINOParameter(IDbCommand pCommand, string pName, bool? pValue)
    {
      this.AddTextBoolParameter(pCommand, pName, pValue, "SI", "NO");
    }

    /// <summary>
    /// Common path of the TRUE/FALSE, YES/NO and SI/NO helpers: the chosen text is stored as a
    /// string parameter, so it is trimmed and tested for emptiness like any other string value,
    /// while a null bool gives a NULL parameter.
    /// </summary>
    public void AddTextBoolParameter(System.Data.IDbCommand pCommand, string pName, bool? pValue, string pTRUEText, string pFALSEText) 
    {
      if (!pValue.HasValue)
      {
        this.AddNullParameter(pCommand, pName);
      }
      else
      {
        this.AddParameter(pCommand, pName, pValue.Value ? pTRUEText : pFALSEText);
      }
    }

    #endregion

    #region "Codigo"

    /// <summary>
    /// Sends the reference's Code through the string branch, trimmed; a null reference becomes
    /// NULL.
    /// </summary>
    public void AddCodeParameter(System.Data.IDbCommand pCommand, string pName, SELTETEC.General.Entity.BasicReference pValue)
    {
      if (pValue == null)
      {
        this.AddNullParameter(pCommand, pName);
      }
      else
      {
        this.AddParameter(pCommand, pName, pValue.Code);
      }
    }
    #endregion

    #region "ID's"

    /// <summary>
    /// Zero counts as no ID and is sent as NULL, so an ID of 0 never reaches the database through
    /// this helper; any other value, negative ones included, is sent as Int32.
    /// </summary>
    public void AddIDParameter(System.Data.IDbCommand pCommand, string pName, int pValue)
    {
      if (pValue == 0)
      {
        this.AddNullParameter(pCommand, pName);
      }
      else
      {
        this.AddParameter(pCommand, pName, pValue);
      }
    }

    /// <summary>
    /// Null becomes NULL; a value continues to the long overload, where 0 also becomes NULL.
    /// </summary>
    public void AddIDParameter(System.Data.IDbCommand pCommand, string pName, long? pValue)
    {
      if (!pValue.HasValue)
      {
        this.AddNullParameter(pCommand, pName);
      }
      else
      {
        this.AddIDParameter(pCommand, pName, pValue.Value);
      }
    }

    /// <summary>
    /// Same rule as the int overload: 0 becomes NULL and any other value is sent as Int64.
    /// </summary>
    public void AddIDParameter(System.Data.IDbCommand pCommand, string pName, long pValue)
    {
      if (pValue == 0)
      {
        this.AddNullParameter(pCommand, pName);
      }
      else
      {
        this.AddParameter(pCommand, pName, pValue);
      }
    }

    #region "Listas de ID's"

    //Set Default the collection values with IN (1,2,3,...)
    public void AddINIDsParameter(System.Data.IDbCommand pCmd, string pName, bool pAddINText, System.Collections.Generic.List<SELTETEC.General.Entity.BasicReference> pItems)
    {
      // A null or empty list gives a single NULL parameter instead of an empty IN list.
      if (SELTETEC.General.DataHelper.IsEmpty(pItems))
      {
        this.AddNullParameter(pCmd, pName);
      }
      else
      {
        System.Collections.Generic.List<int?> lids;

        lids = new System.Collections.Generic.List<int?>( pItems.Count );
        // IDs are collected in list order with duplicates kept, and passed as int? values, so the
        // int? overload of AddINParameter formats them into one text value.
        foreach (SELTETEC.General.Entity.BasicReference item in pItems) { lids.Add(item.ID); }
        this.AddINParameter(pCmd, pName, pAddINText, lids.ToArray() );
      }
    }

    //Set Default the collection values with IN (ID TypeItem 1,1,2,2,3,3....)
    public void AddINTypeIDsParameter(System.Data.IDbCommand pCmd, string pName, bool pAddINText, System.Collections.Generic.List<SELTETEC.General.Entity.BasicReference> pItems)
    {
      if (SELTETEC.General.DataHelper.IsEmpty(pItems))
      {
        this.AddNullParameter(pCmd, pName);
      }
      else
      {
        System.Collections.Generic.List<int?> lids;

        lids = new System.Collections.Generic.List<int?>( pItems.Count );
        // Same as AddINIDsParameter but collects the ID of each item's BasicReferenceType, so
        // items of the same type repeat that ID.
        foreach (SELTETEC.General.Entity.BasicReference item in pItems) { lids.Add( item.BasicReferenceType.ID ); }
        this.AddINParameter(pCmd, pName, pAddINText, lids.ToArray());
      }
    }

    #endregion
    #endregion

    #region "Codigos"
    /// <summary>
    /// Collects each item's Code and hands the strings to the list overload, which goes on to the
    /// quoting string overload; an empty list gives NULL here.
    /// </summary>
    public void AddINCodesParameter(System.Data.IDbCommand pCmd, string pName, bool pAddINText, System.Collections.Generic.List<SELTETEC.General.Entity.BasicReference> pItems)
    {
      if (SELTETEC.General.DataHelper.IsEmpty(pItems))
      {
        this.AddNullParameter(pCmd, pName);
      }
      else
      {
        System.Collections.Generic.List<string> lCodes;

        lCodes = new System.Collections.Generic.List<string>( pItems.Count );
        foreach(SELTETEC.General.Entity.BasicReference item in pItems) { lCodes.Add(item.Code); }
        this.AddINParameter(pCmd, pName, pAddINText, lCodes);
      }
    }
    #endregion

    #region "TO IN"
    /// <summary>
    /// The numeric IN overloads differ only in element type; each stores the text built by
    /// GenerateINIDs as one string parameter, so the whole list travels as a single text value, not
    /// as separate parameters.
    /// </summary>
    public void AddINParameter(IDbCommand pCmd, string pName, bool pAddINText, params byte[] pValues) 
    {
      this.AddParameter(pCmd, pName, SELTETEC.General.TextHelper.GenerateINIDs(pAddINText, pValues));
    }

    public void AddINParameter(IDbCommand pCmd, string pName, bool pAddINText, params ushort[] pValues)
    {
      this.AddParameter(pCmd, pName, SELTETEC.General.TextHelper.GenerateINIDs(pAddINText, pValues));
    }

    public void AddINParameter(System.Data.IDbCommand pCmd, string pName, bool pAddINText, params long[] pValues)
    {
      this.AddParameter(pCmd, pName, SELTETEC.General.TextHelper.GenerateINIDs(pAddINText, pValues));
    }

    //Este Metodo agrega el parámetro con valores IN (2,3), no agrega comillas simples
    public void AddINParameter(System.Data.IDbCommand pCmd, string pName, bool pAddINText, params int[] pValues)
    {
      this.AddParameter(pCmd, pName, SELTETEC.General.TextHelper.GenerateINIDs(pAddINText, pValues));
    }

    //Este Metodo agrega el parámetro con valores IN (2,3), no agrega comillas simples pero si puede agregar " null "
    public void AddINParameter(System.Data.IDbCommand pCmd, string pName, bool pAddINText, params int?[] pValues)
    {
      this.AddParameter(pCmd, pName, SELTETEC.General.TextHelper.GenerateINIDs(pAddINText, pValues));
    }

    //Este Metodo agrega el parámetro con valores IN ('2','3'), agrega comillas simples
    public void AddINParameter(System.Data.IDbCommand pCmd, string pName, bool pAddINText, params string[] pValues)
    {
      this.AddParameter(pCmd, pName, SELTETEC.General.TextHelper.GenerateIN(pAddINText, pValues));
    }

    /// <summary>
    /// Unlike AddINCodesParameter, a null or empty list adds no parameter at all, so its
    /// placeholder stays unbound unless AddNotDefinedParametersAsNull fills it later.
    /// </summary>
    public void AddINParameter(System.Data.IDbCommand pCmd, string pName, bool pAddINText, System.Collections.Generic.List<string> pValues)
    {
      if (!SELTETEC.General.DataHelper.IsEmpty(pValues)) { this.AddINParameter(pCmd, pName, pAddINText, pValues.ToArray()); }
    }
    /// <summary>
    /// Same rule as the string list overload: an empty list adds nothing.
    /// </summary>
    public void AddINParameter(System.Data.IDbCommand pCmd, string pName, bool pAddINText, System.Collections.Generic.List<int> pValues)
    {
      if (!SELTETEC.General.DataHelper.IsEmpty(pValues)) { this.AddINParameter(pCmd, pName, pAddINText, pValues.ToArray()); }
    }

    //Este Metodo agrega el parámetro con valores IN ('2','3')
    //pAddComilla = Si genera las comillas de los valores
    public void AddINParameter(System.Data.IDbCommand pCmd, string pName, bool pAddComilla, bool pAddINText, params string[] pValues)
    {
      // pAddComilla decides whether GenerateIN quotes each value; the other string overload leaves
      // that choice to GenerateIN.
      this.AddParameter(pCmd, pName, SELTETEC.General.TextHelper.GenerateIN(pAddINText, pAddComilla, pValues));
    }
  #endregion

    #region "Dates"

    /// <summary>
    /// A value is sent as DbType.DateTime with its time of day unchanged; null becomes NULL.
    /// </summary>
    public void AddDateParameter(System.Data.IDbCommand pCommand, string pName, DateTime? dtmValue)
    {
      if (!dtmValue.HasValue)
      {
        this.AddNullParameter(pCommand, pName);
      }
      else
      {
        this.AddParameter(pCommand, pName, dtmValue.Value);
      }
    }


    //The Initial Date is set as the first moment of the day:
    // 18-11-2011 00:00:00.000
    public void AddInitialDateParameter(IDbCommand pCommand, string pName, DateTime? dtmValue)
    {
      // SetAsStartDate moves the value to the start of its day before it is stored.
      if (!dtmValue.HasValue)
      { this.AddNullParameter(pCommand, pName); }
      else
      { this.AddParameter(pCommand, pName, SELTETEC.General.DataHelper.SetAsStartDate(dtmValue)); }

    }

    //The Final Date is set as the last moment of the day:
    // 18-11-2011 23:59:59.000
    public void AddFinalDateParameter(IDbCommand pCommand, string pName, DateTime? dtmValue)
    {
      // Passing (Type)null reaches the same overload AddNullParameter uses, so a null date gives
      // the same NULL parameter as in AddInitialDateParameter.
      if (!dtmValue.HasValue)
      { this.AddParameter(pCommand, pName, (Type)null ); }
      else
      { this.AddParameter(pCommand, pName, SELTETEC.General.DataHelper.SetAsEndDate(dtmValue)); }
    }

    #endregion

    #region "Reflexion"

    public void AddPublicPropertyAsStringParams(System.Data.IDbCommand pCommand, object pObject)
    {
      // Defaults: no name prefix, and properties that are null are skipped.
      this.AddPublicPropertyAsStringParams(pCommand, pObject, string.Empty, true);
    }
    

    //Generate the parameters by reflexion of the object element
    public void AddPublicPropertyAsStringParams(System.Data.IDbCommand pCommand, object pObject, string pParamPrefix, bool pExcludeNulls)
    {
      System.Reflection.PropertyInfo [] lPropertiesObject;
      object ldtyValue;

      // A null object adds nothing.
      if (pObject == null) { return; }
      // GetProperties reads the runtime type, so an object of a derived type contributes the
      // derived type's public properties as well.
      lPropertiesObject = pObject.GetType().GetProperties();

      foreach (System.Reflection.PropertyInfo item in lPropertiesObject)
      {
        ldtyValue = item.GetValue(pObject, null);
        if (ldtyValue == null)
        {
          // With pExcludeNulls false, a null property still gets a NULL parameter, so its
          // placeholder is bound.
          if (!pExcludeNulls) 
          { this.AddNullParameter(pCommand, string.Format("{0}{1}", pParamPrefix, item.Name)); }
        }

        else if (SELTETEC.General.TextHelper.IsEmpty(ldtyValue.ToString()) && !this.AllowEmptyStrings)
        {
          // Text that is empty counts as no value unless AllowEmptyStrings is set. Names are
          // prefix plus property name: prefix p and property Name give pName, which becomes @pName
          // on providers with the @ separator.
          this.AddNullParameter(pCommand, string.Format("{0}{1}", pParamPrefix, item.Name));
        }
        else
        { this.AddParameter(pCommand, string.Format("{0}{1}", pParamPrefix, item.Name), ldtyValue); }
      }
    }

    #endregion

    #region "Get Parameters"

    /// <summary>
    /// Returns default(T), for example 0 for int or null for a reference type, when the parameter
    /// holds null or DBNull.
    /// </summary>
    public T GetParameterValue<T>(System.Data.IDbCommand pCommand, string pParamName)
    {
      return this.GetParameterValue<T>(pCommand, pParamName, default(T));
    }

    public T GetParameterValue<T>(System.Data.IDbCommand pCommand, string pParamName, T pDefaultValue)
    {
      object ldyValue;

      // The name is formatted the same way as when the parameter was added, so callers may pass pA
      // or @pA.
      this.FormatParameterName(ref pParamName);

      ldyValue = pCommand.Parameters[pParamName];

      if (ldyValue is System.Data.IDbDataParameter)
      {
        ldyValue = ((System.Data.IDbDataParameter)ldyValue).Value;

        if (ldyValue == null || ldyValue == DBNull.Value)
        {
          return pDefaultValue;
        }
        else if (ldyValue is T)
        {
          // The boxed value must already be of type T and no conversion is tried: an Int32 output
          // read as long fails the test and throws below.
          return (T)ldyValue;
        }
        else
        {
          throw new Exception(string.Format("The type of parameter is {0} but required {1} is different", ldyValue.GetType(), typeof(T)));
        }
      }
      else
      {
        throw new Exception(string.Format("Kind of parameter is not IDbDataParameter is {0}", ldyValue.GetType()));
      }
    }

    #endregion

    #region "Format"

    //If the parameter name has not the separator added then it is added
    public void FormatParameterName(ref string pName)
    {
      // With no separator, names are used exactly as given.
      if (string.IsNullOrEmpty(this._ParameterSeparator)) { return; }

      //si el parametro inicia con @, entonces se acepta como je
      //por lo tanto la comparacion es hacia el carecter de inicio
      if (pName.StartsWith(this._ParameterSeparator)) { return; }

      // With @: pId becomes @pId, and @pId is left as it is, so helpers called with either form
      // reach the same parameter.
      pName = this._ParameterSeparator + pName;
    }

    #endregion

    #region "OUT and IN OUT"

    /// <summary>
    /// Output parameter with no value; its DbType comes from the caller, not from a value.
    /// </summary>
    public void AddOutParameter(System.Data.IDbCommand pCommand, string pName, System.Data.DbType pDbType)
    {
      this.AddParameter(pCommand, pName, ParameterDirection.Output, pDbType);
    }

    /// <summary>
    /// The DbType is derived from pValue in the same way as for input parameters.
    /// </summary>
    public void AddInOutParameter(System.Data.IDbCommand pCommand, string pName, object pValue)
    {
      this.AddParameter(pCommand, pName, pValue, ParameterDirection.InputOutput);
    }

    public void AddInOutIDParameter(IDbCommand pCommand, string pName, int? pValue)
    {
      // A null value adds no parameter at all, unlike AddIDParameter, where null becomes a NULL
      // parameter.
      if (pValue.HasValue) { this.AddInOutIDParameter(pCommand, pName, pValue.Value); }
    }
    public void AddInOutIDParameter(IDbCommand pCommand, string pName, long? pValue)
    {
      if (pValue.HasValue) { this.AddInOutIDParameter(pCommand, pName, pValue.Value); }
    }
    public void AddInOutIDParameter(IDbCommand pCommand, string pName, int pValue)
    {

      // IsFilledID decides whether the ID counts as set; when it does not, the fallback is a NULL
      // parameter added with Input direction, so no value can be read back through it.
      if (SELTETEC.General.Validate.IsFilledID(pValue))
      {
        this.AddParameter(pCommand, pName, pValue, ParameterDirection.InputOutput);
      }
      else
      {
        this.AddNullParameter(pCommand, pName);
      }
    }
    public void AddInOutIDParameter(IDbCommand pCommand, string pName, long pValue)
    {

      if (SELTETEC.General.Validate.IsFilledID(pValue))
      {
        this.AddParameter(pCommand, pName, pValue, ParameterDirection.InputOutput);
      }
      else
      {
        this.AddNullParameter(pCommand, pName);
      }
    }
    #endregion

    #region "AddParameter Overloads"

    /// <summary>
    /// Used by AddOutParameter; the parameter is created with no value.
    /// </summary>
    private void AddParameter(System.Data.IDbCommand pCommand, string pName, System.Data.ParameterDirection prdDireccion, System.Data.DbType pDbType)
    {
      this.AddParameter(pCommand, pName, prdDireccion, pDbType, null);
    }

    /// <summary>
    /// Every parameter of this class is created here. The name gets the separator before anything
    /// else, so the Contains test and the stored name agree.
    /// </summary>
    private void AddParameter(System.Data.IDbCommand pCommand, string pName, System.Data.ParameterDirection prdDireccion, System.Data.DbType pDbType, object pValue)
    {
      System.Data.IDbDataParameter ldbParam;

      ldbParam = pCommand.CreateParameter();

      this.FormatParameterName(ref pName);

      ldbParam.ParameterName = pName;
      ldbParam.Direction = prdDireccion;
      ldbParam.Value = pValue;
      ldbParam.DbType = pDbType;
      ldbParam.Size = -1;

      // Adding a name that already exists replaces the earlier parameter, so the last call for a
      // name wins and the command never holds the same name twice.
      if (pCommand.Parameters.Contains(pName))
      { pCommand.Parameters[pName] = ldbParam; }
      else
      { pCommand.Parameters.Add(ldbParam); }
    }

    /// <summary>
    /// A null value falls through every type test in the main AddParameter overload to
    /// DbType.String and is stored as DBNull.
    /// </summary>
    public void AddNullParameter(System.Data.IDbCommand pCommand, string pName)
    {
      this.AddParameter(pCommand, pName, (System.Type)null);
    }

    /// <summary>
    /// objTipo only carries a value: it goes through the object overload with Input direction, so a
    /// non-null Type would be stored as its ToString text and not used as a type.
    /// </summary>
    public void AddParameter(System.Data.IDbCommand pCommand, string pName, System.Type objTipo)
    {
      this.AddParameter(pCommand, pName, objTipo, ParameterDirection.Input);
    }

    public void AddParametersPagging(System.Data.IDbCommand pCommand, SELTETEC.General.Entity.PaggingInfo pPagInfo)
    {
      // A null paging object adds nothing.
      if (pPagInfo == null) { return; }

      // Fixed names pPageIndex and pPageSize, which become @pPageIndex and @pPageSize on providers
      // with the @ separator; the SQL must use these names.
      this.AddParameter(pCommand, "pPageIndex", pPagInfo.PageIndex);
      this.AddParameter(pCommand, "pPageSize", pPagInfo.PageSize);
    }

    public void AddAuditableEntityParamsCreation(IDbCommand pCmd, SELTETEC.General.Entity.IAuditableEntity pAuditableEntity)
    {
      // The timestamp is the local time when the parameter is added, not when the command runs.
      this.AddParameter(pCmd, "pCreationDateTime", DateTime.Now);
      this.AddParameter(pCmd, "pUserCreationAlias", pAuditableEntity.UserCreationAlias);
    }

    public void AddAuditableEntityParamsUpdate(IDbCommand pCmd, SELTETEC.General.Entity.IAuditableEntity pAuditableEntity)
    {
      this.AddParameter(pCmd, "pLastUpdateDateTime", DateTime.Now);
      this.AddParameter(pCmd, "pUserLastUpdateAlias", pAuditableEntity.UserLastUpdateAlias);
    }

    public void AddParameters(System.Data.IDbCommand pCmd, System.Collections.Specialized.NameValueCollection pParameters)
    {
      if (pParameters == null) { return; }

      // A key with several values gives one parameter holding all of them joined by commas, since
      // that is how NameValueCollection returns several values stored under one key.
      foreach (string item in pParameters.AllKeys)
      {
        this.AddParameter(pCmd, item, pParameters[item]);
      }
    }

    public void AddListParameter(System.Data.IDbCommand pCommand, string pName, System.Collections.Generic.List<string> pValues, SELTETEC.General.Text.ComparisonTypes pComparisonType = General.Text.ComparisonTypes.Equal, char pSeparator = ',') 
    {
      // Turns the list into an array and defers to the array overload; an empty list gives NULL.
      if (SELTETEC.General.DataHelper.IsEmpty(pValues)) 
      { this.AddNullParameter(pCommand, pName); }
      else
      { AddListParameter(pCommand, pName, pValues.ToArray(), pComparisonType, pSeparator); }
    }

    public void AddListParameter(System.Data.IDbCommand pCommand, string pName, string[] pValues, SELTETEC.General.Text.ComparisonTypes pComparisonType = General.Text.ComparisonTypes.Equal, char pSeparator = ',') 
    {
      System.Text.StringBuilder lstbList;

      if (SELTETEC.General.DataHelper.IsEmpty(pValues)) 
      {
        this.AddNullParameter(pCommand, pName); 
      }
      else
      {
        lstbList = new System.Text.StringBuilder();
        
        switch (pComparisonType)
        {
          case SELTETEC.General.Text.ComparisonTypes.Equal: 
            // Equal joins the values as given: a and b with ',' give a,b.
            this.AddParameter(pCommand, pName, string.Join(pSeparator.ToString(), pValues));
            break;
          default:
            // Each value gets its wildcards followed by the separator: Contains turns a and b into
            // %a%,%b%, before the last separator is cut.
            foreach (string item in pValues)
            {
              switch (pComparisonType)
              {
                case SELTETEC.General.Text.ComparisonTypes.Contains:
                  lstbList.AppendFormat("%{0}%", item);
                  break;
                case SELTETEC.General.Text.ComparisonTypes.StartsWith:
                  lstbList.AppendFormat("{0}%", item);
                  break;
                case SELTETEC.General.Text.ComparisonTypes.EndsWith:
                  lstbList.AppendFormat("%{0}", item);
                  break;
              }
              lstbList.Append(pSeparator);
            }
            // Drops the separator after the last value; the array is known to be non-empty here,
            // so at least one separator was appended.
            lstbList.Length -= 1;
            // Stored through the Equal overload, so the whole list is trimmed once as one string
            // and no further wildcards are added around it.
            this.AddParameter(pCommand, pName, lstbList.ToString());
            break;
        }
      }
    }

    /// <summary>
    /// Plain input parameter with no wildcards; most helpers above end here.
    /// </summary>
    public void AddParameter(System.Data.IDbCommand pCommand, string pName, object objValue)
    {
      this.AddParameter(pCommand, pName, objValue, ParameterDirection.Input, SELTETEC.General.Text.ComparisonTypes.Equal);
    }

    public void AddParameter(System.Data.IDbCommand pCommand, string pName, object objValue, SELTETEC.General.Text.ComparisonTypes penuComparisonType)
    {
      this.AddParameter(pCommand, pName, objValue, ParameterDirection.Input, penuComparisonType);
    }

    /// <summary>
    /// Only a null objValue is replaced; DBNull.Value is kept and stored as DBNull.
    /// </summary>
    public void AddParameter(System.Data.IDbCommand pCommand, string pName, object objValue, object objDefaultValue)
    {
      this.AddParameter(pCommand, pName, objValue, objDefaultValue, SELTETEC.General.Text.ComparisonTypes.Equal);
    }

    public void AddParameter(System.Data.IDbCommand pCommand, string pName, object objValue, System.Data.ParameterDirection prdDireccion)
    {
      this.AddParameter(pCommand, pName, objValue, prdDireccion, SELTETEC.General.Text.ComparisonTypes.Equal);
    }

    public void AddParameter(System.Data.IDbCommand pCommand, string pName, object objValue, object objDefaultValue, SELTETEC.General.Text.ComparisonTypes penuComparisonType) 
    {
      if (objValue == null) {
        objValue = objDefaultValue;
      }
      this.AddParameter(pCommand, pName, objValue, penuComparisonType);
    }

    /// <summary>
    /// Main overload: picks the DbType from the runtime type, converts XML and ComparisonTypes
    /// values, trims strings and adds wildcards, then hands off to the private overload that
    /// creates the parameter.
    /// </summary>
    public void AddParameter(System.Data.IDbCommand pCommand, string pName, object pobjValue, System.Data.ParameterDirection prdDireccion, SELTETEC.General.Text.ComparisonTypes penuComparisonType)
    {
      string strValorParametro;
      System.Data.DbType ldbPrmType;

      // Unsigned types go to a wider signed DbType where one exists, UInt16 to Int32 and UInt32 to
      // Int64, and UInt64 goes to Int64 as well. Single is sent as Double. Any type not listed,
      // XML types included, is typed as String.
      if (pobjValue is Int64 || pobjValue is Int64?) { ldbPrmType = DbType.Int64; }
      else if (pobjValue is UInt64 || pobjValue is UInt64?) { ldbPrmType = DbType.Int64; }
      else if (pobjValue is Int32 || pobjValue is Int32?) { ldbPrmType = DbType.Int32; }
      else if (pobjValue is UInt32 || pobjValue is UInt32?) { ldbPrmType = DbType.Int64; }
      else if (pobjValue is Double || pobjValue is Single || pobjValue is Double? || pobjValue is Single?) { ldbPrmType = DbType.Double; }
      else if (pobjValue is Decimal || pobjValue is Decimal?) { ldbPrmType = DbType.Decimal; }
      else if (pobjValue is Byte || pobjValue is Byte?) { ldbPrmType = DbType.Byte; }
      else if (pobjValue is SELTETEC.General.Text.ComparisonTypes) { ldbPrmType = DbType.Byte; }     
      else if (pobjValue is Int16 || pobjValue is Int16?) { ldbPrmType = DbType.Int16; }
      else if (pobjValue is UInt16 || pobjValue is UInt16?) { ldbPrmType = DbType.Int32; }
      else if (pobjValue is DateTime || pobjValue is DateTime?) { ldbPrmType = DbType.DateTime; }
      else if (pobjValue is Boolean || pobjValue is Boolean?) { ldbPrmType = DbType.Boolean; }
      else if (pobjValue is byte []) { ldbPrmType = DbType.Binary; }
      else { ldbPrmType = DbType.String; }

      // The order of the XML tests matters: XmlDocument and XmlAttribute are both XmlNode, so they
      // are tested first. A document becomes its whole markup, an attribute only its value, and
      // any other node its outer markup; these values skip the trimming and empty test below.
      if (pobjValue is XmlDocument) 
      { pobjValue = ((XmlDocument)pobjValue).OuterXml; } 

      else if (pobjValue is XmlAttribute) 
      { pobjValue = ((XmlAttribute)pobjValue).Value; }

      else if (pobjValue is XmlNode) 
      { pobjValue = ((XmlNode)pobjValue).OuterXml; }

      else if (pobjValue is SELTETEC.General.Text.ComparisonTypes)
      { pobjValue = Convert.ToByte(pobjValue); } //Esto por que el UDA con SP's no recibe el tipo ComparisonTypes
      else if (ldbPrmType == DbType.String) 
      {
        // String values are trimmed before the empty test. "  " therefore counts as empty and
        // becomes DBNull unless AllowEmptyStrings is set. null and DBNull always become DBNull.
        strValorParametro = Convert.ToString(pobjValue).Trim();

        if (SELTETEC.General.TextHelper.IsEmpty(strValorParametro)) 
        { 
          // The pobjValue is string test means only a real string can be kept as an empty string;
          // null, DBNull and other values whose text is blank still become DBNull when empty
          // strings are allowed.
          if (this.AllowEmptyStrings && pobjValue is string) 
          { pobjValue = strValorParametro; }
          else
          { pobjValue = DBNull.Value; } 
        } 
        else 
        {
          // Wildcards are added only to non-empty, trimmed text: ' abc ' becomes %abc% with
          // Contains, abc% with StartsWith, %abc with EndsWith, and stays abc with Equal.
          switch (penuComparisonType)
          {
            case SELTETEC.General.Text.ComparisonTypes.Contains:
              strValorParametro = "%" + strValorParametro + "%";
              break;
            case SELTETEC.General.Text.ComparisonTypes.StartsWith:
              strValorParametro = strValorParametro + "%";
              break;
            case SELTETEC.General.Text.ComparisonTypes.EndsWith:
              strValorParametro = "%" + strValorParametro;
              break;
          }

          pobjValue = strValorParametro;
        }
        
      }

      this.AddParameter(pCommand, pName, prdDireccion, ldbPrmType, pobjValue);
    }

    public void RemoveParameter(System.Data.IDbCommand pCmd, string pParameterName)
    {
      this.FormatParameterName(ref pParameterName);
      pCmd.Parameters.RemoveAt(pParameterName);
    }

    /// <summary>
    /// Scans a text command for placeholders and adds a NULL parameter for each one that is not yet
    /// on the command and not declared in the text itself.
    /// </summary>
    public void AddNotDefinedParametersAsNull(System.Data.IDbCommand pCommand)
    {
      string pattExpression;

      SELTETEC.General.Validate.FilledObject(true, "Command", pCommand);
      SELTETEC.General.Validate.Filled(true, "Command Text", pCommand.CommandText);

      // Si el commando no es un texto no validamos los parámetros que no se agregaron
      // Esto es para los stored procedures
      
      if (pCommand.CommandType != CommandType.Text) { return; }

      // Without a separator no word of the text can be told from a parameter, so none is added.
      if (string.IsNullOrEmpty(this._ParameterSeparator)) { return; }

      // The separator is escaped before it goes into the regular expression.
      if (this._ParameterSeparator == "@") 
      { pattExpression = @"\" + this._ParameterSeparator;}
      else
      { pattExpression = this._ParameterSeparator; }

      // With @ the pattern is \@\w+, so in WHERE a = @pA AND b = @pB with only @pA added, both
      // names match and only @pB is added as NULL. A placeholder used twice is added once, since
      // after its first match it is already on the command.
      foreach (System.Text.RegularExpressions.Match item in System.Text.RegularExpressions.Regex.Matches(pCommand.CommandText, pattExpression + @"\w+" )) 
      {

        // item.Value already carries the separator, so AddNullParameter does not prefix it again.
        // Placeholders the caller already filled, and variables the batch declares itself
        // (DECLARE @a INT, @b INT), are left alone.
        if (!pCommand.Parameters.Contains(item.Value) &&
          !System.Text.RegularExpressions.Regex.IsMatch(pCommand.CommandText, @"\bDECLARE\s+(" + pattExpression + @"\w+[^@;\r\n]*,\s*)*" + item.Value + @"\b", System.Text.RegularExpressions.RegexOptions.IgnoreCase))
        {
          this.AddNullParameter(pCommand, item.Value);
        }
      }
    }

    /// <summary>
    /// Rewrites named placeholders into positional ? marks when TransformParametersQuestionMark is
    /// set; it must run after all parameters are added, because it rebuilds the collection from
    /// them.
    /// </summary>
    internal void AdjustParametersCommandQuestionMark(System.Data.IDbCommand pCommand)
    {
      System.Text.RegularExpressions.Regex lregParemetersInQuery;
      System.Collections.Generic.List<System.Data.IDbDataParameter> ldbpParams;
      System.Data.IDbDataParameter ldbpParam;
      int j;
      string pattExpression;

      // Without the flag or without parameters, the text and parameters are left as they are.
      if (!this.TransformParametersQuestionMark || pCommand.Parameters.Count == 0) { return; }

      ldbpParams = new System.Collections.Generic.List<System.Data.IDbDataParameter>( pCommand.Parameters.Count );

      // Parameters are copied out before Clear, so their names and values remain available for the
      // rebuild.
      foreach (System.Data.IDbDataParameter item in pCommand.Parameters)
      { ldbpParams.Add(item); }

      pCommand.Parameters.Clear();

      j = 0;

      if (this._ParameterSeparator == "@") { pattExpression = @"\" + this._ParameterSeparator; }
      else { pattExpression = this._ParameterSeparator; }

      // Placeholder names here are letters and digits following the separator.
      lregParemetersInQuery = new System.Text.RegularExpressions.Regex(pattExpression + "[A-Za-z0-9]+");

      foreach (System.Text.RegularExpressions.Match item in lregParemetersInQuery.Matches(pCommand.CommandText))
      {
        // Each placeholder occurrence is matched to a supplied parameter by name, which already
        // carries the separator. The match order is the order in which the "?" marks will appear,
        // because providers that use "?" bind by position.
        ldbpParam = ldbpParams.Find(p => p.ParameterName == item.Value);
        // A placeholder with no supplied parameter stops the rewrite with an exception.
        if (ldbpParam == null) { throw new SELTETEC.General.GenericException(string.Format("El parametro {0} no fue proporcionado", item.Value)); }

        // Each occurrence gets its own copy, named with a running index: WHERE a = @pA OR b = @pA
        // yields @pA_0 and @pA_1 with the same value. Copies are re-added through the object
        // overload, so the DbType is derived again from the value and the direction is Input.
        this.AddParameter(pCommand, string.Format("{0}_{1}", ldbpParam.ParameterName, j++), ldbpParam.Value);
      }
      // Every match is replaced, giving WHERE a = ? OR b = ?; the indexed names no longer appear
      // in the text, and binding relies on the parameters being added in match order.
      pCommand.CommandText = lregParemetersInQuery.Replace(pCommand.CommandText, "?");
    }

    #endregion

    #endregion

    #endregion

    #region "Transaccion"
    
    #region "ToString"

    public static string ToString(IDbDataParameter pdbpParam)
    {
      return string.Format("{0} ({1}): {2}",pdbpParam.ParameterName, pdbpParam.DbType, GetSQLParamValue(pdbpParam));
    }

    public string ToString( IDbCommand pCommand) 
    {
      return ToString(this.ProviderName, pCommand);
    }

    public static string ToString(string pstrProviderName, IDbCommand pCommand)
    {
      // A missing command, empty text or empty provider name yields only a banner instead of an
      // exception.
      if (pCommand == null || string.IsNullOrEmpty(pCommand.CommandText) || string.IsNullOrEmpty(pstrProviderName) )
      {
        return string.Format("{0}{1}{2}{1}{0}", new string('-', 200) ,System.Environment.NewLine, "Without Command or Provider");
      }

      System.Text.StringBuilder ststrLog = new System.Text.StringBuilder();


      ststrLog.AppendLine(new string('-', 200));
      ststrLog.AppendFormat("Provider: {0}", pstrProviderName);
      ststrLog.AppendLine();

      // The connection string is written with its password values masked.
      if (pCommand.Connection != null) 
      { 
        ststrLog.AppendFormat("Connection String: {0}", HideConnectionSecrets(pCommand.Connection.ConnectionString));
        ststrLog.AppendLine();
      }

      ststrLog.AppendFormat("Text: {0}", pCommand.CommandText);
      ststrLog.AppendLine();
      ststrLog.AppendFormat("TimeOut: {0}s", pCommand.CommandTimeout);
      ststrLog.AppendLine();
      ststrLog.AppendFormat("Type: {0}", pCommand.CommandType);

      // Only stored procedures get a parameter section; for text commands the output stops after
      // the type line and lists no parameter values.
      if (pCommand.CommandType == CommandType.StoredProcedure)
      {
        ststrLog.AppendLine();
        ststrLog.AppendLine();

        switch (pstrProviderName)
        {
          case "System.Data.SqlClient": //Sql Server
            if (pCommand.Parameters.Count > 0)
            {
              foreach (IDbDataParameter item in pCommand.Parameters)
              { 
                // For SqlClient the dump reads as a script: one DECLARE per parameter with the
                // type from TraslateDbType, one SET with the literal value, then the EXEC.
                ststrLog.AppendFormat("DECLARE {0} AS {1}", item.ParameterName, TraslateDbType(pstrProviderName, item.DbType));
                ststrLog.AppendLine();
              }

              ststrLog.AppendLine();

              foreach (IDbDataParameter item in pCommand.Parameters)
              {
                ststrLog.AppendFormat("SET {0} = {1}", item.ParameterName, GetSQLParamValue(item));
                ststrLog.AppendLine();
              }
            }

            ststrLog.AppendFormat("EXEC {0} " , pCommand.CommandText);

            foreach (System.Data.Common.DbParameter item in pCommand.Parameters)
            {
              // Each argument is written as name = name, with OUT added for output and
              // input-output parameters, for example EXEC proc @a = @a, @b = @b OUT.
              ststrLog.AppendFormat("{0} = {0}{1}, ", item.ParameterName, item.Direction == ParameterDirection.Output || item.Direction == ParameterDirection.InputOutput ? " OUT" : string.Empty);
            }

            // Removes the comma and space left after the last argument; with no parameters there
            // is none to remove.
            if (pCommand.Parameters.Count > 0)
            { ststrLog.Length -= 2; }

            break;
          case "MySql.Data.MySqlClient":
          case "MySqlConnector":
            if (pCommand.Parameters.Count > 0)
            {
              foreach (System.Data.Common.DbParameter item in pCommand.Parameters)
              {
                // MySQL form: one SET per parameter, followed by CALL with the procedure name.
                ststrLog.AppendFormat("SET {0} = {1};", item.ParameterName, GetSQLParamValue(item));
                ststrLog.AppendLine();
              }

              ststrLog.AppendLine();
            }

            ststrLog.AppendFormat("CALL {0} ", pCommand.CommandText);
            foreach (System.Data.Common.DbParameter item in pCommand.Parameters)
            {
              ststrLog.AppendFormat("");
            }
            break;
          default:
            if (pCommand.Parameters.Count > 0)
            {
              foreach (System.Data.Common.DbParameter item in pCommand.Parameters)
              {
                // Other providers get a plain list of name = value lines before the procedure
                // name.
                ststrLog.AppendFormat("Parameter: {0} = {1};", item.ParameterName, GetSQLParamValue(item));
                ststrLog.AppendLine();
              }
              ststrLog.AppendLine();
            }
            ststrLog.AppendFormat("Command: {0} ", pCommand.CommandText);
            break;
        }
      }
      ststrLog.AppendLine();
      ststrLog.AppendLine(new string('-', 200));
      return ststrLog.ToString(); 
    }

    /// <summary>
    /// Parses the string with DbConnectionStringBuilder, whose keys ignore case, and masks the
    /// Password and Pwd values. The returned string is rebuilt by the builder, so its form may
    /// differ from the input, and a string the builder cannot parse throws from the setter.
    /// </summary>
    private static string HideConnectionSecrets(string pConnectionString)
    {
      System.Data.Common.DbConnectionStringBuilder ldbcBuilder;

      if (string.IsNullOrEmpty(pConnectionString)) { return pConnectionString; }

      ldbcBuilder = new System.Data.Common.DbConnectionStringBuilder();
      ldbcBuilder.ConnectionString = pConnectionString;

      foreach (string lKey in new string[] { "Password", "Pwd" })
      {
        if (ldbcBuilder.ContainsKey(lKey)) { ldbcBuilder[lKey] = "*****"; }
      }

      return ldbcBuilder.ConnectionString;
    }

    /// <summary>
    /// Only SqlClient has a mapping; any other provider gets the DbType name, for example Int32.
    /// Under SqlClient every type not listed, String and Decimal included, is shown as VARCHAR
    /// (MAX).
    /// </summary>
    public static string TraslateDbType(string pProviderName, System.Data.DbType pDbType)
    {
      switch(pProviderName)
      {
        case "System.Data.SqlClient": //Sql Server
          switch(pDbType)
          {
            case DbType.Boolean:
              return "BIT";
            case DbType.Byte:
            case DbType.SByte:
              return "TINYINT";
            case DbType.DateTime:
            case DbType.DateTime2:
            case DbType.DateTimeOffset:
              return "DATETIME";
            case DbType.Int16:
            case DbType.Int32:
            case DbType.UInt16:
            case DbType.UInt32:
              return "INT";
            case DbType.Int64:
            case DbType.UInt64: 
              return "BIGINT";
            default:
              return "VARCHAR (MAX)";
          }
      }

      return pDbType.ToString();
    }

    /// <summary>
    /// Turns a parameter value into a SQL literal for the log text: NULL for null or DBNull, 0 or 1
    /// for booleans, integers unquoted, and everything else, Double and Decimal included, wrapped
    /// in single quotes as printed by ToString.
    /// </summary>
    public static string GetSQLParamValue(IDbDataParameter pParam)
    {
      if (pParam.Value == null || pParam.Value == DBNull.Value) { return "NULL"; }

      switch (pParam.DbType)
      {
        case DbType.Boolean: 
          if(pParam.Value is bool ) 
          { 
            return ((bool)pParam.Value == false ? "0" : "1"); 
          }
          else
          {
            return pParam.Value.ToString();
          }
        case DbType.DateTime:
        case DbType.DateTime2:
        case DbType.DateTimeOffset:
          // Dates go out as CONVERT with style 120 and the format yyyy-MM-dd HH:mm:ss, so
          // milliseconds are not shown.
          return string.Format("CONVERT (DATETIME, '{0}', 120)", ((DateTime)pParam.Value).ToString("yyyy-MM-dd HH:mm:ss"));
        case DbType.Byte:
        case DbType.Int16:
        case DbType.Int32:
        case DbType.Int64:
        case DbType.SByte:
        case DbType.UInt16:
        case DbType.UInt32:
        case DbType.UInt64:
          return pParam.Value.ToString();
        default:
          return string.Format("'{0}'", pParam.Value);
      }      
    }

    #endregion

    /// <summary>
    /// Joins one column's values across all rows with the separator: rows A, B and C with ', ' give
    /// A, B, C. DBNull cells print as empty text, and a table that DataHelper.IsEmpty reports as
    /// empty returns null.
    /// </summary>
    public string GetColumnVectorConcat(System.Data.DataTable pdtbTable, string pstrColumnName, string pstrSeparador)
    {
      if (SELTETEC.General.DataHelper.IsEmpty(pdtbTable)) { return null; }
      System.Text.StringBuilder ststrConcatCols;

      // The first row seeds the builder, so the separator appears only between values, never
      // before the first or after the last.
      ststrConcatCols = new System.Text.StringBuilder(pdtbTable.Rows[0][pstrColumnName].ToString());
      for (int i = 1; i < pdtbTable.Rows.Count; i++)
      { ststrConcatCols.AppendFormat("{0}{1}", pstrSeparador, pdtbTable.Rows[i][pstrColumnName].ToString()); }
      return ststrConcatCols.ToString();
    }

    #endregion

    #region "ONGOING WORK"

    /// <summary>
    /// Obtiene un intervalo de registros de un DataTable para ser usados para paginacion
    /// </summary>
    /// <param name="pobjTabla">DataTable de donde se obtendran los registros</param>
    /// <param name="intIndicePaginaActual">Indice de la pagina actual</param>
    /// <param name="intTamanoPagina">Cantidad de registros por pagina</param>
    /// <param name="pintTotalPaginas">Cantidad de paginas existentes</param>
    /// <param name="pintTotalRegistros">Cantidad de registros</param>
    /// <returns>DataTable con un intervalo de registros</returns>    
    public System.Data.DataTable GetInterval(System.Data.DataTable pdtbTable, uint intIndicePaginaActual, uint intTamanoPagina, out uint pintTotalPaginas, out uint pintTotalRegistros)
    {
      uint llintIndiceInicial;
      uint llintIndiceFinal;
      System.Data.DataTable ldtbTablaRetorno;

      // Both counts are zeroed first, so an empty table returns null with 0 pages and 0 records.
      pintTotalPaginas = 0; pintTotalRegistros = 0;

      //Validamos que el DataTable contenga registros
      if (SELTETEC.General.DataHelper.IsEmpty(pdtbTable)) { return null; }

      //Cuando el indice de la página actual es igual a cero y DataTable contiene filas, lo establecemos a uno (La página inicial será la página Uno)
      if (intIndicePaginaActual == 0) intIndicePaginaActual = 1;

      //De acuerdo al indice de la página actual y al tamaño de página calculamos el Indice inicial y el Indice final
      llintIndiceInicial = (intIndicePaginaActual - 1) * intTamanoPagina;
      // Page 0 has already become page 1. With 25 rows, page size 10 and page 3, start is 20 and
      // end 29; end is then clamped to 24, giving rows 20 to 24 and 3 pages in all.
      llintIndiceFinal = llintIndiceInicial + intTamanoPagina - 1;

      //Ontenemos el total de registros
      pintTotalRegistros = (uint)pdtbTable.Rows.Count;

      //Nos aseguramos de que el Indice inicial este entre 0 y total de filas
      if (llintIndiceInicial > 0 && pdtbTable.Rows.Count < llintIndiceInicial - 1) { return null; }

      //Nos asguramos de que el Indice final este entre 0 y total de filas
      if (pdtbTable.Rows.Count < llintIndiceFinal + 1) { llintIndiceFinal = (uint)(pdtbTable.Rows.Count - 1); }

      //Clonamos el Row a la tabla de retorno
      ldtbTablaRetorno = pdtbTable.Clone();

      //Generamos la tabla de retorno con las filas indicadas anteriormente
      for (; llintIndiceInicial <= llintIndiceFinal; llintIndiceInicial++) { ldtbTablaRetorno.ImportRow(pdtbTable.Rows[(int)llintIndiceInicial]); }


      //Determinar el total total de páginas existentes
      pintTotalPaginas = (uint)Math.Ceiling((double)pdtbTable.Rows.Count / intTamanoPagina);

      // The result has the source schema and copies of the chosen rows. A page well past the end
      // returns null earlier, with the record count set but the page count still 0: with 25 rows
      // and size 10, page 4 starts at 30 and gives null, while size 13 and page 3 start at 26 and
      // give an empty table with 2 pages.
      return ldtbTablaRetorno;
    }

    #endregion

    #region "Transaction Objects"
    
    #region "Confirm"

    /// <summary>
    /// Logs the command through WriteStartHistory, then commits its transaction and closes its
    /// connection; on failure it rolls back and closes through Stop and throws a DbGenericException
    /// that carries the command.
    /// </summary>
    public static void Confirm(IDbCommand pCommand, string pProviderName, NameValueCollection pPartErrorMsg_ClientMsg = null)
    {
      if (pCommand == null) { return; }

      SELTETEC.General.Log.WriteStartHistory(ToString(pProviderName, pCommand));

      try
      {
        // The inner overload already calls Stop and wraps its own failures in DbGenericException,
        // so such an error reaches the catch below, runs Stop again and is wrapped a second time.
        Confirm(pProviderName, pCommand.Transaction, pCommand.Connection, pPartErrorMsg_ClientMsg);
      }
      catch (Exception exError)
      {
        Stop(pCommand, pProviderName, pPartErrorMsg_ClientMsg);
        throw new DbGenericException(pProviderName, pCommand, exError, pPartErrorMsg_ClientMsg);
      }
    }

    public static void Confirm(string pProviderName, IDbTransaction pTransaction, IDbConnection pConnection, NameValueCollection pPartErrorMsg_ClientMsg)
    {
      // Commit runs only with both a transaction and a connection in any state other than Closed;
      // a failed commit is followed by a rollback through Stop.
      if (pTransaction != null && pConnection != null && pConnection.State != ConnectionState.Closed)
      {
        try
        {
          pTransaction.Commit();
        }
        catch (Exception exError)
        {
          Stop(pProviderName, pTransaction, pConnection, pPartErrorMsg_ClientMsg);
          throw new DbGenericException(pProviderName, null, exError, pPartErrorMsg_ClientMsg);
        }
      }

      // The connection is closed whether or not there was a transaction; a failed Close is wrapped
      // but not followed by Stop.
      if (pConnection != null && pConnection.State != ConnectionState.Closed)
      {
        try
        {
          pConnection.Close();
        }
        catch (Exception exError)
        {
          throw new DbGenericException(pProviderName, null, exError, pPartErrorMsg_ClientMsg);
        }
      }
    }

    #endregion

    #region "Stop"

    /// <summary>
    /// Rolls back and closes the command's transaction and connection; a null command does nothing.
    /// </summary>
    public static void Stop(IDbCommand pCommand, string pProviderName, NameValueCollection pPartErrorMsg_ClientMsg)
    {
      if (pCommand == null) { return; }
      try
      {
        Stop(pProviderName, pCommand.Transaction, pCommand.Connection, pPartErrorMsg_ClientMsg);
      }
      catch (Exception exError)
      {
        throw new DbGenericException(pProviderName, pCommand, exError, pPartErrorMsg_ClientMsg);
      }
    }

    public static void Stop(string pProviderName, IDbTransaction pTransaction, IDbConnection pConnection, NameValueCollection pPartErrorMsg_ClientMsg)
    {
      // The rollback depends on the transaction's own connection being Open; pConnection is
      // checked separately below.
      if (pTransaction != null && pTransaction.Connection != null)
      {
        try
        {
          if (pTransaction.Connection.State == ConnectionState.Open)
          {
            pTransaction.Rollback();
          }
        }
        catch (Exception exError)
        {
          throw new DbGenericException(pProviderName, null, exError, pPartErrorMsg_ClientMsg);
        }
      }

      // Unlike Confirm, which closes in any state other than Closed, this closes only an Open
      // connection, so a Broken one is left as it is.
      if (pConnection != null && pConnection.State == ConnectionState.Open)
      {
        try
        {
          pConnection.Close();
        }
        catch (Exception exError)
        {
          throw new DbGenericException(pProviderName, null, exError, pPartErrorMsg_ClientMsg);
        }

      }

    }


    #endregion

    #endregion

    #endregion
  }
}
