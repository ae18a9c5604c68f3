/*
 * Tests the Services tab against services.txt, one line per service holding a name and two
 * numbers. The constructor writes three services and starts the form. Node looks a service up by
 * Tag under the first group of treeView1 or treeView2, and Click waits for the completion status
 * because the changes are expected to finish after the button returns. Each test checks both trees
 * and the rewritten file.
 */
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace Minimalist.Tests
{
    // RemoteRegistry, SCardSvr and Netlogon stand in every version's list
    public class ServicesTests : FormTest
    {
        string Services
        {
            get { return File.ReadAllText(Path.Combine(standIn, "services.txt")); }
            set { File.WriteAllText(Path.Combine(standIn, "services.txt"), value); }
        }

        TreeNode Node(string tree, string serviceName)
        {
            return Find<TreeView>(tree).Nodes[0].Nodes.Cast<TreeNode>().SingleOrDefault(node => (string)node.Tag == serviceName);
        }

        void Click(string button)
        {
            Find<Button>(button).PerformClick();
            // Returns once the status shows the completion message, or fails after PumpUntil's 20
            // seconds.
            PumpUntil(() => Status() == "Applied Service Changes!");
        }

        public ServicesTests()
        {
            Services = "RemoteRegistry 3 4\nSCardSvr 3 1\nNetlogon 4 1\n";
            Start();
        }

        [Fact]
        public void ListsExistingServicesByState()
        {
            Assert.Equal("Remote Registry", Node("treeView1", "RemoteRegistry").Text);
            Assert.Equal("Smart Card (not disabled)", Node("treeView1", "SCardSvr").Text);
            Assert.Equal(Color.DarkBlue, Node("treeView1", "SCardSvr").ForeColor);
            Assert.NotNull(Node("treeView2", "Netlogon"));
            Assert.Equal(2, Find<TreeView>("treeView1").Nodes[0].Nodes.Count);
            Assert.Single(Find<TreeView>("treeView2").Nodes[0].Nodes);
        }

        [Fact]
        public void StopAndDisableMovesTheCheckedServices()
        {
            // RpcLocator is added after the first Start, so the form is started again to list it.
            Services += "RpcLocator 3 4\n";
            Start();
            // No node is checked by hand, so every listed service is expected to start checked;
            // each "3 4" or "3 1" line turns into "4 1".
            Click("buttonStopAndDisableServices");

            Assert.Empty(Find<TreeView>("treeView1").Nodes[0].Nodes);
            Assert.Equal(Color.Black, Node("treeView2", "SCardSvr").ForeColor);
            Assert.Equal("Smart Card", Node("treeView2", "SCardSvr").Text);
            Assert.Equal("Remote Procedure Call (RPC) Locator", Node("treeView2", "RpcLocator").Text);
            Assert.NotNull(Node("treeView2", "RemoteRegistry"));
            Assert.Equal("RemoteRegistry 4 1\nSCardSvr 4 1\nNetlogon 4 1\nRpcLocator 4 1\n", Services);
        }

        [Fact]
        public void ASecondClickWhileTheServicesChangeStartsNothing()
        {
            // The first click is not waited for; the second arrives while it runs and must not
            // move or list anything twice.
            Find<Button>("buttonStopAndDisableServices").PerformClick();
            Click("buttonStopAndDisableServices");

            Assert.Empty(Find<TreeView>("treeView1").Nodes[0].Nodes);
            Assert.Equal(3, Find<TreeView>("treeView2").Nodes[0].Nodes.Count);
        }

        [Fact]
        public void DoubleClickingANodeRaisesTheTreeViewsOwnEvent()
        {
            TreeView tree = Find<TreeView>("treeView1");
            TreeNode node = Node("treeView1", "RemoteRegistry"), clicked = null;
            // DeclaredOnly looks only at events declared by the tree's runtime type, so GetEvent
            // returns null, and the test fails, unless that type declares NodeMouseDoubleClick
            // itself.
            tree.GetType().GetEvent("NodeMouseDoubleClick", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)
                .AddEventHandler(tree, new TreeNodeMouseClickEventHandler((sender, e) => clicked = e.Node));
            MouseEventArgs doubleClick = new MouseEventArgs(MouseButtons.Left, 2, node.Bounds.X + node.Bounds.Width / 2, node.Bounds.Y + node.Bounds.Height / 2, 0);
            foreach (string raise in new[] { "OnMouseDown", "OnMouseUp" })
            {
                typeof(Control).GetMethod(raise, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(tree, new object[] { doubleClick });
            }

            Assert.Same(node, clicked);
        }

        [Fact]
        public void StartAndEnableMovesTheCheckedServiceBack()
        {
            Node("treeView2", "Netlogon").Checked = true;
            Click("buttonStartAndEnableServices");

            Assert.Empty(Find<TreeView>("treeView2").Nodes[0].Nodes);
            Assert.NotNull(Node("treeView1", "Netlogon"));
            // Only the checked Netlogon line changes, from "4 1" to "3 4".
            Assert.Equal("RemoteRegistry 3 4\nSCardSvr 3 1\nNetlogon 3 4\n", Services);
        }

        [Fact]
        public void NothingCheckedStartsNothing()
        {
            // Unchecking the group's root node is expected to leave no service checked.
            Find<TreeView>("treeView1").Nodes[0].Checked = false;
            Find<Button>("buttonStopAndDisableServices").PerformClick();
            Application.DoEvents();

            // After one pass of messages, the default status and an unchanged file show that
            // nothing was started.
            Assert.Equal("Status", Status());
            Assert.Equal("RemoteRegistry 3 4\nSCardSvr 3 1\nNetlogon 4 1\n", Services);
        }

        [Fact]
        public void AServiceGoneSinceListingShowsItsError()
        {
            // SCardSvr is dropped from the file after the form has listed it.
            Services = "RemoteRegistry 3 4\nNetlogon 4 1\n";
            Click("buttonStopAndDisableServices");

            // The debug status is expected to carry the error code, while SCardSvr stays in
            // treeView1 and the remaining services still change.
            Assert.Equal("Error 0x0424", Status("debug"));
            Assert.NotNull(Node("treeView1", "SCardSvr"));
            Assert.Equal("RemoteRegistry 4 1\nNetlogon 4 1\n", Services);
        }
    }
}
