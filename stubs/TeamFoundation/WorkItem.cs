// Stand-in for Team Foundation work item tracking (Microsoft.TeamFoundation.WorkItemTracking.Client): a work
// item is a copy of the stored one; setting a field raises FieldChanged and Save writes it back.
namespace Microsoft.TeamFoundation.WorkItemTracking.Client
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Xml.Linq;

    /// <summary>
    /// Keeps each work item's fields in memory, loaded from an XML element. Setting a field raises
    /// FieldChanged, and Save hands the item to the store.
    /// </summary>
    public delegate void WorkItemFieldChangeEventHandler(object sender, WorkItemEventArgs e);

    public enum BaseLinkType
    {
        RelatedLink,
        Hyperlink,
    }

    public static class CoreFieldReferenceNames
    {
        public const string Description = "System.Description";
    }

    public class WorkItem
    {
        private readonly WorkItemStore store;

        internal WorkItem(WorkItemStore store, XElement element)
        {
            this.store = store;
            this.Id = (int)element.Attribute("id");
            this.Type = new WorkItemType((string)element.Attribute("type"));
            this.Fields = new FieldCollection(this);
            this.Fields.Load("System.Id", this.Id);
            this.Fields.Load("System.WorkItemType", this.Type.Name);
            foreach (XElement field in element.Elements("field"))
            {
                this.Fields.Load((string)field.Attribute("name"), field.Value);
            }

            this.Links = new LinkCollection(
                element.Elements("related").Select(r => (Link)new RelatedLink((int)r.Attribute("id")))
                    .Concat(element.Elements("hyperlink").Select(h => new Hyperlink()))
                    .ToList());
        }

        public event WorkItemFieldChangeEventHandler FieldChanged;

        public int Id { get; private set; }

        public string Title
        {
            get { return (string)this.Fields["System.Title"].Value; }
        }

        public WorkItemType Type { get; private set; }

        public FieldCollection Fields { get; private set; }

        public LinkCollection Links { get; private set; }

        public bool IsOpen { get; private set; }

        public void Open()
        {
            this.IsOpen = true;
        }

        public void Save()
        {
            // This stub saves without validating any field, unlike the real Save, which throws
            // when the work item is not valid.
            this.store.Save(this);
            this.IsOpen = false;
        }

        internal void OnFieldChanged(Field field)
        {
            if (this.FieldChanged != null)
            {
                this.FieldChanged(this, new WorkItemEventArgs(field));
            }
        }
    }

    public class WorkItemType
    {
        internal WorkItemType(string name)
        {
            this.Name = name;
        }

        public string Name { get; private set; }
    }

    public class FieldCollection : IEnumerable<Field>
    {
        private readonly Dictionary<string, Field> fields = new Dictionary<string, Field>(StringComparer.OrdinalIgnoreCase);
        private readonly WorkItem workItem;

        internal FieldCollection(WorkItem workItem)
        {
            this.workItem = workItem;
        }

        /// <summary>The named field; a field the item doesn't hold has no value.</summary>
        public Field this[string name]
        {
            get
            {
                Field field;
                if (!this.fields.TryGetValue(name, out field))
                {
                    field = this.Load(name, null);
                }

                return field;
            }
        }

        public IEnumerator<Field> GetEnumerator()
        {
            return this.fields.Values.Where(f => f.Value != null).GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        internal Field Load(string name, object value)
        {
            var field = new Field(this.workItem, name, value);
            this.fields[name] = field;
            return field;
        }
    }

    public class Field
    {
        private object value;

        internal Field(WorkItem workItem, string name, object value)
        {
            this.WorkItem = workItem;
            this.Name = name;
            this.value = value;
        }

        public string Name { get; private set; }

        public WorkItem WorkItem { get; private set; }

        public object Value
        {
            get
            {
                return this.value;
            }

            set
            {
                this.value = value;
                this.WorkItem.OnFieldChanged(this);
            }
        }
    }

    public class WorkItemEventArgs : EventArgs
    {
        internal WorkItemEventArgs(Field field)
        {
            this.Field = field;
        }

        public Field Field { get; private set; }
    }

    public class LinkCollection : ReadOnlyCollection<Link>
    {
        internal LinkCollection(IList<Link> links) : base(links)
        {
        }
    }

    public abstract class Link
    {
        public abstract BaseLinkType BaseType { get; }
    }

    public class RelatedLink : Link
    {
        public RelatedLink(int relatedWorkItemId)
        {
            this.RelatedWorkItemId = relatedWorkItemId;
        }

        public int RelatedWorkItemId { get; private set; }

        public override BaseLinkType BaseType
        {
            get { return BaseLinkType.RelatedLink; }
        }
    }

    public class Hyperlink : Link
    {
        public override BaseLinkType BaseType
        {
            get { return BaseLinkType.Hyperlink; }
        }
    }
}
