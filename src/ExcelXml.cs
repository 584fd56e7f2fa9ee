/*
 * Reads .xlsx files without NPOI by unpacking the package into a temporary folder beside the file
 * and querying its worksheet and shared-string XML with XPath. FileOpen unpacks the package and
 * loads the shared strings into static fields, readCellData resolves each cell against them, and
 * FileClose removes the folder. Every public read therefore runs between one FileOpen and one
 * FileClose, and calls must not overlap, because they share zipFilePath and sharedStrings. Absent,
 * blank and unresolved cells come back as marker strings rather than empty text.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Xml;

namespace Common {
    public class ExcelXml {
        /// <summary>
        /// Folder of the unpacked package, ending in '/', set by each FileOpen.
        /// </summary>
        private static string zipFilePath = "";
        /// <summary>
        /// Shared-string table of the open package, indexed by the numbers that cells of type "s"
        /// store.
        /// </summary>
        private static string[] sharedStrings;
        /// <summary>
        /// 读取Excel2007及以上的数据到System.Data.DataTable，如果有第一列竟然不是从A列开始，会出问题，重新定制一个算法
        /// </summary>
        /// <param name="filePath">Excel全路径</param>
        /// <param name="sheetNo">第几个工作薄</param>
        /// <returns>结果</returns>
        public DataTable ExcelFile2DataTable( string filePath, string sheetNo = "1" ) {
            if ( !FileOpen( filePath ) ) return null;
            DataTable dataTable = new DataTable();//结果
            DataColumn column = null;
            DataRow dataRow = null;
            string excelNameSpace = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";//命名空间
            // sheetNo is pasted into the part name, so "1" reads sheet1.xml and a sheet name such
            // as "Data" yields sheetData.xml.
            string xmlFilePath = zipFilePath + @"xl/worksheets/sheet" + sheetNo + ".xml";//XML文件路径
            //第一行勇做列名，第一列是行头，不用处理
            XmlNodeList rows = XMLHelper.GetXmlNodeListByXpath( xmlFilePath, @"e:worksheet/e:sheetData/e:row", "e", excelNameSpace );
            // When the lookup gives no rows, the folder is removed and null returned.
            if ( rows == null || rows.Count <= 0 ) { FileClose(); return null; }
            XmlNodeList cols = XMLHelper.GetSonNodeListByXpath( rows[ 0 ], @"e:c", "e", excelNameSpace );
            for ( int i = 0; i < cols.Count; ++i ) {
                // Every header gets its position appended, even unique ones: "Name" in the first
                // cell becomes "Name_0", and an empty header cell becomes "CELLBLANK_0".
                string colName =  readCellData( cols[ i ] ) + "_" + i;//防止重名
                column = new DataColumn( colName );
                dataTable.Columns.Add( column );
            }
            //后面几行是数据，第一列是行头，需要处理
            for ( int i = 1; i < rows.Count; ++i ) {
                //按照A22(*成绩,*代表第几列,22代表行号，对第一行，枚举)形式枚举，如果碰到A定位错误，要处理
                XmlNodeList cells = XMLHelper.GetSonNodeListByXpath( rows[ i ], @"e:c", "e", excelNameSpace );
                dataRow = dataTable.NewRow();
                int tmpCnt = cells.Count;
                // Each cell goes to the column of its r reference, so a skipped empty cell
                // leaves its column empty; a cell without r keeps its position, and cells beyond
                // the header width are dropped.
                if ( cols.Count < tmpCnt ) tmpCnt = cols.Count;
                for ( int j = 0; j < tmpCnt; ++j ) {
                    string cellRef = XMLHelper.GetTextAttrByNameAndNode( cells[ j ], "r" );
                    // colNumber turns the reference into a 1-based column, so "C5" writes index 2.
                    // A reference beyond the header width is skipped by the test below.
                    int col = XMLHelper.ResultIsNULL( cellRef ) ? j : colNumber( cellRef ) - 1;
                    if ( col < cols.Count ) dataRow[ col ] = readCellData( cells[ j ] );
                }
                dataTable.Rows.Add( dataRow );
            }
            FileClose();
            return dataTable;
        }
        /// <summary>
        /// 读取xlsx文件(仅支持office 2007及以上版本),
        /// 我们选取读取一行记录的方式来读取，第一行使用我们规则
        /// </summary>
        /// <param name="filePath">xlsx的全路径名称</param>
        /// <param name="rowIndex">行号,0表示第一行</param>
        /// <param name="sheetNo">工作薄名称或下标</param>
        /// <returns>结果</returns>
        public static List<string> getXlsxValuesLine( string filePath, int rowIndex, string sheetNo = "1" ) {
            List<string> result = new List<string>();
            if ( !FileOpen( filePath ) ) return null;
            string excelNameSpace = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";//命名空间
            string xmlFilePath = zipFilePath + @"xl/worksheets/sheet" + sheetNo + ".xml";//XML文件路径
            // rowIndex 0 becomes "1", which serves both as the XPath position and as the row part
            // of cell references.
            string rowIndexStr = StringOper.ObjectToString( rowIndex + 1 ).Trim();
            // row[n] picks the nth row element by position, not by its r attribute. If empty rows
            // are absent from the XML, the element found can belong to a later sheet row, and the
            // cell lookups below then find nothing.
            XmlNode row = XMLHelper.GetXmlNodeByXpath( xmlFilePath, @"e:worksheet/e:sheetData/e:row[" + rowIndexStr + "]", "e", excelNameSpace );
            if ( row == null ) { FileClose(); return null; }
            XmlNodeList childNodes = XMLHelper.GetSonNodeListByXpath( row, @"e:c", "e", excelNameSpace );
            if ( childNodes == null ) { FileClose(); return null; }
            //获取行末
            XmlNode nodeLast = childNodes[ childNodes.Count - 1 ];
            string rnLast = XMLHelper.GetSonStringByXpath( nodeLast, "@r" );
            // Whatever GetLeftStr leaves, colNumber reads only the leading letters. So the column
            // list runs from A to the column of the row's last cell.
            rnLast = StringOper.GetLeftStr( rnLast, rowIndexStr );
            //获取从A至末尾列名
            List<string> colAl = getAlphabetsByChr( rnLast );
            //获取XML
            foreach ( string colName in colAl ) {
                // Each column from A to the last one is looked up by its full reference. A cell
                // the row omits yields "CELLNULL", so the list has one entry per column.
                XmlNode cell = XMLHelper.GetSonNodeByXpath( row, "e:c[@r='" + colName + rowIndexStr + "']", "e", excelNameSpace );
                result.Add( readCellData( cell ) );
            }
            FileClose();
            return result;
        }

        /// <summary>
        /// 从A开始取字母列表
        /// </summary>
        /// <param name="ch0">取字母的最后一个</param>
        /// <returns>字母列表</returns>
        private static List<string> getAlphabetsByChr( string ch0 ) {
            // Past Z the names go on as AA, AB, ... as the columns of a sheet do; a missing
            // reference ("NULL_N") lists no columns.
            List<string> result = new List<string>();
            int last = XMLHelper.ResultIsNULL( ch0 ) ? 0 : colNumber( ch0.ToUpper().Trim() );
            for ( int n = 1; n <= last; n++ ) {
                string ch = "";
                // Bijective base 26: for n = 28, k = 28 gives 'B', then k = 27 / 26 = 1 gives 'A',
                // so the name is "AB".
                for ( int k = n; k > 0; k = ( k - 1 ) / 26 ) ch = ( char )( 'A' + ( k - 1 ) % 26 ) + ch;
                result.Add( ch );
            }
            return result;
        }
        /// <summary>
        /// 列字母的序号，A为1，AA为27；读到非字母为止，没有字母为0
        /// </summary>
        /// <param name="cellRef">列名或单元格引用，如AB12</param>
        /// <returns>列序号</returns>
        private static int colNumber( string cellRef ) {
            int n = 0;
            foreach ( char c in cellRef ) {
                if ( c < 'A' || c > 'Z' ) break;
                // For "AB12", A gives 1, B gives 1 * 26 + 2 = 28, and the digits stop the loop.
                // Lowercase letters also stop it, so "ab1" gives 0.
                n = n * 26 + c - 'A' + 1;
            }
            return n;
        }
        /// <summary>
        /// 从XML节点读取Cell的数据
        /// </summary>
        /// <param name="nodeCell">节点</param>
        /// <returns>Cell数值</returns>
        private static string readCellData( XmlNode nodeCell ) {
            // Marker results are "CELLNULL" for no cell, "CELLBLANK" for a cell without a value,
            // and "CELLFULL" for a shared-string index past the table.
            if ( nodeCell == null ) return "CELLNULL";
            XmlNode nodeV = XMLHelper.GetChildNodeByName( nodeCell, "v" );
            string value = XMLHelper.GetXmlStringByNode( nodeV );
            if ( XMLHelper.ResultIsNULL( value ) ) return "CELLBLANK";
            string t = XMLHelper.GetTextAttrByNameAndNode( nodeCell, "t" );
            //读取数据类型，如果有t表示str,这些从0开始
            if ( t == "s" ) {
                // Type "s" marks the value as an index into the shared-string table. Every other
                // type returns the raw v text, so numbers and dates come back as stored, not
                // formatted.
                int id = StringOper.ObjectToInt( value );
                if ( id >= sharedStrings.Length ) return "CELLFULL";
                value = sharedStrings[ id ];
            }
            return value;
        }
        /// <summary>
        /// 打开并拷贝文件
        /// </summary>
        /// <param name="xlsFileName">文件名全名</param>
        private static bool FileOpen( string xlsFileName ) {
            //赋值压缩和文件名
            zipFilePath = System.IO.Path.GetDirectoryName( xlsFileName );
            // The folder name joins the file's directory, "XLSX", the current minutes and seconds,
            // and StringOper.InitRandNum(15), with backslashes turned into '/'. Each open
            // therefore unpacks to a folder of its own.
            zipFilePath = zipFilePath.Replace( "\\", "/" ) + "/XLSX" + DateTime.Now.ToString( "mmss" ) + StringOper.InitRandNum( 15 ) + "/";
            new FileSystemOperation().UnZipFile( xlsFileName, zipFilePath );
            sharedStrings = GetSharedStrings();
            return true;
        }
        /// <summary>
        /// 删除拷贝后的内容
        /// </summary>
        private static void FileClose() {
            FileSystemOperation.DeleteFile( zipFilePath );
        }
        /// <summary>
        /// 获取Sharestring
        /// </summary>
        /// <returns>Sharestring字符串</returns>
        private static string[] GetSharedStrings() {
            //定义文件路径
            string filePath = zipFilePath + @"xl/sharedStrings.xml";
            string xpath = @"//e:si";
            //命名空间
            string excelNameSpace = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";
            XmlNodeList xmlNodeLst = XMLHelper.GetXmlNodeListByXpath( filePath, xpath, "e", excelNameSpace );
            // Without shared strings, the table holds one placeholder, so any "s" cell other than
            // index 0 reads "CELLFULL".
            if ( xmlNodeLst == null ) {
                sharedStrings = new string[ 1 ];
                sharedStrings[ 0 ] = "****NoStr";
                return sharedStrings;
            }
            sharedStrings = new string[ xmlNodeLst.Count ];
            XmlNode tmpNodeT1 = null;
            XmlNodeList tmpNodeL = null;
            XmlNode tmpNodeT2 = null;
            for ( int i = 0; i < xmlNodeLst.Count; i++ ) {
                tmpNodeT1 = XMLHelper.GetChildNodeByName( xmlNodeLst[ i ], "t" );
                // A plain entry has a direct t child. Otherwise the t of each child element, such
                // as rich-text runs, is concatenated in order.
                if ( tmpNodeT1 != null ) {
                    sharedStrings[ i ] = XMLHelper.GetXmlStringByNode( tmpNodeT1 );
                } else {
                    sharedStrings[i] = "";
                    tmpNodeL = xmlNodeLst[i].ChildNodes;
                    foreach ( XmlNode tmpNode in tmpNodeL ) {
                        tmpNodeT2 = XMLHelper.GetChildNodeByName( tmpNode, "t" );
                        if ( tmpNodeT2 != null ) {
                            sharedStrings[ i ] += XMLHelper.GetXmlStringByNode( tmpNodeT2 );
                        }
                    }
                }
            }
            return sharedStrings;
        }
    }
}
