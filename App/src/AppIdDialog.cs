/*
 * Builds a small dialog entirely in code, with a label, a numeric field and OK and Cancel buttons.
 * When it is shown with ShowDialog, either button closes it with its own result, and the caller
 * then reads AppID.
 */
#region Using

using System.Windows.Forms;
using System.Drawing;
using Microsoft.Win32;
using System.Xml.XPath;

#endregion

internal class AppIdDialog : Form
{
	private Label label1;
	private NumericUpDown txtID;
	private Button ok;
	private Button cancel;

	public int AppID
	{
		get
		{
			return (int)this.txtID.Value;
		}
	}

	public AppIdDialog()
	{
		// label1
		label1 = new Label();
		label1.SetBounds(6, 14, 100, 24);
		label1.Text  = StringDecoder.Decode("ļÙ}ǧȦ");

		// txtID
		txtID = new NumericUpDown();
		// Raising Minimum to 1 also lifts the starting Value from 0 to 1, so AppID always lies
		// between 1 and 9999.
		txtID.Minimum = 1;
		txtID.Maximum = 9999;
		txtID.SetBounds(120, 10, 170, 24 );

		// ok
		ok = new Button();
		// Giving the buttons DialogResult values closes a modal dialog on click without any click
		// handler.
		ok.DialogResult = DialogResult.OK;
		ok.FlatStyle = FlatStyle.System;
		ok.SetBounds(120, 42, 80, 26);
		ok.Text = StringDecoder.Decode("%ōɊ");

		// cancel
		cancel = new Button();
		cancel.DialogResult = DialogResult.Cancel;
		cancel.FlatStyle = FlatStyle.System;
		cancel.SetBounds(210, 42, 80, 26);
		cancel.Text = StringDecoder.Decode("ÅŠ÷ɶ");

		// With scaling off, the fixed pixel bounds set above are not resized when the caption font
		// is applied.
		this.AutoScaleMode  = AutoScaleMode.None;
		this.ClientSize  = new Size(300, 80);
		this.Controls.AddRange( new Control[] {label1, txtID, ok, cancel} );
		this.Font  = SystemFonts.CaptionFont;
		this.FormBorderStyle  = FormBorderStyle.FixedDialog;
		this.Icon  = SystemIcons.Shield;
		this.MinimizeBox  = false;
		this.MaximizeBox  = false;
		this.StartPosition  = FormStartPosition.CenterScreen;
		this.Text  = StringDecoder.Decode("ʼȻ¶»ŭ²ɬ²ɭȺ¼À êȽê¦Àé§ȾÀȰ½À");
	}
}
