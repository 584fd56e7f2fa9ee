/*
 * Moves worksheet data between Excel files and DataTables through NPOI. Reading picks the HSSF or
 * XSSF workbook from the file's leading hex code and selects a sheet by 1-based number or by name.
 * It builds columns from the first row and converts each cell by type. A single-row reader returns
 * one row of an .xlsx file as strings, and writing picks the format from the file extension.
 * Exceptions inside the try blocks are swallowed and reported as null or false.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;

namespace Common {
    /// <summary>
    /// Holds no state; each call opens its own file stream and workbook.
    /// </summary>
    public class ExcelNPOI {
        /// <summary>
        /// Excel导入至DataTable
        /// </summary>
        /// <param name="isColumnName">第一行是否是DataTable的列名</param>
        /// <param name="filePath">导入路径(包含文件名与扩展名)</param>
        /// <param name="sheetNameorNo">表格工作薄名称或下标</param>
        /// <returns>导入后的DataTable</returns>
        public DataTable ExcelFile2DataTable( string filePath, bool isColumnName = true, string sheetNameorNo = "1" ) {
            //读取excel文件
            string hexFileCode = FileSystemOperation.GetFileHexCode( filePath );
            // The hex code above is read before the try, so a failure there reaches the caller
            // instead of returning null.
            DataTable dataTable = null;
            FileStream fs = null;
            DataColumn column = null;
            DataRow dataRow = null;
            IWorkbook workbook = null;
            ISheet sheet = null;
            IRow row = null;
            ICell cell = null;
            int startRow = 0;
            
            try {
                using ( fs = File.OpenRead( filePath ) ) {
                    // A file whose hex code does not start with this signature is opened with
                    // XSSFWorkbook as .xlsx; one that does goes to HSSFWorkbook as .xls.
                    if ( hexFileCode.IndexOf( "D0CF11E0A1B11AE1" ) != 0 ) {
                        // XLSX  D0CF11E0A1B11AE1
                        workbook = new XSSFWorkbook( fs );
                    } else {
                        // XLS  
                        workbook = new HSSFWorkbook( fs );
                    }
                    if ( workbook != null ) {
                        // A sheet argument made only of digits, with an optional leading minus, is
                        // a 1-based position, so "1" reads GetSheetAt(0). Any other text is looked
                        // up as a sheet name.
                        if ( DataValidate.IsInteger( sheetNameorNo ) ) {
                            sheet = workbook.GetSheetAt( StringOper.ObjectToInt( sheetNameorNo ) - 1 );//读取第一个sheet，当然也可以循环读取每个sheet                            
                        } else {
                            sheet = workbook.GetSheet( sheetNameorNo );
                        }

                        dataTable = new DataTable();
                        // When no sheet is found, an empty DataTable with no columns is returned
                        // rather than null. The same happens for a sheet with no physical rows.
                        if ( sheet != null ) {
                            // LastRowNum is zero-based, so a sheet of one row gives 0 as an empty
                            // sheet does; the rows that are there tell them apart.
                            int rowCount = sheet.LastRowNum;//总行数
                            if ( sheet.PhysicalNumberOfRows > 0 ) {
                                IRow firstRow = sheet.GetRow( 0 );//第一行
                                // LastCellNum is one past the first row's last cell index, and it
                                // fixes the column count for every row, so cells further right in
                                // later rows are not read. If the sheet has rows but row 0 is
                                // absent, firstRow is null and the catch returns null.
                                int cellCount = firstRow.LastCellNum;//列数
                                //DataTable数据列结构
                                //如果是true表示把表格第一行作为DataTable数据列的结构
                                string colStr;
                                if ( isColumnName ) {
                                    startRow = 1;
                                    for ( int i = 0; i < cellCount; i++ ) {
                                        cell = firstRow.GetCell( i );
                                        // A header cell that is absent falls back to a positional
                                        // name, so a missing third header becomes "col_2".
                                        colStr = "col_" + i;
                                        // A number or date in the header is taken as its text.
                                        if ( cell != null && cell.ToString() != null ) {
                                            colStr = cell.ToString();
                                            // A name that an earlier column already has, in any
                                            // case, gets its position: "a" then "A" in column 1
                                            // gives "A_1".
                                            if ( dataTable.Columns.Contains( colStr ) ) {
                                                colStr = colStr + "_" + i;
                                            }
                                        }
                                        column = new DataColumn( colStr );
                                        dataTable.Columns.Add( column );
                                    }
                                } else {
                                    //如果是false表示采用N个列，列名按column1-N排列
                                    for ( int i = 0; i < cellCount; i++ ) {
                                        // Without a header row the names count from 1, so three
                                        // cells give column1, column2 and column3, and reading
                                        // starts at row 0.
                                        column = new DataColumn( "column" + ( i + 1 ) );
                                        dataTable.Columns.Add( column );
                                    }
                                }
                                //Datatable数据源
                                for ( int j = startRow; j <= rowCount; j++ ) {
                                    row = sheet.GetRow( j );
                                    if ( row == null ) continue;
                                    dataRow = dataTable.NewRow();
                                    //添加读取value值                                        
                                    for ( int i = 0; i < cellCount; i++ ) {
                                        cell = row.GetCell( i );
                                        if ( cell == null ) {
                                            // Missing and blank cells become empty strings.
                                            dataRow[ i ] = "";
                                        } else {
                                            switch ( cell.CellType ) {
                                                //对健壮性的处理，不能处理的设置为Text类型
                                                case CellType.Blank:
                                                    dataRow[ i ] = "";
                                                    break;
                                                //数字型按照数据类型进行读取
                                                case CellType.Numeric:
                                                    // Only these four built-in format indices are read
                                                    // as dates; every other numeric format is stored as
                                                    // the raw double.
                                                    short format = cell.CellStyle.DataFormat;
                                                    //对时间格式（2015.12.5、2015/12/5、2015-12-5等）的处理【NPOI将时间类型也归为数字型,此灰算法还不能覆盖所有的日期格式】
                                                    if ( format == 14 || format == 31 || format == 57 || format == 58 )
                                                        dataRow[ i ] = cell.DateCellValue;
                                                    else//其它按照数字处理
                                                        dataRow[ i ] = cell.NumericCellValue;
                                                    break;
                                                case CellType.String:
                                                    dataRow[ i ] = cell.StringCellValue;
                                                    break;
                                                // Formula, boolean and error cells fall here and are
                                                // left unset, so they read as DBNull rather than ""
                                                // as blanks do.
                                                default:
                                                    break;
                                            }
                                        }
                                    }
                                    dataTable.Rows.Add( dataRow );
                                }
                            }
                        }
                    }
                }
                return dataTable;
            } catch ( Exception ) {
                if ( fs != null ) {
                    fs.Close();
                }
                return null;
            }
        }
        /// <summary>
        /// Excel的xlsx文件按行读取数据,返回一行数据，使用NPOI技术
        /// </summary>
        /// <param name="fileName">路径名称</param>
        /// <param name="rowIndex">行号,0表示第一行</param>
        /// <param name="sheetNameorNo">工作薄名称或下标</param>
        /// <returns>字符串列表</returns>
        public static List<string> getXlsxValuesLine( string fileName, int rowIndex, string sheetNameorNo = "1" ) {
            // result stays null until a row is found, so every failure path, including exceptions
            // swallowed below, returns null.
            List<string> result = null;
            try {
                IRow row = null;
                ICell cell = null;
                FileStream fs = null;
                //读取excel文件
                using ( fs = File.OpenRead( fileName ) ) {
                    // The file is always opened as .xlsx, so an .xls file fails inside the try and
                    // the method returns null.
                    XSSFWorkbook workbook = new XSSFWorkbook( fs );
                    ISheet sheet = null;
                    if ( workbook != null ) {
                        if ( DataValidate.IsInteger( sheetNameorNo ) ) {
                            sheet = workbook.GetSheetAt( StringOper.ObjectToInt( sheetNameorNo ) - 1 );//读取第一个sheet，当然也可以循环读取每个sheet                            
                        } else {
                            sheet = workbook.GetSheet( sheetNameorNo );
                        }
                    } else return null;
                    //最大行数
                    int rowCount = sheet.LastRowNum;
                    // rowIndex is clamped into 0..LastRowNum, so 50 on a sheet whose last row
                    // index is 9 reads row 9. If no sheet matched, reading LastRowNum above has
                    // already thrown and null is returned.
                    if ( rowIndex < 0 ) rowIndex = 0;
                    if ( rowIndex > rowCount ) rowIndex = rowCount;
                    //读数据
                    row = sheet.GetRow( rowIndex ); //读取当前行数据
                    if ( row == null ) return result;
                    result = new List<string>();
                    // Every cell up to LastCellNum is listed, absent ones as "", so list positions
                    // match column indices.
                    for ( int j = 0; j < row.LastCellNum; j++ ) {
                        string cellValue = "";
                        cell = row.GetCell( j );
                        if ( cell == null ) {
                            cellValue = "";
                        } else {
                            //数据分发 nCellType{0:numeric,1:string,2:formula,3:blank,4:Boolean}
                            //对健壮性的处理，不能处理的设置为Text类型
                            switch ( cell.CellType ) {
                                case CellType.Blank:
                                    cellValue = "";
                                    break;
                                //数字型按照数据类型进行读取
                                case CellType.Numeric:
                                    // Dates use the same four format indices as the table reader
                                    // and are formatted by StringOper.Time2Str. Other numbers go
                                    // through StringOper.ObjectToString.
                                    short format = cell.CellStyle.DataFormat;
                                    //对时间格式（2015.12.5、2015/12/5、2015-12-5等）的处理【NPOI将时间类型也归为数字型,此灰算法还不能覆盖所有的日期格式】
                                    if ( format == 14 || format == 31 || format == 57 || format == 58 )
                                        cellValue = new StringOper().Time2Str( cell.DateCellValue );
                                    else//其它按照数字处理
                                        cellValue = StringOper.ObjectToString( cell.NumericCellValue );
                                    break;
                                case CellType.String:
                                    cellValue = cell.StringCellValue;
                                    break;
                                // Formula and boolean cells are added as empty strings.
                                default:
                                    break;
                            }
                        }
                        result.Add( cellValue );
                    }
                }
            } catch {

            }
            return result;
        }
        /// <summary>
        /// DataTable导出至Excel(不要用对象关闭释放后FileSau都没有保存成功)
        /// </summary>        
        /// <param name="dt">数据源DataTable</param>        
        /// <param name="fileName">导出EXCEL文件名全名</param>
        /// <returns></returns>
        public bool DataTable2ExcelFile( DataTable dt, string fileName ) {
            // Only a .xlsx extension, in any case, produces an XSSF workbook. .xls, any other
            // extension and no extension all produce HSSF.
            string extension = Path.GetExtension( fileName.ToLower() );
            bool result = false;
            IWorkbook workbook = null;
            IRow row = null;
            ISheet sheet = null;
            ICell cell = null;
            FileStream fs = null;
            //根据文件扩展名创建IWorkbook(.xls:HSSFWorkbook,.xlsx:XSSFWorkbook)
            if ( extension.Equals( ".xlsx" ) ) {
                workbook = new XSSFWorkbook();
            } else {
                workbook = new HSSFWorkbook();
            }

            try {
                // A null table, or one without rows, writes no file and returns false.
                if ( dt != null && dt.Rows.Count > 0 ) {
                    sheet = workbook.CreateSheet( "Sheet0" );//创建表Sheet
                    int rowCnt = dt.Rows.Count;
                    int colCnt = dt.Columns.Count;
                    //第一行创建列名
                    row = sheet.CreateRow( 0 );
                    // Column names take sheet row 0, so data row i is written to sheet row i + 1.
                    for ( int j = 0; j < colCnt; j++ ) {
                        cell = row.CreateCell( j );//新建立第j列
                        cell.SetCellValue( dt.Columns[ j ].ColumnName );//添加列名                        
                    }
                    //往单元格里添加数据(相比前一个算法,能识别数字，这是以后插入数据库的前提)                    
                    for ( int i = 0; i < rowCnt; i++ ) {
                        row = sheet.CreateRow( i + 1 );//新建第i行
                        for ( int j = 0; j < colCnt; j++ ) {
                            cell = row.CreateCell( j );//新建立第j列
                            string tmpStr = dt.Rows[ i ][ j ].ToString();//添加值
                            // -100 marks a value that is not a number and keeps it outside the
                            // range tested below.
                            double dblValue = -100;
                            if ( DataValidate.IsNumber( tmpStr ) ) {
                                dblValue = StringOper.ObjectToNum( tmpStr );
                            }
                            // A cell is stored as a number only if its text passes IsNumber and
                            // the converted value lies in 0..200. So "12.5" can be stored as 12.5,
                            // while negatives, values above 200 and non-numbers are written as
                            // text.
                            if ( dblValue >= 0 && dblValue <= 200 ) {
                                cell.SetCellValue( dblValue );
                            } else {
                                cell.SetCellValue( tmpStr );
                            }
                        }
                    }

                    //写入-输出流 
                    using ( fs = File.Create( fileName ) ) {
                        workbook.Write( fs );
                        // result becomes true only after Write returns, so a failure while writing
                        // leaves false.
                        result = true;
                    }
                }
                return result;
            } catch ( Exception ) {
                if ( fs != null ) {
                    fs.Close();
                }
                return false;
            }
        }
    }
}
