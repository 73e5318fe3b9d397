/*
 * Lists the Code Review Response work items linked to a chosen work item and replays the selected
 * response in the Visual Studio editor. The flow runs query combo, then review combo, then a WIQL
 * query filling the result grid, then a grid selection that triggers a replay through
 * Replay.ReplayChain. The Shell setter, a solution being opened and TFS project changes all lead
 * into ReBind, which resets the combos, label and column mapping. gridColumnMappings is shared by
 * the WIQL builder and the column formatter, and its order must match the grid's column order.
 * Grid, document-service and version-control handlers are removed before being added so repeated
 * binding does not stack them.
 */
using System;
using System.Drawing;
using System.Text;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using EnvDTE80;

using TeamReview.Services;
using TeamReview.Command;

using Microsoft.TeamFoundation.VersionControl.Client;
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using Microsoft.VisualStudio.TeamFoundation.WorkItemTracking;

namespace TeamReview.UI
{
    /// <summary>
    /// Replay View that lists code review responses
    /// and replays the selected one in the document.
    /// </summary>
    public partial class CodeReviewReplayWindow : UserControl
    {
        #region Member Variables

        /// <summary>
        /// Filled by CreateGridColumnMapping on each ReBind; its order sets both the WIQL select
        /// list and, by index, the caption, width and sort mode of each grid column.
        /// </summary>
        private readonly List<FieldColumnDescriptor> gridColumnMappings = new List<FieldColumnDescriptor>();
        /// <summary>
        /// Set through the Shell property; stays null until the host assigns it, which is why the
        /// grid events are attached only after that point.
        /// </summary>
        private DTE2 shellDTE;
        /// <summary>
        /// Looked up lazily from the shell by SetTfsServer; ShowWorkItem looks it up itself if a
        /// solution has not been opened yet.
        /// </summary>
        private DocumentService documentService;

        #endregion

        #region Construction/Dispose

        /// <summary>
        /// Constructor.  Sets up the window, the form's toolbar controls
        /// and the work item result grid.
        /// </summary>
        public CodeReviewReplayWindow()
        {
            // Designer setup must run first so that SetGridProperties can override some designer
            // values, such as AllowUserToOrderColumns going from true to false.
            InitializeComponent();
            SetGridProperties();

            cmbQueries.ToolTipText = "Select a Team Query to find a Work Item used for code review.";
            toolStripLabel4.ToolTipText = cmbQueries.ToolTipText;

            cmbCodeReviews.ToolTipText = "Select a Work Item with associated Code Review Responses.";
            toolStripLabel1.ToolTipText = cmbCodeReviews.ToolTipText;

            toolStripButtonOpenWorkItem.ToolTipText = "Open code review work item";
            toolStripButtonRefresh.ToolTipText = "Refresh";
            toolStripButtonHelp.ToolTipText = "TeamReview Help";

            // The handler is called once directly so the window binds to whatever project context
            // already exists; at this point shellDTE is null, so the selection handler is not
            // attached again.
            TFSService.TeamProjectChanged += TFSService_TeamProjectChanged;
            TFSService_TeamProjectChanged();
        }

        void TFSService_TeamProjectChanged()
        {
            // A context with a non-empty domain name counts as connected; anything else is handled
            // as a lost connection and the form is cleared.
            if (TFSService.TeamFoundationServerExt.ActiveProjectContext != null &&
                !string.IsNullOrEmpty(TFSService.TeamFoundationServerExt.ActiveProjectContext.DomainName))
            {
                ReBind();
                // TeamFoundationDisconnect detaches the selection handler, so it is attached again
                // here, once the Shell is set.
                if (shellDTE != null)
                {
                    resultGrid.SelectionChanged -= _resultGrid_SelectionChanged;
                    resultGrid.SelectionChanged += _resultGrid_SelectionChanged;
                }
                return;
            }
            // lost connection to server
            TeamFoundationDisconnect();
        }

        /// <summary>
        /// Needs shellDTE set, because SetTfsServer reads the document service from it; it is
        /// called from solutionEvents_Opened and from the Shell setter.
        /// </summary>
        private void GetVersionControl()
        {
            if (TFSService.VersionControlExt != null)
            {
                SetTfsServer();
                SetResultGridEvents();
            }

            if (TFSService.VersionControlServer != null)
            {
                // Each handler is removed before it is added, so calling this on every solution
                // open leaves exactly one subscription per event.
                TFSService.VersionControlServer.BeforeCheckinPendingChange -= VersionControlServer_BeforeCheckinPendingChange;
                TFSService.VersionControlServer.BeforeCheckinPendingChange += VersionControlServer_BeforeCheckinPendingChange;
                TFSService.VersionControlServer.AfterWorkItemsUpdated -= VersionControlServer_AfterWorkItemsUpdated;
                TFSService.VersionControlServer.AfterWorkItemsUpdated += VersionControlServer_AfterWorkItemsUpdated;
            }
        }

        private void SetTfsServer()
        {
            // Throws rather than continuing, because ShowWorkItem and the document handlers all
            // depend on this service.
            documentService = (DocumentService)shellDTE.GetObject("Microsoft.VisualStudio.TeamFoundation.WorkItemTracking.DocumentService");
            if (documentService == null)
            {
                throw new NullReferenceException("Did not retrieve Document service from Visual Stuidio");
            }

            documentService.DocumentAdded -= documentService_DocumentAdded;
            documentService.DocumentAdded += documentService_DocumentAdded;
        }

        private void SetResultGridEvents()
        {
            // The grid events are attached only here, after the Shell has been set. Binding done
            // earlier, such as in the constructor, therefore never starts a replay while shellDTE
            // is still unset. Removing before adding leaves one subscription each, however many
            // times a solution is opened.
            resultGrid.CellDoubleClick -= _resultGrid_CellDoubleClick;
            resultGrid.CellDoubleClick += _resultGrid_CellDoubleClick;
            resultGrid.SelectionChanged -= _resultGrid_SelectionChanged;
            resultGrid.SelectionChanged += _resultGrid_SelectionChanged;
            resultGrid.ColumnHeaderMouseClick -= _resultGrid_ColumnHeaderMouseClick;
            resultGrid.ColumnHeaderMouseClick += _resultGrid_ColumnHeaderMouseClick;
        }

        /// <summary>
        /// Detaches the selection handler first, so clearing the combos and rows does not start a
        /// replay against an empty grid.
        /// </summary>
        private void TeamFoundationDisconnect()
        {
            resultGrid.SelectionChanged -= _resultGrid_SelectionChanged;
            // unbind controls from queries and clear grid of review items

            cmbQueries.ComboBox.DataSource = null;
            cmbCodeReviews.ComboBox.DataSource = null;
            if (resultGrid.Rows.Count > 0)
            {
                resultGrid.Rows.Clear();
            }
            toolStripButtonOpenWorkItem.Enabled = false;
            toolStripButtonOpenWorkItem.ToolTipText = string.Empty;

            Text = "Code Review Replay";
        }

        /// <summary>
        /// Solution opened event handler.
        /// Obtains the form's default document service and
        /// version control services, then rebinds the form
        /// to the current project context.
        /// </summary>
        private void solutionEvents_Opened()
        {
            GetVersionControl();
            ReBind();
        }

        /// <summary>
        /// Only work item documents are tracked. The grid's copy of an item is kept in step with
        /// edits made in its form, either at once or after the document finishes loading.
        /// </summary>
        void documentService_DocumentAdded(object sender, DocumentService.DocumentServiceEventArgs e)
        {
            var workItemDocument = e.Document as IWorkItemDocument;
            if (workItemDocument == null)
            {
                return;
            }

            // Either attach to the Item FieldChanged event if the document is already
            // loaded or attach it to the workItemDoc_Loaded event.
            if (workItemDocument.IsLoaded)
            {
                workItemDocument.Item.FieldChanged += Item_FieldChanged;
            }
            else
            {
                workItemDocument.Loaded += workItemDoc_Loaded;
            }
        }

        /// <summary>
        /// Result grid selection event handler
        /// </summary>
        private void _resultGrid_SelectionChanged(object sender, EventArgs e)
        {
            ReplayChangeRequested();
        }

        /// <summary>
        /// Sorting runs on the server-side WorkItemCollection, not the DataGridView, so a click
        /// rebuilds the sort field list and refreshes the virtual grid.
        /// </summary>
        private void _resultGrid_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (resultGrid.Columns[e.ColumnIndex].SortMode == DataGridViewColumnSortMode.NotSortable)
            {
                return;
            }

            ListSortDirection direction;
            string columnName = resultGrid.Columns[e.ColumnIndex].Name;
            string currentSort = string.Empty;
            if (resultGrid.ResultOptions.SortFields.Count > 0)
            {
                currentSort = resultGrid.WorkItemCollection.SortFields[0].FieldDefinition.Name;
            }

            // Trace: no current sort gives Ascending; clicking the column already sorted Ascending
            // gives Descending; any other column gives Ascending and clears the glyph on the
            // previously sorted column.
            if (string.IsNullOrEmpty(currentSort))
            {
                direction = ListSortDirection.Ascending;
            }
            else if (currentSort == columnName &&
                    resultGrid.Columns[e.ColumnIndex].HeaderCell.SortGlyphDirection == SortOrder.Ascending)
            {
                direction = ListSortDirection.Descending;
            }
            else
            {
                direction = ListSortDirection.Ascending;
                if (resultGrid.Columns[currentSort] != null)
                {
                    resultGrid.Columns[currentSort].HeaderCell.SortGlyphDirection = SortOrder.None;
                }
            }

            resultGrid.Columns[e.ColumnIndex].HeaderCell.SortGlyphDirection = direction == ListSortDirection.Ascending ? SortOrder.Ascending : SortOrder.Descending;
            // Only one sort field is kept, so a header click replaces any earlier multi-field
            // order.
            resultGrid.WorkItemCollection.SortFields.Clear();
            resultGrid.WorkItemCollection.SortFields.Add(columnName, direction == ListSortDirection.Ascending ? SortType.Ascending : SortType.Descending);
            resultGrid.WorkItemCollection.Resort();
            resultGrid.RefreshGrid(true, false, false);
        }

        void _resultGrid_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // An id of 0, meaning no selection, stops the double-click before the document service
            // is touched.
            int id = GetCurrentSelectedWorkItemId();
            if (id <= 0) return;

            ShowWorkItem(id);
        }

        /// <summary>
        /// Returns 0 when nothing is selected; otherwise returns the first selected id, and
        /// MultiSelect is turned off in SetGridProperties.
        /// </summary>
        private int GetCurrentSelectedWorkItemId()
        {
            int[] selectedItems = resultGrid.GetSelectedIds();
            if (selectedItems == null || selectedItems.Length == 0)
            {
                return 0;
            }

            return selectedItems[0];
        }

        /// <summary>
        /// Initialize grid properties
        /// </summary>
        private void SetGridProperties()
        {
            // These values override the designer settings for the same properties, so the designer
            // values are not the ones in effect at run time.
            resultGrid.MultiSelect = false;
            resultGrid.StretchLastColumn = true;

            resultGrid.AllowUserToAddRows = false;
            resultGrid.AllowUserToDeleteRows = false;
            resultGrid.AllowUserToOrderColumns = false;
            resultGrid.AllowUserToResizeColumns = true;
            resultGrid.AllowUserToResizeRows = true;
            resultGrid.ColumnHeadersVisible = true;
            resultGrid.VirtualMode = true;
            resultGrid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            resultGrid.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;

            // The style is copied from the current alternating style, so only the back and fore
            // colours change and the other inherited settings stay.
            var templateStyle = new DataGridViewCellStyle(resultGrid.AlternatingRowsDefaultCellStyle);
            templateStyle.BackColor = Color.LightYellow;
            templateStyle.ForeColor = Color.Black;
            resultGrid.AlternatingRowsDefaultCellStyle = templateStyle;

            // Set the column header style.
            var dataGridViewCellStyle = new DataGridViewCellStyle();
            dataGridViewCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle.WrapMode = DataGridViewTriState.False;
            resultGrid.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle;
        }

        /// <summary>
        /// Create a mapping between the work item field names
        /// and a grid column.
        /// </summary>
        private void CreateGridColumnMapping()
        {
            // Cleared first because ReBind calls this on every rebind; without the clear, columns
            // would pile up in the WIQL select list.
            gridColumnMappings.Clear();

            gridColumnMappings.Add(new FieldColumnDescriptor("System.Id", "Id", 50));
            gridColumnMappings.Add(new FieldColumnDescriptor("System.State", "State", 50));
            // The priority column appears only when the work item store defines that field, so the
            // mapping has six or seven entries and the column indexes after Priority shift by one.
            if (TFSService.HasField("CodeReviewAddIn.CodePriority"))
            {
                gridColumnMappings.Add(new FieldColumnDescriptor("CodeReviewAddIn.CodePriority", "Priority", 50));
            }
            gridColumnMappings.Add(new FieldColumnDescriptor("System.AssignedTo", "Assigned", 100));
            // The last three columns are NotSortable, so the header-click handler returns early
            // for them.
            gridColumnMappings.Add(new FieldColumnDescriptor("System.Title", "Title", 200, DataGridViewColumnSortMode.NotSortable));
            gridColumnMappings.Add(new FieldColumnDescriptor("CodeReviewAddIn.CodeDescription", "Description", 250, DataGridViewColumnSortMode.NotSortable));
            gridColumnMappings.Add(new FieldColumnDescriptor("CodeReviewAddIn.CodeResolution", "Resolution", 100, DataGridViewColumnSortMode.NotSortable));
        }

        /// <summary>
        /// Update the grid to set the rendering properties for each column.
        /// </summary>
        private void SetGridColumnInfo()
        {
            // Mappings are applied by position, which assumes the grid columns came from a WIQL
            // query built from this same list in this same order.
            if (resultGrid.Columns.Count == 0) return;

            for (int index = 0; index < gridColumnMappings.Count; index++)
            {
                resultGrid.Columns[index].HeaderText = gridColumnMappings[index].Caption;
                resultGrid.Columns[index].SortMode = gridColumnMappings[index].SortMode;
                resultGrid.Columns[index].Width = gridColumnMappings[index].Width;
            }
        }

        /// <summary>
        /// (Re) Bind form to the user's current project context.
        /// </summary>
        private void ReBind()
        {
            // The title carries the project and server names only for a TFS project; otherwise it
            // keeps its earlier value.
            if (TFSService.IsTFSProject)
            {
                Text = string.Format("Code Review Replay - TeamProject:{0} Server:{1}",
                    TFSService.TeamProject.Name, TFSService.TeamFoundationServer.Name);
            }
            cmbQueries.Text = string.Empty;
            cmbCodeReviews.Text = string.Empty;
            BindLabel(string.Empty, Color.Black);
            CreateGridColumnMapping();
            // The grid stays hidden until BindResultGrid finds at least one response row.
            resultGrid.Visible = false;

            if (TFSService.IsTFSProject)
            {
                BindQueries();
                cmbQueries.Focus();
                // The directions are shown when the list has entries but the first entry, or none,
                // is selected.
                if (cmbQueries.Items.Count > 0 && cmbQueries.SelectedIndex <= 0)
                {
                    BindLabelWithDirections();
                }
            }
        }

        private void cmbQueries_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Setting SelectedIndex to 0 below raises cmbCodeReviews_SelectedIndexChanged when the
            // index actually changes, and that handler loads the grid.
            BindCodeReviews();
            cmbCodeReviews.Focus();
            if (cmbCodeReviews.Items.Count > 0)
            {
                cmbCodeReviews.SelectedIndex = 0;
            }
            else
            {
                // BindResultGrid clears the label, so the message BindCodeReviews gave is put back.
                string message = label1.Text;
                // With no reviews, BindResultGrid takes its no-selection branch and resets the
                // label, so the saved text and colour are put back afterwards.
                Color messageColor = label1.ForeColor;
                BindOpenButton();
                BindResultGrid();
                BindLabel(message, messageColor);
            }
        }

        private void cmbCodeReviews_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindResultGrid();
            BindOpenButton();
        }

        private void BindOpenButton()
        {
            // With no selection the button keeps its previous text and enabled state.
            if (cmbCodeReviews.SelectedItem == null) return;

            toolStripButtonOpenWorkItem.ToolTipText = string.Format("Open {0}", cmbCodeReviews.SelectedItem);
            toolStripButtonOpenWorkItem.Text = toolStripButtonOpenWorkItem.ToolTipText;
            toolStripButtonOpenWorkItem.Visible = true;
            toolStripButtonOpenWorkItem.Enabled = true;
        }

        /// <summary>
        /// Called by a selection change event on the result grid.
        /// </summary>
        private void ReplayChangeRequested()
        {
            // A replay opens files in the editor, so nothing happens without an open solution.
            if (!shellDTE.Solution.IsOpen) return;

            int id = GetCurrentSelectedWorkItemId();
            if (id == 0) return;

            var item = GetWorkItem(id);
            if (item == null) return;

            // A new ReplayChain is built for each selection, so no replay state is carried from
            // one selection to the next.
            var replay = new Replay.ReplayChain(shellDTE);

            var receipt = replay.TryShowReplay(item, shellDTE);

            // receipt.Outcome is used as a format string whose {0} becomes the shortened title;
            // red marks an outcome where the item was not found.
            var color = receipt.ItemWasFound ? Color.Black : Color.Red;
            BindLabel(string.Format(receipt.Outcome, FormatTitle(item)), color);
            Instrumentation.Trace(string.Format("Replay #{0} results: {1}", id.ToString(), receipt.Outcome));
        }

        private void BindResultGrid()
        {
            BindLabel(string.Empty, Color.Black);
            // A negative index means no review is selected, so the grid is hidden and the
            // directions are shown instead.
            if (cmbCodeReviews.SelectedIndex < 0)
            {
                BindLabelWithDirections();
                resultGrid.Visible = false;
                return;
            }

            // The selected review's linked responses are loaded first; columns exist only after
            // loading, so SetGridColumnInfo must come after this call.
            LoadLinkedItems(((BindingItemCodeReview)cmbCodeReviews.SelectedItem).Id);
            SetGridColumnInfo();

            // An empty result leaves the grid hidden, as ReBind set it, and explains why in red.
            if (resultGrid.Rows.Count <= 0 && cmbCodeReviews.SelectedItem != null)
            {
                BindLabel(string.Format("No {0} items found for '{1}'", "Code Review Response", cmbCodeReviews.SelectedItem), Color.Red);
                return;
            }

            if (resultGrid.Rows.Count <= 0)
            {
                BindLabel(string.Format("No {0} items found", "Code Review Response"), Color.Red);
                return;
            }

            resultGrid.Visible = true;
        }

        private void BindLabelWithDirections()
        {
            BindLabel("To replay a code review:- Select a query and code review above.", Color.Black);
        }


        private void BindQueries()
        {
            // An empty or missing list leaves the combo's current data source in place and only
            // changes the label.
            BindingList<BindingItemQuery> queryList = TFSService.GetAvailableTeamQueries();
            if (queryList == null || queryList.Count <= 0)
            {
                BindLabel("No queries found in the Team System Project.", Color.Black);
                return;
            }

            if (cmbQueries.ComboBox == null) return;
            cmbQueries.ComboBox.DataSource = queryList;
            cmbQueries.ComboBox.DisplayMember = "Name";
        }

        private void BindCodeReviews()
        {
            cmbCodeReviews.Text = string.Empty;
            ClearLabel();
            if (cmbQueries.SelectedItem == null)
            {
                BindLabelWithDirections();
                return;
            }

            // The query GUID is read through Items with SelectedIndex, so it matches the entry
            // shown as selected.
            Guid queryGuid = ((BindingItemQuery)cmbQueries.Items[cmbQueries.SelectedIndex]).QueryGuid;
            BindingList<BindingItemCodeReview> itemList = TFSService.GetAvailableQueryWorkItems(queryGuid);
            if (itemList.Count <= 0)
            {
                // The previous query's reviews are unbound, so none of them stays listed.
                cmbCodeReviews.ComboBox.DataSource = null;
                BindLabel(string.Format("No work items returned by the query '{0}'.", cmbQueries.SelectedItem), Color.Red);
                return;
            }

            if (cmbCodeReviews.ComboBox == null)
            {
                throw new NullReferenceException("Code Review Combox");
            }
            cmbCodeReviews.ComboBox.DataSource = itemList;
            cmbCodeReviews.ComboBox.DisplayMember = "Caption";
        }


        /// <summary>
        /// Keeps the end of long titles: a 45-character title becomes "..." followed by its last 30
        /// characters, 33 characters in all; titles of 30 or fewer characters are returned as they
        /// are.
        /// </summary>
        private static string FormatTitle(WorkItem wi)
        {
            string title = wi.Title;
            if (title.Length > 30)
            {
                title = title.Substring(title.Length - 30, 30);
                title = string.Format("...{0}", title);
            }
            return title;
        }

        private void ClearLabel()
        {
            label1.Text = string.Empty;
            label1.ForeColor = Color.Black;
        }

        private void BindLabel(string text, Color foreColor)
        {
            label1.Text = text;
            label1.ForeColor = foreColor;
        }

        #region Wrapper Methods

        /// <summary>
        /// documentService is looked up here if needed, because SetTfsServer otherwise runs only
        /// when a solution opens.
        /// </summary>
        private void ShowWorkItem(int id)
        {
            // Without an open solution the document service has not been looked up yet.
            if (documentService == null)
            {
                SetTfsServer();
            }

            // The document is requested with this control as owner, and the finally block releases
            // that reference even if showing the form throws.
            IWorkItemDocument workItemDocument = documentService.GetWorkItem(TFSService.TeamFoundationServer, id, this);

            try
            {
                documentService.ShowWorkItem(workItemDocument);
            }
            finally
            {
                workItemDocument.Release(this);
            }
        }

        private WorkItem GetWorkItem(int id)
        {
            return TFSService.WorkItemStore.GetWorkItem(id);
        }

        /// <summary>
        /// An empty WIQL string means there are no candidate ids, so the rows are cleared instead
        /// of sending a query with an empty IN list.
        /// </summary>
        private void LoadLinkedItems(int workItemId)
        {
            WorkItem workItem = GetWorkItem(workItemId);
            string strWiql = GetQueryToReturnLinkedWorkItems(workItem);

            if (string.IsNullOrEmpty(strWiql))
            {
                resultGrid.Rows.Clear();
                return;
            }

            resultGrid.LoadFromWiql(TFSService.WorkItemStore, strWiql);

            // Selecting the first row raises SelectionChanged, so when the handler is attached,
            // loading a review replays its first response.
            if (resultGrid.Rows.Count > 0)
            {
                resultGrid.Rows[0].Selected = true;
            }
        }

        /// <summary>
        /// Collects the ids of related-link targets, plus the item itself when it is a response,
        /// and builds a WIQL query limited to Code Review Response items ordered by creation date.
        /// </summary>
        private string GetQueryToReturnLinkedWorkItems(WorkItem workItem)
        {
            var aryWorkItems = new List<int>();
            if (workItem.Links.Count > 0)
            {
                for (int index = 0; index < workItem.Links.Count; index++)
                {
                    Link link = workItem.Links[index];
                    if (link.BaseType == BaseLinkType.RelatedLink)
                    {
                        var relatedLink = (RelatedLink)link;
                        aryWorkItems.Add(relatedLink.RelatedWorkItemId);
                    }
                }
            }

            // need to add the work item back in, otherwise it won't come back in the results
            if (workItem.Type.Name.Equals("Code Review Response"))
            {
                aryWorkItems.Add(workItem.Id);
            }

            if (aryWorkItems.Count == 0)
            {
                return string.Empty;
            }

            var strIds = new StringBuilder();
            // The ids are written from last to first with commas, and the first id is added last:
            // [12, 15, 20] gives "20,15,12".
            for (int index = aryWorkItems.Count - 1; index > 0; index--)
            {
                strIds.Append(aryWorkItems[index]);
                strIds.Append(",");
            }
            // don't add the comma on the last one
            strIds.Append(aryWorkItems[0]);

            // The field list follows gridColumnMappings order, which is the column order that
            // SetGridColumnInfo relies on.
            var fieldNames = new string[gridColumnMappings.Count];
            for (int index = 0; index < gridColumnMappings.Count; index++)
            {
                fieldNames[index] = gridColumnMappings[index].Field;
            }
            string strFieldList = FormatFieldsList(fieldNames);

            // Only numeric ids and fixed field names are placed in the query text.
            return string.Format("Select {0} From WorkItems where [System.Id] in ({1}) And [System.WorkItemType] = '{2}' Order By [System.CreatedDate] Asc",
                strFieldList, strIds, "Code Review Response");
        }

        /// <summary>
        /// Joins field names as bracketed WIQL columns: {"System.Id", "System.State"} gives
        /// "[System.Id], [System.State]". The array needs at least one entry, which
        /// CreateGridColumnMapping provides.
        /// </summary>
        private static string FormatFieldsList(string[] displayFields)
        {
            var wiql = new StringBuilder();
            for (int index = 0; index < displayFields.Length - 1; index++)
            {
                wiql.AppendFormat("[{0}], ", displayFields[index]);
            }
            wiql.AppendFormat("[{0}]", displayFields[displayFields.Length - 1]);
            return wiql.ToString();
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Opens the review work item itself, not a response; nothing happens when no review is
        /// selected.
        /// </summary>
        private void toolStripButtonOpenWorkItem_Click(object sender, EventArgs e)
        {
            if (cmbCodeReviews.SelectedItem != null)
            {
                ShowWorkItem(((BindingItemCodeReview)cmbCodeReviews.SelectedItem).Id);
            }
        }

        private void toolStripButtonRefresh_Click(object sender, EventArgs e)
        {
            // The selection handler is detached while the cache syncs and the form rebinds, so
            // repopulating the grid does not start replays, and it is attached again afterwards.
            resultGrid.SelectionChanged -= _resultGrid_SelectionChanged;
            TFSService.WorkItemStore.SyncToCache();
            ReBind();
            resultGrid.SelectionChanged += _resultGrid_SelectionChanged;
        }

        #region Source Control Events

        /// <summary>
        /// Undoes BeforeCheckinPendingChange, so new work item documents are tracked again once the
        /// check-in's work item updates finish.
        /// </summary>
        private void VersionControlServer_AfterWorkItemsUpdated(object sender, WorkItemsUpdateEventArgs e)
        {
            // Once the work items have been updated (post source control updates)
            // support adding new documents again.
            if (documentService != null)
            {
                documentService.DocumentAdded += documentService_DocumentAdded;
            }
        }

        /// <summary>
        /// During check-in, documents added by the check-in stop being hooked into FieldChanged
        /// tracking.
        /// </summary>
        private void VersionControlServer_BeforeCheckinPendingChange(object sender, ProcessingChangeEventArgs e)
        {
            // Because we create work items as part of the checkin process
            // stop any work item forms from opening while we are checking in.
            if (documentService != null)
            {
                documentService.DocumentAdded -= documentService_DocumentAdded;
            }
        }

        #endregion

        /// <summary>
        /// Removes itself after running, so each document's fields and Saved event are hooked only
        /// once through this path.
        /// </summary>
        private void workItemDoc_Loaded(object sender, EventArgs e)
        {
            var doc = (IWorkItemDocument)sender;
            doc.Item.FieldChanged += Item_FieldChanged;
            doc.Saved += wiDoc_Saved;
            doc.Loaded -= workItemDoc_Loaded;
        }

        private void wiDoc_Saved(object sender, EventArgs e)
        {
            // Invalidate only repaints the grid from its current collection; it does not query the
            // server again.
            resultGrid.Invalidate();
        }

        private void Item_FieldChanged(object sender, WorkItemEventArgs e)
        {
            if (e.Field == null)
            {
                return;
            }

            // Edits to work items that are not rows in the grid are ignored, because IndexOf
            // returns a negative row for them.
            int fieldRow = resultGrid.WorkItemCollection.IndexOf(e.Field.WorkItem.Id);
            if (fieldRow >= 0)
            {
                WorkItem item = resultGrid.WorkItemCollection[fieldRow];
                // The grid's copy is opened for editing if needed before the changed value is
                // copied onto the field of the same name.
                if (!item.IsOpen)
                {
                    item.Open();
                }
                item.Fields[e.Field.Name].Value = e.Field.Value;
            }
        }

        #endregion

        private void toolStripButtonHelp_Click(object sender, EventArgs e)
        {
            // The help button opens the directions form through the shared command type rather
            // than building a form here.
            ShowFormCommand showDirectionsCommand = new ShowDirectionsFormCommand();
            showDirectionsCommand.Execute();
        }

        #endregion

        #region Member Properties
        
        public DTE2 Shell
        {
            get { return shellDTE; }
            set
            {
                shellDTE = value;
                // Opened is attached without being removed first, so assigning Shell more than
                // once adds another subscription each time.
                shellDTE.Events.SolutionEvents.Opened += solutionEvents_Opened;
                // Without a solution object the setter stops before ReBind; the Opened event binds
                // the form later.
                if (shellDTE.Solution == null)
                {
                    return;
                }
                // A non-empty solution path means a solution is already open, such as when the
                // window is restored from a saved docking position, so services are looked up now
                // instead of waiting for Opened.
                if (shellDTE.Solution.FullName.Length > 0)
                {
                    // opening window from saved docking position
                    GetVersionControl();
                }
                ReBind();
            }
        }
        #endregion
    }
}
