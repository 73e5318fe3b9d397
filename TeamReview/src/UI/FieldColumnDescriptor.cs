namespace TeamReview.UI
{
    using System.Windows.Forms;

    /// <summary>
    /// A work item field shown as a grid column. A sortable column is sorted by the window itself,
    /// since the grid is virtual.
    /// </summary>
    internal class FieldColumnDescriptor
    {
        public FieldColumnDescriptor(string field, string caption, int width)
            : this(field, caption, width, DataGridViewColumnSortMode.Programmatic)
        {
        }

        public FieldColumnDescriptor(string field, string caption, int width, DataGridViewColumnSortMode sortMode)
        {
            this.Field = field;
            this.Caption = caption;
            this.Width = width;
            this.SortMode = sortMode;
        }

        public string Field { get; private set; }

        public string Caption { get; private set; }

        public int Width { get; private set; }

        public DataGridViewColumnSortMode SortMode { get; private set; }
    }
}
