/*
 * A WinForms publishing tool. Clicking its single button rescans the o2ofilelist folder beside the
 * executable and rebuilds the fileList of o2oupdate.xml. Each file found gets a file element with
 * its name, relative path, size, last write time and file version. The total file count and the
 * version of o2o.exe are then written onto the update root, and the form saves the XML, reports
 * success and closes.
 */
using System;
using System.IO;
using System.Drawing;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using System.Xml;

namespace O2O.Publish
{
	public class frmPublish : System.Windows.Forms.Form
	{	
		private System.Windows.Forms.Button button1;
		private string webPath="";
		private string absPath = "";
		/// <summary>
		/// Static, so the count is shared by every recursive getFile call and outlives any one
		/// form.
		/// </summary>
		private static int filecount = 0;
		/// <summary>
		/// 必需的设计器变量。
		/// </summary>
		private System.ComponentModel.Container components = null;

		public frmPublish()
		{
			//
			// Windows 窗体设计器支持所必需的
			//
			InitializeComponent();
		}

		private void button1_Click(object sender, System.EventArgs e)
		{
			make();
		}
		/// <summary>
		/// 获取文件列表
		/// </summary>
		private  void make()
		{
			// Reset first because the static counter would otherwise carry over between runs.
			filecount = 0;
			XmlDocument doc=new XmlDocument();
			doc.Load(Application.StartupPath+"\\o2oupdate.xml");
			XmlNode root=doc.SelectSingleNode("/update/fileList");
			// Clears the old entries (and any attributes of fileList) so only the current scan is
			// listed.
			root.RemoveAll();
			webPath = doc.SelectSingleNode("update").Attributes["webpath"].Value;
			absPath = Path.Combine(Application.StartupPath, "o2ofilelist") + Path.DirectorySeparatorChar;
			getFile(absPath, root, doc);
			// Assumes the update element already has count and version attributes; they are
			// overwritten, not created.
			doc.SelectSingleNode("update").Attributes["count"].Value=filecount.ToString();
			doc.Save(Application.StartupPath + "\\o2oupdate.xml");
			MessageBox.Show("发布成功！");
			this.Close();
		}
		private void getFile(string path, XmlNode xn, XmlDocument xd)
		{
			string[] filenamelist=Directory.GetFiles(path);
			string[] dirnamelist = Directory.GetDirectories(path);
			// A folder's files are listed before recursing into its subfolders, so entries come
			// out depth-first.
			for(int i=0;i<filenamelist.Length;i++)
			{				
				filecount = filecount + 1;
				FileInfo finfo=new FileInfo(filenamelist[i]);
				System.Xml.XmlElement xe=xd.CreateElement("file");
				xe.SetAttribute("name",finfo.Name);
				// Relative path relies on the scanned path starting with absPath; the trailing
				// platform separator in absPath makes entries come out like "sub\a.dll" with no
				// leading separator.
				xe.SetAttribute("virname", finfo.FullName.Replace(absPath,""));
				xe.SetAttribute("size",finfo.Length.ToString());
				xe.SetAttribute("lastwritedate",finfo.LastWriteTime.ToString());
				xe.SetAttribute("version",FileVersionInfo.GetVersionInfo(finfo.FullName).FileVersion);
				xn.AppendChild(xe);
				// The match ignores case and checks every subfolder, so if several o2o.exe files
				// exist, the last one scanned sets the version.
				if(finfo.Name.ToLower()=="o2o.exe")
				{
					xd.SelectSingleNode("update").Attributes["version"].Value = FileVersionInfo.GetVersionInfo(finfo.FullName).FileVersion;
				}
			}
			for (int i = 0; i < dirnamelist.Length; i++)
			{
				getFile(dirnamelist[i],xn,xd);
			}
		}


		/// <summary>
		/// 清理所有正在使用的资源。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
                if(components != null)
                {
                    components.Dispose();
                }
            }
			base.Dispose( disposing );
        }

		#region Windows 窗体设计器生成的代码
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmPublish));
			this.button1 = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// button1
			// 
			this.button1.Location = new System.Drawing.Point(65, 33);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(83, 42);
			this.button1.TabIndex = 0;
			this.button1.Text = "发布";
			this.button1.UseVisualStyleBackColor = true;
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// frmPublish
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(220, 126);
			this.Controls.Add(this.button1);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "frmPublish";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "O2O发布更新";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
