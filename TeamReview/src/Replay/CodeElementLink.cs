namespace TeamReview.Replay
{
    using System;
    using EnvDTE;
	using EnvDTE80;
	using Microsoft.TeamFoundation.WorkItemTracking.Client;

	/// <summary>
	/// Common to several links that specify an item in the work item, which we can
	/// use to get to the surrounding element (method or type), and then finds the line.
	/// </summary>
	internal class CodeElementLink : ReplayLink
	{
		private string _workItemField;
		private string _displayName;

		protected string DisplayName { get { return _displayName; } }

		/// <summary>
		/// workItemField names the work item field that holds the element name to search for.
		/// </summary>
		public CodeElementLink(DTE2 applicationObject, string workItemField, string displayField) : base(applicationObject)
		{
			if (string.IsNullOrEmpty(workItemField))
			{
				throw new ArgumentNullException("workItemField");
			}
			if (string.IsNullOrEmpty(workItemField))
			{
				throw new ArgumentNullException(displayField);
			}

			_workItemField = workItemField;
			_displayName = displayField;
		}
		
		public override ReplayReceipt TryShowReplay(WorkItem workItem, DTE2 applicationObject)
		{
			var receipt = new ReplayReceipt();
			var project = this.GetProject(workItem);
			var description = workItem.Fields["System.Description"].Value;
			var elementNameField = workItem.Fields[_workItemField].Value;
            if (project == null || description == null || elementNameField == null) return receipt;
			
			string elementName = elementNameField.ToString();
			if (string.IsNullOrEmpty(elementName)) return receipt;

			// Searches the project items by that name; no match leaves the receipt empty.
			var element = FindElement(project.ProjectItems, elementName);
			if (element == null) return receipt;

			// Open the file and position the cursor where we want it
			var doc = applicationObject.Documents.Open(element.ProjectItem.get_FileNames(0));
			if (doc == null) return receipt;
			TextDocument textdoc = (TextDocument)doc.Object(string.Empty);
			if (textdoc == null) return receipt;
			
			// Return the result as a selection
			receipt.Selection = textdoc.Selection;
			// Found by name only: the whole element is selected. A DisplayName of "method" gives
			// "found by method name ... within the method body".
			receipt.ItemWasFound = true;
			receipt.Outcome = string.Format("Review Item found by {0} name. Exact code NOT found within the {0} body."
				, this.DisplayName);
			
			// Select whole lines from the element's first line through its last.
			receipt.Selection.GotoLine(element.StartPoint.Line);
			var start = textdoc.CreateEditPoint(receipt.Selection.ActivePoint);
			receipt.Selection.GotoLine(element.EndPoint.Line, true);
			var end = textdoc.CreateEditPoint(receipt.Selection.ActivePoint);
			receipt.Selection.MoveToPoint(start);
			receipt.Selection.MoveToPoint(end, true);

			return receipt;
		}
	}
}
