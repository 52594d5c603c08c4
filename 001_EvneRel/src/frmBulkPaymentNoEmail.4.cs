using System;
using System.Collections.Generic;
using System.Data;

namespace EvneRel
{
	using System;
	using System.Windows.Forms;
	using System.Text;
	using System.IO;
	using System.Data.SqlClient;

public partial class frmBulkPaymentNoEmail : System.Windows.Forms.Form
{
    private bool KillExcel(
        Microsoft.Office.Interop.Excel.Application _xlsapp,
        Microsoft.Office.Interop.Excel.Workbook _workbook,
        Microsoft.Office.Interop.Excel.Sheets _worksheets,
        out string _message)
    {
        try
        {
            if (_xlsapp != null)
            {
                _xlsapp.DisplayAlerts = false;
                _workbook.Close(null, null, null);
                _xlsapp.Workbooks.Close();
                _xlsapp.Quit();
            }

            if (_worksheets != null)
                System.Runtime.InteropServices.Marshal.FinalReleaseComObject(_worksheets);

            if (_workbook != null)
                System.Runtime.InteropServices.Marshal.FinalReleaseComObject(_workbook);

            if (_xlsapp != null)
                System.Runtime.InteropServices.Marshal.FinalReleaseComObject(_xlsapp);

            _worksheets = null;
            _workbook = null;
            _xlsapp = null;
            GC.Collect();
            GC.Collect();
            _message = "Success";
            return true;
        }
        catch (Exception ex)
        {
            _message = "Unexpected Error: " + ex.Message;
            return false;
        }
    }

    private bool CheckBMNCode(string _value, out string _message)
    {
        _message = "Success";
        if (string.IsNullOrEmpty(_value))
        {
            _message = "Empty or null value.";
            return false;
        }
        else
        {
            DataRow[] rowBNM = this.dtBNM.Select("BNMCODE = '" + SQLEncode(_value) + "'", "");
            if (rowBNM.Length == 0)
            {
                _message = "Not valid BNM Code";
                return false;
            }

            return true;
        }
    }

    private void errorMessageExcel(string _errCount, string _file, string _sheet, string _LineCount, string _strMessage)
    {
        strErr.AppendLine(ConvertDate.ToString("dd MMM yyyy hh:mm:ss")
                        + " File :" + _file + ", Sheet :" + _sheet + ", line " + _LineCount);
        strErr.AppendLine(_errCount.PadRight(5) + _strMessage);
        strErr.AppendLine(string.Empty);
    }

    private void OutputLog(string _logpath, string _fileName)
    {
        if (!Directory.Exists(_logpath))
        {
            Directory.CreateDirectory(_logpath);
        }

        using (StreamWriter sw = new StreamWriter(_logpath + "\\Log" + _fileName + ".txt", true))
        {
            sw.WriteLine("Start Time: " + ConvertDate.ToString("dd MMM yyyy HH:mm:ss"));
            sw.WriteLine("".PadRight(70, '-'));
            sw.WriteLine("No.   Line  " + "Error".PadRight(60, ' '));
            sw.WriteLine("".PadRight(70, '-'));
            sw.WriteLine();

            if (strErr.Length > 0)
            {
                sw.Write(strErr.ToString());
                strErr.Clear();
            }
            else
            {
                sw.WriteLine("         Successful! There are no error/warning found!            ");
            }
            sw.WriteLine();
            sw.WriteLine("".PadRight(70, '-'));
            sw.WriteLine("End Time: " + DateTime.Now.ToString("dd MMM yyyy HH:mm:ss"));
            sw.WriteLine();
            sw.Flush();
        }
    }

    private bool CreateOutputFile(
        string _outputpath,
        string _filename,
        string _header,
        StringBuilder _detail,
        string _footer,
        out string _message)
    {
        if (!Directory.Exists(_outputpath))
        {
            Directory.CreateDirectory(_outputpath);
        }

        _message = "success";
        string strExt = ".txt";

        try
        {
            using (StreamWriter sw = new StreamWriter(_outputpath + "\\" + _filename + strExt, false))
            {
                if (_header != null)
                {
                    sw.WriteLine(_header);
                }
                if (_detail != null)
                {
                    sw.Write(_detail.ToString());
                }

                if (_footer != null)
                {
                    sw.WriteLine(_footer);
                }

                sw.Flush();
            }
            return true;
        }
        catch (Exception ex)
        {
            _message = ex.Message;
            return false;
        }
    }

    private string ReplaceSpecialCharacter(string _val, char[] _oldchars, char _newchar)
    {
        if (!string.IsNullOrEmpty(_val))
        {
            if (_oldchars.Length != 0)
            {
                foreach (char _oldchar in _oldchars)
                {
                    _val = _val.Replace(_oldchar, _newchar);
                }
            }
        }

        return _val;
    }

    private string SQLEncode(string _val)
    {
        if (!string.IsNullOrEmpty(_val))
        {
            return _val.Replace("'", "''");
        }
        else
        {
            return _val;
        }
    }

    private string UIEncode(string _val)
    {
        if (!string.IsNullOrEmpty(_val))
        {
            return _val.Replace("&", "&&");
        }
        else
        {
            return _val;
        }
    }

    private void cmdClose_Click(object sender, EventArgs e)
    {
        frmMainPage frmConvert = new frmMainPage();

        frmMenu.frmLoaded = frmConvert.Name.ToLower();
        frmConvert.MdiParent = this.MdiParent;
        frmConvert.ControlBox = false;
        frmConvert.MaximizeBox = false;
        frmConvert.MinimizeBox = false;
        frmConvert.WindowState = FormWindowState.Maximized;
        frmConvert.Show();
    }


    private void comboCompanyCode_SelectedIndexChanged(object sender, EventArgs e)
    {
        List<string> lStr = this.GetCompanyCode();
        if (!(lStr.Count < ExcelCompanyColumn))
        {
            lblOrgCode.Text = lStr[1];
        }

        if (!string.IsNullOrEmpty(txtOutputPath.Text) && !string.IsNullOrEmpty(txtInputFile.Text))
        {
            cmdGenerate.Enabled = true;
        }
    }

    private List<string> GetCompanyCode()
    {
        List<string> _returnvalue = new List<string>();
        string _Val = comboCompanyCode.SelectedItem.ToString();
        string _CompName = _Val.Substring(0, _Val.LastIndexOf(" ("));
        string _CompCode = string.Empty;

        if (!string.IsNullOrEmpty(_CompName))
        {
            DataRow[] rowCompany = this.dtCompany.Select("COMPNAME = '" + SQLEncode(_CompName) + "'");

            if (rowCompany.Length != 0)
            {
                _returnvalue.Add(_CompName);
                foreach (DataRow row in rowCompany)
                {
                    _CompCode = row["ORGCODE"].ToString();
                    _returnvalue.Add(_CompCode);
                }
            }
        }
        return _returnvalue;
    }

    private bool ExcelStartUp(string _filename, string _sheetname, out string _status)
    {
        try
        {
            xlsApp = (Microsoft.Office.Interop.Excel.Application)System.Activator.CreateInstance(System.Runtime.InteropServices.Marshal.GetTypeFromCLSID(new Guid("00024500-0000-0000-C000-000000000046")));
            if (this.xlsApp == null)
            {
                _status = "EXCEL could not be started. Check that your office installation and project references are correct.";
                return false;
            }

            xlsApp.Visible = false;
            this.xlsWB = null;

            if (!string.IsNullOrEmpty(_filename))
            {
                this.xlsWB = this.xlsApp.Workbooks.Open(_filename, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
            }
            else
            {
                this.xlsWB = this.xlsApp.Workbooks.Add(Microsoft.Office.Interop.Excel.XlWBATemplate.xlWBATWorksheet);
            }

            if (this.xlsWB == null)
            {
                _status = "Excel file could not found!";
                return false;
            }

            this.thisSheet = null;
            xlsWSs = this.xlsWB.Worksheets;
            if (!string.IsNullOrEmpty(_sheetname))
            {
                foreach (Microsoft.Office.Interop.Excel.Worksheet Worksheet in xlsWSs)
                {
                    if (Worksheet.Name == _sheetname)
                    {
                        this.thisSheet = (Microsoft.Office.Interop.Excel.Worksheet)xlsWSs[_sheetname];
                    }
                }

                if (this.thisSheet == null)
                {
                    _status = string.Format("Excel sheet ({0}) could not found!", _sheetname);
                    return false;
                }

                this.xlsRange = this.thisSheet.UsedRange;
            }
            else
            {
                this.thisSheet = ((Microsoft.Office.Interop.Excel.Worksheet)this.xlsWB.Worksheets[1]);
                if (this.thisSheet == null)
                {
                    _status = "Worksheet could not be created. Check that your office installation and project references are correct.";
                    return false;
                }
            }
        }
        catch (Exception ex)
        {
            _status = "Unexpected Error: " + ex.Message;
            return false;
        }

        _status = "Success";
        return true;
    }
}

}
