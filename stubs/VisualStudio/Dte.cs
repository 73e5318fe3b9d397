// Stand-in for Visual Studio's automation model (EnvDTE, EnvDTE80): the host's objects as plain classes,
// with only the members the add-in calls. A solution's projects are the .csproj files under its folder.
namespace EnvDTE
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Linq;

    public delegate void _dispSolutionEvents_OpenedEventHandler();

    public class _DTE
    {
        private readonly Dictionary<string, object> objects = new Dictionary<string, object>();

        internal _DTE()
        {
            this.Windows = new EnvDTE80.Windows2(this);
            this.MainWindow = new EnvDTE80.Window2(this, null, "Microsoft Visual Studio", null);
            this.Events = new Events();
            this.Solution = new Solution(this.Events.SolutionEvents);
            this.Documents = new Documents(this);
        }

        /// <summary>Raised when the active document or its selection changes.</summary>
        internal event Action Changed;

        public Windows Windows { get; private set; }

        public Window MainWindow { get; private set; }

        public Solution Solution { get; private set; }

        public Documents Documents { get; private set; }

        public Document ActiveDocument { get; internal set; }

        public Events Events { get; private set; }

        /// <summary>Opens a file (relative paths from the solution's folder) as the active document.</summary>
        public void ExecuteCommand(string commandName, string commandArgs = "")
        {
            // Only File.OpenFile exists here, and any other name throws ArgumentException; Visual
            // Studio runs every registered command and throws a COMException for one that is not
            // available.
            if (commandName != "File.OpenFile")
            {
                throw new ArgumentException("Command \"" + commandName + "\" is not available.");
            }

            this.Documents.Open(Path.Combine(Path.GetDirectoryName(this.Solution.FullName), commandArgs));
        }

        /// <summary>The object registered under the name, as Visual Studio's packages register theirs.</summary>
        public object GetObject(string name)
        {
            object value;
            return this.objects.TryGetValue(name, out value) ? value : null;
        }

        internal void Register(object value)
        {
            this.objects[value.GetType().FullName] = value;
        }

        internal void OnChanged()
        {
            this.Changed?.Invoke();
        }
    }

    public class AddIn
    {
        internal AddIn()
        {
        }
    }

    public class Events
    {
        internal Events()
        {
            this.SolutionEvents = new SolutionEvents();
        }

        public SolutionEvents SolutionEvents { get; private set; }
    }

    public class SolutionEvents
    {
        public event _dispSolutionEvents_OpenedEventHandler Opened;

        internal void OnOpened()
        {
            this.Opened?.Invoke();
        }
    }

    public class Solution
    {
        private readonly SolutionEvents events;

        internal Solution(SolutionEvents events)
        {
            this.events = events;
            this.FullName = string.Empty;
            this.Projects = new Projects(new List<Project>());
        }

        public string FullName { get; private set; }

        public bool IsOpen { get; private set; }

        public Projects Projects { get; private set; }

        /// <summary>Opens a .sln file: its projects are the .csproj files under its folder.</summary>
        public void Open(string fileName)
        {
            if (!File.Exists(fileName))
            {
                throw new FileNotFoundException("The solution is not found.", fileName);
            }

            this.FullName = Path.GetFullPath(fileName);
            // Every .csproj below the folder, outside bin and obj, is a project here; Visual
            // Studio reads its projects from the .sln file.
            this.Projects = new Projects(SourceFiles(Path.GetDirectoryName(this.FullName), "*.csproj")
                .Select(p => new Project(p)).ToList());
            this.IsOpen = true;
            this.events.OnOpened();
        }

        internal static IEnumerable<string> SourceFiles(string folder, string pattern)
        {
            return Directory.GetFiles(folder, pattern, SearchOption.AllDirectories)
                .Where(f => !f.Substring(folder.Length).Split(Path.DirectorySeparatorChar).Any(d => d == "bin" || d == "obj"));
        }
    }

    public class Projects : ReadOnlyCollection<Project>
    {
        internal Projects(IList<Project> projects) : base(projects)
        {
        }
    }

    public class Project
    {
        internal Project(string fileName)
        {
            this.Name = Path.GetFileNameWithoutExtension(fileName);
            // Every .cs file below the project's folder becomes an item, in one flat list; Visual
            // Studio lists what the project file includes, with folders among the items.
            this.ProjectItems = new ProjectItems(Solution.SourceFiles(Path.GetDirectoryName(fileName), "*.cs")
                .Select(f => new ProjectItem(f)).ToList());
        }

        public string Name { get; private set; }

        public ProjectItems ProjectItems { get; private set; }
    }

    public class ProjectItems : ReadOnlyCollection<ProjectItem>
    {
        internal ProjectItems(IList<ProjectItem> items) : base(items)
        {
        }
    }

    public class ProjectItem
    {
        private readonly string fileName;
        private EnvDTE80.FileCodeModel2 fileCodeModel;

        internal ProjectItem(string fileName)
        {
            this.fileName = Path.GetFullPath(fileName);
        }

        /// <summary>The item's code model, parsed from the file; null for a file that isn't C# code.</summary>
        public FileCodeModel FileCodeModel
        {
            get
            {
                // Parsed once and kept, so later changes to the file don't show; Visual Studio's
                // code model follows the document as it is edited.
                if (this.fileCodeModel == null && Path.GetExtension(this.fileName) == ".cs")
                {
                    this.fileCodeModel = new EnvDTE80.FileCodeModel2(this, File.ReadAllText(this.fileName));
                }

                return this.fileCodeModel;
            }
        }

        public string get_FileNames(short index)
        {
            return this.fileName;
        }
    }

    public enum vsLinkedWindowType
    {
        vsLinkedWindowTypeDocked,
    }

    public enum vsWindowType
    {
        vsWindowTypeToolWindow,
        vsWindowTypeLinkedWindowFrame,
    }

    public enum vsSaveChanges
    {
        vsSaveChangesNo,
    }
}

namespace EnvDTE80
{
    public class DTE2 : EnvDTE._DTE
    {
        internal DTE2()
        {
        }
    }
}
