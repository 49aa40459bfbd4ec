/*
 * Pairs a file on disk with the validator set that describes its allowed name and contents, and
 * validates it against that set, gathering every failure in Errors. Validate first checks
 * existence, the name's identifier, size, fixed segments, pattern, embedded dates and extension.
 * Then, if the set asks for it, it reads the file line by line: the first line must be the control
 * record, each later line is checked field by field, and totals, counts and sequences gathered on
 * the way are compared with the control record at the end. IsValid and Status only reflect whether
 * Errors is empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Text.RegularExpressions;
using System.Runtime.Serialization;
using System.Globalization;
using System.Threading;

namespace SELTETEC.General.Text
{
    /// <summary>
    /// Manejador de datos de un archivo
    /// </summary>
    [Serializable]
    [DataContract]
    public class FileData : IEquatable<FileData>
    {
        /// <summary>
        /// Número máximo de errores que se encontraran en un archivo
        /// </summary>
        public const int MAX_ERROR_COUNT = 20;
        /// <summary>
        /// Register type of the control record, which must be the first line and appear only once.
        /// The validators for sums and counts are picked below by this value.
        /// </summary>
        public const int CTRL_REG_TYPE = 1;

        /// <summary>
        /// Cultura utilizada en el procesamiento de los archivos
        /// </summary>
        public CultureInfo CultureInfo { get; private set; }
        /// <summary>
        /// Identificador o nit para guardar en expedientes
        /// </summary>
        public string Identificator { get; private set; }

        /// <summary>
        /// El archivo esta marcado como seleccionado
        /// </summary>
        [DataMember]
        public bool Selected { get; set; }

        /// <summary>
        /// Informacion del archivo
        /// </summary>
        [DataMember]
        public FileInfo FileInfo { get; set; }
        /// <summary>
        /// Información de Codificacion del archivo
        /// </summary>
        [IgnoreDataMember]
        public Encoding FileEncoding
        {
            // Recomputed from the file on every read, so callers that need it repeatedly should
            // keep a copy, as Validate does.
            get
            {
                return TextHelper.GetFileEncoding(this.FileInfo.FullName);
            }
        }
        /// <summary>
        /// Nombre de la codificacion del archivo
        /// </summary>
        [IgnoreDataMember]
        public string EncodingName
        {
            get { return this.FileEncoding.EncodingName; }
        }

        /// <summary>
        /// Verdadero si el archivo valida correctamente de acuerdo al anexo técnico
        /// </summary>
        [IgnoreDataMember]
        public bool IsValid
        {
            get
            {
                // Errors is created empty in the constructor, so a file that has never been
                // validated reports as valid and Status shows OK.
                return this.Errors.Count == 0;
            }
        }

        /// <summary>
        /// Llenado por un proceso de validacion, debe estár vacía sino hay errores
        /// </summary>
        [DataMember]
        public List<GenericValidationException> Errors { get; set; }

        /// <summary>
        /// Validador usado para el archivo, guia de como se valida el archivo de texto
        /// </summary>
        [DataMember]
        public FileRegisterValidatorSet ValidatorSet;

        /// <summary>
        /// Solo el nombre del archivo, sin la extesión
        /// </summary>
        [IgnoreDataMember]
        public string OnlyName
        {
            get
            {
                return FileHelper.GetFileNameFirstPoint(this.Name);
            }
        }

        /// <summary>
        /// Solo la extesnión del archivo
        /// </summary>
        [IgnoreDataMember]
        public string OnlyExtension
        {
            get
            {
                return FileHelper.GetFileNameExtensionFromFirstPoint(this.Name);
            }
        }

        /// <summary>
        /// Estado para mostrar el registro en interfaz gráfica
        /// </summary>
        public string Status
        {
            get
            {
                if (!this.IsValid) return "ER";
                return "OK";
            }
        }

        /// <summary>
        /// Directorio del archivo
        /// </summary>
        public DirectoryInfo Directory
        {
            get
            {
                // Directory, Name, Length and the dates are forwarded to FileInfo, which caches
                // file attributes on first access, so they may not reflect later changes to the
                // file on disk.
                return this.FileInfo.Directory;
            }
        }

        /// <summary>
        /// Nombre del archivo
        /// </summary>
        public string Name
        {
            get
            {
                return this.FileInfo.Name;
            }
        }

        /// <summary>
        /// Tamaño del archivo en bytes
        /// </summary>
        public long Length
        {
            get
            {
                // FileInfo.Length throws when the file does not exist, which is why Validate
                // checks existence before using it.
                return this.FileInfo.Length;
            }
        }

        /// <summary>
        /// Fecha de modificación del archivo
        /// </summary>
        public DateTime LastWriteTime
        {
            get
            {
                return this.FileInfo.LastWriteTime;
            }
        }

        /// <summary>
        /// Fecha de creación del archivo
        /// </summary>
        public DateTime CreationTime
        {
            get
            {
                return this.FileInfo.CreationTime;
            }
        }

        /// <summary>
        /// Inicializa una instancia de la clase <see cref="FileData"/>.
        /// </summary>
        /// <param name="pFileName">Nombre del archivo, debe ser ruta completa</param>
        /// <param name="pIdentificator">Número de Identificación (Nit entidad)</param>
        /// <param name="pCultureInfo">Cultura</param>
        public FileData(char pSeparator, string pFileName, string pIdentificator,
            CultureInfo pCultureInfo)
            : this(pSeparator, pFileName, null, pIdentificator, pCultureInfo)
        {
        }

        /// <summary>
        /// Inicializa una instancia de la clase <see cref="FileData"/>.
        /// </summary>
        /// <param name="pValidatorSet">The p validator set.</param>
        /// <param name="pIdentificator">Número de Identificación (Nit entidad)</param>
        /// <param name="pCultureInfo">Cultura</param>
        /// <param name="pFileName">Nombre del archivo, debe ser ruta completa</param>
        public FileData(string pFileName, FileRegisterValidatorSet pValidatorSet, string pIdentificator,
            CultureInfo pCultureInfo)
            : this((pValidatorSet == null)
                       ? ',' : pValidatorSet.Separator, pFileName, pValidatorSet, pIdentificator, pCultureInfo)
        {
        }

        /// <summary>
        /// Both public constructors end here. new FileInfo does not require the file to exist.
        /// pCultureInfo must not be null, because Validate assigns it to the thread's current
        /// culture, and that setter rejects null.
        /// </summary>
        private FileData(char pSeparator, string pFileName, FileRegisterValidatorSet pValidatorSet, string pIdentificator,
            CultureInfo pCultureInfo)
        {
            this.FileInfo = new FileInfo(pFileName);
            this.Errors = new List<GenericValidationException>();
            if (pValidatorSet != null)
                pSeparator = pValidatorSet.Separator;

            this.ValidatorSet = pValidatorSet;
            this.Identificator = pIdentificator;
            this.CultureInfo = pCultureInfo;
        }

        /// <summary>
        /// Valida el archivo.
        /// </summary>
        /// <returns></returns>
        public bool Validate()
        {
            string[] row;
            int nroRegs = 0, sequenceControl = 0;
            double valor;
            List<FileRegisterValidator> fieldValidators;
            List<FileRegisterValidator> sumValidators;
            FileRegisterValidator sumValidator, validator;
            string value;
            string portion;
            DateTime datePortion;
            // cssIndex and i are reused as scratch integers by several unrelated steps below.
            int regType = 0, cssIndex, i;
            Encoding encoding;
            GenericValidationException exception;

            // The calling thread keeps this culture after Validate returns. It decides how
            // double.TryParse reads sum fields below: under a culture with a comma decimal
            // separator, "1234,56" parses as 1234.56.
            Thread.CurrentThread.CurrentCulture = this.CultureInfo;

            // Clearing first makes Validate repeatable, so every error in the list comes from this
            // run.
            this.Errors.Clear();

            // Checked before anything reads Length or the encoding, both of which need the file to
            // exist.
            if (!File.Exists(this.FileInfo.FullName))
            {
                this.Errors.Add(new GenericValidationException("La ubicación del archivo no existe, debe restaurarlo o removerlo del listado", this.FileInfo.FullName));
                return false;
            }


            // Read once into a local because FileEncoding recomputes its value on each access.
            encoding = this.FileEncoding;
            if (this.ValidatorSet == null)
            {
                this.Errors.Add(new GenericValidationException(
                    "El nombre del archivo no corresponde al de ningún Anexo Técnico o no le ha sido habilitado", this.FileInfo.FullName));
                return false;
            }

            // Skipped when no identifier was given or the set does not require it. It is a plain
            // substring test, so identifier 123 also passes for a name containing 91234.
            if (!string.IsNullOrEmpty(this.Identificator) && this.ValidatorSet.RequiresEnterpriseIdentificationInFile &&
                !this.OnlyName.Contains(this.Identificator))
            {
                this.Errors.Add(new GenericValidationException(string.Format("El nombre del archivo no contiene el número de identificación de la Entidad de su Usuario: {0}", this.Identificator), this.FileInfo.FullName));
                return false;
            }

            // An oversize file is recorded as an error but validation goes on, unlike the earlier
            // checks, which return at once.
            if (this.FileInfo.Length > this.ValidatorSet.FileMaxLengthBytes)
            {
                this.Errors.Add(new GenericValidationException(
                    string.Format("El tamaño del archivo {0} es superior al permitido para publicar {1}", TextHelper.ToStringBytes(this.FileInfo.Length), TextHelper.ToStringBytes(this.ValidatorSet.FileMaxLengthBytes)),
                    this.FileInfo.FullName));
            }

            // OnlyNameAllowedValues is walked as consecutive fixed-width segments of the name:
            // each Key is a width, and each non-empty Value lists the strings that segment may
            // hold. A zero width ends the walk. Example: widths 2 then 3 over the name ABXYZ123
            // check AB against the first list and XYZ against the second.
            if (!this.ValidatorSet.OnlyNameAllowedValues.IsEmpty())
            {
                portion = this.OnlyName;
                cssIndex = 0;
                i = 0;
                foreach (var lit in this.ValidatorSet.OnlyNameAllowedValues)
                {
                    if (lit.Key == 0)
                        break;
                    // A segment that would run past the end of the name is skipped without an
                    // error. cssIndex and i do not advance for it, so the next segment is read
                    // from the same offset.
                    if (cssIndex + lit.Key <= portion.Length)
                    {
                        value = portion.Substring(cssIndex, lit.Key);
                        // An empty list accepts any value; the segment then only moves the offset
                        // forward.
                        if (!lit.Value.IsEmpty() && !lit.Value.Contains(value))
                            this.Errors.Add(
                                new GenericValidationException(string.Format("El valor en el nombre del archivo [posicion: {0}, longitud: {1}] \"{2}\" no corresponde a uno de estos: {3}", i + 1, lit.Key, value, TextHelper.Concatenate(", ", lit.Value)), this.FileInfo.FullName, null, i)
                                {
                                    RelatedValue = value
                                });
                        cssIndex += lit.Key;
                        i++;
                    }
                }
            }

            // The expression is grouped and anchored here, so it must match the whole name without
            // extension.
            if (!Regex.IsMatch(this.OnlyName, "^(?:" + this.ValidatorSet.FileNameRegularExpression + ")$"))
            {
                this.Errors.Add(new GenericValidationException(
                    string.Format("Para un archivo \"{0}\" su nombre \"{1}\" tiene partes que lo hacen inválido revise las condiciones del nombre en su Anexo Técnico", this.ValidatorSet.Name, this.OnlyName),
                    this.FileInfo.FullName));
            }

            // Each entry gives a start index (Value) in the name where eight characters in
            // yyyyMMdd form must make a valid date; the Key is only shown in messages. Example:
            // index 4 in ABCD20120831X reads 20120831.
            if (!this.ValidatorSet.OnlyDatePortions.IsEmpty())
            {
                foreach (var pad in this.ValidatorSet.OnlyDatePortions)
                {
                    portion = this.OnlyName;
                    // A name that is too short gets an error and the loop moves to the next entry,
                    // rather than letting Substring throw.
                    if (pad.Value + 8 > portion.Length)
                    {
                        this.Errors.Add(
                            new GenericValidationException(string.Format("No hay caracteres suficientes en el nombre del archivo [posicion: {0}] para el \"{1}\" debe corresponder a una fecha en formato yyyyMMdd, ejemplo: 20120831", pad.Value, pad.Key), this.FileInfo.FullName, null, pad.Value));
                        continue;
                    }

                    value = portion.Substring(pad.Value, 8);
                    // Parsed with the invariant culture, so the thread culture set above has no
                    // effect on dates in the name.
                    if (!DateTime.TryParseExact(value, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out datePortion))
                    {
                        this.Errors.Add(
                            new GenericValidationException(string.Format("El valor [{2}] en el nombre del archivo [posicion: {0}] para el \"{1}\" no corresponde a una fecha válida", pad.Value, pad.Key, value), this.FileInfo.FullName, null, pad.Value)
                            {
                                RelatedValue = value
                            });
                    }
                }
            }

            // A wrong extension stops validation here, after all the name errors above have been
            // gathered.
            if (!this.OnlyExtension.IsIn(this.ValidatorSet.AcceptedExtensions))
            {
                this.Errors.Add(new GenericValidationException(
                    string.Format("La extensión del archivo \"{2}\" no corresponde a una aceptable segun su Anexo Tecnico \"{0}\": {1}", this.ValidatorSet.Name,
                        TextHelper.Concatenate(",", this.ValidatorSet.AcceptedExtensions), this.OnlyExtension), this.FileInfo.FullName));
                return false;
            }

            // Sets that do not check text data finish here, with a result based only on the checks
            // above.
            if (!this.ValidatorSet.ValidateTextData)
                return this.IsValid;

            // The file is rejected only if its encoding is none of the three accepted ones: the
            // set's own encoding, UTF-8, or the code page 1252 encoding.
            if (encoding != this.ValidatorSet.Encoding && encoding != Encoding.UTF8 && encoding != Encoding.GetEncoding(1252))
            {
                this.Errors.Add(new GenericValidationException(
                    string.Format("El archivo se espera en codificación {0} pero esta en {1}", this.ValidatorSet.Encoding.EncodingName, this.EncodingName), this.FileInfo.FullName));
                return false;
            }

            // These are the control-record validators, in field order. Those with SumRegisterIndex
            // total one field of another record type, and those with IsRegisterCount hold the
            // expected line count.
            sumValidators = (from fv in this.ValidatorSet.Validators
                             where fv.RegisterType == CTRL_REG_TYPE
                             orderby fv.Position
                             select fv).ToList();
            // The running totals and counts are stored on the validator objects of the set, not on
            // this instance, so they must be reset before each run.
            foreach (FileRegisterValidator cv in this.ValidatorSet.Validators)
            {
                cv.calSumValue = 0;
                cv.calCurrentValueSum = 0;
                cv.calRegisterCount = 0;
            }

            // Reading stops once MAX_ERROR_COUNT errors exist. nroRegs counts every line read,
            // empty ones included, and is the line number reported in errors.
            foreach (string line in TextHelper.ReadLines(this.FileInfo.FullName))
            {
                if (this.Errors.Count >= MAX_ERROR_COUNT)
                    break;
                nroRegs++;

                if (line.IsEmpty())
                {
                    this.Errors.Add(new GenericValidationException("La linea esta vacia", this.FileInfo.FullName, nroRegs, 0));
                }
                else
                {
                    // Field 0 is the register type. Fields 1 and up are matched in order to the
                    // validators of that type, so a type with N validators expects N+1 fields.
                    row = line.Split(this.ValidatorSet.Separator);

                    if (row[0].Contains(" "))
                    {
                        this.Errors.Add(new GenericValidationException("El Tipo de Registro contiene espacios en blanco", this.FileInfo.FullName, nroRegs, 0) { RelatedValue = row[0] });
                    }
                    // A non-integer type ends validation at once, since no validators can be
                    // chosen for the line.
                    if (!int.TryParse(row[0], out regType))
                    {
                        this.Errors.Add(new GenericValidationException("El Tipo de Registro no es un número entero", this.FileInfo.FullName, nroRegs, 0) { RelatedValue = row[0] });
                        return false;
                    }
                    else
                    {
                        // The control record must be on the first line and must not appear again;
                        // either violation stops validation at once.
                        if (nroRegs == 1)
                        {
                            if (regType != CTRL_REG_TYPE)
                            {
                                this.Errors.Add(new GenericValidationException(string.Format("No se hayo el Identificador del Registro de Control en la primer línea, se encontro: {0}", regType), this.FileInfo.FullName, nroRegs, 0) { RelatedValue = row[0] });
                                return false;
                            }
                        }
                        else
                        {
                            if (regType == CTRL_REG_TYPE)
                            {
                                this.Errors.Add(new GenericValidationException("El archivo tiene mas de un registro de control, solo debe tener uno en la primer linea", this.FileInfo.FullName, nroRegs, 0) { RelatedValue = row[0] });
                                return false;
                            }
                        }
                    }

                    fieldValidators = this.ValidatorSet.Validators.FindAll(fv => fv.RegisterType == regType).OrderBy(fv => fv.Position).ToList();
                    // An unsupported type is recorded, and reading goes on with the next line.
                    if (fieldValidators.IsEmpty())
                    {
                        this.Errors.Add(new GenericValidationException(
                            string.Format("El registro del tipo {0} no esta soportado para un archivo de {1}", regType, this.ValidatorSet.Name), this.FileInfo.FullName, nroRegs, 1, regType.ToString()));
                    }
                    else
                    {
                        // The field count must equal the validator count plus one. With extra
                        // fields, the line's field checks are skipped. With missing fields, the
                        // fields present are still checked and the loop reports again at the first
                        // missing one. Example: 3 validators and a line of 3 fields check fields 1
                        // and 2, then stop at regIndex 3.
                        if (fieldValidators.Count != row.Length - 1)
                        {
                            this.Errors.Add(new GenericValidationException(
                                string.Format("El número de campos ({0}) especificados en el Anexo Técnico, no coincide con los campos reportados ({1})", fieldValidators.Count + 1, row.Length), this.FileInfo.FullName, nroRegs, 1, regType.ToString()));

                            if (fieldValidators.Count < row.Length - 1)
                                continue;
                        }

                        for (int regIndex = 1; regIndex <= fieldValidators.Count; regIndex++)
                        {
                            validator = fieldValidators[regIndex - 1];
                            if (regIndex >= row.Length)
                            {
                                this.Errors.Add(new GenericValidationException(
                                    string.Format("El número de campos ({0}) especificados en el Anexo Técnico, no coincide con los campos reportados ({1})", fieldValidators.Count + 1, row.Length), this.FileInfo.FullName, nroRegs, regIndex, regType.ToString(), validator.Name));
                                break;
                            }

                            value = row[regIndex];
                            // Leading or trailing spaces are reported, but the value is still
                            // passed to its validator unchanged.
                            if (value.EndsWith(" ") || value.StartsWith(" "))
                            {
                                this.Errors.Add(new GenericValidationException("El Campo contiene espacios en blanco al inicio o al final de su contenido", this.FileInfo.FullName, nroRegs, regIndex, regType.ToString(), validator.Name, value));
                            }


                            // Validators report failures by throwing. A GenericValidationException
                            // is kept as it is. Any other exception is wrapped with the line,
                            // field and value, logged and recorded. Either way the loop goes on
                            // with the next field.
                            try
                            {
                                validator.Validate(this.FileInfo.FullName, regType, regIndex, nroRegs, value);
                            }
                            catch (GenericValidationException ex)
                            {
                                this.Errors.Add(ex);
                            }
                            catch (Exception ex)
                            {
                                exception = new GenericValidationException("Error de analisis del archivo", this.FileInfo.FullName, nroRegs, regIndex + 1, regType.ToString(), validator.Name, value);
                                exception.Data.Add("Error", ex.Message);
                                Log.Error(ex);
                                this.Errors.Add(exception);
                            }

                            // On the control line, count and sum fields store their reported
                            // values for the checks at the end. On other lines, fields named by a
                            // sum validator add to its running total, and sequence fields are
                            // checked.
                            if (regType == CTRL_REG_TYPE)
                            {
                                if (validator.IsRegisterCount)
                                {
                                    if (!int.TryParse(value, out cssIndex))
                                    {
                                        this.Errors.Add(
                                            new GenericValidationException("El campo contiene el valor de un conteo de registros pero no tiene el formato de un número", this.FileInfo.FullName, nroRegs, regIndex + 1, regType.ToString(), validator.Name, value));
                                    }
                                    else
                                    {
                                        // This is the reported line count that is compared with
                                        // nroRegs - 1 after reading.
                                        validator.calRegisterCount = cssIndex;
                                    }
                                }

                                if (validator.SumRegisterIndex.HasValue)
                                {
                                    if (!double.TryParse(value, out valor))
                                    {
                                        this.Errors.Add(
                                            new GenericValidationException("El campo contiene el valor de un acumulado pero no tiene el formato de un número", this.FileInfo.FullName, nroRegs, regIndex + 1, regType.ToString(), validator.Name, value));
                                    }
                                    else
                                    {
                                        validator.calSumValue = valor;
                                    }
                                }
                            }
                            else
                            {
                                // Finds the control validator that totals this record type and
                                // field. Example: SumRegisterType 2 with SumRegisterIndex 5 adds
                                // field 5 of every type-2 line.
                                sumValidator = sumValidators.Find(cv => cv.SumRegisterType == regType && cv.SumRegisterIndex == regIndex);
                                if (sumValidator != null)
                                {
                                    if (!double.TryParse(value, out valor))
                                    {
                                        this.Errors.Add(
                                            new GenericValidationException("El campo es parte de un acumulado pero no tiene el formato de un número", this.FileInfo.FullName, nroRegs, regIndex + 1, regType.ToString(), validator.Name, value));
                                    }
                                    else
                                    {
                                        sumValidator.calCurrentValueSum += valor;
                                    }
                                }

                                // Sequence values must rise by exactly one, starting at 1, across
                                // all lines that carry a sequence field. A wrong value is reported
                                // and sequenceControl keeps its last accepted value, so later
                                // lines are still compared with it. Example: 1, 2, 4, 3 reports 4
                                // and accepts 3.
                                if (validator.IsSequence)
                                {
                                    if (!int.TryParse(value, out cssIndex))
                                    {
                                        this.Errors.Add(
                                            new GenericValidationException("El valor hace parte de una secuencia y debe ser un número entero", this.FileInfo.FullName, nroRegs, regIndex + 1, regType.ToString(), validator.Name, value));
                                    }
                                    else if (sequenceControl + 1 != cssIndex)
                                    {
                                        this.Errors.Add(
                                            new GenericValidationException(string.Format("El valor [{0}] hace parte de una secuencia, en linea anterior es {1}", cssIndex, sequenceControl), this.FileInfo.FullName, nroRegs, regIndex + 1, regType.ToString(), validator.Name, value));
                                    }
                                    else
                                    {
                                        sequenceControl = cssIndex;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // nroRegs is zero only when ReadLines yielded no lines at all.
            if (nroRegs == 0)
            {
                this.Errors.Add(
                    new GenericValidationException("El archivo no tiene lineas con contenido para leer, esta vacío", this.FileInfo.FullName, nroRegs));
                return false;
            }

            // Both sides are rounded to two decimals before comparing, so 100.004 and 100.0 match.
            // When errors already exist, a mismatch is reported as not computable instead, because
            // failed or skipped lines may be missing from the total.
            foreach (FileRegisterValidator cv in sumValidators.FindAll(cv => cv.SumRegisterIndex.HasValue))
            {
                if (Math.Round(cv.calSumValue, 2) != Math.Round(cv.calCurrentValueSum, 2))
                {
                    if (this.Errors.Count == 0)
                    {
                        this.Errors.Add(
                            new GenericValidationException(
                                string.Format("La suma del registro de control (sumatoria campo {1}, registro tipo {0}) calculada es {2:0.0,0} no coincide con el valor reportado {3:0.0,0}",
                                    cv.SumRegisterType, cv.SumRegisterIndex,
                                    Math.Round(cv.calCurrentValueSum, 2), Math.Round(cv.calSumValue, 2)), this.FileInfo.FullName, CTRL_REG_TYPE, cv.Position, cv.RegisterType.ToString(), cv.Name, cv.calSumValue.ToString("0.0,0")));
                    }
                    else
                    {
                        this.Errors.Add(
                            new GenericValidationException(
                                string.Format("La suma del registro de control (sumatoria campo {1}, registro tipo {0}) no pudo ser calculada para compararla con el valor reportado {2:0.0,0} debido a que el archivo tiene errores en sus registros",
                                    cv.SumRegisterType, cv.SumRegisterIndex, cv.calSumValue), this.FileInfo.FullName, CTRL_REG_TYPE, cv.Position, cv.RegisterType.ToString(), cv.Name, cv.calSumValue.ToString("0.0,0")));
                    }
                }
            }

            // Once errors pass MAX_ERROR_COUNT, a limit message is added and the line-count check
            // is skipped.
            if (this.Errors.Count > MAX_ERROR_COUNT)
            {
                this.Errors.Add(
                    new GenericValidationException(
                        string.Format("Se ha superado el límite máximo de errores ({0}) en el archivo. Debe corregirlo para procesarlo nuevamente.", MAX_ERROR_COUNT)
                        , this.FileInfo.FullName));
            }
            else
            {
                foreach (FileRegisterValidator cv in sumValidators.FindAll(cv => cv.IsRegisterCount))
                {
                    // The control line is excluded, so a control record plus 10 data lines must
                    // report 10. Blank lines count toward nroRegs as well.
                    if (cv.calRegisterCount != nroRegs - 1)
                    {
                        this.Errors.Add(
                            new GenericValidationException(
                                string.Format("El conteo de registros calculado es {0} no coincide con el valor reportado {1}",
                                    nroRegs - 1, cv.calRegisterCount), this.FileInfo.FullName, CTRL_REG_TYPE, cv.Position, cv.RegisterType.ToString(),
                                                  cv.Name, cv.calRegisterCount.ToString()));
                    }
                }
            }
            return this.IsValid;
        }

        /// <summary>
        /// Two instances are equal when their full paths match, ignoring case, whatever their
        /// validator sets or errors.
        /// </summary>
        public bool Equals(FileData pOther)
        {
            if (pOther == null) return false;
            return string.Compare(pOther.FileInfo.FullName, this.FileInfo.FullName, true) == 0;
        }

        public override string ToString()
        {
            return this.FileInfo.FullName;
        }
    }
}
