namespace TeamReview.UI
{
    using System.Windows.Forms;

    /// <summary>
    /// Tells how to replay a code review.
    /// </summary>
    public partial class DirectionsForm : Form
    {
        public DirectionsForm()
        {
            InitializeComponent();
        }
    }
}
