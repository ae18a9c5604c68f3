/*
 * Checks the window as a whole: its title and tabs, Log off and Restart behind their confirmation,
 * the About box, and File > Exit. Exit is tested in a separate mono process whose entry point is
 * this class's Main.
 */
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace Minimalist.Tests
{
    public class ProgramTests : FormTest
    {
        [Fact]
        public void StartShowsTheWindowWithItsThreeTabs()
        {
            // FormTest writes no services.txt, so this test gives the tree one line before
            // starting.
            File.WriteAllText(Path.Combine(standIn, "services.txt"), "RemoteRegistry 3 4\n");
            Start();

            Assert.Equal("Minimalist 0.11", form.Text);
            TabControl tabs = Find<TabControl>("tabControl1");
            Assert.Equal(new[] { "Services", "Startup", "Tweaks" }, new[] { tabs.TabPages[0].Text, tabs.TabPages[1].Text, tabs.TabPages[2].Text });
            Assert.Equal("RemoteRegistry", Find<TreeView>("treeView1").Nodes[0].Nodes[0].Tag);
            Assert.NotEmpty(Find<CheckedListBox>("checkedListBoxVisualEffects").Items);
        }

        [Fact]
        public void LogOffAndRestartAskFirstThenReachExitWindowsEx()
        {
            string log = Path.Combine(standIn, "exitwindows.log");
            Start();
            Button logOff = Find<Button>("buttonLogOff");
            // Log off starts disabled; applying a checked visual effect on the Tweaks tab is
            // expected to enable it.
            Assert.False(logOff.Enabled);
            Find<TabControl>("tabControl1").SelectedIndex = 2;
            Find<CheckedListBox>("checkedListBoxVisualEffects").SetItemChecked(0, true);
            Find<Button>("buttonTweaksApply").PerformClick();

            // Answering No must leave exitwindows.log unwritten; each Yes then adds one line with
            // the flags and reason passed on.
            Assert.Equal("Confirmation Needed", Answer(DialogResult.No, button: logOff));
            Assert.False(File.Exists(log));
            Answer(DialogResult.Yes, button: logOff);
            Answer(DialogResult.Yes, button: Find<Button>("buttonRestart"));

            Assert.Equal(new[] { "log off flags=0x4 reason=0", "restart flags=0x2 reason=0" }, File.ReadAllLines(log));
        }

        [Fact]
        public void AboutShowsItsBox()
        {
            Start();
            Assert.Equal("About", Answer(DialogResult.OK, MenuItem("aboutToolStripMenuItem")));
        }

        [Fact]
        public void FileExitEndsTheProcess()
        {
            // Runs this test assembly itself under mono with the argument exit; the child inherits
            // MINIMALIST_STANDIN from this process.
            ProcessStartInfo start = new ProcessStartInfo("mono", '"' + typeof(ProgramTests).Assembly.Location + "\" exit")
            {
                UseShellExecute = false
            };
            using (Process child = Process.Start(start))
            {
                Assert.True(child.WaitForExit(60000));
                // Exit code 0 shows the menu item ended the process; 3 would mean Main returned
                // after the click.
                Assert.Equal(0, child.ExitCode);
            }
        }

        // The child process of FileExitEndsTheProcess, in its stand-in folder: starts the window and clicks File > Exit; 3 when that didn't end it.
        static int Main(string[] args)
        {
            Form1 form = new Form1();
            form.Show();
            Application.DoEvents();
            ToolStripItemCollection items = ((MenuStrip)form.Controls.Find("menuStrip1", true)[0]).Items;
            ((ToolStripMenuItem)items["fileToolStripMenuItem"]).DropDownItems["exitToolStripMenuItem"].PerformClick();
            return 3;
        }
    }
}
