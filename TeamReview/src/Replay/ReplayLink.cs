namespace TeamReview.Replay
{
    using System;
    using System.IO;
    using EnvDTE;
    using EnvDTE80;
    using Microsoft.TeamFoundation.WorkItemTracking.Client;

    /// <summary>
    /// Base of the links that find a review item's code from the fields of its work item.
    /// </summary>
    internal abstract class ReplayLink : IReplayLink
    {
        private readonly DTE2 applicationObject;

        protected ReplayLink(DTE2 applicationObject)
        {
            this.applicationObject = applicationObject;
        }

        public abstract ReplayReceipt TryShowReplay(WorkItem workItem, DTE2 applicationObject);

        /// <summary>
        /// Looks for the code, carriage returns dropped and trimmed, within the receipt's selection.
        /// </summary>
        protected static void FindCodeSnippet(ReplayReceipt receipt, string code, string outcome)
        {
            if (receipt.Selection == null || code == null)
            {
                return;
            }

            string snippet = code.Replace("\r", string.Empty).Trim();
            int index = receipt.Selection.Text.Replace("\r", string.Empty).IndexOf(snippet, StringComparison.Ordinal);
            if (index >= 0)
            {
                receipt.ItemWasFound = true;
                receipt.Outcome = outcome;
                receipt.CodeOffset = receipt.Selection.TopPoint.AbsoluteCharOffset + index;
                receipt.CodeLength = snippet.Length;
            }
        }

        /// <summary>
        /// Selects just the code that FindCodeSnippet found.
        /// </summary>
        protected static void HighlightCodeSnippet(ReplayReceipt receipt)
        {
            if (!receipt.ItemWasFound || receipt.CodeOffset == 0)
            {
                return;
            }

            receipt.Selection.MoveToAbsoluteOffset(receipt.CodeOffset);
            receipt.Selection.MoveToAbsoluteOffset(receipt.CodeOffset + receipt.CodeLength, true);
        }

        /// <summary>
        /// The solution's project named by the work item.
        /// </summary>
        protected EnvDTE.Project GetProject(WorkItem workItem)
        {
            object projectName = workItem.Fields["CodeReviewAddIn.CodeProject"].Value;
            if (projectName == null)
            {
                return null;
            }

            foreach (EnvDTE.Project project in this.applicationObject.Solution.Projects)
            {
                if (project.Name == projectName.ToString())
                {
                    return project;
                }
            }

            return null;
        }

        /// <summary>
        /// The work item's code file, a path relative to the solution's folder.
        /// </summary>
        protected string AbsoluteCodeFilePath(WorkItem workItem)
        {
            object codeFile = workItem.Fields["CodeReviewAddIn.CodeFile"].Value;
            if (codeFile == null || string.IsNullOrEmpty(codeFile.ToString()))
            {
                return null;
            }

            return Path.Combine(Path.GetDirectoryName(this.applicationObject.Solution.FullName), codeFile.ToString());
        }

        /// <summary>
        /// The code element with the full name in the items' code models.
        /// </summary>
        protected CodeElement FindElement(ProjectItems projectItems, string fullName)
        {
            foreach (ProjectItem projectItem in projectItems)
            {
                CodeElement element = projectItem.FileCodeModel == null ? null : FindElement(projectItem.FileCodeModel.CodeElements, fullName);
                if (element != null)
                {
                    return element;
                }
            }

            return null;
        }

        private static CodeElement FindElement(CodeElements elements, string fullName)
        {
            foreach (CodeElement element in elements)
            {
                if (element.FullName == fullName)
                {
                    return element;
                }

                CodeElement child = FindElement(element.Children, fullName);
                if (child != null)
                {
                    return child;
                }
            }

            return null;
        }
    }
}
