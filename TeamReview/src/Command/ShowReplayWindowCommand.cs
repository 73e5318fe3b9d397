namespace TeamReview.Command
{
    using System;
    using System.Reflection;
    using EnvDTE;
    using EnvDTE80;
    using TeamReview.UI;

    /// <summary>
    /// This command shows the team review replay window.
    /// </summary>
    public class ShowReplayWindowCommand : ShowFormCommand
    {
        #region Private Constants

        /// <summary>
        /// The unique Id of the window.
        /// </summary>
        private const string GuidString = "{9FFC9D9B-1F39-4763-A2AF-66AED06C799E}";

        #endregion Private Constants

        #region Private Fields

        /// <summary>
        /// The handle to the tool window.
        /// </summary>
        private Window2 toolWindow;

        /// <summary>
        /// The tool window for showing the replay.
        /// </summary>
        private CodeReviewReplayWindow replayWindow;

        /// <summary>
        /// The add-in that owns the tool window.
        /// </summary>
        private readonly AddIn addIn;

        /// <summary>
        /// The frame containing the tool window.
        /// </summary>
        private Window2 frame;

        /// <summary>
        /// Object for locking purposes.
        /// </summary>
        private readonly Object lockObj = new object();

        #endregion Private Fields

        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ShowReplayWindowCommand"/> class.
        /// </summary>
        /// <param name="visualStudio">The visual studio.</param>
        /// <param name="teamAddin">The team addin.</param>
        public ShowReplayWindowCommand(DTE2 visualStudio, AddIn teamAddin) :
            base(visualStudio)
        {
            this.addIn = teamAddin;
        }

        #endregion Public Constructors

        #region Protected Methods

        /// <summary>
        /// Shows the form.
        /// </summary>
        protected override void ShowForm()
        {
            // Check if tool window is initialized
            if (this.toolWindow == null)
            {
                // The window is created only on the first show. Later calls reuse the stored
                // window.
                this.toolWindow = this.ActivateToolWindow();
            }

            this.toolWindow.Caption = "Code Review Replay";

            this.toolWindow.Visible = true;
        }

        #endregion Protected Methods

        #region Private Methods

        /// <summary>
        /// Creates and activates the replay tool window.
        /// </summary>
        /// <returns>The replay tool window.</returns>
        private Window2 ActivateToolWindow()
        {
            // The lock keeps the create-and-link steps together so they do not interleave.
            lock (this.lockObj)
            {
                // CreateToolWindow2 fills this with the hosted control instance.
                object replayWindow = null;
                Assembly assembly = Assembly.GetExecutingAssembly();

                // Create the toolwindow
                this.toolWindow = (Window2)((Windows2)this.shellDTE.Windows).CreateToolWindow2(
                    this.addIn,
                        assembly.Location,
                            "TeamReview.UI.CodeReviewReplayWindow",
                                "Code Review Replay",
                                    GuidString,
                                        ref replayWindow);

                // The window with this fixed key is hidden and then used as the docking partner
                // for the linked frame below.
                Window2 linkedWindow = (Window2)this.shellDTE.Windows.Item("{34E76E81-EE4A-11D0-AE2E-00A0C90FFFC3}");
                linkedWindow.Visible = false;

                // Shell is assigned only when the hosted control has the expected type. Otherwise
                // the control never gets a shell reference.
                if (replayWindow is CodeReviewReplayWindow)
                {
                    ((CodeReviewReplayWindow)replayWindow).Shell = this.shellDTE;
                }

                // Get handles 
                this.frame = (Window2)this.shellDTE.Windows.CreateLinkedWindowFrame(
                    linkedWindow,
                        this.toolWindow,
                            vsLinkedWindowType.vsLinkedWindowTypeDocked);

                this.frame.SetKind(vsWindowType.vsWindowTypeLinkedWindowFrame);
                this.frame.Height = 200;
                // This registration is undone in CloseToolWindow, which removes the same frame
                // from LinkedWindows.
                this.shellDTE.MainWindow.LinkedWindows.Add(this.frame);
                this.frame.Activate();
            }

            return this.toolWindow;
        }

        /// <summary>
        /// Closes the tool window.
        /// </summary>
        private void CloseToolWindow()
        {
            // This returns early if the window was never shown or is already closed, so a repeated
            // Shutdown does nothing here.
            if (this.toolWindow == null)
            {
                return;
            }

            // detach to prevent VS from opening it when the IDE closes
            this.toolWindow.Detach();
            // The window closes without prompting to save.
            this.toolWindow.Close(vsSaveChanges.vsSaveChangesNo);
            // The field is cleared so the next ShowForm creates and links a new window.
            this.toolWindow = null;

            if (this.frame != null)
            {
                this.shellDTE.MainWindow.LinkedWindows.Remove(this.frame);
            }

            this.frame = null;
        }

        /// <summary>
        /// Shuts down resources.
        /// </summary>
        public override void Shutdown()
        {
            // Close the tool window.
            try
            {
                this.CloseToolWindow();
            }
            catch (Exception ex)
            {
                // Failures are logged and not rethrown, so an error while closing does not escape
                // Shutdown.
                Instrumentation.Log(ex);
            }
        }
        #endregion Private Methods
    }
}
