/*
 * Builds a fixed-size dialog in code, fills it from AppSettings.Default and Program.Config, and
 * writes both back only in OkButton_Click. Each extension row keeps a copy of its account in its
 * Tag. The user name and password boxes edit the copy of the selected row through their
 * TextChanged handlers, while the row's check box holds Enabled. OK copies every control back,
 * saves both stores and sets DialogResult, which closes the modal dialog; Cancel closes through
 * its own DialogResult and writes nothing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using App.Properties;
using SVD.Extensions;

namespace App
{
    /// <summary>
    /// Edits the settings no other dialog sets and each extension's account. OK saves them; Cancel
    /// keeps the old values, as the edits are made on copies until then.
    /// </summary>
    public class SettingsForm : Form
    {
        private TextBox downloadPathTextBox;
        private NumericUpDown maxDowloadsUpDown;
        private NumericUpDown maxDomainDownloadsUpDown;
        private NumericUpDown maxConcurentConvertUpDown;
        private NumericUpDown searchCountUpDown;
        private ComboBox qualityComboBox;
        private CheckBox preferListCheckBox;
        private ListView extensionsListView;
        private TextBox userNameTextBox;
        private TextBox passwordTextBox;
        private Button okButton;
        private Button cancelButton;

        public SettingsForm()
        {
            InitializeComponent();
            downloadPathTextBox.Text = AppSettings.Default.DownloadPath;
            // Each NumericUpDown takes only 1 to 100 (set in AddNumber), so a stored count outside
            // that range makes this assignment throw ArgumentOutOfRangeException.
            maxDowloadsUpDown.Value = AppSettings.Default.MaxDowloads;
            maxDomainDownloadsUpDown.Value = AppSettings.Default.MaxDomainDownloads;
            maxConcurentConvertUpDown.Value = AppSettings.Default.MaxConcurentConvert;
            searchCountUpDown.Value = AppSettings.Default.SearchCount;
            foreach (VideoQuality quality in Enum.GetValues(typeof(VideoQuality)))
            {
                qualityComboBox.Items.Add(quality);
            }
            // The boxed enum from the settings is matched against the items added above; a value
            // not in the list leaves nothing selected.
            qualityComboBox.SelectedItem = AppSettings.Default.YoutTubeQ;
            preferListCheckBox.Checked = AppSettings.Default.PreferList;
            foreach (IExtensionContract extension in Program.Extensions.Extensions)
            {
                // Program.LoadConfig gives each extension an account when Program.Config is built,
                // so this lookup finds one for every extension listed here.
                Account account = Program.Config.Settings.FindAccount(extension.UID);
                ListViewItem item = new ListViewItem(extension.Name);
                item.Checked = account.Enabled;
                // The copy carries the UID, which OkButton_Click uses to find the original account
                // again.
                item.Tag = new Account(account.UID, account.Enabled) { UserName = account.UserName, Password = account.Password };
                extensionsListView.Items.Add(item);
            }
            // Run once by hand while no row is selected, so both text boxes start disabled and
            // empty.
            ExtensionsListView_SelectedIndexChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// The copy of the selected extension's account, or null.
        /// </summary>
        private Account SelectedAccount
        {
            get
            {
                return extensionsListView.SelectedItems.Count > 0 ? (Account)extensionsListView.SelectedItems[0].Tag : null;
            }
        }

        private void ExtensionsListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            Account account = SelectedAccount;
            userNameTextBox.Enabled = account != null;
            passwordTextBox.Enabled = account != null;
            // Setting Text raises TextChanged, whose handlers write the same value back into the
            // copy just read, so switching rows alters no account.
            userNameTextBox.Text = account != null ? account.UserName : string.Empty;
            passwordTextBox.Text = account != null ? account.Password : string.Empty;
        }

        private void UserNameTextBox_TextChanged(object sender, EventArgs e)
        {
            if (SelectedAccount != null)
            {
                SelectedAccount.UserName = userNameTextBox.Text;
            }
        }

        private void PasswordTextBox_TextChanged(object sender, EventArgs e)
        {
            if (SelectedAccount != null)
            {
                SelectedAccount.Password = passwordTextBox.Text;
            }
        }

        private void OkButton_Click(object sender, EventArgs e)
        {
            AppSettings.Default.DownloadPath = downloadPathTextBox.Text;
            AppSettings.Default.MaxDowloads = (int)maxDowloadsUpDown.Value;
            AppSettings.Default.MaxDomainDownloads = (int)maxDomainDownloadsUpDown.Value;
            AppSettings.Default.MaxConcurentConvert = (int)maxConcurentConvertUpDown.Value;
            AppSettings.Default.SearchCount = (int)searchCountUpDown.Value;
            AppSettings.Default.YoutTubeQ = (VideoQuality)qualityComboBox.SelectedItem;
            AppSettings.Default.PreferList = preferListCheckBox.Checked;
            AppSettings.Default.Save();
            foreach (ListViewItem item in extensionsListView.Items)
            {
                Account copy = (Account)item.Tag;
                Account account = Program.Config.Settings.FindAccount(copy.UID);
                // The row's check box decides Enabled; the copy's Enabled is read only at load and
                // never changed.
                account.Enabled = item.Checked;
                account.UserName = copy.UserName;
                account.Password = copy.Password;
            }
            Program.Config.Save();
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Puts the label at x 12 and the box at x 170 on one row. For example, top 40 places the
        /// box at y 40 and the label at y 43.
        /// </summary>
        private NumericUpDown AddNumber(string name, string text, int top)
        {
            AddLabel(text, top);
            NumericUpDown number = new NumericUpDown();
            number.Name = name;
            number.Minimum = 1;
            number.Maximum = 100;
            number.SetBounds(170, top, 80, 20);
            Controls.Add(number);
            return number;
        }

        /// <summary>
        /// The 3-pixel drop lines the label's text up with the 20-pixel-high control beside it.
        /// </summary>
        private void AddLabel(string text, int top)
        {
            Label label = new Label();
            label.Text = text;
            label.SetBounds(12, top + 3, 150, 20);
            Controls.Add(label);
        }

        /// <summary>
        /// Rows are laid 28 pixels apart from y 12. Each Name matches the setting or account field
        /// that the control edits.
        /// </summary>
        private void InitializeComponent()
        {
            AddLabel("Download folder", 12);
            downloadPathTextBox = new TextBox();
            downloadPathTextBox.Name = "DownloadPath";
            downloadPathTextBox.SetBounds(170, 12, 302, 20);
            Controls.Add(downloadPathTextBox);
            maxDowloadsUpDown = AddNumber("MaxDowloads", "Downloads at once", 40);
            maxDomainDownloadsUpDown = AddNumber("MaxDomainDownloads", "Downloads per site", 68);
            maxConcurentConvertUpDown = AddNumber("MaxConcurentConvert", "Conversions at once", 96);
            searchCountUpDown = AddNumber("SearchCount", "Search results per site", 124);
            AddLabel("Quality", 152);
            qualityComboBox = new ComboBox();
            qualityComboBox.Name = "YoutTubeQ";
            qualityComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            qualityComboBox.SetBounds(170, 152, 150, 21);
            Controls.Add(qualityComboBox);
            preferListCheckBox = new CheckBox();
            preferListCheckBox.Name = "PreferList";
            preferListCheckBox.Text = "Prefer lists (download a whole playlist)";
            preferListCheckBox.SetBounds(12, 180, 300, 20);
            Controls.Add(preferListCheckBox);
            AddLabel("Extensions", 208);
            extensionsListView = new ListView();
            extensionsListView.Name = "Extensions";
            extensionsListView.CheckBoxes = true;
            extensionsListView.FullRowSelect = true;
            extensionsListView.HeaderStyle = ColumnHeaderStyle.None;
            extensionsListView.HideSelection = false;
            extensionsListView.MultiSelect = false;
            extensionsListView.View = View.Details;
            extensionsListView.Columns.Add("Extension", 400);
            extensionsListView.SetBounds(12, 232, 460, 200);
            extensionsListView.SelectedIndexChanged += new EventHandler(ExtensionsListView_SelectedIndexChanged);
            Controls.Add(extensionsListView);
            AddLabel("User name", 440);
            userNameTextBox = new TextBox();
            userNameTextBox.Name = "UserName";
            userNameTextBox.SetBounds(170, 440, 302, 20);
            userNameTextBox.TextChanged += new EventHandler(UserNameTextBox_TextChanged);
            Controls.Add(userNameTextBox);
            AddLabel("Password", 468);
            passwordTextBox = new TextBox();
            passwordTextBox.Name = "Password";
            passwordTextBox.PasswordChar = '*';
            passwordTextBox.SetBounds(170, 468, 302, 20);
            passwordTextBox.TextChanged += new EventHandler(PasswordTextBox_TextChanged);
            Controls.Add(passwordTextBox);
            okButton = new Button();
            okButton.Name = Strings.OK;
            okButton.Text = Strings.OK;
            okButton.SetBounds(316, 502, 75, 23);
            okButton.Click += new EventHandler(OkButton_Click);
            Controls.Add(okButton);
            cancelButton = new Button();
            cancelButton.Name = Strings.Cancel;
            cancelButton.Text = Strings.Cancel;
            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.SetBounds(397, 502, 75, 23);
            Controls.Add(cancelButton);
            AcceptButton = okButton;
            CancelButton = cancelButton;
            ClientSize = new Size(484, 537);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Settings";
        }
    }
}
