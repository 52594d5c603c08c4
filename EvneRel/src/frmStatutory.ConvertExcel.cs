/*
 * Reads one worksheet of an Excel workbook row by row and stages its values into up to four
 * DataTables (EPF, SOCSO, LHDN, ZAKAT), one for each ticked check box on the form. ConvertExcel
 * first builds the empty tables and opens the workbook through ExcelStartUp. It then requires
 * complete field-name and numeric field-length header rows, and uses twenty per-column rule lists
 * to drive clsCom.ValidationField and clsCom.ReformatData on each data row. Each ticked output
 * then maps template columns into its own slot order and checks widths with JustValidateLength;
 * EPF and LHDN also build fixed-width detail text through GenerateDetail. Counts and amount totals
 * accumulate in form members, every logged error takes the next ReadError number, and each exit
 * path releases Excel through KillExcel.
 */
#pragma warning disable RECS0165

using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

namespace EvneRel
{
    public partial class frmStatutory : Form
    {
        /// <summary>
        /// Returns false, with a message in _status, when the workbook can't be opened, the sheet
        /// has too few columns or header rows, a header cell is empty or non-numeric, or any
        /// exception escapes. Otherwise it returns true after the last row, even if single rows
        /// were logged as errors, because row errors only go to errorMessageExcel and ReadError. It
        /// reads form members such as ExcelFile, xlsRange, thisSheet, ExcelColumnCount,
        /// fieldnamerow, fieldlengthrow, excelstartread and PaymentDate, and it adds to the count
        /// and total members without resetting them here.
        /// </summary>
        private bool ConvertExcel(string _tabname, out string _status)
        {
            #region Define header

            // Each output table is created only when its check box is ticked, and the row loop
            // adds rows only under the same check, so an unticked output's table is not touched
            // here. The nine EPF columns are filled by position from the nine values in
            // strEPFvalue, so the column names don't decide placement: EMPRAMT receives template
            // index 13, EMPEAMT index 12 and WAGES index 11.
            if (chk1EPF.Checked)
            {
                dtEPF = new DataTable();
                dtEPF.Columns.Add("RECNO");
                dtEPF.Columns.Add("EPFNO");
                dtEPF.Columns.Add("ICNO");
                dtEPF.Columns.Add("NAME1");
                dtEPF.Columns.Add("NAME2");
                dtEPF.Columns.Add("STAFFID");
                dtEPF.Columns.Add("EMPRAMT");
                dtEPF.Columns.Add("EMPEAMT");
                dtEPF.Columns.Add("WAGES");
            }

            // Nine columns, but the SOCSO value list holds only eight entries. The first eight
            // columns are filled by position, and the last column, SOCSOID, is set by name from
            // template index 14.
            if (chk2SOCSO.Checked)
            {
                dtSOCSO = new DataTable();
                dtSOCSO.Columns.Add("EMPRCODE");
                dtSOCSO.Columns.Add("MYCOID");
                dtSOCSO.Columns.Add("EMPEIC");
                dtSOCSO.Columns.Add("NAME");
                dtSOCSO.Columns.Add("CONTRI");
                dtSOCSO.Columns.Add("AMT");
                dtSOCSO.Columns.Add("EMPEDATE");
                dtSOCSO.Columns.Add("EMPESTATUS");
                dtSOCSO.Columns.Add("SOCSOID");
            }

            // Twelve columns, matching the twelve LHDN values by position. FILLER always receives
            // a single space, and PCB and CP38 receive template indexes 9 and 7.
            if (chk3LHDN.Checked)
            {
                dtLHDN = new DataTable();
                dtLHDN.Columns.Add("RECTYPE");
                dtLHDN.Columns.Add("TAXREFNO");
                dtLHDN.Columns.Add("WIFE");
                dtLHDN.Columns.Add("NAME");
                dtLHDN.Columns.Add("OLDIC");
                dtLHDN.Columns.Add("FILLER");
                dtLHDN.Columns.Add("ICNO");
                dtLHDN.Columns.Add("PASSPORT");
                dtLHDN.Columns.Add("COUNTRY");
                dtLHDN.Columns.Add("PCB");
                dtLHDN.Columns.Add("CP38");
                dtLHDN.Columns.Add("STAFFID");
            }

            // Six columns, matching the six ZAKAT values by position: record type "D", old IC, new
            // IC, name, amount and pay class.
            if (chk4ZAKAT.Checked)
            {
                dtZAKAT = new DataTable();
                dtZAKAT.Columns.Add("RECTYPE");
                dtZAKAT.Columns.Add("OLDIC");
                dtZAKAT.Columns.Add("ICNO");
                dtZAKAT.Columns.Add("NAME");
                dtZAKAT.Columns.Add("AMOUNT");
                dtZAKAT.Columns.Add("PAYCLASS");
            }
            #endregion

            // ExcelStartUp receives the file path and the tab name and reports through _status. On
            // failure, KillExcel's own status is discarded with out _, so the caller still sees
            // ExcelStartUp's message.
            _status = string.Empty;
            if (!ExcelStartUp(ExcelFile.FullName, _tabname, out _status))
            {
                KillExcel(xlsApp, xlsWB, xlsWSs, out _);
                return false;
            }

            // Everything from here on, including the Excel cell reads and the Convert.ToInt64,
            // Convert.ToInt32 and Convert.ToDecimal calls, runs inside this try. A malformed cell
            // value therefore ends the whole run through the catch block rather than being logged
            // as one row error.
            try
            {
                #region Load Fixed Column
                // The used range must span at least 18 columns before anything is read. Otherwise
                // the matching else branch sets the status, releases Excel and returns false.
                if (xlsRange.Columns.Count >= 18)
                {
                    #region Set Header Info
                    //Define the field info
                    //At least have validation checking
                    needvalidate = new List<bool>();
                    mandatorycheck = new List<bool>();
                    datatype = new List<string>();
                    onlypositive = new List<bool>();
                    needconvert = new List<bool>();
                    dataformat = new List<string>();
                    validatelength = new List<bool>();
                    truncate = new List<bool>();
                    regexPattern = new List<string>();
                    // These rule lists are parallel. Entry i in each list describes zero-based
                    // template column i, and twenty entries (0 to 19) are added in column order,
                    // so they line up with fieldname, fieldlength and txtvalue built later. Entry
                    // 0 is the only one with needvalidate and mandatorycheck both true; every
                    // other column is passed to ValidationField with both false.
                    needvalidate.Add(true);
                    mandatorycheck.Add(true);
                    datatype.Add("ALPHANUMERIC");
                    onlypositive.Add(false);
                    needformat.Add(true);
                    needconvert.Add(false);
                    dataformat.Add("NONE");
                    validatelength.Add(true);
                    truncate.Add(false);
                    regexPattern.Add("NONE");

                    //checking staffid - (1)
                    needvalidate.Add(false);
                    mandatorycheck.Add(false);
                    datatype.Add("ALPHANUMERIC");
                    onlypositive.Add(false);
                    needformat.Add(true);
                    needconvert.Add(false);
                    dataformat.Add("NONE");
                    validatelength.Add(true);
                    truncate.Add(false);
                    regexPattern.Add("NONE");

                    //checking oldicno - (2)
                    needvalidate.Add(false);
                    mandatorycheck.Add(false);
                    datatype.Add("ALPHANUMERIC");
                    onlypositive.Add(false);
                    needformat.Add(true);
                    needconvert.Add(false);
                    dataformat.Add("NONE");
                    validatelength.Add(true);
                    truncate.Add(false);
                    regexPattern.Add("NONE");

                    //checking icnew - (3)
                    needvalidate.Add(false);
                    // The identifier-like NUMERIC columns 3, 5, 8 and 10 all use dataformat "-1"
                    // with needconvert false. This keeps them apart from the amount columns, which
                    // are converted.
                    mandatorycheck.Add(false);
                    datatype.Add("NUMERIC");
                    onlypositive.Add(false);
                    needformat.Add(true);
                    needconvert.Add(false);
                    dataformat.Add("-1");
                    validatelength.Add(true);
                    truncate.Add(false);
                    regexPattern.Add("NONE");

                    //checking passportno - (4)
                    needvalidate.Add(false);
                    mandatorycheck.Add(false);
                    datatype.Add("ALPHANUMERIC");
                    onlypositive.Add(false);
                    needformat.Add(true);
                    needconvert.Add(false);
                    dataformat.Add("NONE");
                    validatelength.Add(true);
                    truncate.Add(false);
                    regexPattern.Add("NONE");

                    //checking taxrefno - (5)
                    needvalidate.Add(false);
                    mandatorycheck.Add(false);
                    datatype.Add("NUMERIC");
                    onlypositive.Add(false);
                    needformat.Add(true);
                    needconvert.Add(false);
                    dataformat.Add("-1");
                    validatelength.Add(true);
                    truncate.Add(false);
                    regexPattern.Add("NONE");

                    //checking country - (6)
                    needvalidate.Add(false);
                    mandatorycheck.Add(false);
                    datatype.Add("ALPHANUMERIC");
                    onlypositive.Add(false);
                    needformat.Add(true);
                    needconvert.Add(false);
                    dataformat.Add("NONE");
                    validatelength.Add(true);
                    truncate.Add(false);
                    regexPattern.Add("NONE");

                    //checking cp38 - (7)
                    needvalidate.Add(false);
                    // The amount columns 7, 9, 11, 12, 13 and 15 are the NUMERIC entries with
                    // needconvert true and dataformat "100". How they are converted is up to
                    // clsCom.ReformatData. However, the later Convert.ToInt64 calls on these
                    // columns need whole-number strings in txtvalue; a value such as "12.50" at
                    // that point throws, and the catch block ends the run.
                    mandatorycheck.Add(false);
                    datatype.Add("NUMERIC");
                    onlypositive.Add(false);
                    needformat.Add(true);
                    needconvert.Add(true);
                    dataformat.Add("100");
                    validatelength.Add(true);
                    truncate.Add(false);
                    regexPattern.Add("NONE");

                    //checking wifeicno - (8)
                    needvalidate.Add(false);
                    mandatorycheck.Add(false);
                    datatype.Add("NUMERIC");
                    onlypositive.Add(false);
                    needformat.Add(true);
                    needconvert.Add(false);
                    dataformat.Add("-1");
                    validatelength.Add(true);
                    truncate.Add(false);
                    regexPattern.Add("NONE");

                    //checking lhdnpcb - (9)
                    needvalidate.Add(false);
                    mandatorycheck.Add(false);
                    datatype.Add("NUMERIC");
                    onlypositive.Add(false);
                    needformat.Add(true);
                    needconvert.Add(true);
                    dataformat.Add("100");
                    validatelength.Add(true);
                    truncate.Add(false);
                    regexPattern.Add("NONE");

                    //checking epfno - (10)
                    needvalidate.Add(false);
                    mandatorycheck.Add(false);
                    datatype.Add("NUMERIC");
                    onlypositive.Add(false);
                    needformat.Add(true);
                    needconvert.Add(false);
                    dataformat.Add("-1");
                    validatelength.Add(true);
                    truncate.Add(false);
                    regexPattern.Add("NONE");

                    //checking epfsal - (11)
                    needvalidate.Add(false);
                    mandatorycheck.Add(false);
                    datatype.Add("NUMERIC");
                    onlypositive.Add(false);
                    needformat.Add(true);
                    needconvert.Add(true);
                    dataformat.Add("100");
                    validatelength.Add(true);
                    truncate.Add(false);
                    regexPattern.Add("NONE");

                    //checking epfac - (12)
                    needvalidate.Add(false);
                    mandatorycheck.Add(false);
                    datatype.Add("NUMERIC");
                    onlypositive.Add(false);
                    needformat.Add(true);
                    needconvert.Add(true);
                    dataformat.Add("100");
                    validatelength.Add(true);
                    truncate.Add(false);
                    regexPattern.Add("NONE");

                    //checking epfemp - (13)
                    needvalidate.Add(false);
                    mandatorycheck.Add(false);
                    datatype.Add("NUMERIC");
                    onlypositive.Add(false);
                    needformat.Add(true);
                    needconvert.Add(true);
                    dataformat.Add("100");
                    validatelength.Add(true);
                    truncate.Add(false);
                    regexPattern.Add("NONE");

                    // Entries 14 to 19 carry no label comment. By their use further down, 14 is
                    // the SOCSO ID, 15 the SOCSO amount, 16 the SOCSO date, 17 the SOCSO status,
                    // 18 the ZAKAT amount and 19 the ZAKAT pay class.
                    needvalidate.Add(false);
                    mandatorycheck.Add(false);
                    datatype.Add("ALPHANUMERIC");
                    onlypositive.Add(false);
                    needformat.Add(true);
                    needconvert.Add(false);
                    dataformat.Add("NONE");
                    validatelength.Add(true);
                    truncate.Add(false);
                    regexPattern.Add("NONE");

                    needvalidate.Add(false);
                    mandatorycheck.Add(false);
                    datatype.Add("NUMERIC");
                    onlypositive.Add(false);
                    needformat.Add(true);
                    needconvert.Add(true);
                    dataformat.Add("100");
                    validatelength.Add(true);
                    truncate.Add(false);
                    regexPattern.Add("NONE");

                    // Column 16 is the only DATETIME entry and the only one with validatelength
                    // false. Its dataformat string lists four .NET date patterns separated by '|',
                    // followed by one pattern after '>'. The eight characters of ddMMyyyy match
                    // the 8-wide SOCSO date slot defined below.
                    needvalidate.Add(false);
                    mandatorycheck.Add(false);
                    datatype.Add("DATETIME");
                    onlypositive.Add(false);
                    needformat.Add(true);
                    needconvert.Add(true);
                    dataformat.Add("dd/MM/yy|dd/MM/yyyy|d/M/yy|d/M/yyyy>ddMMyyyy");
                    validatelength.Add(false);
                    truncate.Add(false);
                    regexPattern.Add("NONE");

                    needvalidate.Add(false);
                    mandatorycheck.Add(false);
                    datatype.Add("ALPHANUMERIC");
                    onlypositive.Add(false);
                    needformat.Add(true);
                    needconvert.Add(false);
                    dataformat.Add("NONE");
                    validatelength.Add(true);
                    truncate.Add(false);
                    regexPattern.Add("NONE");

                    // Column 18, later the ZAKAT amount, is NUMERIC with dataformat "2" and
                    // needconvert false. Unlike the other amounts, it is later summed with
                    // Convert.ToDecimal, so a value with decimals does not throw there.
                    needvalidate.Add(false);
                    mandatorycheck.Add(false);
                    datatype.Add("NUMERIC");
                    onlypositive.Add(false);
                    needformat.Add(true);
                    needconvert.Add(false);
                    dataformat.Add("2");
                    validatelength.Add(true);
                    truncate.Add(false);
                    regexPattern.Add("NONE");


                    needvalidate.Add(false);
                    mandatorycheck.Add(false);
                    datatype.Add("ALPHANUMERIC");
                    onlypositive.Add(false);
                    needformat.Add(true);
                    needconvert.Add(false);
                    dataformat.Add("NONE");
                    validatelength.Add(true);
                    truncate.Add(false);
                    regexPattern.Add("NONE");
                    #endregion

                    // The sheet must reach at least topfieldrow rows before the header rows are
                    // read. Otherwise the else branch near the end reports an error at the top
                    // rows and returns false.
                    if (xlsRange.Rows.Count >= topfieldrow)
                    {
                        #region Read Top Field Name and Length
                        // Both flags start true and can only be cleared, so a single empty or null
                        // cell in either header row, in any of the ExcelColumnCount columns, fails
                        // that check. The loop scans every column, so both problems are detected
                        // in one pass.
                        bool chkfieldlen = true;
                        bool chkfieldname = true;

                        for (int i = 1; i <= ExcelColumnCount; i++)
                        {
                            if (xlsRange.Cells[fieldlengthrow, i].Value == null)
                                chkfieldlen = false;
                            else if (string.IsNullOrEmpty(xlsRange.Cells[fieldlengthrow, i].Value.ToString()))
                                chkfieldlen = false;
                            if (xlsRange.Cells[fieldnamerow, i].Value == null)
                                chkfieldname = false;
                            else if (string.IsNullOrEmpty(xlsRange.Cells[fieldnamerow, i].Value.ToString()))
                                chkfieldname = false;
                        }

                        // Each missing header kind is logged once, whichever columns caused it,
                        // and each log increments ReadError so every message gets the next
                        // sequence number.
                        if (!chkfieldlen || !chkfieldname)
                        {
                            if (!chkfieldlen)
                            {
                                ReadError += 1;
                                errorMessageExcel(
                                    ReadError.ToString(),
                                    ExcelFile.Name,
                                    thisSheet.Name,
                                    "1",
                                    "There is missing field length."
                                );
                            }

                            if (!chkfieldname)
                            {
                                ReadError += 1;
                                errorMessageExcel(
                                    ReadError.ToString(),
                                    ExcelFile.Name,
                                    thisSheet.Name,
                                    "4",
                                    "There is missing field name."
                                );
                            }

                            // KillExcel writes to _status here, but the next line replaces it, so
                            // the caller always sees the template message.
                            KillExcel(xlsApp, xlsWB, xlsWSs, out _status);
                            _status = "Either field name or field length is empty. Please download the latest template.";
                            return false;
                        }

                        //Read Field Name
                        //Remove special characters LF(10) and TAB(9)
                        char[] specialChars = new char[] { (char)10, (char)9 };
                        char spaceChar = ' ';
                        // fieldname[c - 1] holds the header of Excel column c, trimmed and passed
                        // through ReplaceSpecialCharacter with the LF and TAB characters and a
                        // space. The null checks above guarantee every Value here is non-null, so
                        // ToString cannot fail on a missing cell.
                        fieldname = new List<string>();
                        for (int c = 1; c <= ExcelColumnCount; c++)
                            fieldname.Add(ReplaceSpecialCharacter(xlsRange.Cells[fieldnamerow, c].Value.ToString().Trim(), specialChars, spaceChar));

                        //Read Field Length
                        fieldlength = new List<int>();
                        // chkfieldlen is reused: having passed the emptiness check, it now records
                        // whether every length cell is numeric according to clsCom.isNumeric.
                        chkfieldlen = true;
                        string lenres = String.Empty;
                        for (int c = 1; c <= ExcelColumnCount; c++)
                        {
                            // The numeric check is made on the trimmed text, but the stored length
                            // comes from Convert.ToInt32 on the raw cell value. For a cell holding
                            // 10, the check sees "10" and the list receives 10.
                            if (!clsCom.isNumeric(xlsRange.Cells[fieldlengthrow, c].Value.ToString().Trim(), false, out lenres))
                            {
                                chkfieldlen = false;
                                ReadError += 1;
                                errorMessageExcel(
                                   ReadError.ToString(),
                                   ExcelFile.Name,
                                   thisSheet.Name,
                                   "1",
                                   "Field length of " + fieldname[c - 1] + " not a valid numeric."
                               );
                            }
                            else
                                fieldlength.Add(Convert.ToInt32(xlsRange.Cells[fieldlengthrow, c].Value));
                        }

                        // When a length fails, fieldlength is shorter than fieldname and its
                        // entries no longer line up by column. Returning here keeps that list from
                        // being used.
                        if (!chkfieldlen)
                        {
                            KillExcel(xlsApp, xlsWB, xlsWSs, out _status);
                            _status = "One or more field length not valid numeric.";
                            return false;
                        }
                        #endregion

                        #region Define Text File Field Positioning
                        //EPF Header

                        //1
                        List<string> strEPFfieldname = new List<string>();
                        // Each output format is described by parallel slot lists: index i in the
                        // name, needvalidate, length, validatelength, pattern, padding and
                        // padspace lists all describe output slot i. The name, needvalidate and
                        // validatelength lists are locals used only by JustValidateLength. The
                        // length, pattern, padding and padspace lists are form members and stay
                        // set after this method returns.
                        List<bool> strEPFneedvalidate = new List<bool>();
                        strEPFlength = new List<int>();
                        List<bool> strEPFvalidatelength = new List<bool>();
                        strEPFpattern = new List<char>();
                        strEPFpadding = new List<string>();
                        strEPFpadspace = new List<bool>();

                        //Add the header field attributes
                        strEPFfieldname.Add("Record ID");
                        strEPFneedvalidate.Add(true);
                        strEPFlength.Add(2);
                        strEPFvalidatelength.Add(false);
                        strEPFpattern.Add('0');
                        strEPFpadding.Add("LEFT");
                        strEPFpadspace.Add(false);

                        // The EPF number width comes from the template's field-length row, so
                        // changing that header cell changes the output layout.
                        strEPFfieldname.Add(fieldname[10]);
                        strEPFneedvalidate.Add(true);
                        strEPFlength.Add(fieldlength[10]);
                        strEPFvalidatelength.Add(false);
                        strEPFpattern.Add('0');
                        strEPFpadding.Add("LEFT");
                        strEPFpadspace.Add(false);

                        // The IC slot uses a fixed width of 15 rather than the template length of
                        // column 3.
                        strEPFfieldname.Add(fieldname[3]);
                        strEPFneedvalidate.Add(true);
                        strEPFlength.Add(15);
                        strEPFvalidatelength.Add(false);
                        strEPFpattern.Add(' ');
                        strEPFpadding.Add("RIGHT");
                        strEPFpadspace.Add(false);

                        // Either branch adds the same two 40-wide name slots, so the EPF layout
                        // does not depend on the name length. The name itself is split per row
                        // inside the row loop.
                        if (txtvalue[0].Length > 40)
                        {
                            strEPFfieldname.Add("Employee Name Line 1");
                            strEPFneedvalidate.Add(true);
                            strEPFlength.Add(40);
                            strEPFvalidatelength.Add(false);
                            strEPFpattern.Add(' ');
                            strEPFpadding.Add("RIGHT");
                            strEPFpadspace.Add(false);

                            strEPFfieldname.Add("Employee Name Line 2");
                            strEPFneedvalidate.Add(true);
                            strEPFlength.Add(40);
                            strEPFvalidatelength.Add(false);
                            strEPFpattern.Add(' ');
                            strEPFpadding.Add("RIGHT");
                            strEPFpadspace.Add(false);
                        }
                        else
                        {
                            strEPFfieldname.Add("Employee Name Line 1");
                            strEPFneedvalidate.Add(true);
                            strEPFlength.Add(40);
                            strEPFvalidatelength.Add(false);
                            strEPFpattern.Add(' ');
                            strEPFpadding.Add("RIGHT");
                            strEPFpadspace.Add(false);

                            strEPFfieldname.Add("Employee Name Line 2");
                            strEPFneedvalidate.Add(true);
                            strEPFlength.Add(40);
                            strEPFvalidatelength.Add(false);
                            strEPFpattern.Add(' ');
                            strEPFpadding.Add("RIGHT");
                            strEPFpadspace.Add(false);
                        }

                        //20 length
                        strEPFfieldname.Add(fieldname[1]);
                        strEPFneedvalidate.Add(true);
                        strEPFlength.Add(20);
                        strEPFvalidatelength.Add(false);
                        strEPFpattern.Add(' ');
                        strEPFpadding.Add("RIGHT");
                        strEPFpadspace.Add(false);


                        //epfemp = 13
                        strEPFfieldname.Add(fieldname[13]);
                        strEPFneedvalidate.Add(true);
                        strEPFlength.Add(fieldlength[13]);
                        strEPFvalidatelength.Add(false);
                        strEPFpattern.Add('0');
                        strEPFpadding.Add("LEFT");
                        strEPFpadspace.Add(false);

                        //epfac = 12
                        strEPFfieldname.Add(fieldname[12]);
                        strEPFneedvalidate.Add(true);
                        strEPFlength.Add(fieldlength[12]);
                        strEPFvalidatelength.Add(false);
                        strEPFpattern.Add('0');
                        strEPFpadding.Add("LEFT");
                        strEPFpadspace.Add(false);

                        //epfsal = 11
                        strEPFfieldname.Add(fieldname[11]);
                        strEPFneedvalidate.Add(true);
                        strEPFlength.Add(fieldlength[11]);
                        strEPFvalidatelength.Add(false);
                        strEPFpattern.Add('0');
                        strEPFpadding.Add("LEFT");
                        strEPFpadspace.Add(false);


                        //2
                        List<string> strSOCSOfieldname = new List<string>();
                        List<bool> strSOCSOneedvalidate = new List<bool>();
                        strSOCSOlength = new List<int>();
                        List<bool> strSOCSOvalidatelength = new List<bool>();
                        strSOCSOpattern = new List<char>();
                        strSOCSOpadding = new List<string>();
                        strSOCSOpadspace = new List<bool>();

                        // The first two SOCSO slots hold employer data taken from GetCompanyCode,
                        // not from the sheet: 12 characters for the employer code and 20 for the
                        // second value.
                        strSOCSOfieldname.Add("Employer Code");
                        strSOCSOneedvalidate.Add(true);
                        strSOCSOlength.Add(12);
                        strSOCSOvalidatelength.Add(false);
                        strSOCSOpattern.Add(' ');
                        strSOCSOpadding.Add("RIGHT");
                        strSOCSOpadspace.Add(false);

                        strSOCSOfieldname.Add("Myco ID/SSM number");
                        strSOCSOneedvalidate.Add(true);
                        strSOCSOlength.Add(20);
                        strSOCSOvalidatelength.Add(false);
                        strSOCSOpattern.Add(' ');
                        strSOCSOpadding.Add("RIGHT");
                        strSOCSOpadspace.Add(false);

                        //socso ic = 3
                        strSOCSOfieldname.Add(fieldname[3]);
                        strSOCSOneedvalidate.Add(true);
                        strSOCSOlength.Add(12);
                        strSOCSOvalidatelength.Add(false);
                        strSOCSOpattern.Add(' ');
                        strSOCSOpadding.Add("RIGHT");
                        strSOCSOpadspace.Add(false);

                        //name = 0
                        strSOCSOfieldname.Add(fieldname[0]);
                        strSOCSOneedvalidate.Add(true);
                        strSOCSOlength.Add(150);
                        strSOCSOvalidatelength.Add(false);
                        strSOCSOpattern.Add(' ');
                        strSOCSOpadding.Add("RIGHT");
                        strSOCSOpadspace.Add(false);

                        //socso period
                        strSOCSOfieldname.Add("Contribution Period");
                        strSOCSOneedvalidate.Add(true);
                        strSOCSOlength.Add(6);
                        strSOCSOvalidatelength.Add(false);
                        strSOCSOpattern.Add('0');
                        strSOCSOpadding.Add("LEFT");
                        strSOCSOpadspace.Add(false);

                        //socso amount = 15
                        strSOCSOfieldname.Add(fieldname[15]);
                        strSOCSOneedvalidate.Add(true);
                        strSOCSOlength.Add(14);
                        strSOCSOvalidatelength.Add(false);
                        strSOCSOpattern.Add('0');
                        strSOCSOpadding.Add("LEFT");
                        strSOCSOpadspace.Add(false);

                        //socso date = 16
                        strSOCSOfieldname.Add(fieldname[16]);
                        strSOCSOneedvalidate.Add(false);
                        strSOCSOlength.Add(8);
                        strSOCSOvalidatelength.Add(false);
                        strSOCSOpattern.Add(' ');
                        strSOCSOpadding.Add("RIGHT");
                        strSOCSOpadspace.Add(false);

                        //socso status = 17
                        strSOCSOfieldname.Add(fieldname[17]);
                        strSOCSOneedvalidate.Add(true);
                        strSOCSOlength.Add(1);
                        strSOCSOvalidatelength.Add(false);
                        strSOCSOpattern.Add(' ');
                        strSOCSOpadding.Add("RIGHT");
                        strSOCSOpadspace.Add(false);


                        //3
                        List<string> strLHDNfieldname = new List<string>();
                        List<bool> strLHDNneedvalidate = new List<bool>();
                        strLHDNlength = new List<int>();
                        List<bool> strLHDNvalidatelength = new List<bool>();
                        strLHDNpattern = new List<char>();
                        strLHDNpadding = new List<string>();
                        strLHDNpadspace = new List<bool>();
                        // LHDN slots in order: record type (1), tax reference, wife IC, name (60),
                        // old IC (9), filler (3), new IC (12), passport (12), country, PCB, CP38
                        // and staff ID (10). Those left without a number take their width from the
                        // template.
                        strLHDNfieldname.Add("Record Type");
                        strLHDNneedvalidate.Add(true);
                        strLHDNlength.Add(1);
                        strLHDNvalidatelength.Add(false);
                        strLHDNpattern.Add(' ');
                        strLHDNpadding.Add("RIGHT");
                        strLHDNpadspace.Add(false);

                        // The tax reference width comes from the template, zero-padded on the
                        // left.
                        strLHDNfieldname.Add(fieldname[5]);
                        strLHDNneedvalidate.Add(true);
                        strLHDNlength.Add(fieldlength[5]);
                        strLHDNvalidatelength.Add(false);
                        strLHDNpattern.Add('0');
                        strLHDNpadding.Add("LEFT");
                        strLHDNpadspace.Add(false);

                        //wifeicno = 8
                        strLHDNfieldname.Add(fieldname[8]);
                        strLHDNneedvalidate.Add(true);
                        strLHDNlength.Add(fieldlength[8]);
                        strLHDNvalidatelength.Add(false);
                        strLHDNpattern.Add(' ');
                        strLHDNpadding.Add("RIGHT");
                        strLHDNpadspace.Add(false);

                        //name = 0
                        strLHDNfieldname.Add(fieldname[0]);
                        strLHDNneedvalidate.Add(true);
                        strLHDNlength.Add(60);
                        strLHDNvalidatelength.Add(false);
                        strLHDNpattern.Add(' ');
                        strLHDNpadding.Add("RIGHT");
                        strLHDNpadspace.Add(false);

                        //oldic = 2
                        strLHDNfieldname.Add(fieldname[2]);
                        strLHDNneedvalidate.Add(true);
                        strLHDNlength.Add(9);
                        strLHDNvalidatelength.Add(true);
                        strLHDNpattern.Add(' ');
                        strLHDNpadding.Add("RIGHT");
                        strLHDNpadspace.Add(false);

                        //filler
                        strLHDNfieldname.Add("Filler");
                        strLHDNneedvalidate.Add(true);
                        strLHDNlength.Add(3);
                        strLHDNvalidatelength.Add(false);
                        strLHDNpattern.Add(' ');
                        strLHDNpadding.Add("RIGHT");
                        strLHDNpadspace.Add(false);

                        // The dash is removed only from the label passed to JustValidateLength.
                        // The IC value itself comes unchanged from txtvalue[3].
                        strLHDNfieldname.Add(fieldname[3].Replace("-", string.Empty));
                        strLHDNneedvalidate.Add(true);
                        strLHDNlength.Add(12);
                        strLHDNvalidatelength.Add(true);
                        strLHDNpattern.Add(' ');
                        strLHDNpadding.Add("RIGHT");
                        strLHDNpadspace.Add(false);


                        //passport = 4
                        strLHDNfieldname.Add(fieldname[4]);
                        strLHDNneedvalidate.Add(true);
                        strLHDNlength.Add(12);
                        strLHDNvalidatelength.Add(false);
                        strLHDNpattern.Add(' ');
                        strLHDNpadding.Add("RIGHT");
                        strLHDNpadspace.Add(false);

                        //country = 6
                        strLHDNfieldname.Add(fieldname[6]);
                        strLHDNneedvalidate.Add(true);
                        strLHDNlength.Add(fieldlength[6]);
                        strLHDNvalidatelength.Add(true);
                        strLHDNpattern.Add(' ');
                        strLHDNpadding.Add("RIGHT");
                        strLHDNpadspace.Add(false);

                        //lhdnpcb = 9
                        strLHDNfieldname.Add(fieldname[9]);
                        strLHDNneedvalidate.Add(true);
                        strLHDNlength.Add(fieldlength[9]);
                        strLHDNvalidatelength.Add(false);
                        strLHDNpattern.Add('0');
                        strLHDNpadding.Add("LEFT");
                        strLHDNpadspace.Add(false);

                        //cp38 = 7
                        strLHDNfieldname.Add(fieldname[7]);
                        strLHDNneedvalidate.Add(true);
                        strLHDNlength.Add(fieldlength[7]);
                        strLHDNvalidatelength.Add(false);
                        strLHDNpattern.Add('0');
                        strLHDNpadding.Add("LEFT");
                        strLHDNpadspace.Add(false);

                        //staffid = 1
                        strLHDNfieldname.Add(fieldname[1]);
                        strLHDNneedvalidate.Add(true);
                        strLHDNlength.Add(10);
                        strLHDNvalidatelength.Add(false);
                        strLHDNpattern.Add(' ');
                        strLHDNpadding.Add("RIGHT");
                        strLHDNpadspace.Add(false);


                        //4
                        List<string> strZAKATfieldname = new List<string>();
                        List<bool> strZAKATneedvalidate = new List<bool>();
                        strZAKATlength = new List<int>();
                        List<bool> strZAKATvalidatelength = new List<bool>();
                        strZAKATpattern = new List<char>();
                        strZAKATpadding = new List<string>();
                        strZAKATpadspace = new List<bool>();

                        // ZAKAT slots in order: record type (1), old IC (14), new IC (14), name
                        // (40), amount and pay class, with the last two at template widths.
                        strZAKATfieldname.Add("Record Type");
                        strZAKATneedvalidate.Add(true);
                        strZAKATlength.Add(1);
                        strZAKATvalidatelength.Add(false);
                        strZAKATpattern.Add(' ');
                        strZAKATpadding.Add("RIGHT");
                        strZAKATpadspace.Add(false);

                        //old ic
                        strZAKATfieldname.Add(fieldname[2]);
                        strZAKATneedvalidate.Add(true);
                        strZAKATlength.Add(14);
                        strZAKATvalidatelength.Add(true);
                        strZAKATpattern.Add(' ');
                        strZAKATpadding.Add("RIGHT");
                        strZAKATpadspace.Add(false);

                        //new ic
                        strZAKATfieldname.Add(fieldname[3]);
                        strZAKATneedvalidate.Add(true);
                        strZAKATlength.Add(14);
                        strZAKATvalidatelength.Add(true);
                        strZAKATpattern.Add(' ');
                        strZAKATpadding.Add("RIGHT");
                        strZAKATpadspace.Add(false);

                        //name
                        strZAKATfieldname.Add(fieldname[0]);
                        strZAKATneedvalidate.Add(true);
                        strZAKATlength.Add(40);
                        strZAKATvalidatelength.Add(false);
                        strZAKATpattern.Add(' ');
                        strZAKATpadding.Add("RIGHT");
                        strZAKATpadspace.Add(false);

                        //amount
                        strZAKATfieldname.Add(fieldname[18]);
                        strZAKATneedvalidate.Add(true);
                        strZAKATlength.Add(fieldlength[18]);
                        strZAKATvalidatelength.Add(false);
                        strZAKATpattern.Add('0');
                        strZAKATpadding.Add("LEFT");
                        strZAKATpadspace.Add(true);

                        //payclass
                        strZAKATfieldname.Add(fieldname[19]);
                        strZAKATneedvalidate.Add(true);
                        strZAKATlength.Add(fieldlength[19]);
                        strZAKATvalidatelength.Add(false);
                        strZAKATpattern.Add(' ');
                        strZAKATpadding.Add("RIGHT");
                        strZAKATpadspace.Add(false);

                        #endregion

                        #region Loop each rows
                        //Loop each rows
                        bool bCorrect = false;
                        // Data rows are read from excelstartread to the last used row. The loop
                        // also ends early at the first fully empty row.
                        for (int r = excelstartread; r <= xlsRange.Rows.Count; r++)
                        {
                            // rowHasValue is true when the row has at least one
                            // non-null cell. The loop stops at the first such cell.
                            bool rowHasValue = false;
                            for (int c = 1; c <= ExcelColumnCount; c++)
                            {
                                if (xlsRange.Cells[r, c].Value != null)
                                {
                                    rowHasValue = true;
                                    break;
                                }
                            }

                            // The first row with every cell null ends the whole loop, so rows
                            // after a gap in the sheet are never read.
                            if (!rowHasValue)
                                break;


                            if (rowHasValue)
                            {
                                #region Validate all fields
                                // txtvalue is rebuilt for each row with exactly ExcelColumnCount
                                // entries. Index c - 1 holds the trimmed text of column c, so it
                                // lines up with fieldname, fieldlength and the rule lists.
                                txtvalue = new List<string>();
                                for (int c = 1; c <= ExcelColumnCount; c++)
                                {
                                    if (xlsRange.Cells[r, c].Value != null) //not null
                                    {
                                        // For a column whose field name contains "country",
                                        // "MY-Malaysia" is stored as "MY"; a value with no dash is
                                        // kept whole.
                                        if (fieldname[c - 1].ToLower().IndexOf("country") > -1)
                                        {
                                            string strCountry = xlsRange.Cells[r, c].Value.ToString().Trim();
                                            int iDash = strCountry.IndexOf('-');
                                            txtvalue.Add(iDash >= 0 ? strCountry.Substring(0, iDash) : strCountry);
                                        }
                                        else
                                        {
                                            txtvalue.Add(xlsRange.Cells[r, c].Value.ToString().Trim());
                                        }
                                    }
                                    else //empty, just add blank row so that can be consistent validation during inside function.
                                    {
                                        txtvalue.Add(string.Empty);
                                    }
                                }

                                // ValidationField checks the row against the twenty rule lists and
                                // the template lengths; null is passed for its last rule argument.
                                // A failure puts the reason into StatusMessage, which is then
                                // logged against the sheet row number.
                                StatusMessage = string.Empty;
                                //Validation checking.
                                if (!clsCom.ValidationField(
                                    ExcelColumnCount,
                                    txtvalue,
                                    fieldname,
                                    needvalidate,
                                    mandatorycheck,
                                    datatype,
                                    onlypositive,
                                    dataformat,
                                    validatelength,
                                    fieldlength,
                                    null,
                                    out StatusMessage)
                                )
                                {
                                    // A row that fails validation is logged and skipped for all
                                    // four outputs. It adds no counts, totals or table rows.
                                    bCorrect = false;
                                    ReadError += 1;
                                    errorMessageExcel(
                                        ReadError.ToString(),
                                        ExcelFile.Name,
                                        thisSheet.Name,
                                        r.ToString(),
                                        StatusMessage
                                    );
                                }
                                else
                                {
                                    //format data if needed
                                    StatusMessage = string.Empty;
                                    // Reformatting runs only for rows that passed validation,
                                    // using the needformat, needconvert, dataformat and truncate
                                    // lists.
                                    if (!clsCom.ReformatData(
                                        ExcelColumnCount,
                                        txtvalue,
                                        needformat,
                                        datatype,
                                        needconvert,
                                        dataformat,
                                        fieldlength,
                                        truncate,
                                        out StatusMessage)
                                    )
                                    {
                                        // A reformat failure is logged, but the row still goes on
                                        // to the output sections below.
                                        ReadError += 1;
                                        errorMessageExcel(
                                            ReadError.ToString(),
                                            ExcelFile.Name,
                                            thisSheet.Name,
                                            r.ToString(),
                                            StatusMessage
                                        );
                                    }

                                    bCorrect = true;

                                    #region Validate data and write EPF into staging table
                                    // GetCompanyCode is called once per validated row. Only
                                    // entries 6 and 7 of its result are used, as the SOCSO
                                    // employer code and the second employer value.
                                    List<string> sParameterValue = GetCompanyCode();
                                    if (chk1EPF.Checked)
                                    {
                                        // The EPF values are built in the same order as the EPF
                                        // slots: "02", the EPF number, the IC, the two name lines,
                                        // the staff ID, then the amounts from indexes 13, 12 and
                                        // 11.
                                        strEPFvalue = new List<string>();
                                        strEPFvalue.Add("02");
                                        strEPFvalue.Add(txtvalue[10]);
                                        strEPFvalue.Add(txtvalue[3]);
                                        if (txtvalue[0].Length > 40)
                                        {
                                            strEPFvalue.Add(txtvalue[0].Substring(0, 40));
                                            strEPFvalue.Add(txtvalue[0].Substring(40));
                                        }
                                        else
                                        {
                                            strEPFvalue.Add(txtvalue[0]);
                                            strEPFvalue.Add(string.Empty);
                                        }
                                        strEPFvalue.Add(txtvalue[1]);
                                        strEPFvalue.Add(txtvalue[13]);
                                        strEPFvalue.Add(txtvalue[12]);
                                        strEPFvalue.Add(txtvalue[11]);
                                        StatusMessage = string.Empty;
                                        // JustValidateLength compares the nine EPF values with the
                                        // slot widths. A failure is logged and the row adds
                                        // nothing to EPF.
                                        if (!clsCom.JustValidateLength(
                                            9,
                                            strEPFvalue,
                                            strEPFfieldname,
                                            strEPFneedvalidate,
                                            strEPFlength,
                                            strEPFvalidatelength,
                                            out StatusMessage)
                                        )
                                        {
                                            bCorrect = false;
                                            ReadError += 1;
                                            errorMessageExcel(
                                                ReadError.ToString(),
                                                ExcelFile.Name,
                                                thisSheet.Name,
                                                r.ToString(),
                                                StatusMessage
                                            );
                                        }
                                        else
                                        {
                                            // A row enters EPF only when the EPF number and all
                                            // three amounts are non-empty. A row with any of them
                                            // blank is silently left out, with no error logged.
                                            if (!string.IsNullOrEmpty(txtvalue[12]) && !string.IsNullOrEmpty(txtvalue[13]) &&
                                                !string.IsNullOrEmpty(txtvalue[11]) && !string.IsNullOrEmpty(txtvalue[10]))
                                            {
                                                bCorrect = true;
                                                StatusMessage = string.Empty;
                                                // GenerateDetail adds the padded fixed-width line to
                                                // strEPFDetail. If it fails, the error is logged,
                                                // but the counts, totals and table row below are
                                                // still added.
                                                if (!clsCom.GenerateDetail(
                                                    9,
                                                    strEPFDetail,
                                                    strEPFvalue,
                                                    strEPFlength,
                                                    strEPFpattern,
                                                    strEPFpadding,
                                                    strEPFpadspace,
                                                    out StatusMessage)
                                                )
                                                {
                                                    ReadError += 1;
                                                    errorMessageExcel(
                                                        ReadError.ToString(),
                                                        ExcelFile.Name,
                                                        thisSheet.Name,
                                                        r.ToString(),
                                                        StatusMessage
                                                    );
                                                }

                                                // The totals add the whole-number strings.
                                                // EPFHashTotal sums the EPF numbers themselves: rows
                                                // with EPF numbers 12345 and 678 give a hash total
                                                // of 13023.
                                                EPFCount += 1;
                                                EPFEAmount += Convert.ToInt64(txtvalue[12]);
                                                EPFRAmount += Convert.ToInt64(txtvalue[13]);
                                                WagesAmount += Convert.ToInt64(txtvalue[11]);
                                                EPFHashTotal += Convert.ToInt64(txtvalue[10]);

                                                // The values are copied by position into the nine
                                                // EPF columns, so strEPFvalue must stay in the same
                                                // order as the column definitions at the top.
                                                DataRow dRow = dtEPF.NewRow();

                                                for (int icol = 0; icol < strEPFvalue.Count; icol++)
                                                    dRow[icol] = strEPFvalue[icol];

                                                dtEPF.Rows.Add(dRow);
                                            }
                                        }
                                    }

                                    #endregion

                                    #region Validate data and write SOCSO into staging table
                                    if (chk2SOCSO.Checked)
                                    {
                                        // Indexes 6 and 7 of the GetCompanyCode result fill the
                                        // first two SOCSO slots for every row.
                                        string sEmpCode = sParameterValue[6];
                                        string sEmpSSM = sParameterValue[7];


                                        strSOCSOvalue = new List<string>();
                                        strSOCSOvalue.Add(sEmpCode);
                                        strSOCSOvalue.Add(sEmpSSM);

                                        // The identifier falls back in order: the new IC (3) if
                                        // present, else the passport (4), else the old IC (2). If
                                        // all three are empty, an empty string is used.
                                        if (!string.IsNullOrEmpty(txtvalue[3]))
                                            strSOCSOvalue.Add(txtvalue[3]);
                                        else if (!string.IsNullOrEmpty(txtvalue[4]))
                                            strSOCSOvalue.Add(txtvalue[4]);
                                        else
                                            strSOCSOvalue.Add(txtvalue[2]);

                                        strSOCSOvalue.Add(txtvalue[0]);
                                        // Every SOCSO row gets the same period, taken from
                                        // PaymentDate rather than from the sheet.
                                        strSOCSOvalue.Add(PaymentDate.ToString("MMyyyy"));
                                        strSOCSOvalue.Add(txtvalue[15]);
                                        strSOCSOvalue.Add(txtvalue[16]);
                                        strSOCSOvalue.Add(txtvalue[17]);
                                        StatusMessage = string.Empty;
                                        // Eight values are checked here, while the SOCSO table has
                                        // nine columns. The ninth column is filled by name below.
                                        if (!clsCom.JustValidateLength(
                                            8,
                                            strSOCSOvalue,
                                            strSOCSOfieldname,
                                            strSOCSOneedvalidate,
                                            strSOCSOlength,
                                            strSOCSOvalidatelength,
                                            out StatusMessage)
                                        )
                                        {
                                            bCorrect = false;
                                            ReadError += 1;
                                            errorMessageExcel(
                                                ReadError.ToString(),
                                                ExcelFile.Name,
                                                thisSheet.Name,
                                                r.ToString(),
                                                StatusMessage
                                            );
                                        }
                                        else
                                        {
                                            // A row enters SOCSO only when its SOCSO ID (index 14)
                                            // is non-empty. Convert.ToInt64 then requires a
                                            // whole-number amount in index 15; an empty amount
                                            // throws and ends the run through the catch block.
                                            if (!string.IsNullOrEmpty(txtvalue[14]))
                                            {
                                                bCorrect = true;
                                                SOCSOCount += 1;
                                                SOCSOAmount += Convert.ToInt64(txtvalue[15]);

                                                DataRow dRow = dtSOCSO.NewRow();

                                                for (int icol = 0; icol < strSOCSOvalue.Count; icol++)
                                                    dRow[icol] = strSOCSOvalue[icol];

                                                // SOCSOID is the ninth column, which the positional
                                                // copy above does not reach.
                                                dRow["SOCSOID"] = txtvalue[14];

                                                dtSOCSO.Rows.Add(dRow);
                                            }
                                        }
                                    }
                                    #endregion

                                    #region Validate data and write LHDN into staging table
                                    if (chk3LHDN.Checked)
                                    {
                                        // An empty CP38 becomes "0" before it is used, so the
                                        // Convert.ToInt64 checks below never see an empty string.
                                        // The "0" is also what goes into the LHDN value and table
                                        // row.
                                        if (string.IsNullOrEmpty(txtvalue[7])) txtvalue[7] = "0";
                                        strLHDNvalue = new List<string>();
                                        // The LHDN values follow the slot order: "D", tax
                                        // reference, wife IC, name, old IC, a one-space filler,
                                        // new IC, passport, country, PCB, CP38 and staff ID.
                                        strLHDNvalue.Add("D");
                                        strLHDNvalue.Add(txtvalue[5]);
                                        strLHDNvalue.Add(txtvalue[8]);
                                        strLHDNvalue.Add(txtvalue[0]);
                                        strLHDNvalue.Add(txtvalue[2]);
                                        strLHDNvalue.Add(" ");
                                        strLHDNvalue.Add(txtvalue[3]);
                                        strLHDNvalue.Add(txtvalue[4]);
                                        strLHDNvalue.Add(txtvalue[6]);
                                        strLHDNvalue.Add(txtvalue[9]);
                                        strLHDNvalue.Add(txtvalue[7]);
                                        strLHDNvalue.Add(txtvalue[1]);
                                        StatusMessage = string.Empty;
                                        if (!clsCom.JustValidateLength(
                                            12,
                                            strLHDNvalue,
                                            strLHDNfieldname,
                                            strLHDNneedvalidate,
                                            strLHDNlength,
                                            strLHDNvalidatelength,
                                            out StatusMessage)
                                        )
                                        {
                                            bCorrect = false;
                                            ReadError += 1;
                                            errorMessageExcel(
                                                ReadError.ToString(),
                                                ExcelFile.Name,
                                                thisSheet.Name,
                                                r.ToString(),
                                                StatusMessage
                                            );
                                        }
                                        else
                                        {
                                            // A row enters LHDN only when PCB (index 9) is
                                            // non-empty. A row with only CP38 filled in is left
                                            // out.
                                            if (!string.IsNullOrEmpty(txtvalue[9]))
                                            {
                                                bCorrect = true;
                                                StatusMessage = string.Empty;
                                                if (!clsCom.GenerateDetail(
                                                    12,
                                                    strLHDNDetail,
                                                    strLHDNvalue,
                                                    strLHDNlength,
                                                    strLHDNpattern,
                                                    strLHDNpadding,
                                                    strLHDNpadspace,
                                                    out StatusMessage)
                                                )
                                                {
                                                    ReadError += 1;
                                                    errorMessageExcel(
                                                        ReadError.ToString(),
                                                        ExcelFile.Name,
                                                        thisSheet.Name,
                                                        r.ToString(),
                                                        StatusMessage
                                                    );
                                                }

                                                // CP38 and PCB are counted separately, and only when
                                                // they are positive. A row with PCB 150 and CP38 0
                                                // adds 1 to PCBCount and 150 to PCBAmount, and
                                                // leaves the CP38 counters alone.
                                                if (Convert.ToInt64(txtvalue[7]) > 0)
                                                {
                                                    CP38Count += 1;
                                                    CP38Amount += Convert.ToInt64(txtvalue[7]);
                                                }

                                                if (Convert.ToInt64(txtvalue[9]) > 0)
                                                {
                                                    PCBCount += 1;
                                                    PCBAmount += Convert.ToInt64(txtvalue[9]);
                                                }

                                                // A PCB of exactly zero is counted in ZeroPCBCount,
                                                // and the row is still written. A negative PCB falls
                                                // into neither count, but its row is still added.
                                                if (Convert.ToInt64(txtvalue[9]) == 0)
                                                    ZeroPCBCount += 1;


                                                // All twelve LHDN values are copied by position,
                                                // matching the twelve LHDN columns defined at the
                                                // top.
                                                DataRow dRow = dtLHDN.NewRow();

                                                for (int icol = 0; icol < strLHDNvalue.Count; icol++)
                                                    dRow[icol] = strLHDNvalue[icol];

                                                dtLHDN.Rows.Add(dRow);
                                            }
                                        }
                                    }
                                    #endregion

                                    #region Validate data and write ZAKAT into staging table
                                    if (chk4ZAKAT.Checked)
                                    {
                                        strZAKATvalue = new List<string>();
                                        // The ZAKAT values follow the ZAKAT slot order: "D", old
                                        // IC, new IC, name, amount (18) and pay class (19).
                                        strZAKATvalue.Add("D");
                                        strZAKATvalue.Add(txtvalue[2]);
                                        strZAKATvalue.Add(txtvalue[3]);
                                        strZAKATvalue.Add(txtvalue[0]);
                                        strZAKATvalue.Add(txtvalue[18]);
                                        strZAKATvalue.Add(txtvalue[19]);
                                        StatusMessage = string.Empty;
                                        if (!clsCom.JustValidateLength(
                                            6,
                                            strZAKATvalue,
                                            strZAKATfieldname,
                                            strZAKATneedvalidate,
                                            strZAKATlength,
                                            strZAKATvalidatelength,
                                            out StatusMessage)
                                        )
                                        {
                                            bCorrect = false;
                                            ReadError += 1;
                                            errorMessageExcel(
                                                ReadError.ToString(),
                                                ExcelFile.Name,
                                                thisSheet.Name,
                                                r.ToString(),
                                                StatusMessage
                                            );
                                        }
                                        else
                                        {
                                            // A row enters ZAKAT only when the amount in index 18
                                            // is non-empty. The amount is summed as a decimal, so
                                            // "12.50" adds 12.50 to ZAKATAmount rather than
                                            // throwing.
                                            if (!string.IsNullOrEmpty(txtvalue[18]))
                                            {
                                                bCorrect = true;
                                                ZAKATCount += 1;
                                                ZAKATAmount += Convert.ToDecimal(txtvalue[18]);

                                                DataRow dRow = dtZAKAT.NewRow();

                                                for (int icol = 0; icol < strZAKATvalue.Count; icol++)
                                                    dRow[icol] = strZAKATvalue[icol];

                                                dtZAKAT.Rows.Add(dRow);
                                            }
                                        }
                                    }
                                    #endregion

                                }
                                #endregion
                            }
                        }

                        // This check runs after every row has been read. When no row produced EPF,
                        // SOCSO, ZAKAT or LHDN (positive or zero PCB) output, one error is logged
                        // against row "0". The method still goes on to return true.
                        if (EPFCount == 0 && SOCSOCount == 0 && ZAKATCount == 0 && PCBCount == 0 && ZeroPCBCount == 0)
                        {
                            ReadError += 1;
                            errorMessageExcel(
                                ReadError.ToString(),
                                ExcelFile.Name,
                                thisSheet.Name,
                                "0",
                                "No transaction found in the file."
                            );
                        }
                        #endregion
                    }
                    else
                    {
                        // This branch is reached when the sheet has fewer rows than topfieldrow,
                        // before any header row is read.
                        _status = thisSheet.Name + " tab detected error at top three rows. Please download the updated template.";
                        KillExcel(xlsApp, xlsWB, xlsWSs, out _);
                        return false;
                    }
                }
                else
                {
                    // This branch is reached when the used range has fewer than 18 columns;
                    // nothing has been read from the sheet yet.
                    _status = "The columns of the sheet is less than " + ExcelColumnCount.ToString() + ".";
                    KillExcel(xlsApp, xlsWB, xlsWSs, out _);
                    return false;
                }
                #endregion
            }
            catch (Exception ex)
            {
                // Any exception ends the run with its message as the status. Rows already added to
                // the DataTables, and the counts and totals already accumulated, are left as they
                // were.
                _status = ex.Message;
                KillExcel(xlsApp, xlsWB, xlsWSs, out _);
                return false;
            }

            _status = "Success";
            // On the normal path, Excel is released last. Because _status is passed as KillExcel's
            // out argument, the caller receives KillExcel's message in place of the "Success" set
            // just before.
            KillExcel(xlsApp, xlsWB, xlsWSs, out _status);
            return true;
        }    
    }    
}
