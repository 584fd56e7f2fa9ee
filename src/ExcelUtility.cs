/*
 * Front end over the two Excel readers and the NPOI writer. Files are routed by their leading hex
 * code: those without the signature go to ExcelXml, which unpacks the .xlsx package, and the rest
 * go to ExcelNPOI. The isColumnName flag only reaches the NPOI path. It also converts a DataTable
 * to and from a list of comma-joined lines whose first line holds the column names, so
 * StringListToExcel and ExcelToStrList share one text layout.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;

namespace Common {
    public class ExcelUtility {
        /// <summary>
        /// A null or empty list gives a null table, which DataTable2ExcelFile reports as false.
        /// </summary>
        public bool StringListToExcel(List<string> excelList, string fileName)
        {
            DataTable dt = StrList2DataTable(excelList);
            return DataTableToExcel( dt, fileName );
        }
        /// <summary>
        /// A read that yields a null table returns null instead of a list.
        /// </summary>
        public List<string> ExcelToStrList( string filePath, bool isColumnName = true, string sheetNameorNo = "1" ) {
            DataTable dt = ExcelToDataTable( filePath, isColumnName, sheetNameorNo );
            return DataTable2StrList( dt );
        }
        /// <summary>
        /// Excel导入到DataTable(如果导出文件路径错，会造成进程无法结束，EXCEL进程无法退出)
        /// </summary>
        /// <param name="isColumnName">第一行是否是DataTable的列名</param>
        /// <param name="filePath">导入路径(包含文件名与扩展名)</param>
        /// <param name="sheetNameorNo">表格工作薄名称或下标</param>
        /// <returns></returns>
        public DataTable ExcelToDataTable( string filePath, bool isColumnName = true, string sheetNameorNo = "1") {
            string hexFileCode = FileSystemOperation.GetFileHexCode( filePath );
            // Because of this routing, an .xlsx file always uses its first row as column names,
            // each suffixed with its position.
            if ( hexFileCode.IndexOf( "D0CF11E0A1B11AE1" ) != 0 ) {
                // XLSX  D0CF11E0A1B11AE1
                return new ExcelXml().ExcelFile2DataTable( filePath, sheetNameorNo );
            } else {
                // XLS 
                return new ExcelNPOI().ExcelFile2DataTable( filePath, isColumnName, sheetNameorNo );
            }
        }
        /// <summary>
        /// DataTable导出至Excel(不要用对象关闭释放后FileSau都没有保存成功)
        /// </summary>        
        /// <param name="dt">数据源DataTable</param>        
        /// <param name="fileName">导出EXCEL文件名全名</param>
        /// <returns></returns>
        public bool DataTableToExcel( DataTable dt, string fileName ) {
            return new ExcelNPOI().DataTable2ExcelFile( dt, fileName );
        }
        /// <summary>
        /// Excel的xlsx文件按第一列值为指定值读取数据，使用NPOI技术
        /// </summary>
        /// <param name="filePath">路径名称</param>
        /// <param name="colIndex">列号,0表示第一列</param>
        /// <param name="key">关键值</param>
        /// <param name="isColumnName">第一行是否是DataTable的列名</param>
        /// <param name="sheetNameorNo">工作薄名称或下标</param>
        /// <returns></returns>
        public List<string> getXlsxValuesByKey( string filePath, int colIndex, string key, bool isColumnName = true, string sheetNameorNo = "1" ) {
            List<string> result = null;//结果
            try {
                //读取Excel指定行,返回字符串列表
                DataTable dt = null;
                string hexFileCode = FileSystemOperation.GetFileHexCode( filePath );
                // Same routing as ExcelToDataTable; any exception during reading or searching is
                // swallowed and null is returned.
                if ( hexFileCode.IndexOf( "D0CF11E0A1B11AE1" ) != 0 ) {
                    // XLSX  D0CF11E0A1B11AE1
                    dt = new ExcelXml().ExcelFile2DataTable( filePath, sheetNameorNo );
                } else {
                    // XLS      
                    dt = new ExcelNPOI().ExcelFile2DataTable( filePath, isColumnName, sheetNameorNo );
                }
                if ( dt != null && dt.Rows.Count > 0 ) {
                    int rowCnt = dt.Rows.Count;
                    int colCnt = dt.Columns.Count;
                    // An out-of-range colIndex returns null; a negative one throws, is caught, and
                    // also gives null.
                    if ( colIndex >= colCnt ) return null;
                    for ( int j = 0; j < rowCnt; j++ ) {
                        string cellValue = dt.Rows[ j ][ colIndex ].ToString();
                        // The comparison is exact and case-sensitive on each cell's text, and
                        // DBNull cells compare as "". Only the first matching row is returned,
                        // with all its columns as strings.
                        if ( key == cellValue ) {
                            result = new List<string>();
                            for ( int i = 0; i < colCnt; i++ ) {
                                result.Add( dt.Rows[ j ][ i ].ToString() );
                            }
                            // Setting j past the end stops the loop after the first match.
                            j = rowCnt + 1;
                        }
                    }
                }
            } catch {

            }
            return result;
        }
        /// <summary>
        /// Excel文件按行读取数据,返回一行数据,使用XML方式读取
        /// </summary>
        /// <param name="fileName">路径名称</param>
        /// <param name="rowIndex">行号,0表示第一行</param>
        /// <param name="sheetNameorNo">工作薄名称或下标</param>
        /// <returns>字符串列表</returns>
        public static List<string> getXlsxValuesLine( string fileName, int rowIndex, string sheetNameorNo = "1" ) {            
            // A line is written to excel.txt by a relative path before the call. The read itself
            // is done by ExcelXml, not by NPOI.
            FileSystemOperation.WriteFile( "excel.txt", "N0-NPOI", "GB2312" );
            return ExcelXml.getXlsxValuesLine( fileName, rowIndex, sheetNameorNo );
        }

        #region 自定义方法
        /// <summary>
        /// ExcelUtility的关系转换为自定义转换
        /// </summary>
        /// <returns>Datatable</returns>
        private DataTable StrList2DataTable( List<string> excelList ) {
            if ( excelList == null || excelList.Count < 1 ) return null;
            DataTable retDataTable = new DataTable();
            string tmpRow = excelList[ 0 ];
            // Lines are split on every comma with no quoting, so a value containing a comma spills
            // into the next column.
            List<string> sl = StringOper.StrToList(tmpRow,0,',');
            int colCount = sl.Count;
            //添加表Cloumn
            for ( int j = 0; j < colCount; j++ ) {
                string colStr = sl[ j ];
                //防止别名建立重名有问题（已有同名列，不分大小写）
                if ( retDataTable.Columns.Contains( colStr ) ) {
                    // For example, header "id,ID,name" yields columns id, ID_1 and name.
                    colStr = colStr + "_" + j;

                }
                //添加列
                DataColumn dc = new DataColumn( colStr );
                retDataTable.Columns.Add( dc );
            }
            //添加表行数据
            for ( int i = 1; i < excelList.Count; i++ ) {
                tmpRow = excelList[ i ];
                sl = StringOper.StrToList( tmpRow, 0, ',' );
                DataRow row = retDataTable.NewRow();
                for ( int j = 0; j < sl.Count; j++ ) {
                    // A data line longer than the header adds columns on the fly, each named by
                    // that line's own value: header "a,b" with line "1,2,3" adds a column named
                    // "3". Shorter lines leave their trailing fields DBNull.
                    if ( j >= colCount ) {
                        colCount = j+1;
                        DataColumn dc = new DataColumn( sl[ j ] );
                        retDataTable.Columns.Add( dc );
                    }
                    row[ j ] = sl[ j ];
                }
                retDataTable.Rows.Add( row );
            }
            return retDataTable;
        }
        /// <summary>
        /// DataTable对象转化为List对象
        /// </summary>
        /// <param name="dt">DataTable对象</param>
        /// <returns>List列表</returns>
        private List<string> DataTable2StrList( DataTable dt ) {
            if ( dt == null ) return null;
            List<string> retStrList = new List<string>();

            int rowCount = dt.Rows.Count;//总行数
            int colCount = dt.Columns.Count;//列数
            StringBuilder sb = new StringBuilder();
            //DataTable数据列结构            
            for ( int i = 0; i < colCount; i++ ) {
                sb.Append( dt.Columns[ i ].ColumnName );
                sb.Append( "," );
            }
            // Each name was followed by a comma, and the joined text is passed to
            // StringOper.DelRightChar with ',' for that trailing separator.
            retStrList.Add( StringOper.DelRightChar( sb.ToString(), ',' ) );
            //DataTable数据源
            for ( int i = 0; i < rowCount; i++ ) {
                sb = new StringBuilder();
                for ( int j = 0; j < colCount; j++ ) {
                    // DBNull values become empty text. Commas inside values are not escaped, so
                    // reading the list back through StrList2DataTable splits them.
                    sb.Append( dt.Rows[ i ][ j ].ToString() );
                    sb.Append( "," );
                }
                retStrList.Add( StringOper.DelRightChar( sb.ToString(), ',' ) );
            }
            return retStrList;
        }

        /// <summary>
        /// Excel导入到DataTable(如果导出文件路径错，会造成进程无法结束，EXCEL进程无法退出)
        /// </summary>
        /// <param name="isColumnName">第一行是否是DataTable的列名</param>
        /// <param name="filePath">导入路径(包含文件名与扩展名)</param>
        /// <param name="sheetNameorNo">表格工作薄名称或下标</param>
        /// <returns></returns>
        private DataTable ExcelFile2DataTable( string filePath, bool isColumnName = true, string sheetNameorNo = "1" ) {
            // Same routing as the public ExcelToDataTable.
            string hexFileCode = FileSystemOperation.GetFileHexCode( filePath );
            if ( hexFileCode.IndexOf( "D0CF11E0A1B11AE1" ) != 0 ) {
                // XLSX  D0CF11E0A1B11AE1
                return new ExcelXml().ExcelFile2DataTable( filePath, sheetNameorNo );
            } else {
                // XLS 
                return new ExcelNPOI().ExcelFile2DataTable( filePath, isColumnName, sheetNameorNo );
            }
        }
        #endregion
    }
}
