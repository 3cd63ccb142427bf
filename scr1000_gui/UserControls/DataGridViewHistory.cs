using System.Collections.Generic;
using System.Windows.Forms;

namespace scr1000_gui.UserControls
{
    /// <summary>
    /// DataGridView that remembers the rows the user deletes with the Delete key, so a
    /// RowsRemoved handler can still read their cells. Rows removed by code are not recorded.
    /// </summary>
    public class DataGridViewHistory : DataGridView
    {
        private Queue<DataGridViewRow> myDeletedRows = new Queue<DataGridViewRow>();

        /// <summary>
        /// Rows the user deleted, oldest first; the reader dequeues them.
        /// </summary>
        public Queue<DataGridViewRow> DeletedRows { get { return myDeletedRows; } }

        /// <summary>
        /// Deletes the selected rows itself, so each row is queued before it leaves the grid
        /// (RowsRemoved only gives an index). Mono's own Delete handling does not raise
        /// UserDeletingRow, so it is raised here, and a cancelled row stays.
        /// </summary>
        protected override bool ProcessDataGridViewKey(KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Delete || !AllowUserToDeleteRows ||
                IsCurrentCellInEditMode || SelectedRows.Count == 0)
            {
                return base.ProcessDataGridViewKey(e);
            }

            List<DataGridViewRow> rows = new List<DataGridViewRow>();
            foreach (DataGridViewRow row in SelectedRows)
            {
                if (!row.IsNewRow)
                {
                    rows.Add(row);
                }
            }
            foreach (DataGridViewRow row in rows)
            {
                DataGridViewRowCancelEventArgs args = new DataGridViewRowCancelEventArgs(row);
                OnUserDeletingRow(args);
                if (!args.Cancel)
                {
                    myDeletedRows.Enqueue(row);
                    Rows.Remove(row);
                    OnUserDeletedRow(new DataGridViewRowEventArgs(row));
                }
            }
            return true;
        }
    }
}
