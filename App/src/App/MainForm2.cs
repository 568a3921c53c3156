/*
 * A dialog that finds videos either from one URL or from a text query sent to the enabled
 * extensions, and collects unique results into a two-column grid (checkbox, video cell) and into
 * SessionVideos. Each search runs on a pool task from Task.Factory.StartNew, and the workers push
 * grid changes through ControlExtensions.InvokeIfRequired under syncRoot. One
 * CancellationTokenSource, replaced on every new search, is polled between extensions and between
 * results; the Cancel, OK and closing handlers signal it and wait on searchTask. OK drops the
 * unchecked rows from sessionVideos, so the caller reads the checked videos after the dialog
 * closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using SVD.Extensions;
using System.Threading;
using System.Threading.Tasks;
using App.Properties;
using SourceGrid.Cells.Controllers;

namespace App
{
    public class MainForm2 : Form {
        /// <summary>
        /// A single instance is attached to every video cell in column 1 by AddVideo, so each cell
        /// shows its own ToolTipText.
        /// </summary>
        private ToolTipText toolTipController;
        /// <summary>
        /// The outer task of the latest search, URL or text; each start replaces it, and the
        /// Cancel, OK and closing handlers wait on it.
        /// </summary>
        private Task searchTask = null;
        /// <summary>
        /// The per-extension tasks of a text search; the list is cleared at the start of
        /// SearchExtensions and waited on with WaitAll.
        /// </summary>
        private List<Task> searchTasks = null;
        /// <summary>
        /// Null until the first search, then a new source for each search; workers poll
        /// IsCancellationRequested rather than taking a token.
        /// </summary>
        CancellationTokenSource cancellationSource = null;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ToolStripContainer toolStripContainer;
        private System.Windows.Forms.StatusStrip statusStrip;
        private System.Windows.Forms.ToolStripStatusLabel statusLabel;
        private SourceGrid.Grid videoGrid;
        private System.Windows.Forms.ToolStrip toolStrip;
        private System.Windows.Forms.ToolStripButton okButton;
        private System.Windows.Forms.ToolStripButton cancelButton;
        private System.Windows.Forms.ToolStripButton optionsButton;
        private System.Windows.Forms.TextBox searchTextBox;
        private System.Windows.Forms.Button urlSearchButton;
        private System.Windows.Forms.TextBox urlTextBox;
        private System.Windows.Forms.Button searchButton;
        private System.Windows.Forms.Label urlLabel;
        private System.Windows.Forms.Label searchLabel;
        private System.Windows.Forms.ToolStripButton selectAllButton;

        /// <summary>
        /// Returns the live list itself, which OkButton_Click prunes to the checked videos.
        /// </summary>
        public List<VideoInfo> SessionVideos {
            get {
                return sessionVideos;
            }
        }

        List<VideoInfo> sessionVideos = new List<VideoInfo>();
        /// <summary>
        /// Guards sessionVideos together with the row count and grid writes in AddVideo, plus the
        /// row loops in OkButton_Click and SelectAllButton_Click.
        /// </summary>
        Object syncRoot = new Object();
        
        public MainForm2() {
            InitializeComponent();
            toolTipController = new ToolTipText();
            searchTasks = new List<Task>();
            // The designer leaves Checked false, so this turns it on and new rows start checked.
            selectAllButton.Checked = !selectAllButton.Checked;
        }

        private void OptionsButton_Click(object sender, EventArgs e) {
            SettingsForm settingsForm = new SettingsForm();
            settingsForm.ShowDialog();
        }

        private void UrlSearchButton_Click(object sender, EventArgs e) {
            StartUrlSearch();
        }

        /// <summary>
        /// Disabling both search buttons keeps one search at a time; the worker or the Cancel
        /// handler turns them back on.
        /// </summary>
        private void StartUrlSearch() {
            try {
                if (string.IsNullOrEmpty(urlTextBox.Text)) {
                    return;
                }
                urlSearchButton.Enabled = false;
                searchButton.Enabled = false;
                cancellationSource = new CancellationTokenSource();
                Program.Log.Info("Search URL: " + urlTextBox.Text);           
                searchTask = Task.Factory.StartNew(() => SearchUrl());
            }
            catch (Exception ex) {
                Program.Log.Error(ex);
            }
        }

        private void SearchUrl() {
            try {
                ControlExtensions.InvokeIfRequired(statusStrip, new Action(() => statusLabel.Text = ""));
                var url = urlTextBox.Text;
                if (!url.StartsWith("http://") && !url.StartsWith("https://")) {
                    url = "http://" + url;
                }
                var uri = new Uri(url);
                // Extensions are chosen by the lowercased host only.
                var extensions = Program.Extensions.ExtensionsThatCanHandle(uri.Host.ToLower());
                foreach (var extension in extensions) {
                    if (cancellationSource.IsCancellationRequested) {
                        break;
                    }
                    var account = Program.Config.Settings.FindAccount(extension.UID);
                    if (!account.Enabled) {
                        continue;
                    }
                    // Credentials from the matching account are set on the extension before
                    // GetVideo is enumerated.
                    extension.Password = account.Password;
                    extension.UserName = account.UserName;
                    foreach (var video in extension.GetVideo(uri)) {
                        lock (syncRoot) {
                            Program.Log.Info("Search URL: " + urlTextBox.Text + ". Video URL: " + video?.VideoUrl);
                        }
                        // This break leaves only the inner loop; the outer loop stops at its own
                        // check on the next extension.
                        if (cancellationSource.IsCancellationRequested) {
                            break;
                        }
                        if (video != null) {
                            AddVideo(video);
                        }
                    }
                }
            }
            catch (Exception ex) {
                Program.Log.Error(ex);
            }
            // After a cancel, the buttons and the "Ready" text are left to CancelButton_Click;
            // after an exception they are still restored, because the catch falls through to here.
            if (!this.cancellationSource.IsCancellationRequested) {
                ControlExtensions.InvokeIfRequired(this.urlSearchButton, new Action(() => this.urlSearchButton.Enabled = true));
                ControlExtensions.InvokeIfRequired(this.searchButton, new Action(() => this.searchButton.Enabled = true));
                ControlExtensions.InvokeIfRequired(this.statusStrip, new Action(() => this.statusLabel.Text = "Ready"));
            }
        }

        /// <summary>
        /// Called from worker threads; a video whose Uri already appears in sessionVideos is not
        /// added again, but the column sizing and stretch below still run.
        /// </summary>
        private void AddVideo(VideoInfo video) {
            lock (this.syncRoot) {
                // Read before any Redim, so it is true only while the grid has no columns; after
                // Cancel's Redim(0,2) the column count stays 2 and this is false.
                bool firstVideo = (this.videoGrid.ColumnsCount == 0);
                if (this.sessionVideos.FirstOrDefault(v => v.Uri == video.Uri) == null) {
                    this.sessionVideos.Add(video);
                    // The index is taken before growing the grid, e.g. 3 rows gives row 3, Redim
                    // makes 4 rows, and the lambdas fill the new last row.
                    int row = this.videoGrid.RowsCount;                    
                    ControlExtensions.InvokeIfRequired(this.videoGrid, new Action(() => this.videoGrid.Redim(this.videoGrid.RowsCount + 1, 2)));
                    // The VideoInfo becomes the cell's Value, which OkButton_Click reads back from
                    // column 1.
                    SourceGrid.Cells.Cell cell = new SourceGrid.Cells.Cell(video);
                    cell.Image = video.Extension.Favicon;
                    cell.ToolTipText = video.Description;
                    // A new row's checkbox copies the current state of the select-all button.
                    ControlExtensions.InvokeIfRequired(this.videoGrid, new Action(() => this.videoGrid[row, 0] = new SourceGrid.Cells.CheckBox(null, this.selectAllButton.Checked)));
                    ControlExtensions.InvokeIfRequired(this.videoGrid, new Action(() => this.videoGrid[row, 1] = cell));
                    ControlExtensions.InvokeIfRequired(this.videoGrid, new Action(() => this.videoGrid[row, 1].AddController(this.toolTipController)));
                }
                if (firstVideo) {
                    ControlExtensions.InvokeIfRequired(this.videoGrid, new Action(() => this.videoGrid.Columns[0].AutoSizeMode = SourceGrid.AutoSizeMode.EnableAutoSizeView));
                    ControlExtensions.InvokeIfRequired(this.videoGrid, new Action(() => this.videoGrid.Columns[1].AutoSizeMode = SourceGrid.AutoSizeMode.EnableStretch | SourceGrid.AutoSizeMode.EnableAutoSize | SourceGrid.AutoSizeMode.EnableAutoSizeView));
                }
                ControlExtensions.InvokeIfRequired(this.videoGrid, new Action(() => this.videoGrid.Columns.StretchToFit()));
            }
        }

        private void SearchButton_Click(object sender, EventArgs e) {
            StartSearch();
        }

        private void StartSearch()
        {
            try
            {
                if (string.IsNullOrEmpty(searchTextBox.Text))
                {
                    return;
                }
                urlSearchButton.Enabled = false;
                searchButton.Enabled = false;
                cancellationSource = new CancellationTokenSource();              
                searchTask = Task.Factory.StartNew(() => SearchExtensions());
            }
            catch (Exception ex)
            {
                Program.Log.Error(ex);
            }
        }

        /// <summary>
        /// Starts one task per enabled extension and blocks this outer task until all finish, so
        /// waiting on searchTask also covers every per-extension search.
        /// </summary>
        private void SearchExtensions() {
            try
            {
                searchTasks.Clear();
                ControlExtensions.InvokeIfRequired(statusStrip, new Action(() => statusLabel.Text = ""));
                IEnumerable<IExtensionContract> extensions = Program.Extensions.Extensions;
                foreach (var extension in extensions) {
                    if (cancellationSource.IsCancellationRequested) {
                        break;
                    }
                    var account = Program.Config.Settings.FindAccount(extension.UID);
                    if (!account.Enabled) {
                        continue;
                    }
                    // Each foreach iteration has its own extension variable, so each lambda
                    // searches its own extension.
                    searchTasks.Add(Task.Factory.StartNew(() => SearchExtension(extension)));
                }
                // If any SearchExtension throws, WaitAll throws an AggregateException, which the
                // catch logs.
                Task.WaitAll(searchTasks.ToArray());
            }
            catch (Exception ex) {
                Program.Log.Error(ex);
            }
            if (!cancellationSource.IsCancellationRequested) {
                ControlExtensions.InvokeIfRequired(statusStrip, new Action(() => statusLabel.Text = "Ready"));
                ControlExtensions.InvokeIfRequired(this.urlSearchButton, new Action(() => this.urlSearchButton.Enabled = true));
                ControlExtensions.InvokeIfRequired(this.searchButton, new Action(() => this.searchButton.Enabled = true));
            }
        }
        private void SearchExtension(IExtensionContract extension) {
            // Passes the query and AppSettings.Default.SearchCount to the extension; a cancel
            // stops the enumeration at the next result.
            foreach (VideoInfo video in extension.Search(searchTextBox.Text, AppSettings.Default.SearchCount)) {
                if (cancellationSource.IsCancellationRequested) {
                    return;
                }
                if (video != null) {
                    AddVideo(video);
                }
            }
        }

        /// <summary>
        /// Signals and waits only when searchTask is Running, but always empties the grid and
        /// sessionVideos and restores the buttons and status.
        /// </summary>
        private void CancelButton_Click(object sender, EventArgs e) { 
            if (searchTask != null && searchTask.Status == TaskStatus.Running) {
                cancellationSource.Cancel();
                lock (syncRoot) {
                    ControlExtensions.InvokeIfRequired(statusStrip, new Action(() =>  statusLabel.Text = ""));
                }
                if (searchTask != null) {
                    searchTask.Wait();
                }
            }
            // Redim(0,2) removes every row and keeps the two columns.
            ControlExtensions.InvokeIfRequired(this.videoGrid, new Action(() => this.videoGrid.Redim(0,2)));
            this.sessionVideos.Clear();
            ControlExtensions.InvokeIfRequired(this.statusStrip, new Action(() => this.statusLabel.Text = "Ready"));
            ControlExtensions.InvokeIfRequired(this.urlSearchButton, new Action(() => this.urlSearchButton.Enabled = true));
            ControlExtensions.InvokeIfRequired(this.searchButton, new Action(() => this.searchButton.Enabled = true));
        }

        /// <summary>
        /// Cancels any search first so workers stop adding rows, then removes every video whose
        /// checkbox is not checked.
        /// </summary>
        private void OkButton_Click(object sender, EventArgs e) {
            DialogResult = DialogResult.OK;
            if (this.cancellationSource != null) {
                this.cancellationSource.Cancel();
            }
            lock (syncRoot) {
                for (int row = 0; row < this.videoGrid.RowsCount; row++) {
                    VideoInfo video = (VideoInfo)this.videoGrid[row, 1].Value;
                    SourceGrid.Cells.CheckBox checkBox = (SourceGrid.Cells.CheckBox)this.videoGrid[row, 0];
                    // Checked is a nullable bool; null counts as unchecked.
                    if (!(checkBox.Checked ?? false)) {
                        sessionVideos.Remove(video);
                    }
                }
            }
            // Waits for the worker to stop before closing; the FormClosing handler then repeats
            // the cancel and wait.
            if (searchTask != null) {
                searchTask.Wait();
            }
            Close();
        }

        /// <summary>
        /// Also runs after OK calls Close; it cancels any search and blocks until searchTask ends.
        /// </summary>
        private void MainForm2_FormClosing(object sender, FormClosingEventArgs e) {
            if (cancellationSource != null) {
                cancellationSource.Cancel();
            }
            if (searchTask != null) {
                searchTask.Wait();
            }
        }
        private void VideoGrid_Paint(object sender, PaintEventArgs e) {

        }

        private void MainForm2_Load(object sender, EventArgs e) { 
        }

        /// <summary>
        /// Flips the button and applies its new state to the checkbox in column 0 of every row.
        /// </summary>
        private void SelectAllButton_Click(object sender, EventArgs e)
        {
            selectAllButton.Checked = !selectAllButton.Checked;
            lock (syncRoot)
            {
                for (int row = 0; row < this.videoGrid.RowsCount; row++)
                {
                    SourceGrid.Cells.CheckBox checkBox = (SourceGrid.Cells.CheckBox)this.videoGrid[row, 0];
                    checkBox.Checked = selectAllButton.Checked;
                }
            }
        }

        /// <summary>
        /// Enter starts a URL search; other keys are ignored.
        /// </summary>
        private void UrlTextBox_KeyDown(object sender, KeyEventArgs e) {
            switch (e.KeyCode) {
                case Keys.Return:
                    StartUrlSearch();
                    break;
            }
        }

        /// <summary>
        /// Enter starts a text search; other keys are ignored.
        /// </summary>
        private void SearchTextBox_KeyDown(object sender, KeyEventArgs e) {
            switch (e.KeyCode) {
                case Keys.Return:
                    StartSearch();
                    break;
            }
        }

        /// <summary>
        /// The cancellation source is disposed inside the components check, so it is released only
        /// when components is non-null.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing) {
                if ((components != null)) {
                    components.Dispose();
                    if (this.cancellationSource != null) this.cancellationSource.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Builds the layout: URL and search rows at the top, the grid in the toolstrip container
        /// with the toolbar above and the status strip below; it wires every click, key, paint,
        /// load and closing handler and loads the icons from resources.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm2));
            this.toolStripContainer = new System.Windows.Forms.ToolStripContainer();
            this.statusStrip = new System.Windows.Forms.StatusStrip();
            this.statusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.videoGrid = new SourceGrid.Grid();
            this.toolStrip = new System.Windows.Forms.ToolStrip();
            this.okButton = new System.Windows.Forms.ToolStripButton();
            this.selectAllButton = new System.Windows.Forms.ToolStripButton();
            this.cancelButton = new System.Windows.Forms.ToolStripButton();
            this.optionsButton = new System.Windows.Forms.ToolStripButton();
            this.searchTextBox = new System.Windows.Forms.TextBox();
            this.urlSearchButton = new System.Windows.Forms.Button();
            this.urlTextBox = new System.Windows.Forms.TextBox();
            this.searchButton = new System.Windows.Forms.Button();
            this.urlLabel = new System.Windows.Forms.Label();
            this.searchLabel = new System.Windows.Forms.Label();
            this.toolStripContainer.BottomToolStripPanel.SuspendLayout();
            this.toolStripContainer.ContentPanel.SuspendLayout();
            this.toolStripContainer.TopToolStripPanel.SuspendLayout();
            this.toolStripContainer.SuspendLayout();
            this.statusStrip.SuspendLayout();
            this.toolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // containerToolStrip1
            // 
            this.toolStripContainer.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            // 
            // containerToolStrip1.BottomToolStripPanel
            // 
            this.toolStripContainer.BottomToolStripPanel.Controls.Add(this.statusStrip);
            // 
            // containerToolStrip1.ContentPanel
            // 
            this.toolStripContainer.ContentPanel.Controls.Add(this.videoGrid);
            this.toolStripContainer.ContentPanel.Size = new System.Drawing.Size(777, 313);
            this.toolStripContainer.Location = new System.Drawing.Point(0, 85);
            this.toolStripContainer.Name = "containerToolStrip1";
            this.toolStripContainer.Size = new System.Drawing.Size(777, 360);
            this.toolStripContainer.TabIndex = 0;
            this.toolStripContainer.Text = "containerToolStrip1";
            // 
            // containerToolStrip1.TopToolStripPanel
            // 
            this.toolStripContainer.TopToolStripPanel.Controls.Add(this.toolStrip);
            // 
            // tsStatus
            // 
            this.statusStrip.Dock = System.Windows.Forms.DockStyle.None;
            this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.statusLabel});
            this.statusStrip.Location = new System.Drawing.Point(0, 0);
            this.statusStrip.Name = "tsStatus";
            this.statusStrip.Size = new System.Drawing.Size(777, 22);
            this.statusStrip.TabIndex = 0;
            // 
            // ssStatus
            // 
            this.statusLabel.Name = "ssStatus";
            this.statusLabel.Size = new System.Drawing.Size(26, 17);
            this.statusLabel.Text = "Ready";
            // 
            // uwVideoView
            // 
            this.videoGrid.AutoStretchColumnsToFitWidth = true;
            this.videoGrid.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.videoGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.videoGrid.EnableSort = true;
            this.videoGrid.Location = new System.Drawing.Point(0, 0);
            this.videoGrid.Name = "uwVideoView";
            this.videoGrid.OptimizeMode = SourceGrid.CellOptimizeMode.ForRows;
            this.videoGrid.SelectionMode = SourceGrid.GridSelectionMode.Row;
            this.videoGrid.Size = new System.Drawing.Size(777, 313);
            this.videoGrid.TabIndex = 13;
            this.videoGrid.TabStop = true;
            this.videoGrid.ToolTipText = "";
            this.videoGrid.Paint += new System.Windows.Forms.PaintEventHandler(this.VideoGrid_Paint);
            // 
            // tsToolbar
            // 
            this.toolStrip.Dock = System.Windows.Forms.DockStyle.None;
            this.toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.okButton,
            this.selectAllButton,
            this.cancelButton,
            this.optionsButton});
            this.toolStrip.Location = new System.Drawing.Point(3, 0);
            this.toolStrip.Name = "tsToolbar";
            this.toolStrip.Size = new System.Drawing.Size(95, 25);
            this.toolStrip.TabIndex = 0;
            // 
            // tbOk
            // 
            this.okButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.okButton.Image = ((System.Drawing.Image)(resources.GetObject("tbOk.Image")));
            this.okButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.okButton.Name = "tbOk";
            this.okButton.Size = new System.Drawing.Size(23, 22);
            this.okButton.Text = "OK";
            this.okButton.Click += new System.EventHandler(this.OkButton_Click);
            // 
            // tbSelAll
            // 
            this.selectAllButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.selectAllButton.Image = ((System.Drawing.Image)(resources.GetObject("tbSelAll.Image")));
            this.selectAllButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.selectAllButton.Name = "tbSelAll";
            this.selectAllButton.Size = new System.Drawing.Size(23, 22);
            this.selectAllButton.Text = "Select all";
            this.selectAllButton.Click += new System.EventHandler(this.SelectAllButton_Click);
            // 
            // tbCancel
            // 
            this.cancelButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.cancelButton.Image = ((System.Drawing.Image)(resources.GetObject("tbCancel.Image")));
            this.cancelButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.cancelButton.Name = "tbCancel";
            this.cancelButton.Size = new System.Drawing.Size(23, 22);
            this.cancelButton.Text = "Cancel";
            this.cancelButton.Click += new System.EventHandler(this.CancelButton_Click);
            // 
            // tbOptions
            // 
            this.optionsButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.optionsButton.Image = ((System.Drawing.Image)(resources.GetObject("tbOptions.Image")));
            this.optionsButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.optionsButton.Name = "tbOptions";
            this.optionsButton.Size = new System.Drawing.Size(23, 22);
            this.optionsButton.Text = "Options";
            this.optionsButton.Click += new System.EventHandler(this.OptionsButton_Click);
            // 
            // txtSearchExt
            // 
            this.searchTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.searchTextBox.Location = new System.Drawing.Point(95, 43);
            this.searchTextBox.Name = "txtSearchExt";
            this.searchTextBox.Size = new System.Drawing.Size(589, 20);
            this.searchTextBox.TabIndex = 14;
            this.searchTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.SearchTextBox_KeyDown);
            // 
            // btnSearchExt
            // 
            this.urlSearchButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.urlSearchButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.urlSearchButton.Location = new System.Drawing.Point(690, 12);
            this.urlSearchButton.Name = "btnSearchExt";
            this.urlSearchButton.Size = new System.Drawing.Size(75, 23);
            this.urlSearchButton.TabIndex = 12;
            this.urlSearchButton.Text = "Search";
            this.urlSearchButton.UseVisualStyleBackColor = true;
            this.urlSearchButton.Click += new System.EventHandler(this.UrlSearchButton_Click);
            // 
            // txtSearch
            // 
            this.urlTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.urlTextBox.Location = new System.Drawing.Point(95, 14);
            this.urlTextBox.Name = "txtSearch";
            this.urlTextBox.Size = new System.Drawing.Size(589, 20);
            this.urlTextBox.TabIndex = 11;
            this.urlTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.UrlTextBox_KeyDown);
            // 
            // btnSearch
            // 
            this.searchButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right))); 
            this.searchButton.Location = new System.Drawing.Point(690, 41);
            this.searchButton.Name = "btnSearch";
            this.searchButton.Size = new System.Drawing.Size(75, 23);
            this.searchButton.TabIndex = 15;
            this.searchButton.Text = "Search";
            this.searchButton.UseVisualStyleBackColor = true;
            this.searchButton.Click += new System.EventHandler(this.SearchButton_Click);
            // 
            // label1
            // 
            this.urlLabel.AutoSize = true;
            this.urlLabel.Location = new System.Drawing.Point(12, 17);
            this.urlLabel.Name = "label1";
            this.urlLabel.Size = new System.Drawing.Size(59, 13);
            this.urlLabel.TabIndex = 16;
            this.urlLabel.Text = "Custom URL";
            // 
            // label2
            // 
            this.searchLabel.AutoSize = true;
            this.searchLabel.Location = new System.Drawing.Point(12, 46);
            this.searchLabel.Name = "label2";
            this.searchLabel.Size = new System.Drawing.Size(77, 13);
            this.searchLabel.TabIndex = 17;
            this.searchLabel.Text = "Search extension";
            // 
            // fmSearchDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(777, 445);
            this.Controls.Add(this.searchLabel);
            this.Controls.Add(this.toolStripContainer);
            this.Controls.Add(this.urlLabel);
            this.Controls.Add(this.urlTextBox);
            this.Controls.Add(this.searchButton);
            this.Controls.Add(this.urlSearchButton);
            this.Controls.Add(this.searchTextBox);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(785, 472);
            this.Name = "fmSearchDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Video Search";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm2_FormClosing);
            this.Load += new System.EventHandler(this.MainForm2_Load);
            this.toolStripContainer.BottomToolStripPanel.ResumeLayout(false);
            this.toolStripContainer.BottomToolStripPanel.PerformLayout();
            this.toolStripContainer.ContentPanel.ResumeLayout(false);
            this.toolStripContainer.TopToolStripPanel.ResumeLayout(false);
            this.toolStripContainer.TopToolStripPanel.PerformLayout();
            this.toolStripContainer.ResumeLayout(false);
            this.toolStripContainer.PerformLayout();
            this.statusStrip.ResumeLayout(false);
            this.statusStrip.PerformLayout();
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
