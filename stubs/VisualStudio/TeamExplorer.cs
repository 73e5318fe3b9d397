// Stand-in for Visual Studio's Team Explorer objects: the active team project context, version control, and
// the document service that opens work items in a form that edits and saves their fields.
namespace Microsoft.VisualStudio.TeamFoundation
{
    using System;

    public class ProjectContextExt
    {
        public ProjectContextExt(string domainName, string domainUri, string projectName)
        {
            this.DomainName = domainName;
            this.DomainUri = domainUri;
            this.ProjectName = projectName;
        }

        public string DomainName { get; private set; }

        public string DomainUri { get; private set; }

        public string ProjectName { get; private set; }
    }

    public class TeamFoundationServerExt
    {
        private ProjectContextExt activeProjectContext = new ProjectContextExt(null, null, null);

        public event EventHandler ProjectContextChanged;

        /// <summary>The server and team project Team Explorer is connected to; a change raises ProjectContextChanged.</summary>
        public ProjectContextExt ActiveProjectContext
        {
            get
            {
                return this.activeProjectContext;
            }

            set
            {
                this.activeProjectContext = value;
                this.ProjectContextChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}

namespace Microsoft.VisualStudio.TeamFoundation.VersionControl
{
    /// <summary>
    /// Empty here: Visual Studio's VersionControlExt gives the solution's workspace, pending
    /// changes and Source Control Explorer, none of which exist in this class.
    /// </summary>
    public class VersionControlExt
    {
    }
}

namespace Microsoft.VisualStudio.TeamFoundation.WorkItemTracking
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;
    using Microsoft.TeamFoundation.Client;
    using Microsoft.TeamFoundation.WorkItemTracking.Client;

    public interface IWorkItemDocument
    {
        event EventHandler Loaded;

        event EventHandler Saved;

        bool IsLoaded { get; }

        WorkItem Item { get; }

        void Release(object lockToken);
    }

    public class DocumentService
    {
        public event EventHandler<DocumentServiceEventArgs> DocumentAdded;

        /// <summary>A document for the work item; DocumentAdded is raised before it loads.</summary>
        public IWorkItemDocument GetWorkItem(TeamFoundationServer server, int workItemId, object lockToken)
        {
            var document = new WorkItemDocument(lockToken);
            this.DocumentAdded?.Invoke(this, new DocumentServiceEventArgs(document));
            document.Load(((WorkItemStore)server.GetService(typeof(WorkItemStore))).GetWorkItem(workItemId));
            return document;
        }

        public void ShowWorkItem(IWorkItemDocument document)
        {
            new WorkItemForm((WorkItemDocument)document).Show();
        }

        public class DocumentServiceEventArgs : EventArgs
        {
            internal DocumentServiceEventArgs(object document)
            {
                this.Document = document;
            }

            public object Document { get; private set; }
        }
    }

    public class WorkItemDocument : IWorkItemDocument
    {
        private readonly HashSet<object> lockTokens = new HashSet<object>();

        internal WorkItemDocument(object lockToken)
        {
            this.lockTokens.Add(lockToken);
        }

        public event EventHandler Loaded;

        public event EventHandler Saved;

        public bool IsLoaded { get; private set; }

        public WorkItem Item { get; private set; }

        public void Release(object lockToken)
        {
            // Dropping the last token only forgets it here and the document stays loaded, whereas
            // Visual Studio frees a work item document once every lock on it is released.
            this.lockTokens.Remove(lockToken);
        }

        public void Save()
        {
            this.Item.Save();
            this.Saved?.Invoke(this, EventArgs.Empty);
        }

        internal void Load(WorkItem item)
        {
            this.Item = item;
            this.Item.Open();
            this.IsLoaded = true;
            this.Loaded?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>The work item form: a row per field, whose value can be edited, and a Save button.</summary>
    internal class WorkItemForm : Form
    {
        public WorkItemForm(WorkItemDocument document)
        {
            this.Text = string.Format("{0} {1}: {2}", document.Item.Type.Name, document.Item.Id, document.Item.Title);
            this.Size = new Size(600, 400);
            var fields = new DataGridView { Dock = DockStyle.Fill, AllowUserToAddRows = false, RowHeadersVisible = false };
            fields.Columns.Add("Field", "Field");
            fields.Columns.Add("Value", "Value");
            fields.Columns[0].ReadOnly = true;
            fields.Columns[1].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            foreach (Field field in document.Item.Fields)
            {
                fields.Rows.Add(field.Name, field.Value);
            }

            fields.CellEndEdit += (sender, e) =>
                document.Item.Fields[(string)fields.Rows[e.RowIndex].Cells[0].Value].Value = fields.Rows[e.RowIndex].Cells[1].Value;
            var save = new Button { Text = "Save", Dock = DockStyle.Bottom };
            save.Click += (sender, e) => document.Save();
            this.Controls.Add(fields);
            this.Controls.Add(save);
        }
    }
}
