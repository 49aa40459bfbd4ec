namespace SELTETEC.General.Text {
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
  
    /// <summary>
    /// Holds the rules that decide whether an uploaded delimited text file is accepted; it is
    /// serialized as a data contract, so renaming a DataMember property changes the contract.
    /// </summary>
    [Serializable]
    [DataContract]
    public class FileRegisterValidatorSet {
        public FileRegisterValidatorSet() {
        }

        [DataMember]
        public int? ID {
            get;
            set;
        }

        [DataMember]
        public string Name {
            get;
            set;
        }

        [DataMember]
        public string Version {
            get;
            set;
        }

        [DataMember]
        public Char Separator {
            get;
            set;
        }

        [DataMember]
        public List<FileRegisterValidator> Validators {
            get;
            set;
        }

        [DataMember]
        public String BaseFileName {
            get;
            set;
        }

        [DataMember]
        public String FileNameRegularExpression {
            get;
            set;
        }

        /// <summary>
        /// Codificación de la página que va a usar el archivo
        /// </summary>
        [IgnoreDataMember]
        public System.Text.Encoding Encoding {
            // Resolved from CodePage on every read and not serialized; an unsupported CodePage
            // throws here, not when CodePage is set, and the default of zero resolves to the
            // system default encoding.
            get {return System.Text.Encoding.GetEncoding(this.CodePage);}
        }

        /// <summary>
        /// CodePage del archivo que se va a validar
        /// </summary>
        [DataMember]
        public int CodePage {
            get;
            set;
        }

        /// <summary>
        /// Indica si se requiere que el archivo venga enveloped CMS
        /// </summary>
        [DataMember]
        public bool RequiresCMS {
            get;
            set;
        }
        
        /// <summary>
        /// Indica si se requiere que se utilice certificado digital para 
        /// validar archivo
        /// </summary>
        [DataMember]
        public bool RequiresDigitalCertificate {
            get;
            set;
        }

        /// <summary>
        /// Indica si el certificado es opcional
        /// </summary>
        [DataMember]
        public bool OptionalDigitalCertificate {
            get;
            set;
        }

        /// <summary>
        /// Caracteristicas aceptadas por el archivo a validar
        /// </summary>
        [DataMember]
        public string[] Features {
            get;
            set;
        }
 
        /// <summary>
        /// Extensiones aceptadas para este archivo. Se debe incluir el punto Ej: '.xml'
        /// </summary>
        [DataMember]
        public string[] AcceptedExtensions {
            get;
            set;
        }

        /// <summary>
        /// Indica si se deben validar los campos del archivo.
        /// Adicionalmente se usa para indicar si el contenido a validar son datos
        /// </summary>
        [DataMember]
        public bool ValidateTextData {
            get;
            set;
        }

        /// <summary>
        /// Indica los valores que puede tener como "nombre" el archivo
        /// </summary>
        [DataMember]
        public List<KeyValuePair<int, string[]>> OnlyNameAllowedValues {
            get;
            set;
        }

        /// <summary>
        /// Indica los valores que pueden tener las fechas de un archivo
        /// </summary>
        [DataMember]
        public List<KeyValuePair<string, int>> OnlyDatePortions {
            get;
            set;
        }
        
        /// <summary>
        /// A public field with no DataMember, so under the DataContract serializer it is dropped
        /// and comes back null after a round trip.
        /// </summary>
        public String[] DatePortionNames;

        /// <summary>
        /// Indica el tamaño maximo del archivo 
        /// </summary>
        [DataMember]
        public int FileMaxLengthBytes {
            get;
            set;
        }
    
        [DataMember]
        public bool RequiresEnterpriseIdentificationInFile {
            get;
            set;
        }
    }
}
