namespace TeamReview.Replay
{
	using EnvDTE;
	using EnvDTE80;
	using Microsoft.TeamFoundation.WorkItemTracking.Client;

	/// <summary>
	/// "Simple" link that tries to get to the line of code from the contents of the work item
	/// assuming that the original file from which it came has not changed at all
	/// </summary>
	internal sealed class LineNumbersLink : ReplayLink
	{
		public LineNumbersLink(DTE2 applicationObject) : base(applicationObject)
		{ }
		public override ReplayReceipt TryShowReplay(WorkItem workItem, DTE2 applicationObject)
		{
			var answer = new ReplayReceipt();
			var file = this.AbsoluteCodeFilePath(workItem);
			var description = workItem.Fields["System.Description"].Value;
			var startLineValue = workItem.Fields["CodeReviewAddIn.CodeStartLine"].Value;
			var endLineValue = workItem.Fields["CodeReviewAddIn.CodeEndLine"].Value;
            // Any missing file or field leaves the receipt empty, with no selection.
            if (string.IsNullOrEmpty(file) || !System.IO.File.Exists(file)
				|| description == null || startLineValue == null || endLineValue == null) return answer;
			string descriptionText = description.ToString();
			string startLineText = startLineValue.ToString();
			string endLineText = endLineValue.ToString();

			int startLine; 
			// Both line fields must parse as integers; otherwise nothing is opened.
			if (string.IsNullOrEmpty(startLineText) || !int.TryParse(startLineText, out startLine)) return answer;
			int endLine;
			if (string.IsNullOrEmpty(endLineText) || !int.TryParse(endLineText, out endLine)) return answer;

			// Open the file and position the cursor where we want it
			var doc = applicationObject.Documents.Open(file);
			if (doc == null) return answer;
			TextDocument textdoc = (TextDocument)doc.Object(string.Empty);
			// An end line past the last line of the file means the stored numbers no longer fit,
			// so no selection is made.
			if (textdoc == null || textdoc.Selection == null || endLine > textdoc.EndPoint.Line) return answer;
			textdoc.Selection.GotoLine(startLine);
			EditPoint start = textdoc.CreateEditPoint(textdoc.Selection.ActivePoint);
			textdoc.Selection.GotoLine(endLine, true);
			EditPoint end = textdoc.CreateEditPoint(textdoc.Selection.ActivePoint);
			// Reselect from the saved start point to the saved end point so one range covers lines
			// startLine through endLine.
			textdoc.Selection.MoveToPoint(start);
			textdoc.Selection.MoveToPoint(end, true);

			// Check to see whether the code really was at that line
			// Return the result as a selection
			answer.Selection = textdoc.Selection;

            FindCodeSnippet(answer, descriptionText, "Review Item found by original line numbers");
            HighlightCodeSnippet(answer);
			return answer;
		}
	}
}
