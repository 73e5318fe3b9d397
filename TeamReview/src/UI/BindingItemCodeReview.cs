/*
 * Holds a numeric id and a title so that ToString yields a display caption combining both.
 */
namespace TeamReview.UI
{
    internal class BindingItemCodeReview
    {
        private readonly string title;

        public readonly int Id;

        public BindingItemCodeReview(string text, int id)
        {
            title = text;
            Id = id;
        }

        private string Caption
        {
            get
            {
                // With Id 42 and title "Fix login", the caption reads "42 - Fix login".
                return string.Format("{0} - {1}", Id, title);
            }
        }

        public override string ToString()
        {
            return Caption;
        }
    }
}
