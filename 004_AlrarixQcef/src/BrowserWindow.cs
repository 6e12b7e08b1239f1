/*
 * A form that hosts one native browser on its own window handle and carries the string answer of a
 * dialog. The Load handler registers the form on the ApiHandlers stack and creates the browser,
 * and SizeChanged forwards resizes. FormClosed pops the stack, closes the browser and stops the
 * delay timer, so Load and FormClosed must stay paired. CloseDialog writes the answer through
 * SetResponse, and the opener reads it with GetResponse after ShowDialog returns.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace Alrarix.Qcef
{
	/// <summary>
	/// A helper window to open the browser content
	/// </summary>
	internal class BrowserWindow : Form
	{
		/// <summary>
		/// Url to open
		/// </summary>
		String url;

		/// <summary>
		/// Response property of the Api handler
		/// </summary>
		string mApiResponse { get; set; }

		/// <summary>
		/// Timer to handle delayed show of window
		/// </summary>
		Timer mTimer { get; set; }

		/// <summary>
		/// Used when QcefApi.CreateBrowser gets no window handle. Size and border come from the
		/// designer values, and no delay timer is created.
		/// </summary>
		public BrowserWindow(String url)
		{
			this.url = url;
			InitializeComponent();
			mApiResponse = "";
		}

		public BrowserWindow(String url, String windowName, int width, int height,
			bool resizable, bool titlebar, int showDelay = 0)
		{
			InitializeComponent();
			this.url = url;

			this.Text = windowName;

			// Requested sizes are in 96-dpi units and are scaled to the screen: 800 by 700 at a
			// factor of 1.5 becomes 1200 by 1050.
			float scale = ScreenCapture.GetScaleFactor();

			this.Size = new Size((int)(width * scale), (int)(height * scale));

			mTimer = null;

			if (!resizable)
				this.FormBorderStyle = FormBorderStyle.FixedToolWindow;

			if (!titlebar)
			{
				this.Text = "";
				this.ControlBox = false;
			}

			// A delayed window loads its page while invisible. showDelay 2 gives a 2000 ms
			// interval, after which the tick makes the window opaque unless it has already been
			// disposed.
			if (showDelay > 0)
			{
				this.Opacity = 0;
				mTimer = new Timer();
				mTimer.Interval = showDelay * 1000;
				mTimer.Tick += (object sender, EventArgs args) => {
					if (!this.IsDisposed)
					{
						this.Opacity = 100;
					}
				};
				mTimer.Start();
			}

			mApiResponse = "";
		}

		public string GetResponse()
		{
			return mApiResponse;
		}

		public void SetResponse(string apiResponse)
		{
			mApiResponse = apiResponse;
		}

		/// <summary>
		/// onload of the form, we push the instance on stack in ApiHandler,
		/// so that later when anyone calls the getresponse api, the properties
		/// are set on the current instance to return back the response
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void BrowserWindow_Load(object sender, EventArgs e)
		{
			// Pushing happens before the browser is created, so a closeDialog request from this
			// page finds this window on top of the stack.
			ApiHandlers.GetInstance().PushDialog(this);
			QcefApiWrapper.CreateBrowser(this.Handle, url);
		}

		/// <summary>
		/// Handling the resize of window will be used to handle the resize of browser content
		/// Scaling etc.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void BrowserWindow_SizeChanged(object sender, EventArgs e)
		{
			QcefApiWrapper.OnResize(this.Handle);
		}

		/// <summary>
		/// When the window is closed, we remove the reference from stack
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void BrowserWindow_FormClosed(object sender, FormClosedEventArgs e)
		{
			ApiHandlers.GetInstance().PopDialog();
			// The browser is closed only after the window has left the stack.
			QcefApiWrapper.CloseBrowser(this.Handle);
			if (mTimer != null)
				mTimer.Stop();
		}

		/// <summary>
		/// UI specific code, not important for functionality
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

		#region Windows Form Designer generated code
		private System.ComponentModel.IContainer components = null;

		private void InitializeComponent()
		{
			this.SuspendLayout();
			//
			// BrowserWindow
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(1067, 554);
			this.Cursor = System.Windows.Forms.Cursors.Default;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
			this.Margin = new System.Windows.Forms.Padding(4);
			this.Name = "BrowserWindow";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Browse Content";
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.BrowserWindow_FormClosed);
			this.Load += new System.EventHandler(this.BrowserWindow_Load);
			this.SizeChanged += new System.EventHandler(this.BrowserWindow_SizeChanged);
			this.ResumeLayout(false);

		}

		#endregion
	}
}
