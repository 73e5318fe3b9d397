namespace TeamReview.Replay
{
    using System;
    using EnvDTE80;
    using Microsoft.TeamFoundation.WorkItemTracking.Client;

    /// <summary>
    /// Tries each way of finding a review item's code in turn; the first that finds it wins.
    /// </summary>
    internal class ReplayChain
    {
        private readonly IReplayLink[] links;

        public ReplayChain(DTE2 applicationObject)
        {
            this.links = new IReplayLink[]
            {
                new LineNumbersLink(applicationObject),
                CodeMemberLink.Instance,
                new CodeElementFirstSnippetLink(applicationObject, "CodeReviewAddIn.CodeMember", "Code Member"),
                new CodeElementLink(applicationObject, "CodeReviewAddIn.CodeClass", "Code Class"),
            };
        }

        /// <summary>
        /// The receipt of the first link that found the item; otherwise one whose Outcome formats the title as {0}.
        /// </summary>
        public ReplayReceipt TryShowReplay(WorkItem workItem, DTE2 applicationObject)
        {
            foreach (IReplayLink link in this.links)
            {
                try
                {
                    ReplayReceipt receipt = link.TryShowReplay(workItem, applicationObject);
                    if (receipt.ItemWasFound)
                    {
                        return receipt;
                    }
                }
                catch (Exception ex)
                {
                    Instrumentation.Log(ex);
                }
            }

            return new ReplayReceipt { Outcome = "Review item '{0}' was not found." };
        }
    }
}
