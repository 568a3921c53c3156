// Stand-in for the disc burner window (SVDBurner.MainForm) that App's Burner button opens: a
// plain window, as the burner itself can't be had.
using System.Windows.Forms;

namespace SVDBurner
{
	public class MainForm : Form
	{
		public MainForm()
		{
			Text = "Burner";
			StartPosition = FormStartPosition.CenterParent;
		}
	}
}
