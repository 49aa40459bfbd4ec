/*
 * Defines the application's exception type, which carries a string code whose prefix marks it as
 * critical or informative, and the helpers that build user-facing messages from any exception.
 * Every public constructor funnels into the four-argument one. That constructor first runs
 * GetClientMessageFromSimil, which may rewrite the code, and passes the resulting client message
 * to the base Exception. The caller's own text is kept separately as the detail message. Static
 * helpers derive codes and client messages from SOAP, WCF fault, web, timeout and key-lookup
 * exceptions, walk inner-exception chains into text, and write a full diagnostic dump. A subclass
 * forces the informative prefix on every code it is given.
 */
using System;

using System.ServiceModel;

using System.Security.Permissions;
using System.Net;
using System.Text;

using System.Runtime.Serialization;
using System.Collections.Generic;

using System.Collections.Specialized;

namespace SELTETEC.General
{
	/// <summary>
	/// Exception with a code, a client-facing message, a separate detail message and optional
	/// location fields (line, position, file, field, value, register type). A code is critical
	/// unless it starts with PREFIX_INFORMATIVE_ERROR, so empty or unprefixed codes count as
	/// critical. For a critical code, Message is replaced by DEFAULT_MESSAGE, unless a
	/// partial-message match applies, and the caller's text survives only in DetailMessage.
	/// </summary>
	[Serializable]
    public class GenericException  : Exception
	{
        #region Attributes

		#region Codes
		/// <summary>
		/// Only PREFIX_INFORMATIVE_ERROR is ever tested. This critical prefix is just prepended to
		/// the CRI_ codes and plays no part in any decision.
		/// </summary>
		public const string PREFIX_CRITICAL_ERROR = "CRITICAL_";
		public const string PREFIX_INFORMATIVE_ERROR = "INFORMATIVE_";

		/// <summary>
		/// Message shown for any critical code with no partial-message match. GetAllMessages also
		/// uses this exact text to skip an outer message that says nothing specific.
		/// </summary>
		public const string DEFAULT_MESSAGE = "Se ha presentado una Excepción en la Aplicación";

        //Critical
        public const string CRI_GENERAL = PREFIX_CRITICAL_ERROR + "GENERAL";
        public const string CRI_APPSETTING_KEY_NOT_FOUND = PREFIX_CRITICAL_ERROR + "APPSETTING_KEY_NOT_FOUND";
        public const string CRI_APPSETTING_KEY_INVALIDVALUE = PREFIX_CRITICAL_ERROR + "APPSETTING_KEY_INVALIDVALUE";
        public const string CRI_CONNSETTING_KEY_NOT_FOUND = PREFIX_CRITICAL_ERROR + "CONNSETTING_KEY_NOT_FOUND";
        public const string CRI_CONNSETTING_KEY_INVALIDVALUE = PREFIX_CRITICAL_ERROR + "CONNSETTING_KEY_INVALIDVALUE";
        public const string CRI_SYSTEM_ERROR = PREFIX_CRITICAL_ERROR + "SYSTEM_ERROR";
        public const string CRI_FILE_ERROR = PREFIX_CRITICAL_ERROR + "FILE_ERROR";
        public const string CRI_FILE_DOESNOTEXIST = PREFIX_CRITICAL_ERROR + "FILE_DOESNOTEXIST";
        public const string CRI_FOLDER_ERROR = PREFIX_CRITICAL_ERROR + "FOLDER_ERROR";
        public const string CRI_FOLDER_DOESNOTEXIST = PREFIX_CRITICAL_ERROR + "FOLDER_DOESNOTEXIST";
        public const string CRI_UNDEFINED = PREFIX_CRITICAL_ERROR + "UNDEFINED";
        public const string CRI_DISABLED = PREFIX_CRITICAL_ERROR + "DISABLED";
        public const string CRI_PROHIBITED = PREFIX_CRITICAL_ERROR + "PROHIBITED";
        public const string CRI_EXTERNALSERVICE_ERROR = PREFIX_CRITICAL_ERROR + "EXTERNALSERVICE_ERROR";
        public const string CRI_CONNECTION_ERROR = PREFIX_CRITICAL_ERROR + "CONNECTION_ERROR";
        public const string CRI_LOG_ERROR = PREFIX_CRITICAL_ERROR + "LOG_ERROR";
        public const string CRI_INVALID_PARAMETER = PREFIX_CRITICAL_ERROR + "INVALID_PARAMETER";
        public const string CRI_UNSUPPORTED_ENVIRONMENT = PREFIX_CRITICAL_ERROR + "UNSUPPORTED_ENVIRONMENT";
        public const string CRI_INVALID_ENVIRONMENT = PREFIX_CRITICAL_ERROR + "INVALID_ENVIRONMENT";
        public const string CRI_XSD_XMLINVALID = PREFIX_CRITICAL_ERROR + "XSD_XMLINVALID";
        public const string CRI_LOG_INVALIDSETTING = PREFIX_CRITICAL_ERROR + "LOG_INVALIDSETTING";
        public const string CRI_INVALID_ID= PREFIX_CRITICAL_ERROR + "INVALID_ID";
        public const string CRI_COMPILE_ERROR = PREFIX_CRITICAL_ERROR + "COMPILE_ERROR";
        public const string CRI_EXTERNAL_APP_ERROR = PREFIX_CRITICAL_ERROR + "EXTERNAL_APP_ERROR";
        public const string CRI_INVALID_CREDENTIALS = PREFIX_CRITICAL_ERROR + "INVALID_CREDENTIALS";
        public const string CRI_INVALID_REGISTERED_ENUMVALUE = PREFIX_CRITICAL_ERROR + "INVALID_REGISTERED_ENUMVALUE";
        public const string CRI_OBJECTCOLLECTION_CLOSED = PREFIX_CRITICAL_ERROR + "OBJECTCOLLECTION_CLOSED";
        public const string CRI_OBJECTCOLLECTION_MUSTBECLOSED = PREFIX_CRITICAL_ERROR + "OBJECTCOLLECTION_MUSTBECLOSED";
        public const string CRI_OBJECT_ALREADYINCOLLECTION = PREFIX_CRITICAL_ERROR + "OBJECTALREADYINCOLLECTION";
        public const string CRI_OBJECT_CYLICDEPEDENCY = PREFIX_CRITICAL_ERROR + "OBJECT_CYLICDEPEDENCY";
        public const string CRI_INVALID_ATTRIBUTE = PREFIX_CRITICAL_ERROR + "INVALID_ATTRIBUTE";
        public const string CRI_INVALID_ELEMENT = PREFIX_CRITICAL_ERROR + "INVALID_ELEMENT";
        public const string CRI_INVALID_REFERENCE = PREFIX_CRITICAL_ERROR + "INVALID_REFERENCE";
        public const string CRI_INVALID_DEFINITION = PREFIX_CRITICAL_ERROR + "INVALID_DEFINITION";
        public const string CRI_INVALID_FIELDS = PREFIX_CRITICAL_ERROR + "INVALID_FIELDS";
        public const string CRI_OBJECT_INEXISTENT_DEPENDENCY = PREFIX_CRITICAL_ERROR + "OBJECT_INEXISTENT_DEPENDENCY";
        public const string CRI_XSD_ERROR = PREFIX_CRITICAL_ERROR + "XSD_ERROR";
        public const string CRI_READ_ERROR = PREFIX_CRITICAL_ERROR + "READ_ERROR";
        public const string CRI_SERIALIZE_ERROR = PREFIX_CRITICAL_ERROR + "SERIALIZE_ERROR";
        public const string CRI_INVALID_FORMAT = PREFIX_CRITICAL_ERROR + "INVALID_FORMAT";

        public const string CRI_UNAVAILABLE = PREFIX_CRITICAL_ERROR + "SERVICE_UNAVAILABLE";
        public const string CRI_NOTFOUND = PREFIX_CRITICAL_ERROR + "NOTFOUND";
		
        //Informational
		public const string INFO_GENERAL = PREFIX_INFORMATIVE_ERROR + "GENERAL";
        public const string INFO_INVALID_FORMAT = PREFIX_INFORMATIVE_ERROR + "INVALID_FORMAT";
        public const string INFO_NOT_FILLED = PREFIX_INFORMATIVE_ERROR + "NOT_FILLED";
        public const string INFO_NOTFOUND = PREFIX_INFORMATIVE_ERROR + "NOT_FOUND";
        public const string INFO_INVALID_REFERENCE = PREFIX_INFORMATIVE_ERROR + "INVALID_REFERENCE";
        public const string INFO_UNDEFINED = PREFIX_INFORMATIVE_ERROR + "UNDEFINED";
        public const string INFO_INVALIDSELECTION = PREFIX_INFORMATIVE_ERROR + "INVALIDSELECTION";
        public const string INFO_NOT_EQUALS = PREFIX_INFORMATIVE_ERROR + "NOT_EQUALS";

        #endregion //Codes

        #region Attributes

        /// <summary>
        /// Caller-supplied text from the constructor, the raw pstrMessage and never the client
        /// message. DetailMessage appends it after the inner exception's message.
        /// </summary>
        protected string _DetailMessage;
        /// <summary>
        /// Backing store for the hiding Message property. The constructor sets it from
        /// base.Message, so it starts equal to the client message. Later sets change only this
        /// field and not Exception.Message.
        /// </summary>
        protected string _Message;

        #endregion //Attributes

        #endregion //Attributes

        #region Properties

        #region Code

        public string Code { get; set; }

        #endregion  //Code

        #region RelatedLineNumber

        /// <summary>
        /// Optional location details. ToString prints each only when it is non-null (or non-empty,
        /// for the strings), and the serialization constructor reads each back under the same key
        /// name.
        /// </summary>
        public int? LineNumber { get; set; }

        #endregion //RelatedLineNumber

        #region RelatedLinePosition

        public int? LinePosition { get; set; }

        #endregion //RelatedLinePosition

        #region RelatedFilename

        public string RelatedFilename { get; set; }

        #endregion  //RelatedFilename

        #region RelatedFieldname

        public string RelatedFieldname { get; set; }

        #endregion  //RelatedFieldname

		#region RelatedValue

        public string RelatedValue { get; set; }

        #endregion  //RelatedValue

        #region RelatedRegType

        public string RelatedRegType { get; set; }

        #endregion //RelatedRegType

        #region AllMessages

        /// <summary>
        /// Messages of this exception and every inner exception, joined with blank lines; see
        /// GetAllMessages for the skipping rules.
        /// </summary>
        public string AllMessages
        {
            get
            {
                return GetAllMessages(this);
            }
        }

        #endregion //AllMessages

        #region AllStackTraces

        /// <summary>
        /// Stack traces of this exception and its whole inner chain, separated by blank lines.
        /// </summary>
        public string AllStackTraces
        {
            get
            {
                return GetAllStackTraces(this);
            }
        }

        #endregion //AllStackTraces

		#region BasicCode

		/// <summary>
		/// Code with the informative prefix stripped, e.g. "INFORMATIVE_NOT_FOUND" gives
		/// "NOT_FOUND". Critical codes keep their "CRITICAL_" prefix unchanged, and a null or empty
		/// code reports CRI_GENERAL.
		/// </summary>
		public string BasicCode
		{
			get
			{
				if (string.IsNullOrEmpty(Code))
				{
					return CRI_GENERAL;
				}
				else
				{
					if (Code.StartsWith(GenericException.PREFIX_INFORMATIVE_ERROR))
					{
						return Code.Substring(GenericException.PREFIX_INFORMATIVE_ERROR.Length);
					}
					else
					{
						return Code;
					}
				}
			}
		} //BasicCode

		#endregion //BasicCode

        #region DetailMessage

        /// <summary>
        /// Builds the detail text from two parts: the immediate inner exception's message, then the
        /// stored detail. When both exist they are separated by two newlines. Example: inner "A"
        /// and detail "B" give "A", two newlines, "B". With neither part the result is an empty
        /// string.
        /// </summary>
        public string DetailMessage
        {
            get
            {
                string mstrMessage = string.Empty;
                if (InnerException != null)
                {
                    mstrMessage += InnerException.Message;
                }

                if (!string.IsNullOrEmpty(_DetailMessage))
                {
                    if (InnerException != null)
                    {
                        mstrMessage += Environment.NewLine + Environment.NewLine;
                    }

                    mstrMessage += _DetailMessage;
                }

                return mstrMessage;
            }
        }

        #endregion //DetailMessage

        #region Message

        /// <summary>
        /// Hides Exception.Message rather than overriding it. Code holding a GenericException
        /// reference reads _Message, while code holding an Exception reference, such as the static
        /// helpers here, gets the base message. The two differ only after this setter has been
        /// used.
        /// </summary>
        public new string Message
        {
            get
            {
                return _Message;
            }
            set
            {
                _Message = value;
            }
        }

        #endregion //Message

        #region IsCritical

        /// <summary>
        /// Null or empty Code cannot be classified here: IsCriticalCode calls StartsWith on it.
        /// </summary>
        public bool IsCritical
        {
            get
            {
                return IsCriticalCode(Code);
            }
        }

        #endregion //IsCritical

        #endregion //Properties

        #region Constructors

        /// <summary>
        /// Deserialization counterpart of GetObjectData. Every key read here must match a key
        /// written there, or deserialization fails for that entry.
        /// </summary>
        protected GenericException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            this.Code = info.GetString("Code");
            this._Message = info.GetString("_Message");
            this._DetailMessage = info.GetString("_DetailMessage");
            this.LineNumber = (int?)info.GetValue("LineNumber", typeof(int?));
            this.LinePosition = (int?)info.GetValue("LinePosition", typeof(int?));
            this.RelatedFilename = info.GetString("RelatedFilename");
            this.RelatedFieldname = info.GetString("RelatedFieldname");
            this.RelatedValue = info.GetString("RelatedValue");
            this.RelatedRegType = info.GetString("RelatedRegType");
        }

        /// <summary>
        /// Leaves Code and both messages unset; only subclasses can use it.
        /// </summary>
        protected GenericException()
        {
        }

        /// <summary>
        /// Takes the code from the fault code name and the message from the fault reason, keeping
        /// the fault as inner exception.
        /// </summary>
        public GenericException(FaultException pFaultException)
            :this(pFaultException.Code.Name, pFaultException.Reason.ToString(), pFaultException)
        {
        }

        /// <summary>
        /// Passes a null message, so GetClientMessageFromSimil derives the client message from
        /// pobjEx through GetClientMessage. The code comes from GetExceptionCode.
        /// </summary>
        public GenericException(Exception pobjEx)
            :this(GetExceptionCode(pobjEx),null,pobjEx)
        {           
        }

        /// <summary>
        /// Uses the critical CRI_SYSTEM_ERROR, so Message becomes DEFAULT_MESSAGE and pstrMessage
        /// is visible only through DetailMessage.
        /// </summary>
        public GenericException(string pstrMessage)
            : this(CRI_SYSTEM_ERROR, pstrMessage, null)
        {
        }

        /// <summary>
        /// GetExceptionCode returns CRI_SYSTEM_ERROR for a null inner exception, so this overload
        /// still produces a critical exception in that case.
        /// </summary>
        public GenericException(string pstrMessage, Exception pInnerException)
            : this(GetExceptionCode(pInnerException), pstrMessage, pInnerException)
        {
        }

        public GenericException(string pstrCode, string pstrMessage)
            : this(pstrCode, pstrMessage, null)
        {
        }

        public GenericException(string pstrCode, string pstrMessage, Exception pInnerException)
            : this(pstrCode, pstrMessage, pInnerException, null)
        {
        }

        /// <summary>
        /// The base-constructor argument is evaluated before the body runs, so pstrCode may already
        /// have been changed by reference to INFO_GENERAL when it is stored in Code. The client
        /// message becomes base.Message, while pstrMessage, possibly null, becomes the detail.
        /// </summary>
        public GenericException(string pstrCode, string pstrMessage, Exception pInnerException,  NameValueCollection pPartErrorMsg_ClientMsg)
            : base(GetClientMessageFromSimil(ref pstrCode, pstrMessage, pInnerException, pPartErrorMsg_ClientMsg), pInnerException)
        {
			// Stores the code as possibly rewritten by GetClientMessageFromSimil, not necessarily
			// the value the caller passed.
			this.Code = pstrCode;
            this._Message = base.Message;
            this._DetailMessage = pstrMessage;
        }

        #endregion //Constructors

        #region Methods

        /// <summary>
        /// Saves the code, messages and related details that the serialization constructor reads back.
        /// </summary>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Base data is written first so the base serialization constructor finds its own
            // entries. The key names below must stay identical to those read back in the protected
            // constructor.
            base.GetObjectData(info, context);
            info.AddValue("Code", this.Code);
            info.AddValue("_Message", this._Message);
            info.AddValue("_DetailMessage", this._DetailMessage);
            info.AddValue("LineNumber", this.LineNumber);
            info.AddValue("LinePosition", this.LinePosition);
            info.AddValue("RelatedFilename", this.RelatedFilename);
            info.AddValue("RelatedFieldname", this.RelatedFieldname);
            info.AddValue("RelatedValue", this.RelatedValue);
            info.AddValue("RelatedRegType", this.RelatedRegType);
        }

        #region Static

        /// <summary>
        /// Checks run in order: a GenericException keeps its own code, a FaultException yields its
        /// fault code name, and a SoapException yields its code name or CRI_EXTERNALSERVICE_ERROR
        /// when that is null. KeyNotFoundException maps to the informative INFO_INVALID_REFERENCE.
        /// Anything else, including a null argument (the as and is tests simply fail), gives
        /// CRI_SYSTEM_ERROR.
        /// </summary>
        public static string GetExceptionCode(Exception pEx)
        {
            GenericException mobjGenericEx = pEx as GenericException;
            if (mobjGenericEx != null)
            {
                return mobjGenericEx.Code;
            }
            else if (pEx is FaultException)
            {
                return (pEx as FaultException).Code.Name;
            }
            else if (pEx is System.Web.Services.Protocols.SoapException)
            {
                System.Web.Services.Protocols.SoapException mobjSoapEx = pEx as System.Web.Services.Protocols.SoapException;
                
                if (mobjSoapEx.Code != null)
                {
                    return mobjSoapEx.Code.Name;
                }

                return GenericException.CRI_EXTERNALSERVICE_ERROR;
            }
            else if (pEx is KeyNotFoundException)
            {
                return GenericException.INFO_INVALID_REFERENCE;
            }

           return CRI_SYSTEM_ERROR;
        }
  

        /// <summary>
        /// Maps an HTTP status to an exception: 401, 403 and any unlisted status give
        /// CRI_PROHIBITED, 404 gives CRI_NOTFOUND and 503 gives CRI_UNAVAILABLE. All of these codes
        /// are critical, so each result's Message is DEFAULT_MESSAGE and the Spanish text is left
        /// in DetailMessage.
        /// </summary>
        private static GenericException InitializeGenericHttpException(int pStatusCode, Exception pInnerEx)
        {
            switch (pStatusCode)
            {
                case 401:
                    return new GenericException(GenericException.CRI_PROHIBITED, "No es permitido el acceso al recurso especificado", pInnerEx);
                case 503:
                    return new GenericException(GenericException.CRI_UNAVAILABLE, "No esta disponible el recurso especificado", pInnerEx);
                case 404:
                    return new GenericException(GenericException.CRI_NOTFOUND, "No esta disponible el recurso especificado", pInnerEx);
                case 403:
                    return new GenericException(GenericException.CRI_PROHIBITED, "No se permite el acceso al recurso especificado", pInnerEx);
                default:
                    return new GenericException(GenericException.CRI_PROHIBITED, "No se puede obtener el recurso especificado", pInnerEx);
            }
        }

        /// <summary>
        /// Works out the client message and may rewrite pCode. An empty original message is first
        /// replaced by GetClientMessage(pEx). Then the first key of pPartErrorMsg_ClientMsg found
        /// inside that message wins: pCode becomes INFO_GENERAL and the mapped value is returned.
        /// Example: code CRI_SYSTEM_ERROR, message "read timeout", entry "timeout" mapped to "Try
        /// later" gives "Try later" and an informative code. Without a match, a critical code
        /// yields DEFAULT_MESSAGE and an informative one yields the original message.
        /// </summary>
        public static string GetClientMessageFromSimil(ref string pCode, string pOriginalExMessage, Exception pEx, NameValueCollection pPartErrorMsg_ClientMsg)
        {
            if (string.IsNullOrEmpty(pOriginalExMessage))
            {
                pOriginalExMessage = GetClientMessage(pEx);
            }

            if (pPartErrorMsg_ClientMsg != null)
            {
                // Keys are tried in AllKeys order, so when several keys occur in the message the
                // earliest one in the collection decides.
                foreach (string mstrPartErrorMsg in pPartErrorMsg_ClientMsg.AllKeys)
                {
                    if (pOriginalExMessage.Contains(mstrPartErrorMsg))
                    {
                        pCode = GenericException.INFO_GENERAL;
                        return pPartErrorMsg_ClientMsg[mstrPartErrorMsg];
                    }
                }
            }

            if (IsCriticalCode(pCode))
            {
                return GenericException.DEFAULT_MESSAGE;
            }
            else
            {
                return pOriginalExMessage;
            }
        } //GetClientMessageFromSimil

        /// <summary>
        /// Precondition: pCode must be non-null, since StartsWith is called on it. An empty code
        /// has no informative prefix and counts as critical.
        /// </summary>
        public static bool IsCriticalCode(string pCode)
        {
            return !pCode.StartsWith(GenericException.PREFIX_INFORMATIVE_ERROR);
        }

        /// <summary>
        /// Defers to the static dump so instance and static formatting stay identical.
        /// </summary>
        public override string ToString()
        {
            return GenericException.ToString(this);
        }

        public static string GetAllMessages(Exception pEx)
        {
            return GetAllMessages(pEx, Environment.NewLine);
        }

        /// <summary>
        /// A null exception yields a fixed text, and one without an inner exception yields just its
        /// Message with no separators. Otherwise the outer message is included only if it differs
        /// from DEFAULT_MESSAGE, then every inner message follows. Each message is followed by two
        /// separators, so the result ends with two. Example: outer DEFAULT_MESSAGE with inner "X"
        /// gives "X" plus two separators.
        /// </summary>
        public static string GetAllMessages(Exception pEx, string pSeparator)
        {
            StringBuilder msbMessages = new StringBuilder();

            if (pEx != null)
            {
                if (pEx.InnerException == null)
                {
                    return pEx.Message;
                }
                else
                {
                    if (pEx.Message != DEFAULT_MESSAGE)
                    {
                        msbMessages.Append(pEx.Message);

                        if (pEx.InnerException!=null)
                        {
                            msbMessages.Append(pSeparator);
                            msbMessages.Append(pSeparator);
                        }
                    }

                    for (Exception exInternal = pEx.InnerException; exInternal != null ; exInternal=exInternal.InnerException) 
                    {
                        msbMessages.Append(exInternal.Message);
                        msbMessages.Append(pSeparator);
                        msbMessages.Append(pSeparator);
                    }
                }
            }
            else
            {
                return "Exception is not defined (null)";
            }

            return msbMessages.ToString();
        }

        public static string GetAllStackTraces(Exception pEx)
        {
            return GetAllStackTraces(pEx, Environment.NewLine);
        }

        /// <summary>
        /// Precondition: pEx must be non-null, since its StackTrace is read before any check.
        /// Traces are joined outer first, with two separators before each inner trace; a trace that
        /// was never thrown contributes nothing but its separators.
        /// </summary>
        public static string GetAllStackTraces(Exception pEx, string pSeparator)
        {
            StringBuilder msbStackTrace = new StringBuilder(pEx.StackTrace);
			for (Exception exInternal = pEx.InnerException; exInternal != null ; exInternal=exInternal.InnerException) 
			{
                msbStackTrace.Append(pSeparator);
                msbStackTrace.Append(pSeparator);
                msbStackTrace.Append(exInternal.StackTrace);
			}

			return msbStackTrace.ToString();
        }

        /// <summary>
        /// Each call adds another handler to the current AppDomain, so calling it twice logs each
        /// unhandled exception twice. A thrown object that is not an Exception reaches Log.Error as
        /// null.
        /// </summary>
        [SecurityPermission(SecurityAction.Demand, Flags = SecurityPermissionFlag.ControlAppDomain)]
        public static void RegistryUnhandledException()
        {
            AppDomain.CurrentDomain.UnhandledException += new System.UnhandledExceptionEventHandler((sender, e) => Log.Error(e.ExceptionObject as Exception));
        }

        /// <summary>
        /// Recursive diagnostic dump. A GenericException shows its code, its hiding Message and
        /// every location or detail field that is set; any other exception shows its type name and
        /// message. Both then list the Data entries as Key/Value lines and the stack trace when
        /// present. The inner exception's dump is appended under "Internal:", recursing down the
        /// whole chain.
        /// </summary>
        public static string ToString(Exception pEx)
        {
            if (pEx != null)
            {
                StringBuilder msbExceptionMessage = new StringBuilder();

                GenericException mobjGenericException = pEx as GenericException;
                if (mobjGenericException != null)
                {
                    msbExceptionMessage.AppendFormat("Code: {0}", mobjGenericException.Code);
                    msbExceptionMessage.AppendLine();
                    msbExceptionMessage.AppendFormat("Message of GenericException: {0}", mobjGenericException.Message);

                    if (mobjGenericException.LineNumber != null)
                    {
                        msbExceptionMessage.AppendLine();
                        msbExceptionMessage.AppendFormat("LineNumber: {0}", mobjGenericException.LineNumber);
                    }

                    if (mobjGenericException.LinePosition != null)
                    {
                        msbExceptionMessage.AppendLine();
                        msbExceptionMessage.AppendFormat("LinePosition: {0}", mobjGenericException.LinePosition);
                    }

                    if (!string.IsNullOrEmpty(mobjGenericException.RelatedFilename))
                    {
                        msbExceptionMessage.AppendLine();
                        msbExceptionMessage.AppendFormat("Related Filename: {0}", mobjGenericException.RelatedFilename);
                    }

                    if (!string.IsNullOrEmpty(mobjGenericException.RelatedRegType))
                    {
                        msbExceptionMessage.AppendLine();
                        msbExceptionMessage.AppendFormat("Related RegType: {0}", mobjGenericException.RelatedRegType);
                    }

                    if (!string.IsNullOrEmpty(mobjGenericException.RelatedFieldname))
                    {
                        msbExceptionMessage.AppendLine();
                        msbExceptionMessage.AppendFormat("Related Fieldname: {0}", mobjGenericException.RelatedFieldname);
                    }

                    if (!string.IsNullOrEmpty(mobjGenericException.RelatedValue))
                    {
                        msbExceptionMessage.AppendLine();
                        msbExceptionMessage.AppendFormat("Related Value: {0}", mobjGenericException.RelatedValue);
                    }

                    if (!string.IsNullOrEmpty(mobjGenericException.DetailMessage))
                    {
                        msbExceptionMessage.AppendLine();
                        msbExceptionMessage.AppendFormat("Detail: {0}\n", mobjGenericException.DetailMessage);
                    }
                }
                else
                {
                    msbExceptionMessage.AppendFormat("Message of {0}:", pEx.GetType().Name);
                    msbExceptionMessage.AppendLine();
                    msbExceptionMessage.AppendLine(pEx.Message);
                }

                // Walks the exception's Data dictionary in enumeration order, writing each entry
                // as a Key line followed by a Value line.
                var mobjInformationDictionary = pEx.Data.GetEnumerator();
                while (mobjInformationDictionary.MoveNext())
                {
                    msbExceptionMessage.AppendLine();
                    msbExceptionMessage.AppendFormat("Key: {0}", mobjInformationDictionary.Key);
                    msbExceptionMessage.AppendLine();
                    msbExceptionMessage.AppendFormat("Value: {0}", mobjInformationDictionary.Value);
                }

                if (!string.IsNullOrEmpty(pEx.StackTrace))
                {
                    msbExceptionMessage.AppendLine();
                    msbExceptionMessage.AppendLine("StackTrace:");
                    msbExceptionMessage.AppendLine(pEx.StackTrace);
                }

                if (pEx.InnerException != null)
                {
                    msbExceptionMessage.AppendLine();
                    msbExceptionMessage.AppendLine("Internal:");
                    msbExceptionMessage.AppendLine(ToString(pEx.InnerException));
                }

                return msbExceptionMessage.ToString();
            }
            else
            {
                return "Exception was not defined";
            }
        }

        /// <summary>
        /// Builds a copy with only Code and Message. The old Message becomes the new detail, and
        /// the inner exception and location fields are dropped. A critical code still turns the
        /// copy's Message into DEFAULT_MESSAGE.
        /// </summary>
        public GenericException GetWithoutDetails()
        {
            return new GenericException(this.Code,this.Message);
        }

        /// <summary>
        /// Picks a user-facing text by exception type, in this order: SOAP, WCF fault, web,
        /// timeout, GenericException. Any other type with an inner exception is resolved by
        /// recursing into that inner exception and returning its result directly. An empty outcome
        /// at this level falls back to a generic apology text, and a null argument returns a fixed
        /// text.
        /// </summary>
        public static string GetClientMessage(Exception pEx)
        {
            if (pEx != null)
            {
                string mstrEmessage = string.Empty;
                if (pEx is System.Web.Services.Protocols.SoapException)
                {
                    System.Web.Services.Protocols.SoapException mobjEx = pEx as System.Web.Services.Protocols.SoapException;

                    // A SOAP fault's Detail element holds the service's own text, so its inner
                    // text is preferred. Otherwise the message is used with the SoapException type
                    // prefix removed.
                    if (mobjEx.Detail != null)
                    {
                        mstrEmessage = mobjEx.Detail.InnerText;
                    }
                    else
                    {
                        mstrEmessage = mobjEx.Message.Replace("System.Web.Services.Protocols.SoapException:", string.Empty);
                    }                    
                }
                else if (pEx is FaultException)
                {
                    // FaultException derives from CommunicationException in WCF, so in practice
                    // the choice below rests on whether the fault code is critical. Critical
                    // faults get the generic connection text, informative ones show their Reason.
                    FaultException mobjEx = pEx as FaultException;

                    //Se Revisa si el error es con la conexión y si es critico se coloca mensaje generico para no mostrar detalles internos
                    if (pEx is CommunicationException && IsCriticalCode(mobjEx.Code.Name))
                    {
                        mstrEmessage = "No ha sido posible establecer una conexión con el servicio, por favor intente nuevamente mas tarde o revise su conectividad";
                    }
                    else
                    {
                        mstrEmessage = mobjEx.Reason.ToString();
                    }
                }
                else if (pEx is WebException)
                {
                    WebException mobjEx = pEx as WebException;
                    string mstrWebExMessage = mobjEx.Message.ToLower();
                    // The status decides first, since message texts differ between runtimes (Mono);
                    // lower-cased matching against English and Spanish words covers the rest.
                    if (mobjEx.Status == WebExceptionStatus.Timeout || mstrWebExMessage.Contains("timeout") || mstrWebExMessage.Contains("tiempo"))
                    {
                        mstrEmessage = "El tiempo limite para realizar esta operación fue excedido.\nEs posible que su conexión tenga alguna limitante.\nReintente de nuevo en unos instantes.";
                    }
                    else if (mobjEx.Status == WebExceptionStatus.NameResolutionFailure || mobjEx.Status == WebExceptionStatus.ProxyNameResolutionFailure || mstrWebExMessage.Contains("resolved") || mstrWebExMessage.Contains("resuelto"))
                    {
                        mstrEmessage = "Hay un inconveniente con su conectividad a Internet.\nSu conexión tiene alguna limitante.\nReintente de nuevo en unos instantes.";
                    }
                    else
                    {
                        mstrEmessage = "Hay un inconveniente con el acceso al servicio.\nEs posible que su conexión tenga alguna limitante.\nReintente de nuevo en unos instantes.";
                    }
                }
                else if (pEx is TimeoutException)
                {
                    mstrEmessage = "El tiempo limite para realizar esta operación fue excedido.\nEs posible que su conexión tenga alguna limitante.\nReintente de nuevo en unos instantes.";
                }
                else if (pEx is GenericException)
                {
                    // Reads the hiding Message property, which for critical codes is normally
                    // DEFAULT_MESSAGE.
                    GenericException mobjEx = pEx as GenericException;

                    mstrEmessage = mobjEx.Message;
                }
                else if (pEx.InnerException != null)
                {
                    return GetClientMessage(pEx.InnerException);
                }

                if (string.IsNullOrEmpty(mstrEmessage))
                {
                    mstrEmessage = "Hay una Excepción en la Aplicación.\nEl proveedor de esta ha sido notificado para su atención.\nPor favor intente de nuevo mas tarde.";
                }

                return mstrEmessage;
            }
            else
            {
                return "Exception is not defined (null)";
            }
        }

        /// <summary>
        /// Precondition: pEx must be non-null. A GenericException gives its combined DetailMessage.
        /// Any other exception gives only its immediate inner exception's message, or an empty
        /// string when there is none.
        /// </summary>
        public static string GetDetailMessage(Exception pEx)
        {
            GenericException mobjEx = pEx as GenericException;
            if (mobjEx != null)
            {
                return mobjEx.DetailMessage;
            }
            else if (pEx.InnerException != null)
            {
                return pEx.InnerException.Message;
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Maps Reporting Services error code strings to exceptions. Only "rsItemNotFound" gets an
        /// informative code, so its Spanish text becomes the Message; every other case, including
        /// unknown codes, is critical and shows DEFAULT_MESSAGE.
        /// </summary>
        private static GenericException TransformarExcepcionReportingServices(string pCodigoError, Exception pexcException)
        {
            switch (pCodigoError)
            {
                case "rsItemNotFound":
                    return new GenericException(GenericException.INFO_NOTFOUND, "No hay reportes para la consulta solicitada, pruebe alguna otra", pexcException);                    
                case "rsReportServerServiceUnavailable":
                    return new GenericException(GenericException.CRI_EXTERNALSERVICE_ERROR, "Se ha presentado un error al momento de presentar el reporte", pexcException);                    
                case "rsLogonFailed":
                    return new GenericException(GenericException.CRI_INVALID_CREDENTIALS, "No esta totalmente configurado el acesso a los reportes", pexcException);                    
                case "rsInvalidDataSourceCredentialSetting":
                    return new GenericException(GenericException.CRI_INVALID_CREDENTIALS,"No estan totalmente configurados los datos de los reportes", pexcException);                    
                default:
                    return new GenericException(GenericException.CRI_SYSTEM_ERROR,"Se ha presentado un error al momento de presentar el reporte", pexcException);                    
            }
        }

        #endregion //Static

        #endregion //Methods
	}

    /// <summary>
    /// GenericException whose code always carries the informative prefix, so IsCritical is false
    /// and Message keeps the caller's text rather than DEFAULT_MESSAGE. When that text is empty,
    /// the client message is derived from the inner exception instead.
    /// </summary>
    [Serializable]
    public class GenericInfoException : GenericException
    {
        protected GenericInfoException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// INFO_GENERAL already carries the prefix, so AdjustCode returns it unchanged.
        /// </summary>
        public GenericInfoException(string pMessage)
            : this(GenericException.INFO_GENERAL, pMessage)
        {
        }

        public GenericInfoException(string pMessage, Exception pInnerException)
            : this(GenericException.INFO_GENERAL, pMessage, pInnerException)
        {
        }

        public GenericInfoException(string pstrCode, string pstrMessage)
            : base(AdjustCode(pstrCode), pstrMessage)
        {
        }

        public GenericInfoException(string pstrCode, string pstrMessage, Exception pexcInnerException)
            : base(AdjustCode(pstrCode), pstrMessage, pexcInnerException)
        {
        }

        /// <summary>
        /// Prepends the informative prefix when it is missing, e.g. "NOT_FOUND" becomes
        /// "INFORMATIVE_NOT_FOUND". A critical code such as "CRITICAL_X" becomes
        /// "INFORMATIVE_CRITICAL_X". Precondition: pCode must be non-null.
        /// </summary>
        public static string AdjustCode(string pCode)
        {
            if (!pCode.StartsWith(GenericException.PREFIX_INFORMATIVE_ERROR))
            {
                return GenericException.PREFIX_INFORMATIVE_ERROR + pCode;
            }

            return pCode;
        }

        /// <summary>
        /// Same static dump as the base class.
        /// </summary>
        public override string ToString()
        {
            return GenericException.ToString(this);
        }
    }
}
