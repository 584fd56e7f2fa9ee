/*
 * Drives DataGridViewSort's header-click handler on a grid that is bound to a three-row DataTable
 * and sits inside a shown form. After each click it checks the row order of the bound table and
 * the sort glyph of the header.
 */
using System.Data;
using System.Windows.Forms;
using Xunit;

namespace Common.Tests
{
    public class DataGridViewSortTests
    {
        /// <summary>
        /// Joins the Name column of the grid's DataSource in row order, so the checks see the data
        /// itself rather than the painted rows. The cast expects the handler to leave a DataTable
        /// bound after sorting.
        /// </summary>
        static string Names(DataGridView grid)
        {
            DataTable table = (DataTable)grid.DataSource;
            string names = "";
            foreach (DataRow row in table.Rows) names += row["Name"] + ";";
            return names;
        }

        [Fact]
        public void SortsByTheClickedHeaderAscendingThenDescending()
        {
            DataTable users = new DataTable();
            users.Columns.Add("Name");
            users.Columns.Add("City");
            users.Rows.Add("Carol", "Xi'an");
            users.Rows.Add("Alice", "Wuhan");
            users.Rows.Add("Bob", "Hefei");
            using (Form form = new Form())
            {
                DataGridView grid = new DataGridView();
                form.Controls.Add(grid);
                grid.DataSource = users;
                // The grid is placed on a shown form before the clicks, so its columns and header
                // cells exist when the handler and the glyph checks use them.
                form.Show();
                // Column index 0 with row index -1 marks a click on the Name header rather than on
                // a cell.
                DataGridViewCellMouseEventArgs click = new DataGridViewCellMouseEventArgs(0, -1, 0, 0, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
                // The third argument picks the order that the asserts show: 0 gives ascending, 1
                // descending, and 2 ascending again.
                DataGridViewSort.dgv_Users_ColumnHeaderMouseClick(grid, click, 0);
                Assert.Equal("Alice;Bob;Carol;", Names(grid));
                Assert.Equal(SortOrder.Ascending, grid.Columns[0].HeaderCell.SortGlyphDirection);
                DataGridViewSort.dgv_Users_ColumnHeaderMouseClick(grid, click, 1);
                Assert.Equal("Carol;Bob;Alice;", Names(grid));
                Assert.Equal(SortOrder.Descending, grid.Columns[0].HeaderCell.SortGlyphDirection);
                // The new-row placeholder of the grid is never copied into the data.
                DataGridViewSort.dgv_Users_ColumnHeaderMouseClick(grid, click, 2);
                Assert.Equal("Alice;Bob;Carol;", Names(grid));
                // Another column sorts by its own values.
                DataGridViewCellMouseEventArgs cityClick = new DataGridViewCellMouseEventArgs(1, -1, 0, 0, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
                // Clicking City with 0 orders the rows by city (Hefei, Wuhan, Xi'an), so the names
                // come out as Bob, Alice, Carol.
                DataGridViewSort.dgv_Users_ColumnHeaderMouseClick(grid, cityClick, 0);
                Assert.Equal("Bob;Alice;Carol;", Names(grid));
            }
        }
    }
}
