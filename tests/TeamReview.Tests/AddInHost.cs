using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;
using DevEnv;
using EnvDTE;

namespace TeamReview.Tests
{
    /// <summary>
    /// The add-in started as devenv.exe starts it: this repository's solution, a copy of the sample server and
    /// its team project; the controls of the Code Review Replay window found by their names.
    /// </summary>
    internal sealed class AddInHost : IDisposable
    {
        public const string ReplayWindowKind = "{9FFC9D9B-1F39-4763-A2AF-66AED06C799E}";
        public static readonly string Output = AppDomain.CurrentDomain.BaseDirectory;
        /// <summary>
        /// FindSolution walks up from the output folder one parent at a time. If no folder up to
        /// the root holds TeamReview.sln, GetDirectoryName gives null and the following
        /// Path.Combine throws.
        /// </summary>
        public static readonly string Solution = FindSolution();
        /// <summary>
        /// Each host writes its server copy into a folder of its own, so edits and saves in one
        /// test never reach the sample file or another test.
        /// </summary>
        public readonly string ServerFile = Path.Combine(TestFolder.Create(), "server.xml");
        public readonly Host Host = new Host();

        public AddInHost(Action<XDocument> edit = null, bool openSolution = true, string teamProject = "TeamReview")
        {
            XDocument data = XDocument.Load(Path.Combine(Output, "sample", "TeamReview.tfs.xml"));
            edit?.Invoke(data);
            // Entitize writes line-break characters in text and attributes as character
            // references, so a value such as "\r\n" is read back unchanged and is not normalised
            // to "\n" when the add-in loads the file.
            using (var writer = XmlWriter.Create(ServerFile, new XmlWriterSettings { NewLineHandling = NewLineHandling.Entitize }))
            {
                data.Save(writer);
            }
            // A null team project also passes a null server file, which starts the add-in with no
            // connection at all.
            Host.Start(Path.Combine(Output, "TeamReview.VSNetAddIn.Addin"), openSolution ? Solution : null,
                teamProject == null ? null : ServerFile, teamProject);
        }

        public Control Window => Host.MainForm.Controls.Find("CodeReviewReplayWindow", true).Single();
        public Label Label => Find<Label>("label1");
        public DataGridView Grid => Find<DataGridView>("resultGrid");
        public ToolStripComboBox Queries => (ToolStripComboBox)Tool("cmbQueries");
        public ToolStripComboBox Reviews => (ToolStripComboBox)Tool("cmbCodeReviews");
        /// <summary>
        /// This reads through ActiveDocument, so it throws while no document has been opened.
        /// </summary>
        public string Selection => ((TextDocument)Host.DTE.ActiveDocument.Object(string.Empty)).Selection.Text;

        public static XElement WorkItem(XDocument data, int id) =>
            data.Root.Elements("workitem").Single(w => (int)w.Attribute("id") == id);

        public static XElement Field(XDocument data, int id, string name) =>
            WorkItem(data, id).Elements("field").Single(f => (string)f.Attribute("name") == name);

        public T Find<T>(string name) where T : Control => (T)Window.Controls.Find(name, true).Single();

        public ToolStripItem Tool(string name) => Find<ToolStrip>("toolStrip1").Items[name];

        public string[] Items(ToolStripComboBox box) => box.Items.Cast<object>().Select(i => i.ToString()).ToArray();

        public string[] Column(int index) => Grid.Rows.Cast<DataGridViewRow>().Select(r => Convert.ToString(r.Cells[index].Value)).ToArray();

        /// <summary>Selects the grid's row of a work item, as a click on it does.</summary>
        public void SelectRow(string id)
        {
            Grid.ClearSelection();
            // Array.IndexOf gives -1 for an id that is not in the first column, and Rows[-1] then
            // throws. Setting Selected changes the grid's selection, which is what a click on the
            // row does.
            Grid.Rows[Array.IndexOf(Column(0), id)].Selected = true;
        }

        /// <summary>Raises one of the grid's mouse events, as a click does.</summary>
        public void Raise(string method, EventArgs e) =>
            typeof(DataGridView).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Grid, new object[] { e });

        /// <summary>Runs the action, closing the dialogs it shows; gives their names.</summary>
        public static string[] CloseDialogs(Action action)
        {
            var names = new System.Collections.Generic.List<string>();
            // A Windows Forms timer ticks on the UI thread only while a message loop runs, such as
            // the modal loop of ShowDialog inside the action. Every 200 ms it closes the modal
            // forms it finds, which lets the action return.
            var timer = new Timer { Interval = 200 };
            timer.Tick += (sender, e) =>
            {
                // ToList takes a copy first, because closing a form changes Application.OpenForms
                // while it is being enumerated.
                foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                {
                    names.Add(form.Name);
                    form.Close();
                }
            };
            timer.Start();
            action();
            timer.Dispose();
            return names.ToArray();
        }

        public static string FindSolution()
        {
            string folder = Output;
            while (!File.Exists(Path.Combine(folder, "TeamReview.sln")))
            {
                folder = Path.GetDirectoryName(folder.TrimEnd(Path.DirectorySeparatorChar));
            }

            return Path.Combine(folder, "TeamReview.sln");
        }

        public void Dispose()
        {
            Host.Stop();
            Host.MainForm.Dispose();
            // The forms are copied before disposal, because disposing a form removes it from
            // OpenForms; this also disposes work item forms and dialogs left open by the test.
            foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
            {
                form.Dispose();
            }
        }
    }
}
