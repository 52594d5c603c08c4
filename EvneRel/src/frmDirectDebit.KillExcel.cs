/*
 * Shuts down an Excel interop session and frees its COM objects, reporting the result through an
 * out message instead of throwing. The workbook is closed, then any remaining workbooks, then the
 * application quits. Only after that are the sheets, workbook and application released, followed
 * by garbage collection.
 */
using Microsoft.Office.Interop.Excel;
using System;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace EvneRel
{
    public partial class frmDirectDebit : Form
    {
        /// <summary>
        /// Any argument may be null. Returns true with "Success", or false with the exception text
        /// prefixed by "Unexpected Error: ".
        /// </summary>
        private bool KillExcel(Microsoft.Office.Interop.Excel.Application _xlsapp, Microsoft.Office.Interop.Excel.Workbook _workbook, Microsoft.Office.Interop.Excel.Sheets _worksheets, out string _message)
        {
            try
            {
                if (_xlsapp != null)
                {
                    // Alerts are turned off so that closing unsaved workbooks does not stop on a
                    // save prompt.
                    _xlsapp.DisplayAlerts = false;
                    if (_workbook != null) ((Microsoft.Office.Interop.Excel._Workbook)_workbook).Close(null, null, null);
                    _xlsapp.Workbooks.Close();
                    _xlsapp.Quit();
                }

                // Objects are released from the innermost outward: sheets, then workbook, then
                // application.
                if (_worksheets != null && Marshal.IsComObject(_worksheets)) { Marshal.FinalReleaseComObject(_worksheets); }
                if (_workbook != null && Marshal.IsComObject(_workbook)) { Marshal.FinalReleaseComObject(_workbook); }
                if (_xlsapp != null && Marshal.IsComObject(_xlsapp)) { Marshal.FinalReleaseComObject(_xlsapp); }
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
    }
}
