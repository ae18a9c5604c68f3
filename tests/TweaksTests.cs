/*
 * Tests the Tweaks tab. The constructor seeds four registry values and a settings.txt of three
 * code and value lines, starts the form and selects the tab. The tests check that these load into
 * the fields and the effect list, that Apply writes only what changed and reports a failed write,
 * that Dismiss restores the loaded values, and that number fields take only digit keys.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace Minimalist.Tests
{
    public class TweaksTests : FormTest
    {
        const string Desktop = @"Control Panel\Desktop";
        const string Advanced = @"Software\Microsoft\Windows\CurrentVersion\Explorer\Advanced";
        const string Policies = @"Software\Microsoft\Windows\CurrentVersion\Policies\System";

        public TweaksTests()
        {
            // MenuShowDelay is passed as a string and Start_MinMFU as an int, so the registry
            // stores them as a string and a DWORD.
            SetRegistry(Registry.CurrentUser, Desktop, "MenuShowDelay", "400");
            SetRegistry(Registry.CurrentUser, Advanced, "Start_MinMFU", 10);
            SetRegistry(Registry.LocalMachine, Policies, "EnableLUA", 0);
            SetRegistry(Registry.LocalMachine, Policies, "ConsentPromptBehaviorAdmin", 5);
            // Three lines, each a code and a value, expected to show as the three checked effects.
            File.WriteAllText(Path.Combine(standIn, "settings.txt"), "0x1002 1\n0x26 1\n0x48 1\n");
            Start();
            Find<TabControl>("tabControl1").SelectedIndex = 2;
        }

        CheckedListBox Effects
        {
            get { return Find<CheckedListBox>("checkedListBoxVisualEffects"); }
        }

        void Check(string effect, bool check)
        {
            Effects.SetItemChecked(Effects.Items.IndexOf(effect), check);
        }

        [Fact]
        public void ShowsRegistryValuesAndEffects()
        {
            Assert.Equal("400", Find<TextBox>("textBoxMenuShowDelay").Text);
            Assert.Equal("10", Find<TextBox>("textBoxRecentProgramHistory").Text);
            // EnableLUA 0 is expected to select index 0, and ConsentPromptBehaviorAdmin 5 index 1.
            Assert.Equal(0, Find<ComboBox>("comboBoxUserAccessControl").SelectedIndex);
            Assert.Equal(1, Find<ComboBox>("comboBoxConsentPromptAdmin").SelectedIndex);
            Assert.Equal(new[] { "Animated menus", "Drag windows", "Animate min/max of windows" }, Effects.CheckedItems.Cast<string>());
            // Nothing has been edited yet, so Apply starts disabled.
            Assert.False(Find<Button>("buttonTweaksApply").Enabled);
        }

        [Fact]
        public void ApplyWritesWhatChangedInItsKind()
        {
            Find<TextBox>("textBoxRecentProgramHistory").Text = "12";
            Find<ComboBox>("comboBoxUserAccessControl").SelectedIndex = 1;
            // MenuShowDelay changes behind the form while its text box stays "400"; reading back
            // "250" shows that Apply left the untouched field alone.
            SetRegistry(Registry.CurrentUser, Desktop, "MenuShowDelay", "250");
            Check("Animated combobox", true);
            Check("Drag windows", false);
            Check("Animate min/max of windows", false);
            Find<Button>("buttonTweaksApply").PerformClick();

            // 12 reads back as an int, so the value keeps its DWORD kind.
            Assert.Equal(12, ReadRegistry(Registry.CurrentUser, Advanced, "Start_MinMFU"));
            Assert.Equal(1, ReadRegistry(Registry.LocalMachine, Policies, "EnableLUA"));
            Assert.Equal("250", ReadRegistry(Registry.CurrentUser, Desktop, "MenuShowDelay"));
            Assert.True(Find<Button>("buttonLogOff").Enabled);
            Assert.True(Find<Button>("buttonRestart").Enabled);
            // A new form re-reads the effects: Animated combobox was added, and the two unchecked
            // effects are gone.
            Start();
            Assert.Equal(new[] { "Animated combobox", "Animated menus" }, Effects.CheckedItems.Cast<string>());
        }

        [Fact]
        public void ApplyTellsOfAValueItCouldNotWrite()
        {
            // The letter O makes the text unparsable as a number, so Start_MinMFU keeps 10 and the
            // status names it.
            Find<TextBox>("textBoxRecentProgramHistory").Text = "1O";
            Check("Animated combobox", true);
            Find<Button>("buttonTweaksApply").PerformClick();

            Assert.Equal(10, ReadRegistry(Registry.CurrentUser, Advanced, "Start_MinMFU"));
            Assert.Equal("Could not change Start_MinMFU", Status());
            Assert.StartsWith("Error", Status("debug"));
        }

        [Fact]
        public void DismissBringsBackTheSavedValues()
        {
            Find<TextBox>("textBoxMenuShowDelay").Text = "1";
            Find<ComboBox>("comboBoxConsentPromptAdmin").SelectedIndex = 0;
            Check("Animated menus", false);
            Find<TabControl>("tabControl1").SelectedIndex = 0;
            Find<TabControl>("tabControl1").SelectedIndex = 2;
            Find<Button>("buttonTweaksDismiss").PerformClick();

            Assert.Equal("400", Find<TextBox>("textBoxMenuShowDelay").Text);
            Assert.Equal(1, Find<ComboBox>("comboBoxConsentPromptAdmin").SelectedIndex);
            Assert.Contains("Animated menus", Effects.CheckedItems.Cast<string>());
        }

        [Fact]
        public void NumberFieldsTakeDigitsOnly()
        {
            MethodInfo keyDown = typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance);
            bool Type(Keys key)
            {
                KeyEventArgs e = new KeyEventArgs(key);
                // Calling the protected OnKeyDown makes KeyDown handlers see the event; a handler
                // that sets SuppressKeyPress rejects the key.
                keyDown.Invoke(Find<TextBox>("textBoxMenuShowDelay"), new object[] { e });
                return !e.SuppressKeyPress;
            }

            Assert.False(Type(Keys.A));
            Assert.False(Type(Keys.Space));
            // Rejected keys count as no edit, so Apply stays disabled until a digit is taken.
            Assert.False(Find<Button>("buttonTweaksApply").Enabled);
            Assert.True(Type(Keys.NumPad7));
            // Digits from both the number pad and the top row are accepted.
            Assert.True(Type(Keys.D7));
            Assert.True(Find<Button>("buttonTweaksApply").Enabled);
        }
    }
}
