/*
 * Contract for trying to show a work item's review in Visual Studio.
 */
namespace TeamReview.Replay
{
    using EnvDTE80;
    using Microsoft.TeamFoundation.WorkItemTracking.Client;

    public interface IReplayLink
    {
        ReplayReceipt TryShowReplay(WorkItem workItem, DTE2 applicationObject);
    }
}
