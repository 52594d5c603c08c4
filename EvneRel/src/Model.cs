/*
 * Declares plain data holders for per-field settings. One pairs a field's value with validation
 * switches and the other with padding switches. Neither holds any logic, so the code that fills
 * them decides how each flag applies.
 */
using System;

namespace EvneRel
{
    class Model
    {
    }

    /// <summary>
    /// The first four properties match FieldInfoOutput's by name and type.
    /// </summary>
    public class FieldInfoValidation
    {
        public int Index { get; set; }
        public string RefName { get; set; }
        public string FieldName { get; set; }
        public string Value { get; set; }

        public bool Validate { get; set; }
        public bool MandatoryCheck { get; set; }
        public string DataType { get; set; }
        public bool PositiveOnly { get; set; }
        public bool NeedFormat { get; set; }
        public bool NeedConvert { get; set; }
        public string DataFormat { get; set; }
        public bool ValidateLength { get; set; }
        public int FieldLength { get; set; }
        public bool Truncate { get; set; }
        public string RegexPattern { get; set; }
        public string FieldType { get; set; }
    }

    public class FieldInfoOutput
    {
        public int Index { get; set; }
        public string RefName { get; set; }
        public string FieldName { get; set; }
        public string Value { get; set; }
        public bool PadSpace { get; set; }
        public int PadLength { get; set; }
        /// <summary>
        /// A single character, not a string.
        /// </summary>
        public Char PadPattern { get; set; }
        public string PaddingPosition { get; set; }
        public bool PadSpaceIfEmptyNumber { get; set; }
    }


}
