/*
 * Tests the program's start and settings through its own forms, using a WinForms timer that ticks
 * inside each form's modal message loop. Drive is the shared harness: each tick can read and click
 * controls until the form closes or the 30 s deadline closes it. RunProgram writes the trial date
 * that the activation window reads, runs the entry point and restores the registry value
 * afterwards. The settings and password tests save real user settings and put the old values back
 * in finally blocks.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using App;
using App.Properties;
using Microsoft.Win32;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Tests in this collection run one at a time and not alongside other tests, because they share
    /// Application.OpenForms, the registry key and the user settings. xUnit creates one StubWeb for
    /// the whole collection.
    /// </summary>
    [CollectionDefinition("forms", DisableParallelization = true)]
    public class FormsCollection : ICollectionFixture<StubWeb> { }

    /// <summary>
    /// The program's start through its own forms: the trial gate of Program.Main, the main window and
    /// the Settings dialog.
    /// </summary>
    [Collection("forms")]
    public class AppTests
    {
        /// <summary>
        /// Runs run() (which shows forms) while a timer on its message loop calls tick(); after 30 s
        /// it closes every open form, so a form that never reaches the awaited state fails the test.
        /// </summary>
        internal static void Drive(Action run, Action tick)
        {
            DateTime deadline = DateTime.Now.AddSeconds(30);
            // The timer starts before run, so its Tick fires on this thread inside the message
            // loop that run's modal form pumps. Disposing it once run returns stops further ticks.
            using (var timer = new System.Windows.Forms.Timer { Interval = 200 })
            {
                timer.Tick += (s, e) =>
                {
                    // Past the deadline, every tick closes all open forms. The list is copied
                    // first because closing a form changes OpenForms.
                    if (DateTime.Now < deadline)
                        tick();
                    else
                        foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                            form.Close();
                };
                timer.Start();
                run();
            }
        }

        /// <summary>
        /// Runs Program.Main with this trial date (null: none) where the activation window reads it,
        /// restoring the old one after. Clicks "Trial the Program" if it is enabled, else closes the
        /// window; tells what the window offered and whether the main window came up.
        /// </summary>
        static (bool trialEnabled, string trialText, bool mainShown) RunProgram(int? trialDate)
        {
            bool trialEnabled = false, mainShown = false;
            string trialText = null;
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(SimpleWin.RegistryPath + Program.AppId))
            {
                object old = key.GetValue(SimpleWin.TrialDateRegistryKeyName);
                try
                {
                    if (trialDate == null)
                        key.DeleteValue(SimpleWin.TrialDateRegistryKeyName, false);
                    else
                        key.SetValue(SimpleWin.TrialDateRegistryKeyName, trialDate.Value);
                    // Runs the program's entry point in this process, so its windows appear in
                    // Application.OpenForms, where the tick finds them.
                    Drive(() => typeof(Program).Assembly.EntryPoint.Invoke(null, null), () =>
                    {
                        foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Visible).ToList())
                        {
                            if (form is ActivationForm)
                            {
                                // Single throws unless exactly one button has this text. The first
                                // label is the one whose text the tests check for the trial state.
                                Button trial = form.Controls.OfType<Button>().Single(b => b.Text == "Trial the Program");
                                trialEnabled = trial.Enabled;
                                trialText = form.Controls.OfType<Label>().First().Text;
                                // An enabled trial is clicked so the program can go on to the main
                                // window. Otherwise the window is closed, and mainShown is
                                // expected to stay false.
                                if (trial.Enabled)
                                    trial.PerformClick();
                                else
                                    form.Close();
                            }
                            else if (form is VideoListForm)
                            {
                                mainShown = true;
                                form.Close();
                            }
                        }
                    });
                }
                finally
                {
                    // Puts back the value as it was, deleting it when there was none, so the
                    // machine's own trial state outlives the test.
                    if (old == null)
                        key.DeleteValue(SimpleWin.TrialDateRegistryKeyName, false);
                    else
                        key.SetValue(SimpleWin.TrialDateRegistryKeyName, old);
                }
            }
            return (trialEnabled, trialText, mainShown);
        }

        [Fact]
        public void WithoutTrialDateTheTrialLeadsToTheMainWindow()
        {
            // With no stored date, the window offers the trial with its remaining time, and
            // clicking it reaches the main window.
            var run = RunProgram(null);
            Assert.True(run.trialEnabled);
            Assert.EndsWith(" Remaining", run.trialText);
            Assert.True(run.mainShown);
        }

        [Fact]
        public void TrialOver24HoursOldEndsAtTheActivationWindow()
        {
            // A date 25 hours back, one hour past a 24-hour trial, must leave the trial button
            // disabled with the text Trial Ended.
            var run = RunProgram(AppHelpers.ToUnixTime(DateTime.UtcNow.AddHours(-25)));
            Assert.False(run.trialEnabled);
            Assert.Equal("Trial Ended", run.trialText);
            Assert.False(run.mainShown);
        }

        [Fact]
        public void SettingsSavesALimitAndAnAccountForANewRead()
        {
            int oldLimit = AppSettings.Default.MaxDowloads;
            string uid = Program.Extensions.Extensions.First().UID;
            Account account = Program.Config.Settings.FindAccount(uid);
            string oldUser = account.UserName;
            bool oldEnabled = account.Enabled;
            try
            {
                using (var form = new SettingsForm())
                {
                    var list = (ListView)form.Controls["Extensions"];
                    Assert.Equal(Program.Extensions.Extensions.Select(e => e.Name), list.Items.Cast<ListViewItem>().Select(i => i.Text));
                    // The values are set and OK is clicked on the first tick that finds the dialog
                    // visible. Once OK closes it, the visibility check keeps later ticks idle.
                    Drive(() => form.ShowDialog(), () =>
                    {
                        if (!form.Visible)
                            return;
                        ((NumericUpDown)form.Controls["MaxDowloads"]).Value = oldLimit + 1;
                        // The first row is the extension whose UID the assertions read back. It is
                        // selected and its check toggled before the user name is typed.
                        list.Items[0].Selected = true;
                        list.Items[0].Checked = !oldEnabled;
                        form.Controls["UserName"].Text = "tester";
                        ((Button)form.Controls["OK"]).PerformClick();
                    });
                }
                // New instances read what was stored, not the in-memory Default or Program.Config,
                // so these checks see what saving wrote.
                Assert.Equal(oldLimit + 1, new AppSettings().MaxDowloads);
                Account saved = new ContainerSettings().Settings.FindAccount(uid);
                Assert.Equal("tester", saved.UserName);
                Assert.Equal(!oldEnabled, saved.Enabled);
            }
            finally
            {
                AppSettings.Default.MaxDowloads = oldLimit;
                AppSettings.Default.Save();
                // Read through Settings again: Save writes only what was read since the last Save.
                account = Program.Config.Settings.FindAccount(uid);
                account.UserName = oldUser;
                account.Enabled = oldEnabled;
                Program.Config.Save();
            }
        }

        /// <summary>Fills the password dialog's three boxes and clicks its OK.</summary>
        static void ChangePassword(string oldPassword, string newPassword)
        {
            using (var dialog = new PasswordDialog())
            {
                // The fields and the OK handler are reached by reflection, so the dialog is never
                // shown. The handler runs with a null sender.
                JobsTests.Get<TextBox>(dialog, "oldPasswordTextBox").Text = oldPassword;
                JobsTests.Get<TextBox>(dialog, "newPasswordTextBox").Text = newPassword;
                JobsTests.Get<TextBox>(dialog, "confirmTextBox").Text = newPassword;
                JobsTests.Click(dialog, "OkButton_Click");
            }
        }

        [Fact]
        public void PasswordDialogSavesOnlyAHashThatTheNextChangeAccepts()
        {
            string old = AppSettings.Default.Pass;
            try
            {
                // An empty stored password lets the first change pass with an empty old password.
                AppSettings.Default.Pass = "";
                ChangePassword("", "secret");
                string saved = new AppSettings().Pass;
                Assert.DoesNotContain("secret", saved);
                // Giving secret as the old password must be accepted, which shows when the stored
                // value changes again.
                ChangePassword("secret", "other");
                Assert.NotEqual(saved, new AppSettings().Pass);
            }
            finally
            {
                AppSettings.Default.Pass = old;
                AppSettings.Default.Save();
            }
        }
    }
}
