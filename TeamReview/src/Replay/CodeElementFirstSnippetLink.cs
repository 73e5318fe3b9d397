namespace TeamReview.Replay
{
    using EnvDTE80;
    using Microsoft.TeamFoundation.WorkItemTracking.Client;

    /// <summary>
    /// Handles searching for code that is the first body of code in a 
    /// work item. It assumes the fields specified in this class are 
    /// actually searchable. On the initial search it looks for the code
    /// via the display name. If it finds it, it then searches the entire 
    /// body of the parent work item for the exact code.
    /// </summary>
    internal sealed class CodeElementFirstSnippetLink : CodeElementLink
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CodeElementFirstSnippetLink"/> class.
        /// </summary>
        /// <param name="applicationObject">The application object.</param>
        /// <param name="workItemField">The work item field.</param>
        /// <param name="displayField">The display field.</param>
        public CodeElementFirstSnippetLink(
            DTE2 applicationObject,
                string workItemField,
                    string displayField) : base(
                        applicationObject,
                            workItemField,
                                    displayField)
        {
        }

        /// <summary>
        /// Tries the show replay.
        /// </summary>
        /// <param name="workItem">The work item to use.</param>
        /// <param name="applicationObject">The application object used to find the snippet hit.</param>
        /// <returns>
        /// A <see cref="ReplayReceipt"/> instance that has the results of the attempt to find a snippet.
        /// </returns>
        public override ReplayReceipt TryShowReplay(WorkItem workItem, DTE2 applicationObject)
        {
            // The base class looks the snippet up by its display name. Only if that succeeds is
            // the description searched.
            ReplayReceipt receipt = base.TryShowReplay(workItem, applicationObject);

            if (!receipt.ItemWasFound)
            {
                return receipt;
            }

            // Because code was found via the display name, we look to see if
            // the code hit happens to also be in the body. This is the "best" match
            // because the first snippet found will be the one we initially
            // reviewed. It is less likely we will be modifying the first
            // snippet found more than once.
            receipt.ItemWasFound = false;
            // ItemWasFound was cleared just above, so a display-name hit does not by itself report
            // success. The description field's value must be non-null because ToString is called
            // on it directly.
            string parentCode = workItem.Fields[CoreFieldReferenceNames.Description].Value.ToString();

            // Both placeholders take DisplayName. With "Title" the message reads "found by Title
            // name. Exact code found within the Title body."
            ReplayLink.FindCodeSnippet(receipt, parentCode, string.Format("Review Item found by {0} name. Exact code found within the {0} body.", DisplayName));
            ReplayLink.HighlightCodeSnippet(receipt);

            return receipt;
        }
    }
}
