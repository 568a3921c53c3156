using System.Windows.Forms;

namespace App
{
	/// <summary>
	/// The progress bar shown over a row's status cell while it downloads or converts (Value 0 to 100).
	/// </summary>
	public class ProgressCell : ProgressBar
	{
	}
}
