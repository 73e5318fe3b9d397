// Stand-in for Team Foundation work item tracking (Microsoft.TeamFoundation.WorkItemTracking.Client): WIQL
// queries of the form SELECT [field], ... FROM WorkItems [WHERE conditions joined by AND] [ORDER BY ...],
// with conditions [field] = 'text', [field] = @variable and [field] IN (value, ...).
namespace Microsoft.TeamFoundation.WorkItemTracking.Client
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.Linq;
    using System.Text.RegularExpressions;

    /// <summary>
    /// Runs only a small part of WIQL: a SELECT from WorkItems whose WHERE conditions are =, or IN,
    /// joined only by AND. Any other query throws ArgumentException, unlike the real work item
    /// store, which also accepts OR, other comparisons and grouping.
    /// </summary>
    public enum SortType
    {
        Ascending,
        Descending,
    }

    internal static class Wiql
    {
        private static readonly Regex Statement = new Regex(
            @"^\s*SELECT\s+(?<select>.+?)\s+FROM\s+WorkItems(?:\s+WHERE\s+(?<where>.+?))?(?:\s+ORDER\s+BY\s+(?<order>.+?))?\s*$",
            RegexOptions.IgnoreCase | RegexOptions.Singleline);

        private static readonly Regex Condition = new Regex(
            @"\[(?<field>[^\]]+)\]\s*(?:=\s*(?:'(?<text>(?:[^']|'')*)'|@(?<variable>\w+))|IN\s*\((?<list>[^)]*)\))",
            RegexOptions.IgnoreCase);

        private static readonly Regex OrderField = new Regex(@"\[(?<field>[^\]]+)\](?:\s+(?<direction>ASC|DESC))?", RegexOptions.IgnoreCase);

        public static WorkItemCollection Run(IEnumerable<WorkItem> workItems, string wiql, IDictionary context)
        {
            Match statement = Statement.Match(wiql);
            string where = statement.Groups["where"].Value;
            // The check removes every supported condition and every AND from the WHERE text.
            // Anything left over, such as an OR, makes the query unsupported.
            if (!statement.Success || Regex.Replace(Condition.Replace(where, string.Empty), @"\bAND\b", string.Empty, RegexOptions.IgnoreCase).Trim().Length > 0)
            {
                throw new ArgumentException("Unsupported WIQL: " + wiql);
            }

            IEnumerable<WorkItem> found = workItems;
            foreach (Match condition in Condition.Matches(where))
            {
                string field = condition.Groups["field"].Value;
                string[] values = condition.Groups["list"].Success
                    ? condition.Groups["list"].Value.Split(',').Select(v => v.Trim().Trim('\'')).ToArray()
                    : new[] { condition.Groups["variable"].Success ? Convert.ToString(Variable(context, condition.Groups["variable"].Value)) : condition.Groups["text"].Value.Replace("''", "'") };
                // Every value is compared as a string with case ignored, in this stub.
                found = found.Where(w => values.Contains(Convert.ToString(w.Fields[field].Value, CultureInfo.InvariantCulture), StringComparer.OrdinalIgnoreCase)).ToList();
            }

            var collection = new WorkItemCollection(found.ToList(), Regex.Matches(statement.Groups["select"].Value, @"\[([^\]]+)\]").Cast<Match>().Select(m => m.Groups[1].Value).ToArray());
            foreach (Match order in OrderField.Matches(statement.Groups["order"].Value))
            {
                collection.SortFields.Add(order.Groups["field"].Value, order.Groups["direction"].Value.ToUpperInvariant() == "DESC" ? SortType.Descending : SortType.Ascending);
            }

            collection.Resort();
            return collection;
        }

        private static object Variable(IDictionary context, string name)
        {
            if (context == null || !context.Contains(name))
            {
                throw new ArgumentException("The query uses @" + name + ", which the context doesn't give.");
            }

            return context[name];
        }
    }

    public class WorkItemCollection : IEnumerable<WorkItem>
    {
        private List<WorkItem> workItems;

        internal WorkItemCollection(List<WorkItem> workItems, string[] displayFields)
        {
            this.workItems = workItems;
            this.DisplayFields = displayFields;
            this.SortFields = new SortFieldList();
        }

        public int Count
        {
            get { return this.workItems.Count; }
        }

        public SortFieldList SortFields { get; private set; }

        /// <summary>The reference names of the query's select list.</summary>
        internal string[] DisplayFields { get; private set; }

        public WorkItem this[int index]
        {
            get { return this.workItems[index]; }
        }

        public int IndexOf(int id)
        {
            return this.workItems.FindIndex(w => w.Id == id);
        }

        /// <summary>Orders the items by the sort fields; numbers compare as numbers.</summary>
        public void Resort()
        {
            IOrderedEnumerable<WorkItem> sorted = this.workItems.OrderBy(w => 0);
            foreach (SortField sortField in this.SortFields)
            {
                string name = sortField.FieldDefinition.Name;
                sorted = sortField.SortType == SortType.Ascending
                    ? sorted.ThenBy(w => w.Fields[name].Value, FieldValueComparer.Instance)
                    : sorted.ThenByDescending(w => w.Fields[name].Value, FieldValueComparer.Instance);
            }

            this.workItems = sorted.ToList();
        }

        public IEnumerator<WorkItem> GetEnumerator()
        {
            return this.workItems.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        private sealed class FieldValueComparer : IComparer<object>
        {
            public static readonly FieldValueComparer Instance = new FieldValueComparer();

            public int Compare(object x, object y)
            {
                string left = Convert.ToString(x, CultureInfo.InvariantCulture) ?? string.Empty;
                string right = Convert.ToString(y, CultureInfo.InvariantCulture) ?? string.Empty;
                double leftNumber, rightNumber;
                if (double.TryParse(left, NumberStyles.Float, CultureInfo.InvariantCulture, out leftNumber) &&
                    double.TryParse(right, NumberStyles.Float, CultureInfo.InvariantCulture, out rightNumber))
                {
                    return leftNumber.CompareTo(rightNumber);
                }

                return string.Compare(left, right, StringComparison.OrdinalIgnoreCase);
            }
        }
    }

    public class SortFieldList : Collection<SortField>
    {
        public void Add(string fieldName, SortType sortType)
        {
            this.Add(new SortField(new FieldDefinition(fieldName), sortType));
        }
    }

    public class SortField
    {
        internal SortField(FieldDefinition fieldDefinition, SortType sortType)
        {
            this.FieldDefinition = fieldDefinition;
            this.SortType = sortType;
        }

        public FieldDefinition FieldDefinition { get; private set; }

        public SortType SortType { get; private set; }
    }
}
