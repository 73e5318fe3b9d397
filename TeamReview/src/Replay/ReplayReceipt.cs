namespace TeamReview.Replay
{
    using EnvDTE;

    /// <summary>
    /// The result of an attempt to show a review item's code.
    /// </summary>
    public class ReplayReceipt
    {
        public bool ItemWasFound { get; set; }

        /// <summary>
        /// Says how the item was found, or that it wasn't.
        /// </summary>
        public string Outcome { get; set; }

        /// <summary>
        /// The editor selection that holds the code.
        /// </summary>
        public TextSelection Selection { get; set; }

        /// <summary>
        /// The 1-based offset and the length of the exact code within the document, once found.
        /// </summary>
        internal int CodeOffset { get; set; }

        internal int CodeLength { get; set; }
    }
}
