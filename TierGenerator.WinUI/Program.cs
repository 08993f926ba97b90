/*
 * Runs the Windows Forms message loop with a TierGen window as its main form.
 */
using System;
using System.Windows.Forms;

namespace TierGenerator.WinUI
{
	static class Program
	{
		[STAThread]
		static void Main()
		{
			Application.Run(new TierGen());
		}
	}
}
