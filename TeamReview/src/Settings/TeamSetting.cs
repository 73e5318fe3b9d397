/*
 * Serializable holder for review settings: an artifact URI, an associated item number, a query
 * Guid, and strings for assigned user, priority and changeset, each behind a plain get/set
 * property.
 */
using System;

namespace TeamReview.Settings
{
    [Serializable]
    public class TeamSetting
    {
        /// <summary>
        /// Starts null, unlike the three string fields below, which start empty.
        /// </summary>
        private string artifactUri;

        public string ArtifactUri
        {
            get { return this.artifactUri; }
            set { this.artifactUri = value; }
        }

        /// <summary>
        /// Defaults to 0 until set.
        /// </summary>
        private int itemAssociated;
        public int ItemAssociated
        {
            get { return itemAssociated; }
            set { itemAssociated = value; }
        }

        /// <summary>
        /// Defaults to Guid.Empty until set.
        /// </summary>
        private Guid queryGuid;
        public Guid QueryGuid
        {
            get { return this.queryGuid; }
            set { this.queryGuid = value; }
        }

        private string userAssigned = string.Empty;
        public string UserAssigned
        {
            get { return userAssigned; }
            set { userAssigned = value; }
        }

        private string priority = string.Empty;
        public string Priority
        {
            get { return priority; }
            set { priority = value; }
        }

        /// <summary>
        /// Kept as text rather than a number, and no format is checked here.
        /// </summary>
        private string changeSet = string.Empty;
        public string ChangeSet
        {
            get { return changeSet; }
            set { changeSet = value; }
        }
    }
}
