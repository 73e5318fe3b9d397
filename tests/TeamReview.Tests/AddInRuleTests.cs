/*
 * Checks rules the jobs depend on through the running add-in, each time on sample data edited for
 * the case.
 */
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Xunit;

namespace TeamReview.Tests
{
    /// <summary>The rules the add-in's jobs rest on, through the running add-in.</summary>
    public class AddInRuleTests
    {
        [Fact]
        public void CodeWithCarriageReturnsIsFoundInTheFileAndSelectedAlone()
        {
            using (var host = new AddInHost(data =>
                AddInHost.Field(data, 11, "System.Description").Value = "\r\n{\r\n            return Name;\r\n        }\r\n"))
            {
                // Row 12 is replayed first, so the replay of row 11 starts from another selection.
                host.SelectRow("12");
                host.SelectRow("11");

                Assert.Equal("Review Item found by original line numbers", host.Label.Text);
                // The code is still found by line numbers, and the selection holds "\n" breaks
                // with no leading or trailing break.
                Assert.Equal("{\n            return Name;\n        }", host.Selection);
            }
        }

        [Fact]
        public void ResponsesQueryKeepsRelatedResponsesAndASelectedResponseWithTheFieldsThatExist()
        {
            using (var host = new AddInHost(data =>
            {
                // Removing every CodePriority field makes the grid drop the Priority column; the
                // other columns keep their order.
                data.Descendants("field").Where(f => (string)f.Attribute("name") == "CodeReviewAddIn.CodePriority").Remove();
                // Review 1 gets a related link to work item 2.
                AddInHost.WorkItem(data, 1).Add(new XElement("related", new XAttribute("id", 2)));
                // The last query now returns the responses in descending id order, so choosing it
                // selects response 15 first and the grid holds only that item.
                data.Root.Element("project").Elements("query").Last().Value =
                    "SELECT [System.Id] FROM WorkItems WHERE [System.WorkItemType] = 'Code Review Response' ORDER BY [System.Id] DESC";
            }))
            {
                Assert.Equal(new[] { "Id", "State", "Assigned", "Title", "Description", "Resolution" },
                    host.Grid.Columns.Cast<DataGridViewColumn>().Select(c => c.HeaderText));
                Assert.Equal(new[] { "11", "12", "13", "14", "15" }, host.Column(0));

                host.Queries.SelectedIndex = 1;
                Assert.Equal("15 - Code of a file that was deleted from the project since the review", host.Reviews.SelectedItem.ToString());
                Assert.Equal(new[] { "15" }, host.Column(0));
            }
        }
    }
}
