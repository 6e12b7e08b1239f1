/*
 * A user control that shows a page by creating the native browser on its own window handle once it
 * loads. It keeps the browser sized to the control by forwarding every resize through QcefApi. The
 * url passed to the constructor is held by the Load handler.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


namespace Alrarix.Qcef
{
	/// <summary>
	/// TaskPane class to add QCEF html content on the windows form
	/// </summary>
	public class TaskPane : UserControl
	{
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Constructor to create the TaskPane with the URL to show as its content
		/// </summary>
		/// <param name="url"></param>
		public TaskPane(String url)
		{
			InitializeComponent();
			// The lambda captures url. By the time Load fires the handle exists and is not zero,
			// so CreateBrowser attaches the browser to this control instead of opening a dialog.
			this.Load += (object sender, EventArgs e) => OnLoad(sender, e, url);
			this.Resize += new EventHandler(OnResize);
		}

		/// <summary>
		/// Handling the Resize here, so that the host applications need not 
		/// to call any api to resize the browser
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnResize(object sender, EventArgs e)
		{
			// Forwards every size change, so the browser follows docking and layout changes of the
			// host form without further calls.
			QcefApi.GetInstance().OnResize(this.Handle);
		}

		/// <summary>
		/// Creating the Chromium web-browser on the hwnd of the usercontrol
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		/// <param name="url"></param>
		private void OnLoad(object sender, EventArgs e, String url)
		{
			QcefApi.GetInstance().CreateBrowser(this.Handle, url);
		}

		/// <summary>
		/// Disposes the control
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Initializes the control
		/// </summary>
		private void InitializeComponent()
		{
			components = new Container();
			AutoScaleMode = AutoScaleMode.Font;
		}
	}
}
