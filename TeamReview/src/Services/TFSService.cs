/*
 * Holds the two Team Explorer objects that Initialize takes from Visual Studio and works out
 * everything else from them again on every read. The active project context gives the server
 * through its domain URI. The server gives the work item store and version control. The store
 * gives the team project, found by name. Each derived property returns null when there is no
 * context or URI. Initialize must run before any query. Team Explorer's ProjectContextChanged is
 * passed on as TeamProjectChanged, so listeners can reload when the connection changes.
 */
namespace TeamReview.Services
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Linq;
    using EnvDTE80;
    using Microsoft.TeamFoundation.Client;
    using Microsoft.TeamFoundation.VersionControl.Client;
    using Microsoft.TeamFoundation.WorkItemTracking.Client;
    using Microsoft.VisualStudio.TeamFoundation;
    using Microsoft.VisualStudio.TeamFoundation.VersionControl;
    using TeamReview.UI;

    /// <summary>
    /// Team Explorer's connection: the active team project and its server's services.
    /// </summary>
    internal static class TFSService
    {
        /// <summary>
        /// Raised when Team Explorer connects to another team project or loses its connection.
        /// </summary>
        public static event Action TeamProjectChanged;

        public static TeamFoundationServerExt TeamFoundationServerExt { get; private set; }

        public static VersionControlExt VersionControlExt { get; private set; }

        public static bool IsTFSProject
        {
            // A connection alone is not enough; the context must also name a team project.
            get { return Context != null && !string.IsNullOrEmpty(Context.ProjectName); }
        }

        public static TeamFoundationServer TeamFoundationServer
        {
            // The server is fetched from the factory on each read, using the context's current
            // URI, so it follows Team Explorer's connection as it changes.
            get { return Context == null || string.IsNullOrEmpty(Context.DomainUri) ? null : TeamFoundationServerFactory.GetServer(Context.DomainUri); }
        }

        public static WorkItemStore WorkItemStore
        {
            get { return TeamFoundationServer == null ? null : (WorkItemStore)TeamFoundationServer.GetService(typeof(WorkItemStore)); }
        }

        public static VersionControlServer VersionControlServer
        {
            get { return TeamFoundationServer == null ? null : (VersionControlServer)TeamFoundationServer.GetService(typeof(VersionControlServer)); }
        }

        public static Project TeamProject
        {
            // The team project is looked up by name in the store's Projects each time this is
            // read.
            get { return IsTFSProject ? WorkItemStore.Projects[Context.ProjectName] : null; }
        }

        private static ProjectContextExt Context
        {
            get { return TeamFoundationServerExt == null ? null : TeamFoundationServerExt.ActiveProjectContext; }
        }

        /// <summary>
        /// Takes Team Explorer's objects from a newly connected Visual Studio.
        /// </summary>
        public static void Initialize(DTE2 shell)
        {
            // Unhooking the previous extension first stops a second Initialize from leaving two
            // handlers that would each raise TeamProjectChanged.
            if (TeamFoundationServerExt != null)
            {
                TeamFoundationServerExt.ProjectContextChanged -= OnProjectContextChanged;
            }

            // Every listener is dropped here, so a listener must subscribe again after each
            // Initialize.
            TeamProjectChanged = null;
            TeamFoundationServerExt = (TeamFoundationServerExt)shell.GetObject("Microsoft.VisualStudio.TeamFoundation.TeamFoundationServerExt");
            VersionControlExt = (VersionControlExt)shell.GetObject("Microsoft.VisualStudio.TeamFoundation.VersionControl.VersionControlExt");
            TeamFoundationServerExt.ProjectContextChanged += OnProjectContextChanged;
        }

        public static BindingList<BindingItemQuery> GetAvailableTeamQueries()
        {
            var queries = new BindingList<BindingItemQuery>();
            // TeamProject is null when no team project is connected, so callers must check
            // IsTFSProject before calling this.
            foreach (StoredQuery query in TeamProject.StoredQueries)
            {
                queries.Add(new BindingItemQuery(query.Name, query.QueryGuid));
            }

            return queries;
        }

        /// <summary>
        /// The work items of a stored query of the team project.
        /// </summary>
        public static BindingList<BindingItemCodeReview> GetAvailableQueryWorkItems(Guid queryGuid)
        {
            // First throws InvalidOperationException when no stored query has this GUID.
            StoredQuery query = TeamProject.StoredQueries.First(q => q.QueryGuid == queryGuid);
            // The context gives the query's @project variable its value. For example, a team
            // project named Alpha turns [System.TeamProject] = @project into a match on Alpha.
            var context = new Hashtable { { "project", TeamProject.Name } };
            var workItems = new BindingList<BindingItemCodeReview>();
            foreach (WorkItem workItem in WorkItemStore.Query(query.QueryText, context))
            {
                workItems.Add(new BindingItemCodeReview(workItem.Title, workItem.Id));
            }

            return workItems;
        }

        public static bool HasField(string fieldName)
        {
            // Gives false when there is no connection, where the other lookups would give null.
            return WorkItemStore != null && WorkItemStore.FieldDefinitions.Contains(fieldName);
        }

        private static void OnProjectContextChanged(object sender, EventArgs e)
        {
            // The null check is needed because no handler may be attached, for example right after
            // Initialize clears them.
            if (TeamProjectChanged != null)
            {
                TeamProjectChanged();
            }
        }
    }
}
