/*
 * Builds a sample file tree under the startup folder, runs the publish form twice and checks the
 * o2oupdate.xml it writes. Publish clicks the form's first control while a timer closes other open
 * forms, then reads the XML back. The second run, after a.txt is deleted, checks that its entry is
 * gone.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Xunit;

namespace O2O.Publish.Tests
{
	public class frmPublishTest
	{
		[Fact]
		public void PublishListsEveryFileAndDropsDeletedOnes()
		{
			string dir = Path.Combine(Application.StartupPath, "o2ofilelist");
			string sub = Path.Combine(dir, "sub");
			string exe = Path.Combine(Application.StartupPath, "O2O.Publish.exe");
			// Clearing the folder first keeps leftovers from an earlier run out of the expected
			// count of 3.
			if (Directory.Exists(dir))
			{
				Directory.Delete(dir, true);
			}
			Directory.CreateDirectory(sub);
			File.WriteAllText(Path.Combine(dir, "a.txt"), "abc");
			File.WriteAllText(Path.Combine(sub, "b.dat"), "12345");
			// The version attribute is expected to equal this executable's FileVersion.
			File.Copy(exe, Path.Combine(sub, "o2o.exe"));

			XmlElement update = Publish();
			Assert.Equal("3", update.GetAttribute("count"));
			Assert.Equal(FileVersionInfo.GetVersionInfo(exe).FileVersion, update.GetAttribute("version"));
			Assert.Equal("5", ((XmlElement)update.SelectSingleNode("fileList/file[@name='b.dat']")).GetAttribute("size"));
			string[] names = update.SelectNodes("fileList/file/@virname").Cast<XmlNode>().Select(n => n.Value).OrderBy(n => n).ToArray();
			Assert.Equal(new[] { "a.txt", Path.Combine("sub", "b.dat"), Path.Combine("sub", "o2o.exe") }, names);

			File.Delete(Path.Combine(dir, "a.txt"));
			update = Publish();
			Assert.Equal("2", update.GetAttribute("count"));
			Assert.Equal(2, update.SelectNodes("fileList/file").Count);
			Assert.Null(update.SelectSingleNode("fileList/file[@name='a.txt']"));
		}

		private static XmlElement Publish()
		{
			frmPublish form = new frmPublish();
			form.Show();
			// Every 500 ms this closes any form other than the publish form, so a window opened by
			// the click cannot stall the test.
			Timer timer = new Timer();
			timer.Interval = 500;
			timer.Tick += delegate
			{
				foreach (Form open in Application.OpenForms.Cast<Form>().ToArray())
				{
					if (open != form)
					{
						open.Close();
					}
				}
			};
			timer.Start();
			((Button)form.Controls[0]).PerformClick();
			timer.Dispose();
			Assert.True(form.IsDisposed);
			XmlDocument doc = new XmlDocument();
			doc.Load(Path.Combine(Application.StartupPath, "o2oupdate.xml"));
			return doc.DocumentElement;
		}
	}
}
