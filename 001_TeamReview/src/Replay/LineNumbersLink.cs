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
			var t0 = workItem.Fields["CodeReviewAddIn.CodeStartLine"].Value;
			var t1 = workItem.Fields["CodeReviewAddIn.CodeEndLine"].Value;
            // Any missing file or field leaves the receipt empty, with no selection.
            if (string.IsNullOrEmpty(file) || !System.IO.File.Exists(file)
				|| description == null || t0 == null || t1 == null) return answer;
			string description2 = description.ToString();
			string startLineText = t0.ToString();
			string endLineText = t1.ToString();

			int i0; 
			// Both line fields must parse as integers; otherwise nothing is opened.
			if (string.IsNullOrEmpty(startLineText) || !int.TryParse(startLineText, out i0)) return answer;
			int i1;
			if (string.IsNullOrEmpty(endLineText) || !int.TryParse(endLineText, out i1)) return answer;

			// Open the file and position the cursor where we want it
			var doc = applicationObject.Documents.Open(file);
			if (doc == null) return answer;
			TextDocument textdoc = (TextDocument)doc.Object(string.Empty);
			// An end line past the last line of the file means the stored numbers no longer fit,
			// so no selection is made.
			if (textdoc == null || textdoc.Selection == null || i1 > textdoc.EndPoint.Line) return answer;
			textdoc.Selection.GotoLine(i0);
			EditPoint start = textdoc.CreateEditPoint(textdoc.Selection.ActivePoint);
			textdoc.Selection.GotoLine(i1, true);
			EditPoint end = textdoc.CreateEditPoint(textdoc.Selection.ActivePoint);
			// Reselect from the saved start point to the saved end point so one range covers lines
			// i0 through i1.
			textdoc.Selection.MoveToPoint(start);
			textdoc.Selection.MoveToPoint(end, true);

			// Check to see whether the code really was at that line
			// Return the result as a selection
			answer.Selection = textdoc.Selection;

            FindCodeSnippet(answer, description2, "Review Item found by original line numbers");
            HighlightCodeSnippet(answer);
			return answer;
		}
	}
}
