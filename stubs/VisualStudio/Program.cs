// Stand-in for Visual Studio's program (devenv.exe), the host's part only: it opens a solution, sets Team
// Explorer's context, loads the add-in its manifest names, connects it, runs the main window and, on close,
// disconnects the add-in.
namespace DevEnv
{
    using System;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Windows.Forms;
    using System.Xml;
    using EnvDTE;
    using EnvDTE80;
    using Extensibility;
    using Microsoft.TeamFoundation.Client;
    using Microsoft.VisualStudio.TeamFoundation;
    using Microsoft.VisualStudio.TeamFoundation.VersionControl;
    using Microsoft.VisualStudio.TeamFoundation.WorkItemTracking;

    public static class Program
    {
        [STAThread]
        public static int Main(string[] args)
        {
            if (args.Length != 2 && args.Length != 4)
            {
                Console.Error.WriteLine("Usage: devenv <add-in manifest> <solution .sln> [<server data file> <team project>]");
                return 1;
            }

            Application.EnableVisualStyles();
            var host = new Host();
            host.Start(args[0], args[1], args.Length == 4 ? args[2] : null, args.Length == 4 ? args[3] : null);
            Application.Run(host.MainForm);
            return 0;
        }
    }

    public class Host
    {
        private Array custom = new object[0];

        public Host()
        {
            this.DTE = new DTE2();
            this.TeamExplorer = new TeamFoundationServerExt();
            this.DocumentService = new DocumentService();
            this.DTE.Register(this.TeamExplorer);
            this.DTE.Register(new VersionControlExt());
            this.DTE.Register(this.DocumentService);
            this.MainForm = new MainForm(this.DTE);
            this.MainForm.FormClosing += (sender, e) => this.Stop();
        }

        public DTE2 DTE { get; private set; }

        public TeamFoundationServerExt TeamExplorer { get; private set; }

        public DocumentService DocumentService { get; private set; }

        public Form MainForm { get; private set; }

        public IDTExtensibility2 AddIn { get; private set; }

        /// <summary>Opens the solution (if any), connects Team Explorer (if a server is given) and loads the add-in.</summary>
        public void Start(string manifest, string solution, string serverFile, string teamProject)
        {
            this.MainForm.Show();
            if (solution != null)
            {
                this.DTE.Solution.Open(solution);
            }

            if (serverFile != null)
            {
                string uri = new Uri(Path.GetFullPath(serverFile)).AbsoluteUri;
                this.TeamExplorer.ActiveProjectContext = new ProjectContextExt(TeamFoundationServerFactory.GetServer(uri).Name, uri, teamProject);
            }

            var document = new XmlDocument();
            document.Load(manifest);
            var names = new XmlNamespaceManager(document.NameTable);
            names.AddNamespace("ae", "http://schemas.microsoft.com/AutomationExtensibility");
            string assembly = document.SelectSingleNode("/ae:Extensibility/ae:Addin/ae:Assembly", names).InnerText;
            string className = document.SelectSingleNode("/ae:Extensibility/ae:Addin/ae:FullClassName", names).InnerText;
            this.AddIn = (IDTExtensibility2)Assembly.LoadFrom(Path.Combine(Path.GetDirectoryName(Path.GetFullPath(manifest)), assembly)).CreateInstance(className);
            // The add-in instance passed is an AddIn with no members; Visual Studio passes the
            // AddIn object that describes the loaded add-in, with its name, ProgID and connection
            // state.
            this.AddIn.OnConnection(this.DTE, ext_ConnectMode.ext_cm_Startup, new AddIn(), ref this.custom);
            this.AddIn.OnStartupComplete(ref this.custom);
        }

        /// <summary>Shuts the add-in down, as closing Visual Studio does.</summary>
        public void Stop()
        {
            IDTExtensibility2 addIn = this.AddIn;
            this.AddIn = null;
            if (addIn != null)
            {
                addIn.OnBeginShutdown(ref this.custom);
                addIn.OnDisconnection(ext_DisconnectMode.ext_dm_HostShutdown, ref this.custom);
            }
        }
    }

    /// <summary>The main window: the active document with its selection above, the tool windows below.</summary>
    internal class MainForm : Form
    {
        private readonly _DTE dte;
        private readonly Label documentTitle = new Label { Dock = DockStyle.Top, Height = 20 };
        private readonly TextBox documentView = new TextBox
        {
            Multiline = true, ReadOnly = true, HideSelection = false, WordWrap = false, ScrollBars = ScrollBars.Both,
            Dock = DockStyle.Fill, Font = new Font(FontFamily.GenericMonospace, 9),
        };

        private readonly Label toolTitle = new Label { Dock = DockStyle.Top, Height = 20 };
        private readonly Panel toolArea = new Panel { Dock = DockStyle.Fill };

        public MainForm(_DTE dte)
        {
            this.dte = dte;
            this.Text = "Microsoft Visual Studio (stand-in)";
            this.Size = new Size(1000, 700);
            var split = new SplitContainer { Dock = DockStyle.Fill, Orientation = Orientation.Horizontal };
            split.Panel1.Controls.Add(this.documentView);
            split.Panel1.Controls.Add(this.documentTitle);
            split.Panel2.Controls.Add(this.toolArea);
            split.Panel2.Controls.Add(this.toolTitle);
            this.Controls.Add(split);
            split.SplitterDistance = 380;
            dte.Changed += this.Render;
        }

        private void Render()
        {
            foreach (Window window in this.dte.Windows.Open.Where(w => w.Control != null && w.Control.Parent == null))
            {
                window.Control.Dock = DockStyle.Fill;
                this.toolArea.Controls.Add(window.Control);
            }

            this.toolTitle.Text = string.Join(" | ", this.dte.Windows.Open.Where(w => w.Visible).Select(w => w.Caption));
            if (this.dte.ActiveDocument != null)
            {
                var text = (TextDocument)this.dte.ActiveDocument.Object(string.Empty);
                this.documentTitle.Text = this.dte.ActiveDocument.FullName;
                if (this.documentView.Text != text.Text)
                {
                    // Mono's text box fails to replace its text while a selection is set.
                    this.documentView.Select(0, 0);
                    this.documentView.Text = text.Text;
                }

                this.documentView.Select(text.Selection.Range.Item1, text.Selection.Range.Item2);
                this.documentView.ScrollToCaret();
            }
        }
    }
}
