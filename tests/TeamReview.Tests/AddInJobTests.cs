using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using EnvDTE;
using Microsoft.TeamFoundation.Client;
using Microsoft.TeamFoundation.VersionControl.Client;
using Microsoft.VisualStudio.TeamFoundation;
using Xunit;

namespace TeamReview.Tests
{
    /// <summary>Jobs 4-14: the add-in in the Visual Studio stand-in, with a copy of the sample server.</summary>
    public class AddInJobTests
    {
        [Fact]
        public void StartOpensTheReplayWindowInADockedFrame()
        {
            using (var host = new AddInHost())
            {
                // Item throws when no window of that kind is open, so this line alone shows that
                // startup created the replay window.
                Window window = host.Host.DTE.Windows.Item(AddInHost.ReplayWindowKind);
                Assert.Equal("Code Review Replay", window.Caption);
                Assert.True(window.Visible);

                // Single requires exactly one frame among the main window's linked windows: the
                // docked frame the add-in made, 200 high, holding the replay window.
                Window frame = host.Host.DTE.MainWindow.LinkedWindows.Single();
                Assert.Equal(vsWindowType.vsWindowTypeLinkedWindowFrame, frame.Kind);
                Assert.Equal(200, frame.Height);
                Assert.Contains(window, frame.LinkedWindows);
                // The window text names the team project and server taken from the sample server
                // file.
                Assert.Equal("Code Review Replay - TeamProject:TeamReview Server:tfs.sample", host.Window.Text);
            }
        }

        [Fact]
        public void DirectionsShowWithoutATeamProjectAndFromHelp()
        {
            AddInHost host = null;
            // With no team project, the directions dialog is shown modally while the host is being
            // built, so the construction runs inside CloseDialogs. The host is assigned inside the
            // lambda, so the using block below can still dispose it. No replay window is created
            // in this case.
            Assert.Equal(new[] { "DirectionsForm" }, AddInHost.CloseDialogs(() => host = new AddInHost(teamProject: null)));
            using (host)
            {
                Assert.Throws<ArgumentException>(() => host.Host.DTE.Windows.Item(AddInHost.ReplayWindowKind));
            }

            using (host = new AddInHost())
            {
                // The Help button shows the same directions dialog.
                Assert.Equal(new[] { "DirectionsForm" }, AddInHost.CloseDialogs(() => host.Tool("toolStripButtonHelp").PerformClick()));
            }
        }

        [Fact]
        public void BrowseListsQueriesReviewsAndResponsesWithTheirMessages()
        {
            using (var host = new AddInHost())
            {
                // At startup the first query and the first review are already selected. Reviews
                // are listed as "id - title", and the grid holds that review's responses 11 to 15,
                // with the Assigned value in column 3.
                Assert.Equal(new[] { "Code Reviews", "Open Bugs" }, host.Items(host.Queries));
                Assert.Equal(new[] { "1 - Review the binding items and the replay links", "2 - Review without responses" }, host.Items(host.Reviews));
                Assert.Equal(new[] { "Id", "State", "Priority", "Assigned", "Title", "Description", "Resolution" },
                    host.Grid.Columns.Cast<DataGridViewColumn>().Select(c => c.HeaderText));
                Assert.Equal(new[] { "11", "12", "13", "14", "15" }, host.Column(0));
                Assert.Equal("Sam Author", host.Grid.Rows[0].Cells[3].Value);

                // Setting SelectedIndex fires the same handler as a user's choice. A query that
                // returns nothing turns the label red, empties the review list and hides the grid.
                host.Queries.SelectedIndex = 1;
                Assert.Equal("No work items returned by the query 'Open Bugs'.", host.Label.Text);
                Assert.Equal(Color.Red, host.Label.ForeColor);
                Assert.Empty(host.Items(host.Reviews));
                Assert.False(host.Grid.Visible);

                host.Queries.SelectedIndex = 0;
                // Review 2 has no responses, so the add-in reports that in red instead of showing
                // an empty grid.
                host.Reviews.SelectedIndex = 1;
                Assert.Equal("No Code Review Response items found for '2 - Review without responses'", host.Label.Text);
                Assert.Equal(Color.Red, host.Label.ForeColor);
            }

            // With every query element removed from the project, the add-in says so and leaves the
            // query list empty.
            using (var host = new AddInHost(data => data.Root.Element("project").Elements("query").Remove()))
            {
                Assert.Equal("No queries found in the Team System Project.", host.Label.Text);
                Assert.Empty(host.Items(host.Queries));
            }
        }

        [Fact]
        public void ReplaySelectsTheReviewedCodeOrSaysItWasNotFound()
        {
            using (var host = new AddInHost())
            {
                // Selecting a row replays it: the add-in opens the response's code file and
                // selects the reviewed code. A find by the original line numbers keeps the label
                // black.
                host.SelectRow("11");
                Assert.Equal("Review Item found by original line numbers", host.Label.Text);
                Assert.Equal(Color.Black, host.Label.ForeColor);
                Assert.EndsWith(Path.Combine("UI", "BindingItemQuery.cs"), host.Host.DTE.ActiveDocument.FullName);
                Assert.Equal("return Name;", host.Selection);

                host.SelectRow("12");
                Assert.Equal("Review Item found by Code Member name. Exact code found within the Code Member body.", host.Label.Text);
                Assert.StartsWith("        public override string ToString()\n", host.Selection);
                Assert.Contains("return Caption;", host.Selection);

                host.SelectRow("13");
                Assert.Equal("Review Item found by Code Member name. Exact code found within the Code Member body.", host.Label.Text);
                // Response 13's code has moved to another file, so the found member is in
                // LineNumbersLink.cs and that document becomes active.
                Assert.EndsWith(Path.Combine("Replay", "LineNumbersLink.cs"), host.Host.DTE.ActiveDocument.FullName);
                Assert.Equal("answer.Selection = textdoc.Selection;", host.Selection);

                host.SelectRow("14");
                // The class is found but the exact code is not, so the whole class is selected and
                // the label still stays black.
                Assert.Equal("Review Item found by Code Class name. Exact code NOT found within the Code Class body.", host.Label.Text);
                Assert.StartsWith("    internal class BindingItemQuery\n", host.Selection);
                Assert.Equal(Color.Black, host.Label.ForeColor);

                host.SelectRow("15");
                // When nothing is found, the label quotes the response's title as "..." followed
                // by its last 30 characters, and turns red.
                Assert.Equal("Review item '...m the project since the review' was not found.", host.Label.Text);
                Assert.Equal(Color.Red, host.Label.ForeColor);
            }

            string config = TestFolder.Create();
            // The variable is set before the host starts, so the add-in started next writes its
            // log under this folder. It is process-wide, so it remains set for later tests.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", config);
            // Item 15's code file is pointed at a file that is not C#. Replaying it must still
            // open the file, and the log must show no NullReferenceException.
            using (var host = new AddInHost(data => AddInHost.Field(data, 15, "CodeReviewAddIn.CodeFile").Value = "README.md"))
            {
                host.SelectRow("15");
                Assert.EndsWith("README.md", host.Host.DTE.ActiveDocument.FullName);
                Assert.DoesNotContain("NullReferenceException", File.ReadAllText(Path.Combine(config, "Microsoft", "MSEnvShared", "Addins", "TeamReview.log")));
            }
        }

        [Fact]
        public void OpenWorkItemShowsTheReviewOrTheDoubleClickedResponse()
        {
            using (var host = new AddInHost())
            {
                // With no row chosen, Open Work Item opens the selected review, work item 1, in a
                // form titled "Code Review <id>: <title>".
                host.Tool("toolStripButtonOpenWorkItem").PerformClick();
                Assert.Contains(Application.OpenForms.Cast<Form>(), f => f.Text == "Code Review 1: Review the binding items and the replay links");

                host.SelectRow("13");
                // The double-click goes to column 0 of row index 2, the third row, which holds
                // response 13.
                host.Raise("OnCellDoubleClick", new DataGridViewCellEventArgs(0, 2));
                Assert.Contains(Application.OpenForms.Cast<Form>(), f => f.Text == "Code Review Response 13: Replay selection, moved to another file");
            }
        }

        [Fact]
        public void RefreshRereadsTheServer()
        {
            using (var host = new AddInHost())
            {
                // The server file is changed after startup, so only the Refresh button's reread
                // can make review 2 show its new title.
                XDocument data = XDocument.Load(host.ServerFile);
                AddInHost.Field(data, 2, "System.Title").Value = "Renamed review";
                data.Save(host.ServerFile);

                host.Tool("toolStripButtonRefresh").PerformClick();

                Assert.Equal("2 - Renamed review", host.Items(host.Reviews)[1]);
            }
        }

        [Fact]
        public void SortTogglesSortableColumnsOnly()
        {
            using (var host = new AddInHost())
            {
                // A row index of -1 marks a click on the header, here on column 2, Priority.
                // Ascending priority puts the rows in the order 12, 11, 14, 13, 15.
                var priorityClick = new DataGridViewCellMouseEventArgs(2, -1, 0, 0, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
                host.Raise("OnColumnHeaderMouseClick", priorityClick);
                Assert.Equal(new[] { "12", "11", "14", "13", "15" }, host.Column(0));
                Assert.Equal(SortOrder.Ascending, host.Grid.Columns[2].HeaderCell.SortGlyphDirection);

                // A second click on the same header reverses the order, so 15 and 13 now come
                // first.
                host.Raise("OnColumnHeaderMouseClick", priorityClick);
                Assert.Equal(new[] { "15", "13" }, host.Column(0).Take(2));
                Assert.Equal(SortOrder.Descending, host.Grid.Columns[2].HeaderCell.SortGlyphDirection);

                // The Title column, index 4, does not sort: the order from before remains and no
                // sort glyph is shown.
                host.Raise("OnColumnHeaderMouseClick", new DataGridViewCellMouseEventArgs(4, -1, 0, 0, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0)));
                Assert.Equal(new[] { "15", "13" }, host.Column(0).Take(2));
                Assert.Equal(SortOrder.None, host.Grid.Columns[4].HeaderCell.SortGlyphDirection);
            }
        }

        [Fact]
        public void EditsInWorkItemFormsAreMirroredExceptDuringCheckIn()
        {
            using (var host = new AddInHost())
            {
                TeamFoundationServer server = TeamFoundationServerFactory.GetServer(host.Host.TeamExplorer.ActiveProjectContext.DomainUri);
                var form = host.Host.DocumentService.GetWorkItem(server, 12, this);
                // A change in an open work item form reaches the grid at once, before any save.
                // Row 1 is item 12, and cell 6 is Resolution.
                form.Item.Fields["CodeReviewAddIn.CodeResolution"].Value = "Reopened";
                Assert.Equal("Reopened", host.Grid.Rows[1].Cells[6].Value);
                ((Microsoft.VisualStudio.TeamFoundation.WorkItemTracking.WorkItemDocument)form).Save();
                // Saving the form writes the change to this test's server file.
                Assert.Contains("Reopened", File.ReadAllText(host.ServerFile));

                var versionControl = (VersionControlServer)server.GetService(typeof(VersionControlServer));
                versionControl.BeforeCheckinPendingChange += (sender, e) =>
                    host.Host.DocumentService.GetWorkItem(server, 13, this).Item.Fields["System.State"].Value = "Resolved";
                versionControl.CheckIn();
                Assert.Equal("Active", host.Grid.Rows[2].Cells[1].Value);

                // Once the check-in is over, edits are mirrored again: row 3 is item 14.
                host.Host.DocumentService.GetWorkItem(server, 14, this).Item.Fields["System.State"].Value = "Closed";
                Assert.Equal("Closed", host.Grid.Rows[3].Cells[1].Value);
            }
        }

        [Fact]
        public void TeamProjectChangesRebindAndLosingTheConnectionClears()
        {
            // A second project, Archive, is added with a single query, scoped by @project to the
            // active team project.
            using (var host = new AddInHost(data => data.Root.Add(new XElement("project", new XAttribute("name", "Archive"),
                new XElement("query", new XAttribute("name", "Old Reviews"), new XAttribute("guid", Guid.NewGuid()),
                    "SELECT [System.Id] FROM WorkItems WHERE [System.TeamProject] = @project")))))
            {
                ProjectContextExt context = host.Host.TeamExplorer.ActiveProjectContext;
                // Assigning ActiveProjectContext is the project change the add-in listens for. It
                // reloads the queries from Archive and renames the window.
                host.Host.TeamExplorer.ActiveProjectContext = new ProjectContextExt(context.DomainName, context.DomainUri, "Archive");
                Assert.Equal(new[] { "Old Reviews" }, host.Items(host.Queries));
                Assert.Equal("Code Review Replay - TeamProject:Archive Server:tfs.sample", host.Window.Text);

                // A context with no server stands for a lost connection. The queries and grid are
                // emptied, Open Work Item is disabled and the window text loses its project part.
                host.Host.TeamExplorer.ActiveProjectContext = new ProjectContextExt(null, null, null);
                Assert.Empty(host.Items(host.Queries));
                Assert.Equal(0, host.Grid.Rows.Count);
                Assert.False(host.Tool("toolStripButtonOpenWorkItem").Enabled);
                Assert.Equal("Code Review Replay", host.Window.Text);

                // Restoring the first context binds to it again, and replay works as before the
                // change.
                host.Host.TeamExplorer.ActiveProjectContext = context;
                host.SelectRow("12");
                Assert.Equal("Review Item found by Code Member name. Exact code found within the Code Member body.", host.Label.Text);
            }
        }

        [Fact]
        public void OpeningTheSolutionHooksTheServicesAndRebinds()
        {
            using (var host = new AddInHost(openSolution: false))
            {
                // Without a solution, selecting a row opens no document, yet Open Work Item still
                // works because it only needs the server.
                host.SelectRow("12");
                Assert.Null(host.Host.DTE.ActiveDocument);
                host.Tool("toolStripButtonOpenWorkItem").PerformClick();
                Assert.Contains(Application.OpenForms.Cast<Form>(), f => f.Text == "Code Review 1: Review the binding items and the replay links");

                // Opening the solution through the DTE hooks the add-in's services and resets the
                // label to its directions.
                host.Host.DTE.Solution.Open(AddInHost.Solution);
                Assert.Equal("To replay a code review:- Select a query and code review above.", host.Label.Text);

                host.SelectRow("11");
                Assert.Equal("Review Item found by original line numbers", host.Label.Text);
                Assert.Equal("return Name;", host.Selection);

                // The solution is opened a second time, and the double-click must still open
                // exactly one response form, as Assert.Single checks.
                host.Host.DTE.Solution.Open(AddInHost.Solution);
                host.SelectRow("13");
                host.Raise("OnCellDoubleClick", new DataGridViewCellEventArgs(0, 2));
                Assert.Single(Application.OpenForms.Cast<Form>(), f => f.Text.StartsWith("Code Review Response 13:"));
            }
        }

        [Fact]
        public void ShutdownClosesTheWindowAndLogsAFailure()
        {
            string config = TestFolder.Create();
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", config);
            using (var host = new AddInHost())
            {
                // Stop alone must remove the replay window and empty the main window's linked
                // frames.
                host.Host.Stop();
                Assert.Throws<ArgumentException>(() => host.Host.DTE.Windows.Item(AddInHost.ReplayWindowKind));
                Assert.Empty(host.Host.DTE.MainWindow.LinkedWindows);
            }

            using (var host = new AddInHost())
            {
                host.Host.DTE.Windows.Item(AddInHost.ReplayWindowKind).Close();
                host.Host.Stop();
                string log = File.ReadAllText(Path.Combine(config, "Microsoft", "MSEnvShared", "Addins", "TeamReview.log"));
                Assert.Contains("The window 'Code Review Replay' has been closed.", log);
            }
        }
    }
}
