/*
 * Builds a fixed-size About dialog in code: a label with the program's name and its assembly
 * version, and an OK button that ends the dialog with an OK result when clicked or when Enter is
 * pressed.
 */
using System;
using System.Windows.Forms;

namespace Configurator
{
	/// <summary>
	/// The Help > About dialog: the program's name and version, closed by OK.
	/// </summary>
	public class AboutForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblAbout;
		private System.Windows.Forms.Button btnOK;

		public AboutForm()
		{
			this.lblAbout = new System.Windows.Forms.Label();
			this.btnOK = new System.Windows.Forms.Button();
			// Layout is held off while controls are set up, so the form is not laid out again
			// after each change.
			this.SuspendLayout();
			// 
			// lblAbout
			// 
			this.lblAbout.Location = new System.Drawing.Point(12, 12);
			this.lblAbout.Name = "lblAbout";
			this.lblAbout.Size = new System.Drawing.Size(260, 40);
			// The version is read at run time from the assembly's metadata, so it follows the
			// build. The \n puts it on a second line, which the 40-pixel label height leaves room
			// for.
			this.lblAbout.Text = "MCP2200 Configuration Utility\nVersion " + typeof(AboutForm).Assembly.GetName().Version;
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(197, 60);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.Text = "OK";
			// 
			// AboutForm
			// 
			this.AcceptButton = this.btnOK;
			this.ClientSize = new System.Drawing.Size(284, 95);
			this.Controls.Add(this.lblAbout);
			this.Controls.Add(this.btnOK);
			// A fixed border with no maximize or minimize box keeps the dialog at its 284 by 95
			// client size.
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AboutForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "About";
			this.ResumeLayout(false);
		}
	}
}
