#region Using

using System;
using System.Windows.Forms;
using System.Drawing;
using Microsoft.Win32;
using System.Xml.XPath;

#endregion

namespace App
{
	partial class ExportOptionsForm
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if ( disposing && ( components != null ) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.cancelbtn = new System.Windows.Forms.Button();
            this.completebtn = new System.Windows.Forms.Button();
            this._fconvert = new System.Windows.Forms.RadioButton();
            this._fin = new System.Windows.Forms.RadioButton();
            this._convert = new System.Windows.Forms.RadioButton();
            this._toflv = new System.Windows.Forms.RadioButton();
            this._icon = new System.Windows.Forms.RadioButton();
            this._deletesource = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // cancelbtn
            // 
            this.cancelbtn.Location = new System.Drawing.Point(187, 42);
            this.cancelbtn.Name = "cancelbtn";
            this.cancelbtn.Size = new System.Drawing.Size(75, 23);
            this.cancelbtn.TabIndex = 0;
            this.cancelbtn.Text = "Cancel";
            this.cancelbtn.UseVisualStyleBackColor = true;
            this.cancelbtn.Click += new System.EventHandler(this.cancelbtn_Click);
            // 
            // completebtn
            // 
            this.completebtn.Location = new System.Drawing.Point(106, 42);
            this.completebtn.Name = "completebtn";
            this.completebtn.Size = new System.Drawing.Size(75, 23);
            this.completebtn.TabIndex = 1;
            this.completebtn.Text = StringDecoder.Decode("MŊ");
            this.completebtn.UseVisualStyleBackColor = true;
            this.completebtn.Click += new System.EventHandler(this.completebtn_Click);
            // 
            // _fconvert
            // 
            this._fconvert.AutoSize = true;
            this._fconvert.Checked = true;
            this._fconvert.Location = new System.Drawing.Point(12, 12);
            this._fconvert.Name = "_fconvert";
            this._fconvert.Size = new System.Drawing.Size(45, 17);
            this._fconvert.TabIndex = 2;
            this._fconvert.TabStop = true;
            this._fconvert.Text = StringDecoder.Decode("nŲȲ");
            this._fconvert.UseVisualStyleBackColor = true;
            // 
            // _fin
            // 
            this._fin.AutoSize = true;
            this._fin.Location = new System.Drawing.Point(63, 13);
            this._fin.Name = "_fin";
            this._fin.Size = new System.Drawing.Size(45, 17);
            this._fin.TabIndex = 3;
            this._fin.Text = StringDecoder.Decode("nŲȵ");
            this._fin.UseVisualStyleBackColor = true;
            // 
            // _convert
            // 
            this._convert.AutoSize = true;
            this._convert.Location = new System.Drawing.Point(114, 13);
            this._convert.Name = "_convert";
            this._convert.Size = new System.Drawing.Size(39, 17);
            this._convert.TabIndex = 4;
            this._convert.Text = StringDecoder.Decode("bŴɨ");
            this._convert.UseVisualStyleBackColor = true;
            // 
            // _toflv
            // 
            this._toflv.AutoSize = true;
            this._toflv.Location = new System.Drawing.Point(159, 13);
            this._toflv.Name = "_toflv";
            this._toflv.Size = new System.Drawing.Size(45, 17);
            this._toflv.TabIndex = 5;
            this._toflv.Text = StringDecoder.Decode("nŭɷ");
            this._toflv.UseVisualStyleBackColor = true;
            // 
            // _icon
            // 
            this._icon.AutoSize = true;
            this._icon.Location = new System.Drawing.Point(210, 13);
            this._icon.Name = "_icon";
            this._icon.Size = new System.Drawing.Size(45, 17);
            this._icon.TabIndex = 6;
            this._icon.Text = StringDecoder.Decode("tţɷ");
            this._icon.UseVisualStyleBackColor = true;
            // 
            // _deletesource
            // 
            this._deletesource.AutoSize = true;
            this._deletesource.Location = new System.Drawing.Point(12, 46);
            this._deletesource.Name = "_deletesource";
            this._deletesource.Size = new System.Drawing.Size(90, 17);
            this._deletesource.TabIndex = 7;
            this._deletesource.Text = "Delete Source";
            this._deletesource.UseVisualStyleBackColor = true;
            // 
            // ConvertFilter
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(274, 77);
            this.Controls.Add(this._deletesource);
            this.Controls.Add(this._icon);
            this.Controls.Add(this._toflv);
            this.Controls.Add(this._convert);
            this.Controls.Add(this._fin);
            this.Controls.Add(this._fconvert);
            this.Controls.Add(this.completebtn);
            this.Controls.Add(this.cancelbtn);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ConvertFilter";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Convert media files";
            this.Load += new System.EventHandler(this.OnLoad);
            this.ResumeLayout(false);
            this.PerformLayout();

		}

        private System.Windows.Forms.Button cancelbtn;
        private System.Windows.Forms.Button completebtn;
        private System.Windows.Forms.RadioButton _fconvert;
        private System.Windows.Forms.RadioButton _fin;
        private System.Windows.Forms.RadioButton _convert;
        private System.Windows.Forms.RadioButton _toflv;
        private System.Windows.Forms.RadioButton _icon;
        private System.Windows.Forms.CheckBox _deletesource;
		#endregion
	}
}
