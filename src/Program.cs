/*
 * Entry point that runs the publish form's message loop until it closes.
 */
using System;
using System.Windows.Forms;

namespace O2O.Publish
{
	static class Program
	{
		[STAThread]
		static void Main()
		{
			Application.Run(new frmPublish());
		}
	}
}
