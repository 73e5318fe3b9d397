/*
 * Reads the code file, description and code member fields of a work item and opens the file in
 * Visual Studio. It then searches the file's code model for an element whose full name matches the
 * member name. If one is found, it selects that element's lines and checks whether the trimmed
 * description occurs in them. Each result is recorded in the receipt; missing fields or a file
 * without a code model return the receipt as first constructed.
 */
namespace TeamReview.Replay
{
    using System;
    using EnvDTE;
    using EnvDTE80;

    internal sealed class CodeMemberLink : IReplayLink
    {
        /// <summary>
        /// Shared single instance, which the private constructor makes the only way to get one.
        /// </summary>
        public static CodeMemberLink Instance = new CodeMemberLink();

        private CodeMemberLink()
        {
            // Force Singleton.
        }

        ReplayReceipt IReplayLink.TryShowReplay(Microsoft.TeamFoundation.WorkItemTracking.Client.WorkItem workItem, DTE2 applicationObject)
        {
            ReplayReceipt receipt = new ReplayReceipt();

            object codeFileValue = workItem.Fields["CodeReviewAddIn.CodeFile"].Value;
            object reviewItemValue = workItem.Fields["System.Description"].Value;
            object codeMemberValue = workItem.Fields["CodeReviewAddIn.CodeMember"].Value;
            // A null field ends the attempt before any file is opened.
            if(codeFileValue == null || reviewItemValue == null || codeMemberValue == null)
            {
                return receipt;
            }

            string codeFile = codeFileValue.ToString();
            string reviewItem = reviewItemValue.ToString();
            string codeMemberName = codeMemberValue.ToString();

            // Only the file and member must be non-empty; an empty description passes, and IndexOf
            // of an empty string returns 0, so it later counts as exact code found.
            if (string.IsNullOrEmpty(codeFile) ||
                string.IsNullOrEmpty(codeMemberName))
            {
                return receipt;
            }

            // Open the document.
            applicationObject.ExecuteCommand("File.OpenFile", codeFile);
            // This reads whatever document File.OpenFile just made active, so it must follow that
            // command.
            TextDocument textDocument = (TextDocument)applicationObject.ActiveDocument.Object(string.Empty);
            TextSelection textSelection = textDocument.Selection;
            Document document = applicationObject.ActiveDocument;
            FileCodeModel2 fileCodeModel = document.ProjectItem.FileCodeModel as FileCodeModel2;
            // A document without a code model has no member to find.
            if (fileCodeModel == null)
            {
                return receipt;
            }

            CodeElement element = this.FindElement(fileCodeModel.CodeElements, codeMemberName);
            if (element != null)
            {
                receipt.ItemWasFound = true;
                // This outcome holds unless the text check below succeeds and overwrites it.
                receipt.Outcome = "Review Item found by Code Member name. Exact code NOT found within the Code Member body.";

                // Select the CodeFile text that represents the CodeMember, and grab it.
                textSelection.GotoLine(element.StartPoint.Line);
                // GotoLine puts the caret at the start of the member's first line, which becomes
                // the start point.
                EditPoint startPoint = textDocument.CreateEditPoint(textSelection.ActivePoint);
                // Passing true extends the selection over the whole end line, so the end point
                // falls after the member's last line.
                textSelection.GotoLine(element.EndPoint.Line, true);
                EditPoint endPoint = textDocument.CreateEditPoint(textSelection.ActivePoint);

                textSelection.MoveToPoint(startPoint);
                textSelection.MoveToPoint(endPoint, true);
                // Carriage returns are removed, so a description with only \n line breaks can
                // still match CRLF text in the file.
                string selectedCodeMember = textDocument.Selection.Text.Replace("\r", string.Empty).Trim();

                // This string overload of IndexOf compares using the current culture.
                int reviewItemInCodeMemberIndex = selectedCodeMember.IndexOf(reviewItem.Trim());
                if (reviewItemInCodeMemberIndex >= 0)
                {
                    receipt.Outcome = "Review Item found by Code Member name. Exact code found within the Code Member body.";
                }
            }

            return receipt;
        }

        /// <summary>
        /// Depth-first search in document order: each element is tested before its children, and
        /// the first match wins.
        /// </summary>
        private CodeElement FindElement(CodeElements elements, string codeMemberName) 
        {
            if (elements == null)
            {
                return null;
            }

            foreach(CodeElement element in elements)
            {
                try
                {
                    // The match is case-sensitive and compares the whole full name.
                    if (element != null && element.FullName.Equals(codeMemberName, StringComparison.InvariantCulture))
                    {
                        return element;
                    }

                    // If FullName throws above, this line is skipped, so that element's children
                    // are never searched.
                    CodeElement childElement = this.FindElement(element.Children, codeMemberName);
                    if (childElement != null)
                    {
                        return childElement;
                    }
                }
                catch
                {
                    // Some elements fail on element.FullName, so eat the error and move on.
                }
            }

            return null;
        }
    }
}
