// Stand-in for Visual Studio's text editor objects (EnvDTE): an open document's text with one selection.
// Lines are 1-based; selecting a line takes the whole line; offsets count a line break as one character.
namespace EnvDTE
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;

    public class Documents
    {
        private readonly _DTE dte;
        private readonly List<Document> open = new List<Document>();

        internal Documents(_DTE dte)
        {
            this.dte = dte;
        }

        /// <summary>Opens the file, or finds it open, and makes it the active document.</summary>
        public Document Open(string path)
        {
            string fullName = Path.GetFullPath(path);
            Document document = this.open.FirstOrDefault(d => d.FullName == fullName);
            if (document == null)
            {
                if (!File.Exists(fullName))
                {
                    throw new FileNotFoundException("The file is not found.", fullName);
                }

                ProjectItem item = this.dte.Solution.Projects.SelectMany(p => p.ProjectItems)
                    .FirstOrDefault(i => i.get_FileNames(0) == fullName) ?? new ProjectItem(fullName);
                document = new Document(this.dte, fullName, item);
                this.open.Add(document);
            }

            this.dte.ActiveDocument = document;
            this.dte.OnChanged();
            return document;
        }
    }

    public class Document
    {
        private readonly TextDocument textDocument;

        internal Document(_DTE dte, string fullName, ProjectItem projectItem)
        {
            this.FullName = fullName;
            this.ProjectItem = projectItem;
            this.textDocument = new TextDocument(dte, File.ReadAllText(fullName).Replace("\r", string.Empty));
        }

        public string FullName { get; private set; }

        public ProjectItem ProjectItem { get; private set; }

        /// <summary>
        /// modelKind is ignored here and the text document is returned for any kind, whereas Visual
        /// Studio returns the object model named by the kind, a TextDocument for "TextDocument".
        /// </summary>
        public object Object(string modelKind)
        {
            return this.textDocument;
        }
    }

    public class TextDocument
    {
        internal TextDocument(_DTE dte, string text)
        {
            this.Dte = dte;
            this.Text = text;
            this.Selection = new TextSelection(this);
        }

        public TextSelection Selection { get; private set; }

        public TextPoint EndPoint
        {
            get { return this.Point<TextPoint>(this.Text.Length); }
        }

        internal string Text { get; private set; }

        internal _DTE Dte { get; private set; }

        public EditPoint CreateEditPoint(TextPoint point)
        {
            return this.Point<EditPoint>(point.AbsoluteCharOffset - 1);
        }

        internal T Point<T>(int offset) where T : TextPoint, new()
        {
            return new T { AbsoluteCharOffset = offset + 1, Line = this.Text.Take(offset).Count(c => c == '\n') + 1 };
        }

        /// <summary>The offset of the start of a line.</summary>
        internal int LineStart(int line)
        {
            int offset = 0;
            for (int current = 1; current < line; current++)
            {
                offset = this.Text.IndexOf('\n', offset) + 1;
                if (offset == 0)
                {
                    throw new ArgumentException("The document has no line " + line + ".");
                }
            }

            return offset;
        }
    }

    public class TextSelection
    {
        private readonly TextDocument document;
        private int anchor;
        private int active;

        internal TextSelection(TextDocument document)
        {
            this.document = document;
        }

        public VirtualPoint ActivePoint
        {
            get { return this.document.Point<VirtualPoint>(this.active); }
        }

        public VirtualPoint TopPoint
        {
            get { return this.document.Point<VirtualPoint>(Math.Min(this.anchor, this.active)); }
        }

        public string Text
        {
            get { return this.document.Text.Substring(Math.Min(this.anchor, this.active), Math.Abs(this.active - this.anchor)); }
        }

        /// <summary>Moves to the start of the line, or selects the whole line.</summary>
        public void GotoLine(int line, bool select = false)
        {
            if (line < 1)
            {
                throw new ArgumentException("The document has no line " + line + ".");
            }

            int start = this.document.LineStart(line);
            int next = this.document.Text.IndexOf('\n', start);
            this.Move(start, false);
            if (select)
            {
                this.Move(next < 0 ? this.document.Text.Length : next + 1, true);
            }
        }

        public void MoveToPoint(TextPoint point, bool extend = false)
        {
            this.Move(point.AbsoluteCharOffset - 1, extend);
        }

        public void MoveToAbsoluteOffset(int offset, bool extend = false)
        {
            this.Move(offset - 1, extend);
        }

        /// <summary>The selection's start and end, for showing it.</summary>
        internal Tuple<int, int> Range
        {
            get { return Tuple.Create(Math.Min(this.anchor, this.active), Math.Abs(this.active - this.anchor)); }
        }

        private void Move(int offset, bool extend)
        {
            this.active = Math.Max(0, Math.Min(offset, this.document.Text.Length));
            if (!extend)
            {
                this.anchor = this.active;
            }

            this.document.Dte.OnChanged();
        }
    }

    public class TextPoint
    {
        public int Line { get; internal set; }

        public int AbsoluteCharOffset { get; internal set; }
    }

    public class EditPoint : TextPoint
    {
    }

    public class VirtualPoint : TextPoint
    {
    }
}
