/*
 * Tests the Startup tab against entries built in the standIn folder and the registry. Shell
 * Folders point the user and common startup folders there, Run and RunDisabled hold an enabled and
 * a disabled user entry beside a machine entry, and each folder gets one file or shortcut. Tests
 * check how entries are listed and that Apply moves each one to its enabled or disabled place.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace Minimalist.Tests
{
    public class StartupTests : FormTest
    {
        const string Run = @"Software\Microsoft\Windows\CurrentVersion\Run";
        const string ShellFolders = @"Software\Microsoft\Windows\CurrentVersion\Explorer\Shell Folders";
        readonly string exe = typeof(Form1).Assembly.Location;
        readonly string startup, commonStartup;

        public StartupTests()
        {
            startup = Directory.CreateDirectory(Path.Combine(standIn, "Startup")).FullName;
            commonStartup = Directory.CreateDirectory(Path.Combine(standIn, "Common Startup")).FullName;
            Directory.CreateDirectory(startup + " Disabled");
            SetRegistry(Registry.CurrentUser, ShellFolders, "Startup", startup);
            SetRegistry(Registry.LocalMachine, ShellFolders, "Common Startup", commonStartup);
            SetRegistry(Registry.CurrentUser, Run, "MinimalistTestOn", "\"" + exe + "\" /quiet");
            // Each entry is set in one key and deleted from its counterpart, so a leftover value
            // from another run cannot make it appear twice.
            SetRegistry(Registry.CurrentUser, Run + "Disabled", "MinimalistTestOn", null);
            SetRegistry(Registry.CurrentUser, Run + "Disabled", "MinimalistTestOff", "/bin/true");
            SetRegistry(Registry.CurrentUser, Run, "MinimalistTestOff", null);
            SetRegistry(Registry.LocalMachine, Run, "MinimalistTestMachine", exe);
            File.WriteAllText(Path.Combine(startup, "plain.txt"), "");
            File.WriteAllText(Path.Combine(startup + " Disabled", "off.txt"), "");
            // The base path ends with a separator, so base path plus suffix rebuilds the full
            // executable path.
            WriteShortcut(Path.Combine(commonStartup, "minimalist.lnk"), Path.GetDirectoryName(exe) + Path.DirectorySeparatorChar, Path.GetFileName(exe));
            Start();
        }

        // A Shell Link with just a LinkInfo: local base path and common path suffix
        static void WriteShortcut(string file, string basePath, string suffix)
        {
            byte[] strings = Encoding.Default.GetBytes(basePath + "\0" + suffix + "\0");
            using (BinaryWriter link = new BinaryWriter(File.Create(file)))
            {
                // Header size 0x4C, then the 16-byte class ID, then link flags 2 at offset 0x14 to
                // say a LinkInfo follows; zeros pad the header out to 0x4C.
                link.Write(0x4C);
                link.Write(new Guid("00021401-0000-0000-C000-000000000046").ToByteArray());
                link.Write(2);
                link.Write(new byte[0x4C - 24]);
                // Seven LinkInfo fields: total size, header size 0x1C, flags 1 for a local base
                // path, no volume ID, base path at 0x1C, no network link, and the suffix just past
                // the base path's terminator. For a base path of "/a/", the suffix sits at 0x1C +
                // 4 = 0x20.
                foreach (int field in new[] { 0x1C + strings.Length, 0x1C, 1, 0, 0x1C, 0, 0x1C + basePath.Length + 1 })
                {
                    link.Write(field);
                }
                link.Write(strings);
            }
        }

        ListViewItem Item(string name)
        {
            // Matches on column 4, the entry's name; Single throws unless exactly one item
            // matches.
            return Find<ListView>("listViewStartup").Items.Cast<ListViewItem>().Single(item => item.SubItems[4].Text == name);
        }

        [Fact]
        public void ListsRegistryAndFolderEntriesWithTheirState()
        {
            ListView list = Find<ListView>("listViewStartup");
            ListViewItem on = Item("MinimalistTestOn");
            // Columns 0 and 1 are expected to show Minimalist, and column 2 the full command line.
            Assert.Equal(new[] { "Minimalist", "Minimalist", "\"" + exe + "\" /quiet" }, new[] { on.SubItems[0].Text, on.SubItems[1].Text, on.SubItems[2].Text });
            Assert.True(on.Checked);
            // Group 1 holds the user's Run entries, group 0 the machine's, group 2 the user
            // startup folder and group 3 the common one.
            Assert.Same(list.Groups[1], on.Group);
            Assert.False(Item("MinimalistTestOff").Checked);
            Assert.Same(list.Groups[1], Item("MinimalistTestOff").Group);
            Assert.True(Item("MinimalistTestMachine").Checked);
            Assert.Same(list.Groups[0], Item("MinimalistTestMachine").Group);

            ListViewItem plain = Item("plain.txt");
            Assert.True(plain.Checked);
            Assert.Same(list.Groups[2], plain.Group);
            Assert.Equal("Unknown", plain.SubItems[1].Text);
            Assert.Equal(Color.Orange, plain.SubItems[1].ForeColor);
            Assert.False(Item("off.txt").Checked);

            ListViewItem shortcut = Item("minimalist.lnk");
            Assert.Same(list.Groups[3], shortcut.Group);
            // The shortcut's column 2 is its resolved target, not the .lnk path.
            Assert.Equal(exe, shortcut.SubItems[2].Text);
            Assert.Equal("Minimalist", shortcut.SubItems[1].Text);
        }

        [Fact]
        public void ApplyDisablesTheUncheckedAndEnablesTheChecked()
        {
            Find<TabControl>("tabControl1").SelectedIndex = 1;
            Find<ListView>("listViewStartup").Focus();
            Item("MinimalistTestOn").Checked = false;
            Item("plain.txt").Checked = false;
            Item("MinimalistTestOff").Checked = true;
            Item("off.txt").Checked = true;
            Find<Button>("buttonStartupApply").PerformClick();

            Assert.Equal("Applied startup changes!", Status());
            Assert.Null(ReadRegistry(Registry.CurrentUser, Run, "MinimalistTestOn"));
            Assert.Equal("\"" + exe + "\" /quiet", ReadRegistry(Registry.CurrentUser, Run + "Disabled", "MinimalistTestOn"));
            Assert.Null(ReadRegistry(Registry.CurrentUser, Run + "Disabled", "MinimalistTestOff"));
            Assert.Equal("/bin/true", ReadRegistry(Registry.CurrentUser, Run, "MinimalistTestOff"));
            // The checked off.txt moves into the Startup folder, and the unchecked plain.txt moves
            // into the disabled one.
            Assert.Equal(new[] { "off.txt" }, Directory.GetFiles(startup).Select(Path.GetFileName));
            Assert.Equal(new[] { "plain.txt" }, Directory.GetFiles(startup + " Disabled").Select(Path.GetFileName));
        }
    }
}
