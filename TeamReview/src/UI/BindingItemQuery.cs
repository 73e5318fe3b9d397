/*
 * Holds a query name with its Guid; ToString returns only the name, so the Guid never appears in
 * displayed text.
 */
using System;

namespace TeamReview.UI
{
    internal class BindingItemQuery
    {
        public readonly string Name;
        public readonly Guid   QueryGuid;

        public BindingItemQuery(string queryName, Guid queryGuid)
        {
            Name = queryName;
            QueryGuid = queryGuid;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
