// Stand-in for the Team Foundation Server client (Microsoft.TeamFoundation.Client): the server is one XML
// file, named by the server's URI, that the work item store reads and writes.
namespace Microsoft.TeamFoundation.Client
{
    using System;
    using System.Collections.Generic;
    using System.Xml.Linq;
    using Microsoft.TeamFoundation.VersionControl.Client;
    using Microsoft.TeamFoundation.WorkItemTracking.Client;

    public class TeamFoundationServer
    {
        private readonly string dataFile;
        private WorkItemStore workItemStore;
        private VersionControlServer versionControlServer;

        internal TeamFoundationServer(string uri)
        {
            Uri parsed;
            this.dataFile = Uri.TryCreate(uri, UriKind.Absolute, out parsed) && parsed.IsFile ? parsed.LocalPath : uri;
            this.Name = (string)XDocument.Load(this.dataFile).Root.Attribute("name");
        }

        public string Name { get; private set; }

        public object GetService(Type serviceType)
        {
            if (serviceType == typeof(WorkItemStore))
            {
                return this.workItemStore ?? (this.workItemStore = new WorkItemStore(this.dataFile));
            }

            if (serviceType == typeof(VersionControlServer))
            {
                return this.versionControlServer ?? (this.versionControlServer = new VersionControlServer());
            }

            return null;
        }
    }

    public static class TeamFoundationServerFactory
    {
        private static readonly Dictionary<string, TeamFoundationServer> Servers = new Dictionary<string, TeamFoundationServer>();

        /// <summary>Gives the one server object of a URI, as the real factory caches them.</summary>
        public static TeamFoundationServer GetServer(string uri)
        {
            TeamFoundationServer server;
            if (!Servers.TryGetValue(uri, out server))
            {
                server = new TeamFoundationServer(uri);
                Servers[uri] = server;
            }

            return server;
        }
    }
}
