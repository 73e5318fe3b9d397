// Stand-in for Visual Studio's windows (EnvDTE, EnvDTE80): tool windows host a control in the main window;
// linked frames and LinkedWindows keep what was added to them.
namespace EnvDTE
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows.Forms;

    public class Windows
    {
        /// <summary>The kind of the Output window.</summary>
        internal const string OutputKind = "{34E76E81-EE4A-11D0-AE2E-00A0C90FFFC3}";

        internal readonly List<Window> Open = new List<Window>();

        internal Windows(_DTE dte)
        {
            this.Dte = dte;
            this.Open.Add(new EnvDTE80.Window2(dte, OutputKind, "Output", null));
        }

        internal _DTE Dte { get; private set; }

        /// <summary>The open window of the given kind.</summary>
        public Window Item(object index)
        {
            // Only an ObjectKind string matches here; a numeric position or a caption finds no
            // window and throws, whereas Visual Studio's Windows.Item also accepts those.
            Window window = this.Open.FirstOrDefault(w => string.Equals(w.ObjectKind, index as string, StringComparison.OrdinalIgnoreCase));
            if (window == null)
            {
                throw new ArgumentException("No window of kind " + index + " is open.");
            }

            return window;
        }

        public Window CreateLinkedWindowFrame(Window window1, Window window2, vsLinkedWindowType link)
        {
            // link is ignored and no layout is kept, unlike Visual Studio, which places the two
            // windows side by side, stacked or tabbed as the link type says.
            var frame = new EnvDTE80.Window2(this.Dte, null, window2.Caption, null);
            frame.LinkedWindows.Add(window1);
            frame.LinkedWindows.Add(window2);
            return frame;
        }
    }

    public class LinkedWindows : Collection<Window>
    {
    }

    public class Window
    {
        private string caption;
        private bool closed;

        internal Window(_DTE dte, string kind, string caption, Control control)
        {
            this.Dte = dte;
            this.ObjectKind = kind;
            this.caption = caption;
            this.Control = control;
            this.LinkedWindows = new LinkedWindows();
        }

        public string ObjectKind { get; private set; }

        public LinkedWindows LinkedWindows { get; private set; }

        public int Height { get; set; }

        public vsWindowType Kind { get; private set; }

        /// <summary>The control the window hosts, if any.</summary>
        internal Control Control { get; private set; }

        internal _DTE Dte { get; private set; }

        public string Caption
        {
            get
            {
                return this.caption;
            }

            set
            {
                this.Check();
                this.caption = value;
                this.Dte.OnChanged();
            }
        }

        /// <summary>A tool window is shown in the main window's tool area.</summary>
        public bool Visible
        {
            get
            {
                return this.Control != null && this.Control.Visible && this.Control.Parent != null;
            }

            set
            {
                this.Check();
                if (this.Control != null)
                {
                    this.Control.Visible = value;
                    this.Dte.OnChanged();
                }
            }
        }

        public void Activate()
        {
            this.Check();
            if (this.Control != null)
            {
                this.Control.Focus();
            }
        }

        public void Detach()
        {
            // Only the closed check runs; unlike Visual Studio, the window is not taken out of its
            // dock or linked frame.
            this.Check();
        }

        public void SetKind(vsWindowType kind)
        {
            this.Check();
            this.Kind = kind;
        }

        public void Close(vsSaveChanges saveChanges = vsSaveChanges.vsSaveChangesNo)
        {
            this.Check();
            this.closed = true;
            this.Dte.Windows.Open.Remove(this);
            if (this.Control != null)
            {
                this.Control.Dispose();
            }

            this.Dte.OnChanged();
        }

        private void Check()
        {
            if (this.closed)
            {
                throw new InvalidOperationException("The window '" + this.caption + "' has been closed.");
            }
        }
    }
}

namespace EnvDTE80
{
    using System;
    using System.Reflection;
    using System.Windows.Forms;
    using EnvDTE;

    public class Windows2 : Windows
    {
        internal Windows2(_DTE dte) : base(dte)
        {
        }

        /// <summary>Creates the named control from the assembly and hosts it in a new tool window.</summary>
        public Window CreateToolWindow2(AddIn addInInst, string assembly, string className, string caption, string guidPosition, ref object controlObject)
        {
            var control = (Control)Assembly.LoadFrom(assembly).CreateInstance(className);
            control.Visible = false;
            controlObject = control;
            var window = new Window2(this.Dte, guidPosition, caption, control);
            this.Open.Add(window);
            this.Dte.OnChanged();
            return window;
        }
    }

    public class Window2 : Window
    {
        internal Window2(_DTE dte, string kind, string caption, Control control) : base(dte, kind, caption, control)
        {
        }
    }
}
