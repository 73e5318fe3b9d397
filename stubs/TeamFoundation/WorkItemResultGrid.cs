// Stand-in for Team Foundation's work item controls (Microsoft.TeamFoundation.WorkItemTracking.Controls): a
// grid that shows a query's work items, a column per selected field and a row per item, in virtual mode.
namespace Microsoft.TeamFoundation.WorkItemTracking.Controls
{
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using Microsoft.TeamFoundation.WorkItemTracking.Client;

    public class ResultOptions
    {
        internal ResultOptions(SortFieldList sortFields)
        {
            this.SortFields = sortFields;
        }

        public SortFieldList SortFields { get; private set; }
    }

    public class WorkItemResultGrid : DataGridView
    {
        /// <summary>
        /// Stored but never read in this grid, like the sort colours, PauseBeforeFill,
        /// VirtualThumbTracking and DisplayIsDirtyColumn, so setting them changes nothing on
        /// screen; Team Foundation's grid acts on each of these display options.
        /// </summary>
        public bool BoldDirtyItems { get; set; }

        public bool DisplayIsDirtyColumn { get; set; }

        public uint PauseBeforeFill { get; set; }

        public ResultOptions ResultOptions { get; set; }

        public Color SortBackcolor { get; set; }

        public Color SortForecolor { get; set; }

        public bool StretchLastColumn { get; set; }

        public object ValueProvider { get; set; }

        public bool VirtualThumbTracking { get; set; }

        public WorkItemCollection WorkItemCollection { get; set; }

        /// <summary>Runs the query and shows its work items.</summary>
        public void LoadFromWiql(WorkItemStore store, string wiql)
        {
            this.WorkItemCollection = store.Query(wiql, null);
            this.ResultOptions = new ResultOptions(this.WorkItemCollection.SortFields);
            this.Rows.Clear();
            this.Columns.Clear();
            foreach (string field in this.WorkItemCollection.DisplayFields)
            {
                this.Columns.Add(field, field);
            }

            if (this.StretchLastColumn && this.Columns.Count > 0)
            {
                this.Columns[this.Columns.Count - 1].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            }

            this.RowCount = this.WorkItemCollection.Count;
        }

        /// <summary>Shows the rows again from the work item collection.</summary>
        public void RefreshGrid(bool refreshRows, bool refreshColumns, bool keepSelection)
        {
            this.Invalidate();
        }

        public int[] GetSelectedIds()
        {
            return this.SelectedRows.Cast<DataGridViewRow>().Select(r => this.WorkItemCollection[r.Index].Id).ToArray();
        }

        protected override void OnCellValueNeeded(DataGridViewCellValueEventArgs e)
        {
            if (this.WorkItemCollection != null && e.RowIndex < this.WorkItemCollection.Count)
            {
                e.Value = this.WorkItemCollection[e.RowIndex].Fields[this.Columns[e.ColumnIndex].Name].Value;
            }

            base.OnCellValueNeeded(e);
        }
    }
}
