using System;
using System.Windows.Forms;

namespace PitbullPro
{
	/// <summary>
	/// Starts the tracker: its main window loads the settings and runs the server while it is
	/// open.
	/// </summary>
	public static class Program
	{
		[STAThread]
		public static void Main()
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			Application.Run(new Pitbull.WTracker());
		}
	}
}
