// Stands in for Excel's interop assembly (Excel is a host program that is not here): the enum values the project uses,
// with Excel's numbers.
namespace Microsoft.Office.Interop.Excel
{
    public enum XlHAlign { xlHAlignLeft = -4131, xlHAlignRight = -4152 }

    public enum XlFileFormat { xlWorkbookNormal = -4143 }

    public enum XlSaveAsAccessMode { xlNoChange = 1 }

    public enum XlBordersIndex { xlEdgeBottom = 9 }

    public enum XlLineStyle { xlContinuous = 1 }

    public enum XlWBATemplate { xlWBATWorksheet = -4167 }

    public enum XlPlatform { xlWindows = 2 }

    public enum XlDVType { xlValidateList = 3 }
}

namespace Microsoft.Office.Core
{
    public enum MsoTriState { msoFalse = 0, msoCTrue = 1 }
}
