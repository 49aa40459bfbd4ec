namespace SELTETEC.ErrorLoggerWS {
    using System;
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using System.ComponentModel;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.0.30319.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="ErrorLoggerSoap", Namespace="http://seltetec.net/")]
    public class ErrorLogger : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private System.Threading.SendOrPostCallback LogErrorOperationCompleted;
        
        /// <remarks/>
        public ErrorLogger() {
            string urlSetting = System.Configuration.ConfigurationManager.AppSettings["SELTETEC.ErrorLogger.WSURL"];
            if ((urlSetting != null)) {
                this.Url = urlSetting;
            }
            else {
                this.Url = "http://localhost/ErrorLogger/ErrorLogger.asmx";
            }
        }
        
        /// <remarks/>
        public event LogErrorCompletedEventHandler LogErrorCompleted;
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://seltetec.net/LogError", RequestNamespace="http://seltetec.net/", ResponseNamespace="http://seltetec.net/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void LogError(ErrorReport pErrorReport) {
            this.Invoke("LogError", new object[] {
                        pErrorReport});
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginLogError(ErrorReport pErrorReport, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("LogError", new object[] {
                        pErrorReport}, callback, asyncState);
        }
        
        /// <remarks/>
        public void EndLogError(System.IAsyncResult asyncResult) {
            this.EndInvoke(asyncResult);
        }
        
        /// <remarks/>
        public void LogErrorAsync(ErrorReport pErrorReport) {
            this.LogErrorAsync(pErrorReport, null);
        }
        
        /// <remarks/>
        public void LogErrorAsync(ErrorReport pErrorReport, object userState) {
            if ((this.LogErrorOperationCompleted == null)) {
                this.LogErrorOperationCompleted = new System.Threading.SendOrPostCallback(this.OnLogErrorOperationCompleted);
            }
            this.InvokeAsync("LogError", new object[] {
                        pErrorReport}, this.LogErrorOperationCompleted, userState);
        }
        
        private void OnLogErrorOperationCompleted(object arg) {
            if ((this.LogErrorCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.LogErrorCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        public new void CancelAsync(object userState) {
            base.CancelAsync(userState);
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://seltetec.net/")]
    public class ErrorReport {
        
        private System.Nullable<System.DateTime> filStartErrorLogDateField;
        
        private System.Nullable<System.DateTime> filEndErrorLogDateField;
        
        private string filTextPartField;
        
        private int calErrorCountField;
        
        private string[] calUsersWithSameErrorField;
        
        private string filOrderByField;
        
        private System.Nullable<int> idField;
        
        private string codeField;
        
        private string stackTraceField;
        
        private string applicationNameField;
        
        private string machineNameField;
        
        private string machineAddressField;
        
        private string remoteMachineAddressField;
        
        private string userNameField;
        
        private string domainNameField;
        
        private string oSVersionField;
        
        private string runtimeVersionField;
        
        private string messageField;
        
        private string detailMessageField;
        
        private System.DateTime errorLogDateField;
        
        private string customUserNameField;
        
        private string productVersionField;
        
        private string exceptionTypeField;
        
        private string webProxyAddressPortField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> filStartErrorLogDate {
            get {
                return this.filStartErrorLogDateField;
            }
            set {
                this.filStartErrorLogDateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> filEndErrorLogDate {
            get {
                return this.filEndErrorLogDateField;
            }
            set {
                this.filEndErrorLogDateField = value;
            }
        }
        
        /// <remarks/>
        public string filTextPart {
            get {
                return this.filTextPartField;
            }
            set {
                this.filTextPartField = value;
            }
        }
        
        /// <remarks/>
        public int calErrorCount {
            get {
                return this.calErrorCountField;
            }
            set {
                this.calErrorCountField = value;
            }
        }
        
        /// <remarks/>
        public string[] calUsersWithSameError {
            get {
                return this.calUsersWithSameErrorField;
            }
            set {
                this.calUsersWithSameErrorField = value;
            }
        }
        
        /// <remarks/>
        public string filOrderBy {
            get {
                return this.filOrderByField;
            }
            set {
                this.filOrderByField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> ID {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        /// <remarks/>
        public string Code {
            get {
                return this.codeField;
            }
            set {
                this.codeField = value;
            }
        }
        
        /// <remarks/>
        public string StackTrace {
            get {
                return this.stackTraceField;
            }
            set {
                this.stackTraceField = value;
            }
        }
        
        /// <remarks/>
        public string ApplicationName {
            get {
                return this.applicationNameField;
            }
            set {
                this.applicationNameField = value;
            }
        }
        
        /// <remarks/>
        public string MachineName {
            get {
                return this.machineNameField;
            }
            set {
                this.machineNameField = value;
            }
        }
        
        /// <remarks/>
        public string MachineAddress {
            get {
                return this.machineAddressField;
            }
            set {
                this.machineAddressField = value;
            }
        }
        
        /// <remarks/>
        public string RemoteMachineAddress {
            get {
                return this.remoteMachineAddressField;
            }
            set {
                this.remoteMachineAddressField = value;
            }
        }
        
        /// <remarks/>
        public string UserName {
            get {
                return this.userNameField;
            }
            set {
                this.userNameField = value;
            }
        }
        
        /// <remarks/>
        public string DomainName {
            get {
                return this.domainNameField;
            }
            set {
                this.domainNameField = value;
            }
        }
        
        /// <remarks/>
        public string OSVersion {
            get {
                return this.oSVersionField;
            }
            set {
                this.oSVersionField = value;
            }
        }
        
        /// <remarks/>
        public string RuntimeVersion {
            get {
                return this.runtimeVersionField;
            }
            set {
                this.runtimeVersionField = value;
            }
        }
        
        /// <remarks/>
        public string Message {
            get {
                return this.messageField;
            }
            set {
                this.messageField = value;
            }
        }
        
        /// <remarks/>
        public string DetailMessage {
            get {
                return this.detailMessageField;
            }
            set {
                this.detailMessageField = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime ErrorLogDate {
            get {
                return this.errorLogDateField;
            }
            set {
                this.errorLogDateField = value;
            }
        }
        
        /// <remarks/>
        public string CustomUserName {
            get {
                return this.customUserNameField;
            }
            set {
                this.customUserNameField = value;
            }
        }
        
        /// <remarks/>
        public string ProductVersion {
            get {
                return this.productVersionField;
            }
            set {
                this.productVersionField = value;
            }
        }
        
        /// <remarks/>
        public string ExceptionType {
            get {
                return this.exceptionTypeField;
            }
            set {
                this.exceptionTypeField = value;
            }
        }
        
        /// <remarks/>
        public string WebProxyAddressPort {
            get {
                return this.webProxyAddressPortField;
            }
            set {
                this.webProxyAddressPortField = value;
            }
        }
    }
}

namespace SELTETEC.ErrorLoggerWS {
    
    /// <remarks/>
    public delegate void LogErrorCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);
}
