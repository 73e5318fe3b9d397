/*
 * Base class for commands that open a form: Execute asks GetEnabledState, which by default reads
 * TFSService.IsTFSProject, and calls the subclass's ShowForm only when that is true; otherwise it
 * runs a directions command instead.
 */
using EnvDTE80;

namespace TeamReview.Command
{
    public abstract class ShowFormCommand
    {
        protected readonly DTE2 shellDTE;

        protected ShowFormCommand() { }
        protected ShowFormCommand(DTE2 visualStudio)
        {
            // Only this constructor checks the shell; the parameterless one leaves shellDTE null.
            if (visualStudio == null) throw new System.NullReferenceException();
            this.shellDTE = visualStudio;
        }
        public abstract void Shutdown();
        protected virtual bool GetEnabledState()
        {
            return TeamReview.Services.TFSService.IsTFSProject;
        }
        protected abstract void ShowForm();
        public virtual void Execute()
        {
            if (!GetEnabledState())
            {

                // The directions command is created with no shell, executed, then shut down at
                // once.
                ShowDirectionsFormCommand directionsCommand = new ShowDirectionsFormCommand();
                directionsCommand.Execute();
                directionsCommand.Shutdown();
            }
            else
            {
                ShowForm();
            }
        }
    }
}
