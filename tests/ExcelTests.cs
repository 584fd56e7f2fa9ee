/*
 * Exercises the workbook code: ExcelUtility, which picks a reader by the file's content rather
 * than its extension, and the two readers behind it. ExcelNPOI is built on NPOI, and ExcelXml is
 * the XML reader, whose unzip folder is gone after reading. Each test writes workbooks into a
 * TempDir, mostly from the two-row People table, and reads them back. The readers differ in header
 * names, blank cells and out-of-range rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using Xunit;

namespace Common.Tests
{
    public class ExcelTests
    {
        /// <summary>
        /// Age values 30 and 250 fall on either side of the 0-to-200 range that is stored as
        /// numbers, and Bob's empty Note exercises blank cells.
        /// </summary>
        static DataTable People()
        {
            DataTable table = new DataTable();
            table.Columns.Add("Name");
            table.Columns.Add("Note");
            table.Columns.Add("Date");
            table.Columns.Add("Age");
            table.Rows.Add("Alice", "hi", "20230101", "30");
            table.Rows.Add("Bob", "", "20230102", "250");
            return table;
        }

        [Fact]
        public void WritesXlsAndXlsxByExtension()
        {
            using (TempDir dir = new TempDir())
            {
                Assert.True(new ExcelUtility().DataTableToExcel(People(), dir.File("p.xls")));
                Assert.True(new ExcelNPOI().DataTable2ExcelFile(People(), dir.File("p.xlsx")));
                // The two files' leading bytes, read as hex, differ, which shows that the
                // extension picks the written format.
                Assert.StartsWith("D0CF11E0A1B11AE1", FileSystemOperation.GetFileHexCode(dir.File("p.xls")));
                Assert.StartsWith("504B0304", FileSystemOperation.GetFileHexCode(dir.File("p.xlsx")));
                // A table without rows is not written.
                DataTable empty = People();
                empty.Rows.Clear();
                Assert.False(new ExcelUtility().DataTableToExcel(empty, dir.File("e.xlsx")));
                Assert.False(File.Exists(dir.File("e.xlsx")));
                // A null table also returns false rather than throwing.
                Assert.False(new ExcelUtility().DataTableToExcel(null, dir.File("e.xlsx")));
            }
        }

        [Fact]
        public void OnlyNumbersFrom0To200AreStoredAsNumbers()
        {
            using (TempDir dir = new TempDir())
            {
                // The file is written as .xls so that its cell types can be read back with NPOI's
                // HSSFWorkbook.
                new ExcelNPOI().DataTable2ExcelFile(People(), dir.File("p.xls"));
                using (FileStream fs = File.OpenRead(dir.File("p.xls")))
                {
                    ISheet sheet = new HSSFWorkbook(fs).GetSheetAt(0);
                    // Row 0 holds the headers, so row 1 is Alice, whose Age 30 is numeric. Bob's
                    // 250 in row 2 is text, and so is the Date 20230101, though it is all digits.
                    Assert.Equal(CellType.Numeric, sheet.GetRow(1).GetCell(3).CellType);
                    Assert.Equal(CellType.String, sheet.GetRow(2).GetCell(3).CellType);
                    Assert.Equal(CellType.String, sheet.GetRow(1).GetCell(2).CellType);
                }
            }
        }

        [Fact]
        public void ReadsWorkbooksToTablesAndLines()
        {
            using (TempDir dir = new TempDir())
            {
                ExcelUtility utility = new ExcelUtility();
                utility.DataTableToExcel(People(), dir.File("p.xls"));
                utility.DataTableToExcel(People(), dir.File("p.xlsx"));
                // The .xls path gives the plain headers and an empty field for Bob's blank Note,
                // and each line joins its cells with commas.
                Assert.Equal(new List<string> { "Name,Note,Date,Age", "Alice,hi,20230101,30", "Bob,,20230102,250" }, utility.ExcelToStrList(dir.File("p.xls")));
                // The XML reader numbers every header and marks a cell without a value.
                Assert.Equal(new List<string> { "Name_0,Note_1,Date_2,Age_3", "Alice,hi,20230101,30", "Bob,CELLBLANK,20230102,250" }, utility.ExcelToStrList(dir.File("p.xlsx")));

                // By default the first row becomes the column names, leaving two data rows whose
                // values read as text.
                DataTable npoi = new ExcelNPOI().ExcelFile2DataTable(dir.File("p.xlsx"));
                Assert.Equal("Name", npoi.Columns[0].ColumnName);
                Assert.Equal(2, npoi.Rows.Count);
                Assert.Equal("30", npoi.Rows[0]["Age"].ToString());
                // With false and the sheet name, the header row stays data, so there are three
                // rows and the columns are named column1 onward.
                DataTable byNumber = new ExcelNPOI().ExcelFile2DataTable(dir.File("p.xls"), false, "Sheet0");
                Assert.Equal("column1", byNumber.Columns[0].ColumnName);
                Assert.Equal(3, byNumber.Rows.Count);
                // ExcelXml's table carries the same numbered headers and CELLBLANK marker as its
                // lines.
                DataTable xml = new ExcelXml().ExcelFile2DataTable(dir.File("p.xlsx"));
                Assert.Equal("Age_3", xml.Columns[3].ColumnName);
                Assert.Equal("Bob", xml.Rows[1][0]);
                Assert.Equal("CELLBLANK", xml.Rows[1][1]);
            }
        }

        [Fact]
        public void TheReaderIsChosenByTheFileSignature()
        {
            using (TempDir dir = new TempDir())
            {
                ExcelUtility utility = new ExcelUtility();
                utility.DataTableToExcel(People(), dir.File("real.xlsx"));
                // The extension now disagrees with the content. Name_0 shows that the XML reader
                // still handled named.xls, and the plain Name below shows that NPOI handled
                // named.xlsx.
                File.Move(dir.File("real.xlsx"), dir.File("named.xls"));
                Assert.Equal("Name_0", utility.ExcelToDataTable(dir.File("named.xls")).Columns[0].ColumnName);
                utility.DataTableToExcel(People(), dir.File("real.xls"));
                File.Move(dir.File("real.xls"), dir.File("named.xlsx"));
                Assert.Equal("Name", utility.ExcelToDataTable(dir.File("named.xlsx")).Columns[0].ColumnName);
                // NPOI gives null, not an exception, for what it cannot read.
                File.WriteAllText(dir.File("text.xls"), "not a workbook at all");
                Assert.Null(new ExcelNPOI().ExcelFile2DataTable(dir.File("text.xls")));
                // The workbook's unzip folder is removed after reading.
                Assert.Equal(3, Directory.GetFileSystemEntries(dir.Path).Length);
            }
        }

        [Fact]
        public void CellsAndHeadersAreReadWhereTheyStand()
        {
            using (TempDir dir = new TempDir())
            {
                // The workbook is built directly with NPOI's XSSFWorkbook so that a row can leave
                // cells out, which a DataTable row cannot.
                XSSFWorkbook book = new XSSFWorkbook();
                ISheet sheet = book.CreateSheet("S");
                IRow header = sheet.CreateRow(0);
                // The 28 headers h0 to h27 run past column Z: index 26 is column AA and index 27
                // is AB.
                for (int i = 0; i < 28; i++) header.CreateCell(i).SetCellValue("h" + i);
                IRow gap = sheet.CreateRow(1);
                gap.CreateCell(0).SetCellValue("a");
                // Row 1 has cells only at 0 and 27, so columns 1 to 26 have no cell at all.
                gap.CreateCell(27).SetCellValue("ab");
                using (FileStream fs = File.Create(dir.File("wide.xlsx"))) book.Write(fs);
                // A skipped cell leaves its column empty, and the columns go on past Z.
                DataTable table = new ExcelXml().ExcelFile2DataTable(dir.File("wide.xlsx"));
                // Table row 0 is sheet row 1, because the header row became the column names.
                Assert.Equal(DBNull.Value, table.Rows[0][1]);
                Assert.Equal("ab", table.Rows[0][27]);
                // Here the index counts sheet rows, so 0 is the header row with all 28 values.
                List<string> line = ExcelXml.getXlsxValuesLine(dir.File("wide.xlsx"), 0);
                Assert.Equal(28, line.Count);
                Assert.Equal("h27", line[27]);

                // A number in the header row names its column.
                HSSFWorkbook old = new HSSFWorkbook();
                ISheet years = old.CreateSheet("S");
                years.CreateRow(0).CreateCell(0).SetCellValue(2024);
                years.CreateRow(1).CreateCell(0).SetCellValue("x");
                using (FileStream fs = File.Create(dir.File("years.xls"))) old.Write(fs);
                Assert.Equal("2024", new ExcelNPOI().ExcelFile2DataTable(dir.File("years.xls")).Columns[0].ColumnName);
            }
        }

        [Fact]
        public void WritesCommaJoinedLines()
        {
            using (TempDir dir = new TempDir())
            {
                ExcelUtility utility = new ExcelUtility();
                // Each string is split at commas into one row's cells, and the first string reads
                // back as the header.
                Assert.True(utility.StringListToExcel(new List<string> { "city,count", "Wuhan,12", "Hefei,7" }, dir.File("c.xls")));
                Assert.Equal(new List<string> { "city,count", "Wuhan,12", "Hefei,7" }, utility.ExcelToStrList(dir.File("c.xls")));
                // A repeated header gets its position, and a longer row adds a column.
                Assert.True(utility.StringListToExcel(new List<string> { "a,a", "1,2,3" }, dir.File("d.xls")));
                // From "a,a" and "1,2,3", the repeated a becomes a_1, and the column that the
                // longer row adds gets the header 3.
                Assert.Equal(new List<string> { "a,a_1,3", "1,2,3" }, utility.ExcelToStrList(dir.File("d.xls")));
                // An empty or a null list writes nothing and returns false.
                Assert.False(utility.StringListToExcel(new List<string>(), dir.File("e.xls")));
                Assert.False(utility.StringListToExcel(null, dir.File("e.xls")));
            }
        }

        [Fact]
        public void FindsTheRowByKey()
        {
            using (TempDir dir = new TempDir())
            {
                ExcelUtility utility = new ExcelUtility();
                utility.DataTableToExcel(People(), dir.File("p.xls"));
                utility.DataTableToExcel(People(), dir.File("p.xlsx"));
                // Returns the row whose cell at the given column index equals the key, in either
                // format. The match is case-sensitive, and a column index of 4 or -1 gives null.
                Assert.Equal(new List<string> { "Bob", "", "20230102", "250" }, utility.getXlsxValuesByKey(dir.File("p.xls"), 0, "Bob"));
                Assert.Equal(new List<string> { "Alice", "hi", "20230101", "30" }, utility.getXlsxValuesByKey(dir.File("p.xlsx"), 2, "20230101"));
                Assert.Null(utility.getXlsxValuesByKey(dir.File("p.xlsx"), 0, "bob"));
                Assert.Null(utility.getXlsxValuesByKey(dir.File("p.xls"), 4, "Bob"));
                Assert.Null(utility.getXlsxValuesByKey(dir.File("p.xls"), -1, "Bob"));
            }
        }

        [Fact]
        public void ReadsOneRowOfAnXlsx()
        {
            using (TempDir dir = new TempDir())
            {
                new ExcelUtility().DataTableToExcel(People(), dir.File("p.xlsx"));
                // Index 2 is sheet row 2, counting the header as 0. ExcelNPOI gives "" for Bob's
                // blank Note, while ExcelXml gives CELLBLANK.
                Assert.Equal(new List<string> { "Bob", "", "20230102", "250" }, ExcelNPOI.getXlsxValuesLine(dir.File("p.xlsx"), 2));
                Assert.Equal(new List<string> { "Bob", "CELLBLANK", "20230102", "250" }, ExcelXml.getXlsxValuesLine(dir.File("p.xlsx"), 2));
                // ExcelUtility's version returns the header row of the .xlsx as plain names and
                // leaves N0-NPOI in excel.txt in the workbook's folder.
                Assert.Equal(new List<string> { "Name", "Note", "Date", "Age" }, ExcelUtility.getXlsxValuesLine(dir.File("p.xlsx"), 0));
                Assert.Equal("N0-NPOI", File.ReadAllText(dir.File("excel.txt")));
                // NPOI clamps the index into the sheet; the XML reader finds no such row.
                Assert.Equal("Bob", ExcelNPOI.getXlsxValuesLine(dir.File("p.xlsx"), 9)[0]);
                Assert.Equal("Name", ExcelNPOI.getXlsxValuesLine(dir.File("p.xlsx"), -3)[0]);
                Assert.Null(ExcelXml.getXlsxValuesLine(dir.File("p.xlsx"), 9));
                // An unknown sheet name gives null.
                Assert.Null(ExcelNPOI.getXlsxValuesLine(dir.File("p.xlsx"), 0, "NoSuchSheet"));
            }
        }
    }
}
