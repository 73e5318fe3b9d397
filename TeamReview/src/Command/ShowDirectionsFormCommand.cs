namespace TeamReview.Command
{
    using TeamReview.UI;

    /// <summary>
    /// Shows the directions form.
    /// </summary>
    internal class ShowDirectionsFormCommand : ShowFormCommand
    {
        #region Private Fields

        /// <summary>
        /// The help form to be shown.
        /// </summary>
        private DirectionsForm helpForm;

        #endregion Private Fields

        #region Public Methods

        /// <summary>
        /// Called when [execute help form].
        /// </summary>
        public override void Execute()
        {
            this.ShowForm();
        }

        #endregion Public Methods

        #region Protected Methods

        /// <summary>
        /// Gets the enabled state of the associated user interface element.
        /// </summary>
        /// <returns>A value of true if the control is to be enabled; otherwise, false.</returns>
        protected override bool GetEnabledState()
        {
            return true;
        }

        /// <summary>
        /// Shows the help form.
        /// </summary>
        protected override void ShowForm()
        {
            // The form is created once and reused by later Execute calls. A form closed after
            // ShowDialog is hidden rather than disposed, so showing it again works.
            if (this.helpForm == null)
            {
                this.helpForm = new DirectionsForm();
            }

            // This blocks until the user closes the dialog.
            this.helpForm.ShowDialog();
        }

        /// <summary>
        /// Shuts down the specified command.
        /// </summary>
        public override void Shutdown()
        {
            if (this.helpForm != null)
            {
                // The form is closed before it is disposed.
                this.helpForm.Close();
                this.helpForm.Dispose();
            }
        }

        #endregion Protected Methods
    }
}
