/*
 * Keeps a grid of video jobs, one row each, with the title in column 0 and the status in column 1.
 * The toolbar handlers add rows and start a background task per row, either a download through an
 * extension or a conversion of a local file. Each task checks every second under _lock until the
 * configured limits leave a slot free. It then links a progress control over the row's status
 * cell, runs the job and reports through VideoInfo_Finish or VideoInfo_Error, which change the
 * grid through InvokeIfRequired. Cancelling only sets a row's status to CANCELED, and the tasks
 * and progress handlers check for that status.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Net;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using SVD.Extensions;
using SourceGrid;
using SourceGrid.Cells;
using NReco.VideoConverter;

using App.Properties;

namespace App
{
	public partial class VideoListForm : Form
	{
		
		/// <summary>
		/// One tooltip controller shared by every title cell, so each cell shows its video's
		/// description on hover.
		/// </summary>
		SourceGrid.Cells.Controllers.ToolTipText _toolTip;

		/// <summary>
		/// Number of downloads running now; it is changed only under _lock and held below
		/// AppSettings.Default.MaxDowloads.
		/// </summary>
		int _downloadCount;
		/// <summary>
		/// Number of conversions running now; it is changed only under _lock and held below
		/// AppSettings.Default.MaxConcurentConvert.
		/// </summary>
		int _convertCount;
		List<Task> _tasks;
		List<Task> _otherTasks;
		
		private System.ComponentModel.IContainer components;
		SourceGrid.Grid dgv_Video;
		private ToolStripContainer toolStripContainer2;
		private TextBox textBox1;
		private ToolStrip toolStrip1;
		private ToolStripButton btn_downadd;
		private ToolStripButton btn_settings;
		private ToolStripButton btn_openfolder;
		private ToolStripButton btn_removecompleted;
		private ToolStripButton btn_removepending;
		private ToolStripSeparator toolStripSeparator1;
		private ToolStripSeparator toolStripSeparator3;
		private ToolStripSeparator toolStripSeparator6;
		private ToolStripButton but_fileadd;
		private ToolStripButton btn_burn;
		private ToolStripSeparator toolStripSeparator4;
		private ToolStripButton btn_addon;
		private ToolStripButton btn_feedback;
		private ToolStripButton btn_help;
		List<VideoInfo> _videos = new List<VideoInfo>();
		/// <summary>
		/// Running downloads per extension UID, filled with zeros in the constructor and changed
		/// only under _lock.
		/// </summary>
		Dictionary<string, int> _domainDownloads = new Dictionary<string, int>();
		/// <summary>
		/// Guards the counters above and the status changes that the tasks and the remove handlers
		/// make.
		/// </summary>
		object _lock = new object();
		public VideoListForm()
		{
			_toolTip = new SourceGrid.Cells.Controllers.ToolTipText();
			_toolTip.IsBalloon = false;
			// Each extension gets its preferences from settings before the form is built.
			foreach (IExtensionContract extension in Program.Extensions.Extensions)
			{
				extension.PreferList = AppSettings.Default.PreferList;
				extension.Quality = AppSettings.Default.YoutTubeQ;
				
				// Dictionary.Add throws if two extensions share a UID, so UIDs must be unique.
				_domainDownloads.Add(extension.UID, 0);
			}
			InitializeComponent();
			// Starts with no rows and two columns: title and status.
			dgv_Video.Redim(0, 2);
			_tasks = new List<Task>();
			_otherTasks = new List<Task>();
		}
		
		
		private void VideoListForm_Load(object sender, EventArgs e)
		{
		}
		private void btn_settings_Click(object sender, EventArgs e)
		{
			SettingsForm settingsForm = new SettingsForm();
			settingsForm.ShowDialog();
		}
		private void btn_downadd_Click(object sender, EventArgs e)
		{
			try
			{
				using (MainForm2 form = new MainForm2())
				if (form.ShowDialog() == DialogResult.OK)
				{
					// num is the first new row. With 3 rows and 2 session videos, Redim grows the
					// grid to 5 rows and the videos go to rows 3 and 4.
					int num = dgv_Video.RowsCount;
					dgv_Video.Redim(dgv_Video.RowsCount + form.SessionVideos.Count, 2);
					foreach (VideoInfo v in form.SessionVideos)
					{
						Cell cell = new Cell(v);
						cell.Image = v.Extension.Favicon;
						cell.ToolTipText = v.Description;
						dgv_Video[num, 0] = cell;
						dgv_Video[num, 0].AddController(_toolTip);
						Control progressCell = new ProgressCell();
						AddControlInGrid(progressCell);

						Cell statusCell = new Cell("Waiting");
						dgv_Video[num, 1] = statusCell;
						SourceGrid.Cells.Views.Cell statusView = new SourceGrid.Cells.Views.Cell();
						statusView.BackColor = Color.Red;
						dgv_Video[num, 1].View = statusView;

						v.Index = num;
						// The progress control is only paired with the status cell here; it is
						// added to the grid once the task gets a slot, so the red "Waiting" cell
						// shows until then.
						var linkedControlValue = new SourceGrid.LinkedControlValue(progressCell, new SourceGrid.Position(num, 1));
						_tasks.Add(Task.Factory.StartNew(() => DownloadVideo(v, linkedControlValue)));
						num++;
					}
					// The status column is fixed at 200 pixels and the title column stretches over
					// the rest of the width.
					dgv_Video.Columns[1].MinimalWidth = 200;
					dgv_Video.Columns[1].MaximalWidth = 200;
					dgv_Video.Columns[1].AutoSizeMode = SourceGrid.AutoSizeMode.EnableAutoSize;
					dgv_Video.Columns[0].AutoSizeMode = SourceGrid.AutoSizeMode.EnableAutoSize | SourceGrid.AutoSizeMode.EnableStretch;
					dgv_Video.AutoStretchColumnsToFitWidth = true;
					dgv_Video.AutoSizeCells();
					dgv_Video.Columns.StretchToFit();
				}
			}
			catch (Exception ex)
			{
				Program.Log.Error(ex);
			}
		}
		bool IsRechangingSelection { get; set; }
		/// <summary>
		/// Only hooks Enter, so that focusing a progress control selects just the row it is linked
		/// to; IsRechangingSelection is true while the rows are reselected.
		/// </summary>
		private void AddControlInGrid(Control control)
		{
			control.Enter+= (s, e) =>
			{
				IsRechangingSelection = true;
				foreach (RowInfo item in dgv_Video.Rows)
				{
					dgv_Video.Selection.SelectRow(item.Index, false);
				}
				foreach (var item in dgv_Video.LinkedControls)
				{
					if (item.Control == control)
					{
						dgv_Video.Selection.SelectRow(item.Position.Row, true);
						
						break;
					}
				}
				IsRechangingSelection = false;
			};
		}
		
		private void but_close_Click(object sender, EventArgs e)
		{
			Close();
		}
		
		private void dgv_Video_Resize(object sender, EventArgs e)
		{
			
		}
		
		/// <summary>
		/// Waits for a conversion slot, converts the file to the given extension and reports the
		/// result on the row. The slot is released at the end whether the job succeeds or fails.
		/// </summary>
		async Task ConvertVideo(VideoInfo vItem, LinkedControlValue linkedControl, string extension)
		{
			try
			{
				vItem.Status = VideoInfo.VideoInfoStatus.QUED_4_CONVERT;
			
				while (true)
				{
					lock (_lock)
					{
						// Returning here skips the decrement at the end, which is correct because
						// no slot was taken yet.
						if (vItem.Status == VideoInfo.VideoInfoStatus.CANCELED)
							return;
						if (_convertCount < AppSettings.Default.MaxConcurentConvert)
						{
							_convertCount++;
							vItem.Status = VideoInfo.VideoInfoStatus.CONVERTING;
							break;
						}
					}

					// The lock is released before waiting, so other tasks and the remove handlers
					// can act during the one-second pause.
					await Task.Delay(1000);
				}
				// Checked again outside the lock, because the row may have been cancelled just
				// after the slot was taken.
				if (vItem.Status != VideoInfo.VideoInfoStatus.CANCELED)
				{
					AddControlInGridRow(linkedControl);
				
					bool converted = false;
					// string.Compare is case-sensitive, so ".MP4" against "mp4" still converts. If
					// the file already has the target extension or is missing, nothing is
					// converted, the row is still marked Completed and the source is kept.
					if (string.Compare(Path.GetExtension(vItem.FileName), "." + extension) != 0 && File.Exists(vItem.FileName))
					{
						var converter = new VideoConverter2();
						converter.ProgressControl = (ProgressCell)linkedControl.Control;
						converter.VideoDetails = vItem;
						converter.ConvertProgress += new System.EventHandler<ConvertProgressEventArgs>(ConvertProgressChanged);
						// Called without await. The output path is the same file with the new
						// extension, e.g. "C:\v\a.flv" with "mp4" gives "C:\v\a.mp4".
						converter.ConvertMedia(vItem.FileName, Path.ChangeExtension(vItem.FileName, extension), extension);
						converted = true;
					}
				
					VideoInfo_Finish(linkedControl, vItem, "Completed");
				
					// The source file is deleted only after a conversion actually ran and only if
					// the setting asks for it.
					if (converted && AppSettings.Default.DeleteSource)
					{
						File.Delete(vItem.FileName);
					
					}
				}
			}
			catch (Exception ex)
			{
				VideoInfo_Error(linkedControl, vItem, ex);
			}
			lock (_lock)
			{
				_convertCount--;
			}
		}
		/// <summary>
		/// Aborts the converter when its row was cancelled, then shows progress as processed over
		/// total time. For example, 30 s of 120 s gives 30000*100/120000 = 25.
		/// </summary>
		void ConvertProgressChanged(object sender, ConvertProgressEventArgs e)
		{
			try
			{
				var converter = (VideoConverter2)sender;
				if (converter.VideoDetails.Status == VideoInfo.VideoInfoStatus.CANCELED)
				{
					converter.Abort();
				}
				int i = (int)(e.Processed.TotalMilliseconds * 100 / e.TotalDuration.TotalMilliseconds);
				converter.ProgressControl.InvokeIfRequired(() => converter.ProgressControl.Value = i);
				dgv_Video.InvokeIfRequired(new Action(() => dgv_Video.Refresh()));
				
			}
			catch (Exception ex)
			{
				Program.Log.Error(ex);
			}
		}
		
		/// <summary>
		/// Waits until both the global limit and the limit for this video's extension leave room,
		/// then downloads into the download folder. Both counters are released at the end, on
		/// success and on error alike.
		/// </summary>
		async Task DownloadVideo(VideoInfo vItem, LinkedControlValue linkedControl)
		{
			try
			{
				while (true)
				{
					lock (_lock)
					{
						if (vItem.Status == VideoInfo.VideoInfoStatus.CANCELED)
							return;
						// In spite of its name, this holds the number of running downloads for
						// this extension. With MaxDowloads 3 and MaxDomainDownloads 2, a third
						// video from the same extension waits even if only two downloads run in
						// total.
						int maxDomainDownload = this._domainDownloads[vItem.Extension.UID];
						if (_downloadCount < AppSettings.Default.MaxDowloads && maxDomainDownload < AppSettings.Default.MaxDomainDownloads)
						{
							_downloadCount++;
							this._domainDownloads[vItem.Extension.UID] = this._domainDownloads[vItem.Extension.UID] + 1;
							vItem.Status = VideoInfo.VideoInfoStatus.DOWNLOADING;
							break;
						}
					}

					await Task.Delay(1000);
				}
				if (vItem.Status != VideoInfo.VideoInfoStatus.CANCELED)
				{
					AddControlInGridRow(linkedControl);
					
					// Awaited before Name and VideoUrl are read below.
					await vItem.Extension.GetVideo(vItem);
								
					var downloader = new VideoWebClient();
					downloader.ProgressControl = (ProgressCell)linkedControl.Control;
					// For example, a title "A/B: clip" loses '/' and ':' through ToFileName and
					// becomes "AB clip" before the extension's Extension value is appended.
					vItem.FileName = Path.Combine(AppSettings.Default.DownloadPath, ToFileName(vItem.Name) + vItem.Extension.Extension);
					downloader.Video = vItem;
					downloader.DownloadProgressChanged += new DownloadProgressChangedEventHandler(DownloadProgressChanged);
					
					await downloader.DownloadFileTaskAsync(vItem.VideoUrl, vItem.FileName);
					
					VideoInfo_Finish(linkedControl, vItem, "Completed");
				}
			}
			catch (Exception ex)
			{
				VideoInfo_Error(linkedControl, vItem, ex);
			}
			// Both counters are lowered together, mirroring the increments at the slot check.
			lock (_lock)
			{
				_downloadCount--;
				this._domainDownloads[vItem.Extension.UID] = this._domainDownloads[vItem.Extension.UID] - 1;
			}
		}
		
		/// <summary>The video's title as a file name: without line breaks and the characters a file name can't hold.</summary>
		static string ToFileName(string name)
		{
			foreach (char c in Path.GetInvalidFileNameChars())
				name = name.Replace(c.ToString(), string.Empty);
			return name.Replace("\r", string.Empty).Replace("\n", string.Empty);
		}
		
		/// <summary>
		/// Adds the linked control and repaints on the UI thread, since this runs on the task's
		/// thread.
		/// </summary>
		void AddControlInGridRow(LinkedControlValue linkedControl)
		{
			dgv_Video.InvokeIfRequired(new Action(() => dgv_Video.LinkedControls.Add(linkedControl)));
			dgv_Video.InvokeIfRequired(new Action(() => dgv_Video.Invalidate()));
		}
		/// <summary>
		/// The linked control is removed first, so the status cell shows again. A cancelled row is
		/// left as it is; otherwise the cell turns green with the text, and only then is the status
		/// set to FINISHED.
		/// </summary>
		void VideoInfo_Finish(LinkedControlValue linkedControl, VideoInfo v, String text)
		{
			dgv_Video.InvokeIfRequired(new Action(() => dgv_Video.LinkedControls.Remove(linkedControl)));
			if (v.Status == VideoInfo.VideoInfoStatus.CANCELED)
				return;
			var statusCell = new Cell(text);
			dgv_Video.InvokeIfRequired(new Action(() => dgv_Video[linkedControl.Position.Row, 1] = statusCell));
			var statusView = new SourceGrid.Cells.Views.Cell();
			statusView.BackColor = Color.Green;
			dgv_Video.InvokeIfRequired(new Action(() => dgv_Video[linkedControl.Position.Row, 1].View = statusView));
			dgv_Video.InvokeIfRequired(new Action(() => dgv_Video.Refresh()));
			lock (_lock)
			{
				v.Status = VideoInfo.VideoInfoStatus.FINISHED;
			}
		}
		/// <summary>
		/// Like VideoInfo_Finish, but it logs the exception, shows a black status cell and sets the
		/// status to FAILED. A cancelled row gets none of this, so an aborted job is not logged.
		/// </summary>
		void VideoInfo_Error(LinkedControlValue linkedControl, VideoInfo v, Exception ex)
		{
			dgv_Video.InvokeIfRequired(new Action(() => dgv_Video.LinkedControls.Remove(linkedControl)));
			if (v.Status == VideoInfo.VideoInfoStatus.CANCELED)
				return;
			Program.Log.Error(ex);
			var statusCell = new Cell("Eroor");
			dgv_Video.InvokeIfRequired(new Action(() => dgv_Video[linkedControl.Position.Row, 1] = statusCell));
			var statusView = new SourceGrid.Cells.Views.Cell();
			statusView.BackColor = Color.Black;
			statusView.ForeColor = Color.White;
			dgv_Video.InvokeIfRequired(new Action(() => dgv_Video[linkedControl.Position.Row, 1].View = statusView));
			dgv_Video.InvokeIfRequired(new Action(() => dgv_Video.Refresh()));
			lock (_lock)
			{
				v.Status = VideoInfo.VideoInfoStatus.FAILED;
			}
		}
		/// <summary>
		/// When the row was cancelled, CancelAsync is requested. If the pending download then ends
		/// in an exception, VideoInfo_Error skips the row because its status is CANCELED.
		/// </summary>
		void DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
		{
			try
			{
				var downloader = (VideoWebClient)sender;
				if (downloader.Video.Status == VideoInfo.VideoInfoStatus.CANCELED)
				{
					downloader.CancelAsync();
				}
				downloader.ProgressControl.InvokeIfRequired(() => downloader.ProgressControl.Value = e.ProgressPercentage);
				
			}
			catch (Exception ex)
			{
				Program.Log.Error(ex);
			}
		}
		
		private void btn_openfolder_Click(object sender, EventArgs e)
		{
			// Opens the download folder with the shell.
			Process.Start(AppSettings.Default.DownloadPath);
		}
		
		/// <summary>
		/// Rows are hidden rather than removed, so the row numbers held in VideoInfo.Index and in
		/// the linked control positions stay valid.
		/// </summary>
		private void btn_removecompleted_Click(object sender, EventArgs e)
		
		{
			lock (_lock)
			{
				for (int i = 0; i < dgv_Video.RowsCount; i++)
				{
					// Column 0 of every row added by this form holds its VideoInfo as the cell
					// value.
					VideoInfo v = (VideoInfo)dgv_Video[i, 0].Value;
					if (v.Status == VideoInfo.VideoInfoStatus.FAILED || v.Status == VideoInfo.VideoInfoStatus.FINISHED)
						
					{
						dgv_Video.Rows.HideRow(i);
					}
				}
			}
		}
		
		/// <summary>
		/// Marks selected rows that are queued, downloading or converting as CANCELED and hides
		/// them; rows with other statuses are left alone. The running tasks stop on their own when
		/// they next check the status.
		/// </summary>
		private void btn_removecell_Click(System.Object sender, System.EventArgs e)
		{
			lock (_lock)
			{
				for (int i = 0; i < dgv_Video.RowsCount; i++)
				{
					if (dgv_Video.Selection.IsSelectedRow(i))
					{
						VideoInfo v = (VideoInfo)dgv_Video[i, 0].Value;
						if (v.Status == VideoInfo.VideoInfoStatus.QUED || v.Status == VideoInfo.VideoInfoStatus.QUED_4_CONVERT || v.Status == VideoInfo.VideoInfoStatus.CONVERTING || v.Status == VideoInfo.VideoInfoStatus.DOWNLOADING)
						{
							v.Status = VideoInfo.VideoInfoStatus.CANCELED;
							dgv_Video.Rows.HideRow(i);
						}
					}
				}
			}
		}
		
	
		
		/// <summary>
		/// One set of export options is chosen for all the picked files. Each file gets an appended
		/// row and a ConvertVideo task that targets the chosen extension.
		/// </summary>
		private void btn_fileadd_Click(System.Object sender, System.EventArgs e)
		{
			try
			{
				using (OpenFileDialog dialog = new OpenFileDialog())
				{
					dialog.InitialDirectory = AppSettings.Default.DownloadPath;
					dialog.Filter = "All files (*.*)|*.*|Video files (*.mp4;*.avi;*.flv;*.wmv)|*.mp4;*.avi;*.flv;*.wmv";
					// FilterIndex is 1-based, so the video files filter is selected first.
					dialog.FilterIndex = 2;
					dialog.RestoreDirectory = true;
					dialog.Multiselect = true;
					dialog.Title = "Select files";
					if (dialog.ShowDialog() == DialogResult.OK)
					{
						using (var exportOptions = new ExportOptionsForm())
						if (exportOptions.ShowDialog(this) == DialogResult.OK)
						{
							var selVideos = new List<VideoInfo>();
							foreach (String filePath in dialog.FileNames)
							{
								VideoInfo vf = new VideoInfo(null, filePath, filePath, null, string.Empty, string.Empty);
								vf.FileName = filePath;
								selVideos.Add(vf);
								Cell cell = new Cell(vf);
								
								// Inserting at Rows.Count appends, so the new row's number equals
								// the count before the insert.
								int i = dgv_Video.Rows.Count;
								dgv_Video.Rows.Insert(i);
								vf.Index = i;
								
								dgv_Video[i, 0] = cell;
							}
							// Runs as a second pass, after all the rows exist, so each item's
							// Index already points at its row.
							foreach (var item in selVideos)
							{
								Cell statusCell = new Cell("Waiting");
								dgv_Video[item.Index, 1] = statusCell;
								SourceGrid.Cells.Views.Cell statusView = new SourceGrid.Cells.Views.Cell();
								statusView.BackColor = Color.Red;
								statusCell.View = statusView;
								dgv_Video.Refresh();
								var progressCell = new ProgressCell();
								AddControlInGrid(progressCell);
                                var linkedControlValue = new SourceGrid.LinkedControlValue(progressCell, new SourceGrid.Position(item.Index, 1));
                                _tasks.Add(Task.Factory.StartNew(() => ConvertVideo(item, linkedControlValue, exportOptions.Extension)));
                            }
						}


					}
				}
			}
			catch (Exception ex)
			{
				Program.Log.Error(ex);
			}
		}
		
		private void btn_burn_Click(System.Object sender, System.EventArgs e)
		{
			SVDBurner.MainForm mainForm = new SVDBurner.MainForm();
			mainForm.ShowDialog();
			
		}
		
		private void btn_addon_Click(object sender, EventArgs e)
		{
			Process.Start("https://www.svd.example/addons");
		}
		private void btn_feed_Click(object sender, EventArgs e)
		{
			Process.Start("https://www.svd.example/feedback");
		}
		private void btn_help_Click(object sender, EventArgs e)
		{
			// The help file is looked for next to the executable.
			Process.Start(Path.Combine(Application.StartupPath, "Help.chm"));
		}


		/// <summary>
		/// Disposes the designer components together with the form.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
				{
					components.Dispose();
				}
			base.Dispose(disposing);
		}



		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(VideoListForm));
			this.dgv_Video = new SourceGrid.Grid();
			this.toolStripContainer2 = new ToolStripContainer();
			this.toolStrip1 = new ToolStrip();
			this.btn_downadd = new ToolStripButton();
			this.toolStripSeparator1 = new ToolStripSeparator();
			this.btn_settings = new ToolStripButton();
			this.btn_openfolder = new ToolStripButton();
			this.toolStripSeparator3 = new ToolStripSeparator();
			this.btn_removecompleted = new ToolStripButton();
			this.btn_removepending = new ToolStripButton();
			this.toolStripSeparator6 = new ToolStripSeparator();
			this.but_fileadd = new ToolStripButton();
			this.btn_burn = new ToolStripButton();
			this.toolStripSeparator4 = new ToolStripSeparator();
			this.btn_addon = new ToolStripButton();
			this.btn_feedback = new ToolStripButton();
			this.btn_help = new ToolStripButton();
			this.textBox1 = new TextBox();
			this.toolStripContainer2.ContentPanel.SuspendLayout();
			this.toolStripContainer2.TopToolStripPanel.SuspendLayout();
			this.toolStripContainer2.SuspendLayout();
			this.toolStrip1.SuspendLayout();
			this.SuspendLayout();
			// 
			// dgv_Video
			// 
			this.dgv_Video.AutoStretchColumnsToFitWidth = true;
			this.dgv_Video.BorderStyle = BorderStyle.FixedSingle;
			this.dgv_Video.Dock = DockStyle.Fill;
			this.dgv_Video.EnableSort = true;
			this.dgv_Video.Location = new System.Drawing.Point(0, 0);
			this.dgv_Video.Name = "dgv_Video";
			this.dgv_Video.OptimizeMode = CellOptimizeMode.ForRows;
			this.dgv_Video.SelectionMode = SourceGrid.GridSelectionMode.Row;
			this.dgv_Video.Size = new System.Drawing.Size(686, 354);
			this.dgv_Video.TabIndex = 8;
			this.dgv_Video.TabStop = true;
			this.dgv_Video.ToolTipText = "";
			this.dgv_Video.Resize += new EventHandler(dgv_Video_Resize);
			// 
			// toolStripContainer2.ContentPanel
			// 
			this.toolStripContainer2.ContentPanel.Controls.Add(this.dgv_Video);
			this.toolStripContainer2.ContentPanel.Size = new System.Drawing.Size(686, 354);
			this.toolStripContainer2.Dock = DockStyle.Fill;
			this.toolStripContainer2.Location = new System.Drawing.Point(0, 0);
			this.toolStripContainer2.Name = "toolStripContainer2";
			this.toolStripContainer2.Size = new System.Drawing.Size(686, 379);
			this.toolStripContainer2.TabIndex = 2;
			this.toolStripContainer2.Text = "toolStripContainer1";
			// 
			// toolStripContainer2.TopToolStripPanel
			// 
			this.toolStripContainer2.TopToolStripPanel.Controls.Add(this.toolStrip1);
			// 
			// toolStrip1
			// 
			this.toolStrip1.Dock = DockStyle.None;
			this.toolStrip1.GripStyle = ToolStripGripStyle.Hidden;
			this.toolStrip1.Items.AddRange(new ToolStripItem[] {
            this.btn_downadd,
            this.toolStripSeparator1,
            this.btn_settings,
            this.btn_openfolder,
            this.toolStripSeparator3,
            this.btn_removecompleted,
            this.btn_removepending,
            this.toolStripSeparator6,
            this.but_fileadd,
            this.btn_burn,
            this.toolStripSeparator4,
            this.btn_addon,
            this.btn_feedback,
            this.btn_help});
			this.toolStrip1.Location = new System.Drawing.Point(3, 0);
			this.toolStrip1.Name = "toolStrip1";
			this.toolStrip1.Size = new System.Drawing.Size(257, 25);
			this.toolStrip1.TabIndex = 0;
			// 
			// btn_downadd
			// 
			this.btn_downadd.DisplayStyle = ToolStripItemDisplayStyle.Image;
			this.btn_downadd.Image = ((Image)(resources.GetObject("btn_downadd.Image")));
			this.btn_downadd.ImageTransparentColor = Color.Magenta;
			this.btn_downadd.Name = "btn_downadd";
			this.btn_downadd.Size = new System.Drawing.Size(23, 22);
			this.btn_downadd.Text = "Add2 Url";
			this.btn_downadd.Click += new EventHandler(btn_downadd_Click);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
			// 
			// but_downlist
			// 
			this.btn_settings.DisplayStyle = ToolStripItemDisplayStyle.Image;
			this.btn_settings.Image = ((Image)(resources.GetObject("but_downlist.Image")));
			this.btn_settings.ImageTransparentColor = Color.Magenta;
			this.btn_settings.Name = "but_downlist";
			this.btn_settings.Size = new System.Drawing.Size(23, 22);
			this.btn_settings.Text = "Settings";
			this.btn_settings.Click += new EventHandler(btn_settings_Click);
			// 
			// but_oper
			// 
			this.btn_openfolder.DisplayStyle = ToolStripItemDisplayStyle.Image;
			this.btn_openfolder.Image = ((Image)(resources.GetObject("but_oper.Image")));
			this.btn_openfolder.ImageTransparentColor = Color.Magenta;
			this.btn_openfolder.Name = "but_oper";
			this.btn_openfolder.Size = new System.Drawing.Size(23, 22);
			this.btn_openfolder.Text = "Open Files Folder";
			this.btn_openfolder.Click += new EventHandler(btn_openfolder_Click);
			// 
			// toolStripSeparator3
			// 
			this.toolStripSeparator3.Name = "toolStripSeparator3";
			this.toolStripSeparator3.Size = new System.Drawing.Size(6, 25);
			// 
			// button1
			// 
			this.btn_removecompleted.DisplayStyle = ToolStripItemDisplayStyle.Image;
			this.btn_removecompleted.Image = ((Image)(resources.GetObject("button1.Image")));
			this.btn_removecompleted.ImageTransparentColor = Color.Magenta;
			this.btn_removecompleted.Name = "button1";
			this.btn_removecompleted.Size = new System.Drawing.Size(23, 22);
			this.btn_removecompleted.Text = "Remove Completed Items";
			this.btn_removecompleted.Click += new EventHandler(btn_removecompleted_Click);
			// 
			// but_conv
			// 
			this.btn_removepending.DisplayStyle = ToolStripItemDisplayStyle.Image;
			this.btn_removepending.Image = ((Image)(resources.GetObject("but_conv.Image")));
			this.btn_removepending.ImageTransparentColor = Color.Magenta;
			this.btn_removepending.Name = "but_conv";
			this.btn_removepending.Size = new System.Drawing.Size(23, 22);
			this.btn_removepending.Text = "Remove Pending and Failed Items";
			this.btn_removepending.Click += new EventHandler(btn_removecell_Click);
			// 
			// toolStripSeparator6
			// 
			this.toolStripSeparator6.Name = "toolStripSeparator6";
			this.toolStripSeparator6.Size = new System.Drawing.Size(6, 25);
			// 
			// but_fileadd
			// 
			this.but_fileadd.DisplayStyle = ToolStripItemDisplayStyle.Image;
			this.but_fileadd.Image = ((Image)(resources.GetObject("but_fileadd.Image")));
			this.but_fileadd.ImageTransparentColor = Color.Magenta;
			this.but_fileadd.Name = "but_fileadd";
			this.but_fileadd.Size = new System.Drawing.Size(23, 22);
			this.but_fileadd.Text = "Add2 File";
			this.but_fileadd.Click += new EventHandler(btn_fileadd_Click);
			// 
			// btn_burn
			// 
			this.btn_burn.DisplayStyle = ToolStripItemDisplayStyle.Image;
			this.btn_burn.Image = ((Image)(resources.GetObject("btn_burn.Image")));
			this.btn_burn.ImageTransparentColor = Color.Magenta;
			this.btn_burn.Name = "btn_burn";
			this.btn_burn.Size = new System.Drawing.Size(23, 22);
			this.btn_burn.Text = "Burner";
			this.btn_burn.Click += new EventHandler(btn_burn_Click);
			// 
			// toolStripSeparator4
			// 
			this.toolStripSeparator4.Name = "toolStripSeparator4";
			this.toolStripSeparator4.Size = new System.Drawing.Size(6, 25);
			// 
			// btn_addon
			// 
			this.btn_addon.DisplayStyle = ToolStripItemDisplayStyle.Image;
			this.btn_addon.Image = ((Image)(resources.GetObject("btn_addon.Image")));
			this.btn_addon.ImageTransparentColor = Color.Magenta;
			this.btn_addon.Name = "btn_addon";
			this.btn_addon.Size = new System.Drawing.Size(23, 22);
			this.btn_addon.Text = "Addons";
			this.btn_addon.Click += new EventHandler(btn_addon_Click);
			// 
			// btn_feedback
			// 
			this.btn_feedback.DisplayStyle = ToolStripItemDisplayStyle.Image;
			this.btn_feedback.Image = ((Image)(resources.GetObject("btn_feedback.Image")));
			this.btn_feedback.ImageTransparentColor = Color.Magenta;
			this.btn_feedback.Name = "btn_feedback";
			this.btn_feedback.Size = new System.Drawing.Size(23, 22);
			this.btn_feedback.Text = "Feedback";
			this.btn_feedback.Click += new EventHandler(btn_feed_Click);
			// 
			// btn_help
			// 
			this.btn_help.DisplayStyle = ToolStripItemDisplayStyle.Image;
			this.btn_help.Image = ((Image)(resources.GetObject("btn_help.Image")));
			this.btn_help.ImageTransparentColor = Color.Magenta;
			this.btn_help.Name = "btn_help";
			this.btn_help.Size = new System.Drawing.Size(23, 22);
			this.btn_help.Text = "Help";
			this.btn_help.Click += new EventHandler(btn_help_Click);
			// 
			// textBox1
			// 
			this.textBox1.Location = new System.Drawing.Point(384, 200);
			this.textBox1.Name = "textBox1";
			this.textBox1.Size = new System.Drawing.Size(100, 20);
			this.textBox1.TabIndex = 0;
			// 
			// VideoListForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(686, 379);
			this.Controls.Add(this.toolStripContainer2);
			this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
			this.MinimumSize = new System.Drawing.Size(694, 406);
			this.Name = "VideoListForm";
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "Simple Video Downloader 2.0";
			this.Load += new EventHandler(VideoListForm_Load);
			this.toolStripContainer2.ContentPanel.ResumeLayout(false);
			this.toolStripContainer2.TopToolStripPanel.ResumeLayout(false);
			this.toolStripContainer2.TopToolStripPanel.PerformLayout();
			this.toolStripContainer2.ResumeLayout(false);
			this.toolStripContainer2.PerformLayout();
			this.toolStrip1.ResumeLayout(false);
			this.toolStrip1.PerformLayout();
			this.ResumeLayout(false);
		}

		#endregion
	}
}
