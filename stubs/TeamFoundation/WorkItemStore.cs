// Stand-in for Team Foundation work item tracking (Microsoft.TeamFoundation.WorkItemTracking.Client): the
// store reads its team projects, stored queries and work items from the server's XML file.
namespace Microsoft.TeamFoundation.WorkItemTracking.Client
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Xml.Linq;

    public class WorkItemStore
    {
        private readonly string dataFile;
        private XDocument data;

        internal WorkItemStore(string dataFile)
        {
            this.dataFile = dataFile;
            this.SyncToCache();
        }

        public ProjectCollection Projects { get; private set; }

        public FieldDefinitionCollection FieldDefinitions { get; private set; }

        /// <summary>Re-reads the server's data.</summary>
        public void SyncToCache()
        {
            this.data = XDocument.Load(this.dataFile);
            this.Projects = new ProjectCollection(this.data.Root.Elements("project").Select(p => new Project(p)).ToList());
            // Defined fields are only the names some stored work item carries, plus System.Id and
            // System.WorkItemType; Team Foundation's store lists every field the server defines,
            // whether or not any item uses it.
            this.FieldDefinitions = new FieldDefinitionCollection(
                this.data.Root.Elements("workitem").Elements("field").Select(f => (string)f.Attribute("name"))
                    .Concat(new[] { "System.Id", "System.WorkItemType" }));
        }

        public WorkItem GetWorkItem(int id)
        {
            XElement element = this.FindElement(id);
            if (element == null)
            {
                // A missing id throws ArgumentException here; Team Foundation's store throws
                // DeniedOrNotExistException for a work item that is absent or not visible to the
                // user.
                throw new ArgumentException(string.Format("Work item {0} does not exist.", id));
            }

            return new WorkItem(this, element);
        }

        /// <summary>Runs a WIQL query; the context gives the values of its @variables.</summary>
        public WorkItemCollection Query(string wiql, IDictionary context)
        {
            return Wiql.Run(this.data.Root.Elements("workitem").Select(e => new WorkItem(this, e)), wiql, context);
        }

        internal void Save(WorkItem item)
        {
            XElement element = this.FindElement(item.Id);
            foreach (Field field in item.Fields)
            {
                if (field.Name == "System.Id" || field.Name == "System.WorkItemType")
                {
                    continue;
                }

                XElement stored = element.Elements("field").FirstOrDefault(f => (string)f.Attribute("name") == field.Name);
                if (stored == null)
                {
                    element.Add(stored = new XElement("field", new XAttribute("name", field.Name)));
                }

                stored.Value = Convert.ToString(field.Value);
            }

            this.data.Save(this.dataFile);
        }

        private XElement FindElement(int id)
        {
            return this.data.Root.Elements("workitem").FirstOrDefault(e => (int)e.Attribute("id") == id);
        }
    }

    public class ProjectCollection : ReadOnlyCollection<Project>
    {
        internal ProjectCollection(IList<Project> projects) : base(projects)
        {
        }

        public Project this[string name]
        {
            get { return this.FirstOrDefault(p => p.Name == name); }
        }
    }

    public class Project
    {
        internal Project(XElement element)
        {
            this.Name = (string)element.Attribute("name");
            this.StoredQueries = new StoredQueryCollection(element.Elements("query").Select(q => new StoredQuery(q)).ToList());
        }

        public string Name { get; private set; }

        public StoredQueryCollection StoredQueries { get; private set; }
    }

    public class StoredQueryCollection : ReadOnlyCollection<StoredQuery>
    {
        internal StoredQueryCollection(IList<StoredQuery> queries) : base(queries)
        {
        }
    }

    public class StoredQuery
    {
        internal StoredQuery(XElement element)
        {
            this.Name = (string)element.Attribute("name");
            this.QueryGuid = new Guid((string)element.Attribute("guid"));
            this.QueryText = element.Value.Trim();
        }

        public string Name { get; private set; }

        public Guid QueryGuid { get; private set; }

        public string QueryText { get; private set; }
    }

    public class FieldDefinitionCollection
    {
        private readonly HashSet<string> names;

        internal FieldDefinitionCollection(IEnumerable<string> names)
        {
            this.names = new HashSet<string>(names, StringComparer.OrdinalIgnoreCase);
        }

        public bool Contains(string fieldName)
        {
            return this.names.Contains(fieldName);
        }
    }

    public class FieldDefinition
    {
        internal FieldDefinition(string name)
        {
            this.Name = name;
        }

        public string Name { get; private set; }
    }
}
