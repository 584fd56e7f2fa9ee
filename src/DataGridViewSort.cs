/*
 * Sorts a DataGridView when a column header is clicked. The grid's cells are copied into a new
 * DataTable, sorted through a DataView, and the grid is rebound to the sorted copy. The caller
 * keeps the click count and passes it in; its parity picks the direction, and the column's sort
 * glyph is set to match.
 */
using System.Data;
using System.Windows.Forms;

namespace Common {
    /// <summary>
    /// DataGridView排序
    /// </summary>
    public class DataGridViewSort {
        /// <summary>
        /// DataGridView的ColumnHeader的MouseClick事件
        /// </summary>
        /// <param name="dgv">DataGridView</param>
        /// <param name="e">DataGridViewCellMouseEventArgs参数</param>
        /// <param name="sortclick">自定义的记录状态，从0开始</param>
        public static void dgv_Users_ColumnHeaderMouseClick( DataGridView dgv, DataGridViewCellMouseEventArgs e, int sortclick = 0 ) {
            // The sort key is the column's DataPropertyName, but the copied table names its
            // columns from Tag or HeaderText. The two must agree for DataView.Sort to find the
            // column.
            string bindingname = dgv.Columns[ e.ColumnIndex ].DataPropertyName;
            // Even counts sort ascending and odd ones descending: 0 gives asc, 1 gives desc, 2
            // gives asc again.
            if ( sortclick % 2 == 0 ) {
                CustomSort( dgv, bindingname, "asc" );
                dgv.Columns[ e.ColumnIndex ].HeaderCell.SortGlyphDirection = SortOrder.Ascending;
            } else {
                CustomSort( dgv, bindingname, "desc" );
                dgv.Columns[ e.ColumnIndex ].HeaderCell.SortGlyphDirection = SortOrder.Descending;
            }
        }

        /// <summary>
        /// 自定义排序方法        
        /// </summary>
        /// <param name="dgv">DataGridView</param>
        /// <param name="columnBindingName">DataGridView列绑定的源数据字段</param>
        /// <param name="sortMode">排序类型(升序：ASC 、 降序：DESC)</param>
        private static void CustomSort( DataGridView dgv, string columnBindingName, string sortMode ) {
            DataTable dt = dvtodt( dgv );
            DataView dv = dt.DefaultView;
            dv.Sort = columnBindingName + " " + sortMode;
            // ToTable materialises the sorted view, and the grid is bound to that new table in
            // place of whatever source it had before.
            dgv.DataSource = dv.ToTable();
            dgv.Refresh();
        }

        /// <summary>
        /// 将DataGridView数据转换为DataTable
        /// </summary>
        /// <param name="dv">DataGridView</param>
        /// <returns>DataTable</returns>
        private static DataTable dvtodt( DataGridView dv ) {
            DataTable dt = new DataTable();
            DataColumn dc;
            for ( int i = 0; i < dv.Columns.Count; i++ ) {
                dc = new DataColumn();
                string colname;
                if ( dv.Columns[ i ].Tag == null ) {
                    colname = dv.Columns[ i ].HeaderText.ToString();
                } else {
                    colname = dv.Columns[ i ].Tag.ToString();
                }
                dc.ColumnName = colname;
                // The columns keep DataColumn's default type, string, so values are sorted as text
                // and "10" comes before "9".
                dt.Columns.Add( dc );
            }

            // The empty new-row that AllowUserToAddRows shows is not data, so it is skipped.
            for ( int j = 0; j < dv.Rows.Count; j++ ) {
                if ( dv.Rows[ j ].IsNewRow ) continue;
                DataRow dr = dt.NewRow();
                for ( int i = 0; i < dv.Columns.Count; i++ ) {
                    dr[ i ] = dv.Rows[ j ].Cells[ i ].Value;
                }
                dt.Rows.Add( dr );
            }

            return dt;
        }
    }
}
