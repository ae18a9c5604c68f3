/*
 * Base for the UI tests: each instance makes its own temporary folder and publishes it in
 * MINIMALIST_STANDIN. Start builds and shows Form1, and helpers find controls by name, pump
 * messages and answer dialogs. SetRegistry queues an undo for each write; Dispose closes the form,
 * replays the undos newest first and deletes the folder.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace Minimalist.Tests
{
    // Drives Form1 as Program does, with a stand-in folder of its own and registry values that it puts back.
    public abstract class FormTest : IDisposable
    {
        /// <summary>
        /// A fresh GUID in N form, 32 hex digits, keeps tests that run at the same time from
        /// sharing a folder.
        /// </summary>
        protected readonly string standIn = Path.Combine(Path.GetTempPath(), "minimalist-test-" + Guid.NewGuid().ToString("N"));
        readonly List<Action> restore = new List<Action>();
        protected Form1 form;

        protected FormTest()
        {
            Directory.CreateDirectory(standIn);
            // Set before any form exists; child processes started later inherit it.
            Environment.SetEnvironmentVariable("MINIMALIST_STANDIN", standIn);
        }

        protected void Start()
        {
            // A second Start replaces the window, so a test can see what a fresh form reads back.
            form?.Dispose();
            form = new Form1();
            form.Show();
            Application.DoEvents();
        }

        protected T Find<T>(string name) where T : Control
        {
            return (T)form.Controls.Find(name, true)[0];
        }

        protected ToolStripItem MenuItem(string name)
        {
            ToolStripItemCollection items = Find<MenuStrip>("menuStrip1").Items;
            // The string indexer gives null for a name not at the top level, so the File menu's
            // drop-down is searched next.
            return items[name] ?? ((ToolStripMenuItem)items["fileToolStripMenuItem"]).DropDownItems[name];
        }

        protected string Status(string name = "status")
        {
            return Find<StatusStrip>("statusStrip1").Items[name].Text;
        }

        protected void PumpUntil(Func<bool> done)
        {
            Stopwatch watch = Stopwatch.StartNew();
            // Pumping lets background work post back to the UI thread; after 20 seconds the assert
            // below fails the test.
            while (!done() && watch.Elapsed.TotalSeconds < 20)
            {
                Application.DoEvents();
            }
            Assert.True(done());
        }

        // Clicks, answers the message box that the click opens, and returns its caption (null when none opened).
        protected string Answer(DialogResult answer, ToolStripItem item = null, Button button = null)
        {
            string caption = null;
            // A Windows Forms timer ticks on the UI thread, so it still fires while PerformClick
            // is blocked in a modal dialog's message loop.
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                foreach (Form open in new List<Form>(Application.OpenForms.Cast<Form>()))
                {
                    if (open != form)
                    {
                        caption = open.Text;
                        // Setting DialogResult closes a modal form; with several open, the caption
                        // kept is the last one seen.
                        open.DialogResult = answer;
                    }
                }
            };
            timer.Start();
            item?.PerformClick();
            button?.PerformClick();
            timer.Dispose();
            return caption;
        }

        // Sets a registry value (null deletes it) and puts the old one back at the end.
        protected void SetRegistry(RegistryKey root, string path, string name, object value)
        {
            using (RegistryKey key = root.CreateSubKey(path))
            {
                // Read unexpanded and with its kind, so an expandable string goes back exactly as
                // it was.
                object old = key.GetValue(name, null, RegistryValueOptions.DoNotExpandEnvironmentNames);
                RegistryValueKind kind = old == null ? RegistryValueKind.Unknown : key.GetValueKind(name);
                restore.Add(() =>
                {
                    using (RegistryKey back = root.CreateSubKey(path))
                    {
                        if (old == null)
                            back.DeleteValue(name, false);
                        else
                            back.SetValue(name, old, kind);
                    }
                });
                if (value == null)
                    key.DeleteValue(name, false);
                else
                    key.SetValue(name, value);
            }
        }

        protected static object ReadRegistry(RegistryKey root, string path, string name)
        {
            using (RegistryKey key = root.OpenSubKey(path))
            {
                return key?.GetValue(name);
            }
        }

        public void Dispose()
        {
            form?.Dispose();
            // Newest first: when one value is set twice, the undo of the first write runs last and
            // restores the value from before the test.
            restore.Reverse();
            restore.ForEach(action => action());
            Directory.Delete(standIn, true);
        }
    }
}
