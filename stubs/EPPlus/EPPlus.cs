// Stand-in for EPPlus (OfficeOpenXml): the members that FingerAreaProjectAppService calls,
// reading the .xlsx through ClosedXML. Worksheets are indexed from zero, rows and columns from one.
using System;
using System.IO;
using ClosedXML.Excel;

namespace OfficeOpenXml
{
    public enum LicenseContext
    {
        NonCommercial,
        Commercial
    }

    public class ExcelPackage : IDisposable
    {
        private readonly XLWorkbook _workbook;

        public static LicenseContext? LicenseContext { get; set; }

        public ExcelPackage(Stream stream)
        {
            if (LicenseContext == null)
                throw new InvalidOperationException("Set ExcelPackage.LicenseContext before opening a package.");
            _workbook = new XLWorkbook(stream);
            Workbook = new ExcelWorkbook(_workbook);
        }

        public ExcelWorkbook Workbook { get; }

        public void Dispose() => _workbook.Dispose();
    }

    public class ExcelWorkbook
    {
        private readonly XLWorkbook _workbook;

        internal ExcelWorkbook(XLWorkbook workbook) => _workbook = workbook;

        /// <summary>
        /// Unlike EPPlus's own collection, Worksheets is the workbook itself and offers only the
        /// number index.
        /// </summary>
        public ExcelWorkbook Worksheets => this;

        public ExcelWorksheet this[int index] => new ExcelWorksheet(_workbook.Worksheet(index + 1));
    }

    public class ExcelWorksheet
    {
        private readonly IXLWorksheet _worksheet;

        internal ExcelWorksheet(IXLWorksheet worksheet) => _worksheet = worksheet;

        /// <summary>The used range, or null for an empty sheet.</summary>
        public ExcelAddress Dimension => _worksheet.RangeUsed() is IXLRange used ? new ExcelAddress(used.RangeAddress.LastAddress.RowNumber) : null;

        public ExcelWorksheet Cells => this;

        public ExcelRange this[int row, int col] => new ExcelRange(_worksheet.Cell(row, col).GetFormattedString());
    }

    public class ExcelAddress
    {
        /// <summary>
        /// Only the last used row is kept; EPPlus's address also gives the start cell and the
        /// columns.
        /// </summary>
        internal ExcelAddress(int endRow) => End = new ExcelCellAddress { Row = endRow };

        public ExcelCellAddress End { get; }
    }

    public class ExcelCellAddress
    {
        public int Row { get; set; }
    }

    public class ExcelRange
    {
        internal ExcelRange(string text) => Text = text;

        public string Text { get; }
    }
}
