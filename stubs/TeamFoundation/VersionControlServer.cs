// Stand-in for Team Foundation version control (Microsoft.TeamFoundation.VersionControl.Client): only the
// check-in events, raised by CheckIn in the order a real check-in raises them.
namespace Microsoft.TeamFoundation.VersionControl.Client
{
    using System;

    public delegate void ProcessingChangeEventHandler(object sender, ProcessingChangeEventArgs e);

    public delegate void WorkItemsUpdateEventHandler(object sender, WorkItemsUpdateEventArgs e);

    public class ProcessingChangeEventArgs : EventArgs
    {
    }

    public class WorkItemsUpdateEventArgs : EventArgs
    {
    }

    public class VersionControlServer
    {
        public event ProcessingChangeEventHandler BeforeCheckinPendingChange;

        public event WorkItemsUpdateEventHandler AfterWorkItemsUpdated;

        /// <summary>Raises a check-in's events in order: before its pending changes are processed, after its work items are updated.</summary>
        public void CheckIn()
        {
            if (this.BeforeCheckinPendingChange != null)
            {
                this.BeforeCheckinPendingChange(this, new ProcessingChangeEventArgs());
            }

            if (this.AfterWorkItemsUpdated != null)
            {
                this.AfterWorkItemsUpdated(this, new WorkItemsUpdateEventArgs());
            }
        }
    }
}
