/*
 * Provides a per-user cache folder and a dialog that asks for one output extension and whether to
 * delete the source. On load the checkbox shows the saved DeleteSource setting. The complete
 * button sets DialogResult to OK, stores the chosen extension in Extension, saves the setting and
 * closes. Cancel closes without touching Extension or the setting, so read Extension only after an
 * OK result.
 */
#region Using

using System;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Xml.XPath;

#endregion

namespace App
{
    public static class CacheLocation
    {
        static public string CacheDirectory
        {
            get
            {
                // Each read rebuilds the path under the roaming application data folder and
                // creates the folder if it is missing, so callers can write there at once.
                string cachedir = Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                    StringDecoder.Decode("PŔɅ")
                );

                if (!Directory.Exists(cachedir))
                {
                	
               		Directory.CreateDirectory(cachedir);
               		
                }

                return cachedir;
            }
        }
    }

	public partial class ExportOptionsForm : Form
	{

		public string Extension { get; set; }

		public ExportOptionsForm()
		{
			InitializeComponent();
		}
		private void completebtn_Click( object sender , EventArgs e )
		{
			DialogResult = DialogResult.OK;

			// The radio buttons share one container, so only one is checked at a time and the
			// order of these tests does not change the result.
			if ( _fconvert.Checked )
				Extension = StringDecoder.Decode("nŲȲ");
			if ( _fin.Checked )
				Extension = StringDecoder.Decode("nŲȵ");
			if ( _icon.Checked )
				Extension = StringDecoder.Decode("tţɷ");
			if ( _convert.Checked )
				Extension = StringDecoder.Decode("bŴɨ");
			if ( _toflv.Checked )
				Extension = StringDecoder.Decode("nŭɷ");

			App.Properties.AppSettings.Default.DeleteSource = _deletesource.Checked;

			App.Properties.AppSettings.Default.Save();

			Close();
		}
		private void cancelbtn_Click( object sender , EventArgs e )
		{
			Close();
		}
		private void OnLoad( object sender , EventArgs e )
		{
			_deletesource.Checked = App.Properties.AppSettings.Default.DeleteSource;
		}
	}
}
