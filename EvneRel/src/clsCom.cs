using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.IO;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Security.Cryptography;

namespace EvneRel
{
    /// <summary>
    /// Static helpers for checking and reformatting field values, building fixed-width or separated
    /// output lines, and byte-shifting text files.
    /// </summary>
    class clsCom
    {
        /// <summary>
        /// The switch statements in this class compare against copies of these values written as
        /// string literals, so changing a value here breaks matching unless those literals change
        /// too.
        /// </summary>
        public static class Element
        {
            //Constant Field Type
            public const string Numeric = "NUMERIC";
            public const string AlphaNumeric = "ALPHANUMERIC";
            public const string DateTime = "DATETIME";
            public const string Decimal = "DECIMAL";
            public const string Double = "DOUBLE";
            public const string Integer = "INTEGER";
            public const string Long = "LONG";
            public const string Single = "SINGLE";
            public const string String = "STRING";
            //Constant Field Position
            public const string Left = "LEFT";
            public const string Right = "RIGHT";
            public const string Center = "CENTER";
            public const string Both = "BOTH";
            public const string None = "NONE";
            //Constant Value
            public const string Dash = "-";
            public const string Yes = "YES";
            public const string No = "NO";
            //Constant Data Input Type
            public const string FreeText = "FREETEXT";
            public const string DropDown = "DROPDOWN";
        }

        /// <summary>
        /// Each group is a '|' list for isDateFormat, covering zero-padded and unpadded forms with
        /// two- and four-digit years. In a field's format string it goes before '&gt;'.
        /// </summary>
        public static class DateFormatGroup
        {
            public const string ddmmyy = "ddMMyy|ddMMyyyy|dMyy|dMyyyy";
            public const string ddmmyydash = "dd-MM-yy|dd-MM-yyyy|d-M-yy|d-M-yyyy";
            public const string ddmmyyslash = "dd/MM/yy|dd/MM/yyyy|d/M/yy|d/M/yyyy";
            public const string mmddyy = "MMddyy|MMddyyyy|Mdyy|Mdyyyy";
            public const string mmddyydash = "MM-dd-yy|MM-dd-yyyy|M-d-yy|M-d-yyyy";
            public const string mmddyyslash = "MM/dd/yy|MM/dd/yyyy|M/d/yy|M/d/yyyy";
        }

        public static class LabelStatus
        {
            public const string Browsing = "Browsing File";
            public const string FileSelected = "File Selected";
            public const string ReadingCompany = "Reading Company Info";
            public const string ReadingSource = "Reading Source File";
            public const string ReadingFinish = "Finished Reading";
            public const string ValidatingCompany = "Validating Company Info";
            public const string ValidatingSource = "Validating Source File";
            public const string ValidatingFinish = "Finished Validating";
            public const string GeneratingText = "Generating Text File";
            public const string GeneratingExcel = "Generating Excel File";
            public const string GeneratingFinish = "Finished Generating";
            public const string ConvertFinish = "Finished Converting";
            public const string Encrypting = "Encrypting File";
            public const string EncryptingFinish = "Finished Encrypting";
        }

        /// <summary>
        /// The local part allows letters, digits, '_', '-' and '.'. The domain is either a
        /// bracketed numeric prefix or dot-terminated labels of letters and digits only, followed
        /// by an ending of 2 to 4 letters or 1 to 3 digits. So a hyphenated domain label, or an
        /// ending of five letters, does not match. A null input throws.
        /// </summary>
        public static bool isEmail(string inputEmail)
        {
            string strRegex = @"^([a-zA-Z0-9_\-\.]+)@((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([a-zA-Z0-9]+\.)+))([a-zA-Z]{2,4}|[0-9]{1,3})(\]?)$";
            Regex re = new Regex(strRegex);
            if (re.IsMatch(inputEmail))
                return true;
            else
                return false;
        }

        /// <summary>
        /// The offsets used must fit inside _value, or Substring throws. For "1234567890" with '*',
        /// 2 and 3: BOTH gives "**34567***", CENTER gives "12*****890", LEFT gives "**34567890"
        /// using only _left, and RIGHT gives "1234567***" using only _right. A null or empty value,
        /// or an unknown direction, returns an empty string.
        /// </summary>
        public static string MaskString(string _value, char _maskSymbol, int _left, int _right, string _direction)
        {
            string result = string.Empty;
            int length = _value == null ? 0 : _value.Length;
            if (!String.IsNullOrEmpty(_value))
            {
                // These case labels repeat the values of Element.Both, Center, Left and Right and
                // must stay in step with them.
                switch (_direction)
                {
                    case "BOTH":
                        result = string.Empty.PadRight(_left, _maskSymbol) + _value.Substring(_left, (length - _left - _right)) + string.Empty.PadRight(_right, _maskSymbol);
                        break;
                    case "CENTER":
                        result = _value.Substring(0, _left) + string.Empty.PadRight(length - _left - _right, _maskSymbol) + _value.Substring(length - _right, _right);
                        break;
                    case "LEFT":
                        result = string.Empty.PadRight(_left, _maskSymbol) + _value.Substring(_left, length - _left);
                        break;
                    case "RIGHT":
                        result = _value.Substring(0, length - _right) + string.Empty.PadRight(_right, _maskSymbol);
                        break;
                }
            }
            return result;
        }

        /// <summary>
        /// Decimal places are counted after the first '.', but only when that point is not the
        /// first character. "1234.50" gives 2 and ".5" gives 0.
        /// </summary>
        public static string FormatDecimaltoString(string _value, bool _seperator)
        {
            int decimallength = 0;
            if (_value.IndexOf('.') > 0)
            {
                decimallength = (_value.Length) - (_value.IndexOf('.')) - 1;
            }
            return FormatDecimaltoString(_value, decimallength, _seperator);
        }

        /// <summary>
        /// Handles 0 to 8 decimal places. Any other count, or a non-numeric value, returns an empty
        /// string. Digit grouping applies only when _seperator is set and the value is at least
        /// 1000, so negative values are never grouped. With 2 places, 1234.5 gives "1,234.50" and
        /// -1234.5 gives "-1234.50". Parsing and separators follow the current culture.
        /// </summary>
        public static string FormatDecimaltoString(string _value, int _decimal, bool _seperator)
        {
            string result = string.Empty;
            string msg = string.Empty;
            //Check whether the value is numeric or not
            if (isNumeric(_value, false, out msg))
            {
                // isNumeric has already accepted the value as a decimal or a long, and every long
                // fits in a decimal.
                decimal convertvalue = decimal.Parse(_value);
                if (_seperator == true && convertvalue >= 1000)
                {
                    switch (_decimal)
                    {
                        case 0:
                            result = string.Format("{0:0,0;-0,0;0}", convertvalue);
                            //use, for thousand
                            break;
                        case 1:
                            result = string.Format("{0:0,0.0;-0,0.0;0.0}", convertvalue);
                            break;
                        case 2:
                            result = string.Format("{0:0,0.00;-0,0.00;0.00}", convertvalue);
                            break;
                        case 3:
                            result = string.Format("{0:0,0.000;-0,0.000;0.000}", convertvalue);
                            break;
                        case 4:
                            result = string.Format("{0:0,0.0000;-0,0.0000;0.0000}", convertvalue);
                            break;
                        case 5:
                            result = string.Format("{0:0,0.00000;-0,0.00000;0.00000}", convertvalue);
                            break;
                        case 6:
                            result = string.Format("{0:0,0.000000;-0,0.000000;0.000000}", convertvalue);
                            break;
                        case 7:
                            result = string.Format("{0:0,0.0000000;-0,0.0000000;0.0000000}", convertvalue);
                            break;
                        case 8:
                            result = string.Format("{0:0,0.00000000;-0,0.00000000;0.00000000}", convertvalue);
                            break;
                    }
                }
                else
                {
                    switch (_decimal)
                    {
                        case 0:
                            result = string.Format("{0:0;-0;0}", convertvalue);
                            break;
                        case 1:
                            result = string.Format("{0:0.0;-0.0;0.0}", convertvalue);
                            break;
                        case 2:
                            result = string.Format("{0:0.00;-0.00;0.00}", convertvalue);
                            break;
                        case 3:
                            result = string.Format("{0:0.000;-0.000;0.000}", convertvalue);
                            break;
                        case 4:
                            result = string.Format("{0:0.0000;-0.0000;0.0000}", convertvalue);
                            break;
                        case 5:
                            result = string.Format("{0:0.00000;-0.00000;0.00000}", convertvalue);
                            break;
                        case 6:
                            result = string.Format("{0:0.000000;-0.000000;0.000000}", convertvalue);
                            break;
                        case 7:
                            result = string.Format("{0:0.0000000;-0.0000000;0.0000000}", convertvalue);
                            break;
                        case 8:
                            result = string.Format("{0:0.00000000;-0.00000000;0.00000000}", convertvalue);
                            break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Only INTEGER, LONG, DECIMAL, DATETIME and DOUBLE are recognised. Any other type name, or
        /// a null or empty value, gives false. Parsing uses the current culture.
        /// </summary>
        public static bool checkDataType(string val, string datatype)
        {
            bool isvalid = false;
            if (String.IsNullOrEmpty(val))
            {
                isvalid = false;
            }
            else
            {
                switch (datatype)
                {
                    case "INTEGER":
                        int convertint = 0;
                        isvalid = Int32.TryParse(val, out convertint);
                        break;
                    case "LONG":
                        long convertlong = 0;
                        isvalid = Int64.TryParse(val, out convertlong);
                        break;
                    case "DECIMAL":
                        decimal convertdecimal = new decimal();
                        isvalid = decimal.TryParse(val, out convertdecimal);
                        break;
                    case "DATETIME":
                        DateTime converttime;
                        isvalid = DateTime.TryParse(val, out converttime);
                        break;
                    case "DOUBLE":
                        double convertdb = 0;
                        isvalid = double.TryParse(val, out convertdb);
                        break;
                }
            }
            return isvalid;
        }

        /// <summary>
        /// Accepts any value that parses as a decimal or a long. With onlypositive, zero and
        /// negative values fail. _message is meaningful only when false is returned; it begins with
        /// a space because callers append it to a field name.
        /// </summary>
        public static bool isNumeric(string val, bool onlypositive, out string _message)
        {
            _message = " is Numeric.";
            if (!checkDataType(val, Element.Decimal) && !checkDataType(val, Element.Long))
            {
                _message = " not Numeric.";
                return false;
            }
            else
            {
                if (onlypositive)
                {
                    // This message is set before the test, so it stays in place even when the
                    // value passes.
                    _message = " not a positive number.";
                    return Convert.ToDecimal(val) > 0;
                }
                else
                    return true;
            }
        }

        /// <summary>
        /// The explicit patterns are tried first with the invariant culture. Day-first patterns
        /// come before month-first ones, so "01-02-03" reads as day 1, month 2. Any value the
        /// current culture can parse is also accepted, so the list only settles ambiguous forms. On
        /// failure, _outdate is DateTime.MinValue.
        /// </summary>
        public static bool isDateFormat(string _val, out DateTime _outdate)
        {
            String[] formatString = { "dd-MM-yy", "dd/MM/yy", 
                                    "dd-MM-yyyy", "dd/MM/yyyy", "ddMMyyyy",
                                    "MM-dd-yy", "MM/dd/yy", 
                                    "MM-dd-yyyy", "MM/dd/yyyy", "MMddyyyy",
                                    "yyyyMMdd", "yyyy MMM dd",  
                                    "dd MMM yy", "dd-MMM-yy", 
                                    "dd MMM yyyy", "dd-MMM-yyyy" };

            _outdate = DateTime.Now;
            if (DateTime.TryParseExact(_val, formatString, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out _outdate))
            {
                return true;
            }
                        //Converting any short format - dates, money etc
            else if (DateTime.TryParse(_val, out _outdate))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// _format is a '|' list, such as a DateFormatGroup value. It must not be null, because it
        /// is split before the empty check. An empty value returns false with _outdate set to the
        /// current time.
        /// </summary>
        public static bool isDateFormat(string _val, string _format, out DateTime _outdate)
        {
            String[] formatString = _format.Split('|');

            if (!string.IsNullOrEmpty(_val))
            {
                //Format Date with specific format
                if (DateTime.TryParseExact(_val, formatString, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out _outdate))
                {
                    return true;
                }
                //Converting any short format - dates, money etc
                else if (DateTime.TryParse(_val, out _outdate))
                {
                    return true;
                }
                return false;
            }
            else
            {
                _outdate = DateTime.Now;
                return false;
            }
        }

        /// <summary>
        /// Both operands are rounded half up by adding 0.5 and truncating, but the floor is taken
        /// from the unrounded quotient. 17.4 and 5.2 give 17 - 5 * 3 = 2. A zero _b gives NaN.
        /// </summary>
        public static double CustomModulas(double _a, double _b)
        {
            double result = (Int64)(_a + .5) - (Int64)(_b + .5) * (Math.Floor(_a / _b));
            return result;
        }

        /// <summary>
        /// Always returns exactly _length characters. A longer value keeps its first _length
        /// characters and is then padded. "RIGHT" pads on the right and every other direction pads
        /// on the left, so "42" at length 5 with '0' gives "00042". A null or empty value becomes
        /// all symbols, and a negative _length throws.
        /// </summary>
        public static string PadString(string _value, int _length, char _symbol, string _direction)
        {
            string result;
            if (string.IsNullOrEmpty(_value))
            {
                result = string.Empty.PadRight(_length, _symbol);
            }
            else
            {
                //Truncate the value if the length is more than the length requested.
                if (_value.Length > _length)
                {
                    _value = _value.Substring(0, _length);
                }
                if (_direction == "RIGHT")
                {
                    result = _value.PadRight(_length, _symbol);
                }
                else
                {
                    result = _value.PadLeft(_length, _symbol);
                }
            }
            return result;
        }

        public static bool EncryptFile(string _filepath, string _filename, out string _message)
        {
            _message = "Success";
            if (!string.IsNullOrEmpty(_filepath) && !string.IsNullOrEmpty(_filename))
            {
                string fullpath = Path.Combine(_filepath, _filename);
                if (File.Exists(fullpath))
                {
                    try
                    {
                        FileInfo fi = new FileInfo(fullpath);
                        string _outfilename = Path.GetFileNameWithoutExtension(fi.FullName);
                        // The output is written next to the source as the base name plus ".dat".
                        // Any existing file with that name is overwritten.
                        string _outpathname = Path.Combine(_filepath, _outfilename + ".dat");
                        // Reading and writing use the same code page 1252 as DecryptFile. This
                        // keeps the shifted bytes byte-for-byte on disk.
                        Encoding _oriencoding = Encoding.GetEncoding(1252);
                        StringBuilder _buildline = new StringBuilder();
                        using (StreamReader _reader = new StreamReader(fi.FullName, _oriencoding))
                        {
                            while (!_reader.EndOfStream)
                            {
                                string _linevalue = _reader.ReadLine();
                                // Each line is padded to at least 149 characters and given a line
                                // break before shifting. Lines longer than 149 are kept whole,
                                // because PadRight never shortens. On Windows the break is "\r\n".
                                // Its "\n" stays unshifted and is removed here, while the shifted
                                // carriage return remains in the text. AppendLine then ends the
                                // record with a real break, which ReadLine in DecryptFile strips
                                // again.
                                _buildline.AppendLine(EncryptData(_linevalue.PadRight(149) + Environment.NewLine, _oriencoding).Replace("\n", string.Empty));
                            }

                        }

                        // An empty source produces no .dat file, but the source is still deleted
                        // below.
                        if (!string.IsNullOrEmpty(_buildline.ToString()))
                        {
                            using (StreamWriter _writer = new StreamWriter(_outpathname, false, _oriencoding))
                            {
                                _writer.AutoFlush = true;
                                _writer.Write(_buildline);
                                _writer.Flush();
                            }
                        }

                        // The source is deleted only after this two-second pause, and only if
                        // nothing above threw. On an earlier failure the source stays in place and
                        // _message holds the error text.
                        System.Threading.Thread.Sleep(2000);
                        File.Delete(fi.FullName);

                    }
                    catch (Exception e)
                    {
                        _message = "Unexpected Error: " + e.Message;
                        return false;
                    }

                }
                else
                {
                    _message = "The file doesn't exist.";
                    return false;
                }
            }
            else
            {
                _message = "Either file path or file name is empty";
                return false;
            }

            return true;
        }

        /// <summary>
        /// Shifts every byte except the last by an amount that repeats every 8 positions: positions
        /// 0 to 7 add 3, 11, 1, 29, 10, 34, 7 and 10, and then the cycle starts again. The byte
        /// cast keeps only the low 8 bits in the default unchecked context, so 250 + 10 is stored
        /// as 4. DecryptData must use the same table and also leave the last byte alone, or files
        /// will not round-trip.
        /// </summary>
        public static string EncryptData(string _data, Encoding _oriencoding)
        {
            int remainder = 0;
            int key = 0;
            int formula = 0;

            // Code page 1252 uses one byte per character, so byte positions match character
            // positions. GetString then returns one character for each shifted byte.
            byte[] baData = _oriencoding.GetBytes(_data);

            // The bound stops one short, so the final byte is never shifted. In EncryptFile that
            // byte is the "\n" of the appended line break. An empty or one-byte input comes back
            // unchanged.
            for (key = 0; key < baData.Length - 1; key++)
            {
                // remainder is always in 0..7, so the shift depends only on the position modulo 8.
                // For example, 'A' (65) at position 0 becomes 68 ('D').
                remainder = (key + 1) % 8;
                switch (remainder)
                {
                    case 0:
                        formula = 10;
                        break;
                    case 1:
                        formula = 3;
                        break;
                    case 2:
                        formula = 11;
                        break;
                    case 3:
                        formula = 1;
                        break;
                    case 4:
                        formula = 29;
                        break;
                    case 5:
                        formula = 10;
                        break;
                    case 6:
                        formula = 34;
                        break;
                    case 7:
                        formula = 7;
                        break;
                    case 8:
                        formula = 90;
                        break;
                    default:
                        break;
                }
                baData[key] = (byte)(baData[key] + formula);
            }

            return _oriencoding.GetString(baData);
        }

        public static bool DecryptFile(string _filepath, string _filename, out string _message)
        {
            _message = "Success";
            if (!string.IsNullOrEmpty(_filepath) && !string.IsNullOrEmpty(_filename))
            {
                string fullpath = Path.Combine(_filepath, _filename);
                if (File.Exists(fullpath))
                {
                    try
                    {
                        FileInfo fi = new FileInfo(fullpath);
                        // The extension text is removed from the name and the result is written
                        // next to the source as .txt, overwriting any existing file. Unlike
                        // EncryptFile, this method keeps the source file.
                        string _outfilename = fi.Name.Replace(fi.Extension, "");
                        string _outpathname = Path.Combine(_filepath, _outfilename + ".txt");
                        Encoding _oriencoding = Encoding.GetEncoding(1252);
                        StringBuilder _buildline = new StringBuilder();
                        using (StreamReader _reader = new StreamReader(fi.FullName, _oriencoding))
                        {
                            while (!_reader.EndOfStream)
                            {
                                string _linevalue = _reader.ReadLine();
                                // EncryptFile left the line's closing "\n" unshifted and dropped it; with it put
                                // back, DecryptData restores every other byte, the carriage return included.
                                _buildline.Append(DecryptData(_linevalue + "\n", _oriencoding));
                            }

                            using (StreamWriter _writer = new StreamWriter(_outpathname, false, _oriencoding))
                            {
                                _writer.AutoFlush = true;
                                _writer.Write(_buildline.ToString());
                                _writer.Flush();
                            }
                        }
                        System.Threading.Thread.Sleep(2000);
                    }
                    catch (Exception e)
                    {
                        _message = "Unexpected Error: " + e.Message;
                        return false;
                    }

                }
                else
                {
                    _message = "The file doesn't exist.";
                    return false;
                }
            }
            else
            {
                _message = "Either file path or file name is empty";
                return false;
            }

            return true;
        }

        /// <summary>
        /// This is the mirror of EncryptData. It subtracts the same 8-position table, leaves the
        /// last byte alone, and the byte wrap undoes EncryptData's wrap: 4 - 10 is stored as 250.
        /// </summary>
        public static string DecryptData(string _data, Encoding _oriencoding)
        {
            int remainder = 0;
            int key = 0;
            int formula = 0;

            byte[] baData = _oriencoding.GetBytes(_data);

            for (key = 0; key < baData.Length - 1; key++)
            {
                remainder = (key + 1) % 8;
                switch (remainder)
                {
                    case 0:
                        formula = 10;
                        break;
                    case 1:
                        formula = 3;
                        break;
                    case 2:
                        formula = 11;
                        break;
                    case 3:
                        formula = 1;
                        break;
                    case 4:
                        formula = 29;
                        break;
                    case 5:
                        formula = 10;
                        break;
                    case 6:
                        formula = 34;
                        break;
                    case 7:
                        formula = 7;
                        break;
                    case 8:
                        formula = 90;
                        break;
                    default:
                        break;
                }
                baData[key] = (byte)(baData[key] - formula);
            }

            return _oriencoding.GetString(baData);
        }

        /// <summary>
        /// Values are truncated in place before they are checked. A field with both flags set
        /// therefore fails the length check only when its length is 0, since 0 disables truncation
        /// yet flags any non-empty value. Only the count of _txtvalue is compared with _fieldnum;
        /// shorter lists throw inside the loop and are reported as an unexpected error.
        /// </summary>
        public static bool JustValidateLength(int _fieldnum, List<string> _txtvalue,
            List<string> _fieldname, List<bool> _validatelength, List<int> _fieldlength,
            List<bool> _truncate, out string _message)
        {

            bool isvalid = true;
            _message = "Validation Summary:";
            int intrunning = 0;
            if (_txtvalue.Count != _fieldnum)
            {
                intrunning += 1;
                _message += "\r\n\tOne of the field is missing.";
                isvalid = false;
            }
            else
            {

                try
                {
                    for (int i = 0; i < _txtvalue.Count; i++)
                    {
                        //Truncate the value
                        if (_truncate[i])
                        {
                            if (_txtvalue[i].Length > _fieldlength[i] && _fieldlength[i] != 0)
                            {
                                _txtvalue[i] = _txtvalue[i].Substring(0, _fieldlength[i]);
                            }
                        }
                        if (_validatelength[i])
                        {
                            if (_txtvalue[i].Length > _fieldlength[i])
                            {
                                intrunning += 1;
                                _message += "\r\n\t" + intrunning + ". Maximum length of " + _fieldname[i] + " is " + _fieldlength[i] + ".";
                            }

                        }
                    }
                }
                catch (Exception ex)
                {
                    intrunning += 1;
                    _message += "\r\n\tUnexpected Error. " + ex.Message;
                    isvalid = false;
                }
            }

            if (intrunning > 0)
            {
                isvalid = false;
            }

            return isvalid;
        }

        public static bool ValidationField(int _fieldnum, List<string> _txtvalue,
            List<string> _fieldname, List<bool> _needvalidate, List<bool> _mandatorycheck, List<string> _datatype, List<bool> onlyPositive,
            List<string> _dataformat,
            List<bool> _validatelength, List<int> _fieldlength, List<string> _regexPattern, out string _message)
        {

            bool isvalid = true;
            _message = "Validation Summary:";
            int intrunning = 0;
            if (_txtvalue.Count != _fieldnum)
            {
                intrunning += 1;
                _message += "\r\n\tOne of the field is missing.";
                isvalid = false;
            }
            else
            {

                // An exception on any field ends the loop and is reported as a single extra error;
                // fields after it go unchecked. Causes include a null value or a list shorter than
                // _txtvalue. Every list is indexed by the same i and must have at least _fieldnum
                // entries.
                try
                {
                    //Check Validation
                    for (int i = 0; i < _txtvalue.Count; i++)
                    {
                        if (_needvalidate[i])
                        {
                            // A missing mandatory value is reported, but the field's remaining
                            // checks still run.
                            if (_mandatorycheck[i])
                            {
                                if (string.IsNullOrEmpty(_txtvalue[i]))
                                {
                                    intrunning += 1;
                                    _message += "\r\n\t" + intrunning + ". " + _fieldname[i] + " is empty.";
                                }
                            }
                            //Check only numeric
                            if (_datatype[i] == "NUMERIC")
                            {
                                if (!string.IsNullOrEmpty(_txtvalue[i]))
                                {
                                    bool isvalidate = true;
                                    string valuestring = _txtvalue[i];
                                    string msg = string.Empty;
                                    //check whether the length greater than 18, if greater than 18 then split
                                    if (valuestring.Length > 18)
                                    {
                                        while (valuestring.Length > 18)
                                        {
                                            string value1 = valuestring.Substring(0, 18);
                                            valuestring = valuestring.Substring(18);
                                            if (!isNumeric(value1, onlyPositive[i], out msg))
                                            {
                                                isvalidate = false;
                                            }
                                        }
                                        //check the remaining tail too
                                        if (isvalidate && !isNumeric(valuestring, onlyPositive[i], out msg))
                                        {
                                            isvalidate = false;
                                        }
                                        if (!isvalidate)
                                        {
                                            intrunning += 1;
                                            _message += "\r\n\t" + intrunning + ". " + _fieldname[i] + msg;
                                        }
                                    }
                                    //if not, than try to convert
                                    else
                                    {
                                        if (!isNumeric(_txtvalue[i], onlyPositive[i], out msg))
                                        {
                                            intrunning += 1;
                                            _message += "\r\n\t" + intrunning + ". " + _fieldname[i] + msg;
                                        }
                                    }
                                }
                            }

                            if (_datatype[i] == "DATETIME")
                            {
                                DateTime converttime = DateTime.Now;
                                // For DATETIME, _dataformat has the form "inputs>output". The
                                // inputs are a '|' list, such as a DateFormatGroup value.
                                // Validation uses only the part before '>'.
                                string[] splitformat = _dataformat[i].Split('>');
                                if (!string.IsNullOrEmpty(_txtvalue[i]))
                                {
                                    if (!isDateFormat(_txtvalue[i], splitformat[0], out converttime))
                                    {
                                        intrunning += 1;
                                        _message += "\r\n\t" + intrunning + ". " + _fieldname[i] + " invalid date format.";
                                    }
                                }
                            }

                            //Check for Regex Pattern issue
                            if (_datatype[i] == "ALPHANUMERIC")
                            {
                                if (_regexPattern != null)
                                {
                                    if (_regexPattern[i] != "NONE")
                                    {
                                        // When the field name contains "email" in any letter case,
                                        // the value is treated as a comma-separated list and each
                                        // entry must match the pattern. An empty entry, such as
                                        // one after a trailing comma, always fails, because
                                        // RegexValidate returns false for empty input. Spaces
                                        // after a comma stay part of the entry.
                                        if (_fieldname[i].ToLower().IndexOf("Email".ToLower()) > -1)
                                        {
                                            string[] _email = _txtvalue[i].Split(',');
                                            for (int j = 0; j < _email.Length; j++)
                                            {
                                                if (!RegexValidate(_email[j], _regexPattern[i]))
                                                {
                                                    intrunning += 1;
                                                    _message += "\r\n\t" + intrunning + ". " + _fieldname[i] + " not a valid Email.";
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // For all other fields the pattern describes forbidden
                                            // content, so a match is the error. An empty value
                                            // never matches.
                                            if (RegexValidate(_txtvalue[i], _regexPattern[i]))
                                            {
                                                intrunning += 1;
                                                _message += "\r\n\t" + intrunning + ". " + _fieldname[i] + " contain invalid character.";
                                            }
                                        }
                                    }
                                }
                            }

                            if (_validatelength[i])
                            {
                                // A NUMERIC value with a decimal point (not in first position) is
                                // allowed one extra character for the point. With a field length
                                // of 5, "123.45" (6 characters) passes but "1234.56" does not.
                                if ((_datatype[i] == "NUMERIC") && _txtvalue[i].IndexOf('.') > 0)
                                {
                                    if (_txtvalue[i].Length > _fieldlength[i] + 1)
                                    {
                                        intrunning += 1;
                                        _message += "\r\n\t" + intrunning + ". Maximum length of " + _fieldname[i] + " is " + _fieldlength[i] + ".";
                                    }
                                }
                                else
                                {
                                    if (_txtvalue[i].Length > _fieldlength[i])
                                    {
                                        intrunning += 1;
                                        _message += "\r\n\t" + intrunning + ". Maximum length of " + _fieldname[i] + " is " + _fieldlength[i] + ".";
                                    }
                                }
                            }

                        }
                    }
                }
                catch (Exception ex)
                {
                    intrunning += 1;
                    _message += "\r\n\tUnexpected Error. " + ex.Message;
                    isvalid = false;
                }
            }

            if (intrunning > 0)
            {
                isvalid = false;
            }

            return isvalid;
        }

        public static bool ValidationField(int _fieldnum, List<FieldInfoValidation> fieldlist, out string _message)
        {

            bool isvalid = true;
            _message = "Validation Summary:";
            int intrunning = 0;
            if (fieldlist.Count != _fieldnum)
            {
                intrunning += 1;
                _message += "\r\n\tOne of the field is missing.";
                isvalid = false;
            }
            else
            {

                try
                {
                    //Check Validation
                    for (int i = 0; i < fieldlist.Count; i++)
                    {
                        // Fields with Validate off are skipped completely, including the mandatory
                        // and length checks.
                        if (fieldlist[i].Validate == false)
                            continue;

                        if (fieldlist[i].MandatoryCheck)
                        {
                            if (string.IsNullOrEmpty(fieldlist[i].Value))
                            {
                                intrunning += 1;
                                _message += "\r\n\t" + intrunning + ". " + fieldlist[i].FieldName + " is empty.";
                            }
                        }

                        // The length check runs before the blank-value skip below, so a
                        // whitespace-only value still counts against the maximum.
                        if (fieldlist[i].ValidateLength)
                        {
                            if ((fieldlist[i].DataType == "NUMERIC") && fieldlist[i].Value.IndexOf('.') > 0)
                            {
                                if (fieldlist[i].Value.Length > fieldlist[i].FieldLength + 1)
                                {
                                    intrunning += 1;
                                    _message += "\r\n\t" + intrunning + ". Maximum length of " + fieldlist[i].FieldName + " is " + fieldlist[i].FieldLength + ".";
                                }
                            }
                            else
                            {
                                if (fieldlist[i].Value.Length > fieldlist[i].FieldLength)
                                {
                                    intrunning += 1;
                                    _message += "\r\n\t" + intrunning + ". Maximum length of " + fieldlist[i].FieldName + " is " + fieldlist[i].FieldLength + ".";
                                }
                            }
                        }

                        // Values that are empty after Trim skip the type and pattern checks. A
                        // null Value throws at the length check or here, and the catch ends
                        // validation.
                        if (string.IsNullOrEmpty(fieldlist[i].Value.Trim()))
                            continue;
                        //Check only numeric
                        if (fieldlist[i].DataType == "NUMERIC")
                        {
                            bool isvalidate = true;
                            string valuestring = fieldlist[i].Value;
                            string msg = string.Empty;
                            //check whether the length greater than 18, if greater than 18 then split
                            if (valuestring.Length > 18)
                            {
                                while (valuestring.Length > 18)
                                {
                                    string value1 = valuestring.Substring(0, 18);
                                    valuestring = valuestring.Substring(18);
                                    if (!isNumeric(value1, fieldlist[i].PositiveOnly, out msg))
                                    {
                                        isvalidate = false;
                                    }
                                }
                                //check the remaining tail too
                                if (isvalidate && !isNumeric(valuestring, fieldlist[i].PositiveOnly, out msg))
                                {
                                    isvalidate = false;
                                }
                                if (!isvalidate)
                                {
                                    intrunning += 1;
                                    _message += "\r\n\t" + intrunning + ". " + fieldlist[i].FieldName + msg;
                                }
                            }
                            //if not, than try to convert
                            else
                            {
                                if (!isNumeric(fieldlist[i].Value, fieldlist[i].PositiveOnly, out msg))
                                {
                                    intrunning += 1;
                                    _message += "\r\n\t" + intrunning + ". " + fieldlist[i].FieldName + msg;
                                }
                            }
                        }
                        if (fieldlist[i].DataType == "DATETIME")
                        {
                            DateTime converttime = DateTime.Now;
                            string[] splitformat = fieldlist[i].DataFormat.Split('>');
                            if (!isDateFormat(fieldlist[i].Value, splitformat[0], out converttime))
                            {
                                intrunning += 1;
                                _message += "\r\n\t" + intrunning + ". " + fieldlist[i].FieldName + " invalid date format.";
                            }

                        }

                        //Check for Regex Pattern issue
                        if (fieldlist[i].DataType == "ALPHANUMERIC")
                        {
                            // This null test looks only at the first field's RegexPattern, and
                            // that one result decides whether pattern checks run for every field.
                            if (fieldlist.Select(s => s.RegexPattern).FirstOrDefault() != null)
                            {
                                if (fieldlist[i].RegexPattern != "NONE")
                                {
                                    if (fieldlist[i].FieldName.ToLower().IndexOf("Email".ToLower()) > -1)
                                    {
                                        string[] _email = fieldlist[i].Value.Split(',');
                                        for (int j = 0; j < _email.Length; j++)
                                        {
                                            if (!RegexValidate(_email[j], fieldlist[i].RegexPattern))
                                            {
                                                intrunning += 1;
                                                _message += "\r\n\t" + intrunning + ". " + fieldlist[i].FieldName + " not a valid Email.";
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (RegexValidate(fieldlist[i].Value, fieldlist[i].RegexPattern))
                                        {
                                            intrunning += 1;
                                            _message += "\r\n\t" + intrunning + ". " + fieldlist[i].FieldName + " contain invalid character.";
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    intrunning += 1;
                    _message += "\r\n\tUnexpected Error. " + ex.Message;
                    isvalid = false;
                }
            }

            if (intrunning > 0)
            {
                isvalid = false;
            }

            return isvalid;
        }

        /// <summary>
        /// Rewrites the entries of _txtvalue in place. Changes made before an exception are kept
        /// even though false is returned.
        /// </summary>
        public static bool ReformatData(int _fieldnum, List<string> _txtvalue,
            List<bool> _needformat, List<string> _datatype, List<bool> _needconvert,
            List<string> _dataformat, List<int> _fieldlength, List<bool> _truncate, out string _message)
        {

            bool isvalid = true;
            _message = "Validation Summary:";
            int intrunning = 0;
            if (_txtvalue.Count != _fieldnum)
            {
                intrunning += 1;
                _message += "\r\n\tOne of the field is missing.";
                isvalid = false;
            }
            else
            {

                try
                {
                    //Check Validation
                    for (int i = 0; i < _txtvalue.Count; i++)
                    {
                        if (_needformat[i])
                        {
                            if (!string.IsNullOrEmpty(_txtvalue[i]))
                            {
                                if (_needconvert[i])
                                {
                                    if (_datatype[i] == "NUMERIC")
                                    {
                                        // Removes thousands commas, multiplies by the integer in
                                        // _dataformat, and truncates toward zero. "1,234.567" with
                                        // "100" gives "123456". A result outside the long range,
                                        // or a non-integer _dataformat, throws and is reported
                                        // through the catch.
                                        _txtvalue[i] = ((Int64)(Convert.ToDecimal(_txtvalue[i].Replace(",", string.Empty)) * Convert.ToInt32(_dataformat[i]))).ToString();
                                    }
                                    else if (_datatype[i] == "DATETIME")
                                    {
                                        DateTime converttime = DateTime.Now;
                                        string[] splitformat = _dataformat[i].Split('>');
                                        // A date that matches neither the input patterns nor the
                                        // current culture is left unchanged, with no error. A
                                        // format without '>' throws only once a date has parsed.
                                        if (isDateFormat(_txtvalue[i], splitformat[0], out converttime))
                                        {
                                            _txtvalue[i] = converttime.ToString(splitformat[1]);
                                        }
                                    }
                                }
                                else
                                {
                                    if (_datatype[i] == "NUMERIC")
                                    {
                                        //Check only numeric
                                        if (Convert.ToInt32(_dataformat[i]) > 0)
                                        {
                                            _txtvalue[i] = FormatDecimaltoString(_txtvalue[i], Convert.ToInt32(_dataformat[i]), false);
                                        }
                                    }
                                }
                                //Truncate the value
                                if (_truncate[i])
                                {
                                    if (_txtvalue[i].Length > _fieldlength[i] && _fieldlength[i] != 0)
                                    {
                                        _txtvalue[i] = _txtvalue[i].Substring(0, _fieldlength[i]);
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    intrunning += 1;
                    _message += "\r\n\tUnexpected Error. " + ex.Message;
                    isvalid = false;
                }
            }

            if (intrunning > 0)
            {
                isvalid = false;
            }

            return isvalid;
        }

        public static bool ReformatData(int _fieldnum, List<FieldInfoValidation> fieldlist, out string _message)
        {

            bool isvalid = true;
            _message = "Validation Summary:";
            int intrunning = 0;
            if (fieldlist.Count != _fieldnum)
            {
                intrunning += 1;
                _message += "\r\n\tOne of the field is missing.";
                isvalid = false;
            }
            else
            {

                try
                {
                    //Check Validation
                    for (int i = 0; i < fieldlist.Count; i++)
                    {
                        if (fieldlist[i].NeedFormat == false)
                            continue;

                        if (string.IsNullOrEmpty(fieldlist[i].Value))
                            continue;
                        //Truncate the value
                        if (fieldlist[i].Value.Length > fieldlist[i].FieldLength && fieldlist[i].FieldLength != 0 && fieldlist[i].Truncate)
                        {
                            fieldlist[i].Value = fieldlist[i].Value.Substring(0, fieldlist[i].FieldLength);
                        }

                        if (fieldlist[i].NeedConvert)
                        {
                            if (fieldlist[i].DataType == "NUMERIC")
                            {
                                // Same scaling as the list overload: commas are removed, the value
                                // is multiplied by the integer DataFormat, and the result is
                                // truncated toward zero.
                                fieldlist[i].Value = ((Int64)(Convert.ToDecimal(fieldlist[i].Value.Replace(",", string.Empty)) * Convert.ToInt32(fieldlist[i].DataFormat))).ToString();
                            }
                            else if (fieldlist[i].DataType == "DATETIME")
                            {
                                DateTime converttime = DateTime.Now;
                                string[] splitformat = fieldlist[i].DataFormat.Split('>');
                                if (isDateFormat(fieldlist[i].Value, splitformat[0], out converttime))
                                {
                                    fieldlist[i].Value = converttime.ToString(splitformat[1]);
                                }
                            }
                        }
                        else
                        {
                            if (fieldlist[i].DataType == "NUMERIC")
                            {
                                //Check only numeric
                                if (Convert.ToInt32(fieldlist[i].DataFormat) > 0)
                                {
                                    fieldlist[i].Value = FormatDecimaltoString(fieldlist[i].Value, Convert.ToInt32(fieldlist[i].DataFormat), false);
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    intrunning += 1;
                    _message += "\r\n\tUnexpected Error. " + ex.Message;
                    isvalid = false;
                }
            }

            if (intrunning > 0)
            {
                isvalid = false;
            }

            return isvalid;
        }

        /// <summary>
        /// A null or empty value never matches, whatever the pattern.
        /// </summary>
        private static bool RegexValidate(string _value, string _regexPattern)
        {
            bool isvalid = false;
            if (!string.IsNullOrEmpty(_value))
            {
                isvalid = Regex.IsMatch(_value, _regexPattern);
            }
            return isvalid;
        }

        /// <summary>
        /// Builds one fixed-width line from parallel lists and appends it only when every field
        /// succeeds. Padding never shortens, so an overlong value widens the line. A field whose
        /// padding is neither RIGHT nor LEFT adds nothing to the line, which shifts all later
        /// columns.
        /// </summary>
        public static bool GenerateDetail(int _fieldnum, StringBuilder _strbuilder, List<string> _strvalue,
            List<int> _strlength, List<char> _strpattern, List<string> _strpadding, List<bool> _padspace, out string _message)
        {
            bool isvalid = true;
            _message = string.Empty;
            int intrunning = 0;

            if (_strvalue.Count != _fieldnum)
            {
                intrunning += 1;
                _message = "One of the field is missing.";
                isvalid = false;
            }
            else
            {

                try
                {
                    string builder = string.Empty;
                    for (int i = 0; i < _strvalue.Count; i++)
                    {
                        if (_strpadding[i] == Element.Right)
                        {
                            // A whitespace pattern character pads with spaces. With _padspace set,
                            // an empty value is padded with spaces instead of the pattern.
                            if (_strpattern[i].ToString().Trim() != string.Empty)
                            {
                                if (_padspace[i] && string.IsNullOrEmpty(_strvalue[i]))
                                {
                                    builder += (_strvalue[i].PadRight(_strlength[i]));
                                }
                                else
                                {
                                    builder += (_strvalue[i].PadRight(_strlength[i], _strpattern[i]));
                                }
                            }
                            else
                            {
                                builder += (_strvalue[i].PadRight(_strlength[i]));
                            }
                        }
                        else if (_strpadding[i] == Element.Left)
                        {
                            if (_strpattern[i].ToString().Trim() != string.Empty)
                            {
                                if (_padspace[i] && string.IsNullOrEmpty(_strvalue[i]))
                                {
                                    builder += (_strvalue[i].PadLeft(_strlength[i]));
                                }
                                else
                                {
                                    builder += (_strvalue[i].PadLeft(_strlength[i], _strpattern[i]));
                                }
                            }
                            else
                            {
                                builder += (_strvalue[i].PadLeft(_strlength[i]));
                            }
                        }
                    }
                    _strbuilder.AppendLine(builder);
                }
                catch (Exception ex)
                {
                    intrunning += 1;
                    _message = "Unexpected Error. " + ex.Message;
                    isvalid = false;
                }
            }

            return isvalid;
        }

        /// <summary>
        /// Joins the field values with seperator into one line, so "A" and "B" with "|" give "A|B".
        /// Here PadSpace turns padding on, and without it the value is written unchanged. A padding
        /// position other than RIGHT or LEFT leaves the value unpadded.
        /// </summary>
        public static bool GenerateDetailSeperator(int _fieldnum, StringBuilder _strbuilder, List<FieldInfoOutput> fieldlist,
            string seperator, out string _message)
        {
            bool isvalid = true;
            _message = string.Empty;
            int intrunning = 0;

            if (fieldlist.Count != _fieldnum)
            {
                intrunning += 1;
                _message = "One of the field is missing.";
                isvalid = false;
            }
            else
            {

                try
                {
                    string builder = string.Empty;
                    List<string> _strlist = new List<string>();

                    //Loop Start Here
                    for (int i=0; i < fieldlist.Count; i++)
                    {
                        string _value = fieldlist[i].Value;
                        bool _padspace = fieldlist[i].PadSpace;
                        char _pattern = fieldlist[i].PadPattern;
                        int _length = fieldlist[i].PadLength;
                        string _padding = fieldlist[i].PaddingPosition;
                        bool _spacenumber = fieldlist[i].PadSpaceIfEmptyNumber;
                        //if the place char convert into space then add the value directly
                        if (!_padspace)
                        {
                            _strlist.Add(_value);
                        }
                        else
                        {
                            // An empty value with PadSpaceIfEmptyNumber set becomes PadLength
                            // spaces, whatever the pattern. The single '&' evaluates both sides,
                            // which makes no difference here.
                            if ((string.IsNullOrEmpty(_value)) & _spacenumber)
                            {
                                _strlist.Add(_value.PadRight(_length));
                            }
                            else
                            {
                                if (_padding == Element.Right)
                                {
                                    _value = _pattern.ToString().Trim() != string.Empty ? _value.PadRight(_length, _pattern) : _value.PadRight(_length);
                                }
                                else if (_padding == Element.Left)
                                {
                                    _value = _pattern.ToString().Trim() != string.Empty ? _value.PadLeft(_length, _pattern) : _value.PadLeft(_length);
                                }
                                _strlist.Add(_value);
                            }
                        }

                    }//Loop End Here
                    _strbuilder.AppendLine(string.Join(seperator, _strlist));
                }
                catch (Exception ex)
                {
                    intrunning += 1;
                    _message = "Unexpected Error. " + ex.Message;
                    isvalid = false;
                }
            }

            return isvalid;
        }
    }
}
