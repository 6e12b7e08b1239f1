/*
 * Serves the alrarix.qcef.net requests that pages send through the native layer, and opens modal
 * browser dialogs for the host. RegisterApiHandler gives one delegate to QcefApi under two
 * namespaces. The native side then calls ApiHandler with an api name and a JSON string, and the
 * switch passes that string to one private method, which parses it into a string dictionary and
 * answers with a string. Browser windows push themselves on the shared static stack when they load
 * and pop off it when they close, so the top of the stack is the open window that loaded last.
 * CloseDialog stores its answer on that window, and the OpenDialog call blocked in ShowDialog for
 * the same window reads it back.
 */
using System;
using System.Windows.Forms;
using System.Web.Script.Serialization;
using System.Collections.Generic;
using System.IO;
using System.ComponentModel;

namespace Alrarix.Qcef
{
	/// <summary>
	/// A collection of api handlers that provide common api for all the html applications
	/// and also to communicate with host application(like office, xpress) using our defined api
	/// </summary>
	class ApiHandlers
	{
		/// <summary>
		/// Singleton instance of ApiHandler
		/// </summary>
		private static ApiHandlers mInstance = null;

		/// <summary>
		/// Used to hold the native API handler
		/// </summary>
		private APIHandler mHandler = null;

		/// <summary>
		/// Stack to hold the multiple browser windows
		/// </summary>
		private static Stack<BrowserWindow> mDialogs = null;

		/// <summary>
		/// Host component calling QCEF
		/// </summary>
		private string mHostComponent = null;

		/// <summary>
		/// Returns the instance of ApiHandlers
		/// This is a singleton class
		/// </summary>
		/// <returns>ApiHandlers</returns>
		public static ApiHandlers GetInstance()
		{
			// The stack is created together with the instance, so PushDialog, PopDialog and
			// CloseDialog need GetInstance to have run first; every caller shown reaches them
			// through it.
			if (null == mInstance)
			{
				mInstance = new ApiHandlers();
				mDialogs = new Stack<BrowserWindow>();
			}
			return mInstance;
		}

		/// <summary>
		/// Pushes the browser window on the stack
		/// </summary>
		/// <param name="myDialog"></param>
		public void PushDialog(BrowserWindow myDialog)
		{
			mDialogs.Push(myDialog);
		}

		/// <summary>
		/// Pops the browser window
		/// </summary>
		public void PopDialog()
		{
			mDialogs.Pop();
		}

		/// <summary>
		/// Registers the common api handler to handle the alrarix.qcef.net apis
		/// For example:
		/// alrarix.net.openDialog({"url":"someurl", "windowName":"Open", 
		/// "width":800, "height":700, "resizable":true, "titlebar":true, "showDelay":2 });
		/// alrarix.net.closeDialog ({"btn":"OK"});
		/// </summary>
		/// <param name="hostComponent">Host component - alrarix.app.xpress, alrarix.app.qcef.net.client, etc defined in HostApplications</param>
		/// <returns>int</returns>
		public int RegisterApiHandler(string hostComponent)
		{
			// Stored for the public OpenDialog, which appends it to every dialog url as the
			// hostComponent query value.
			mHostComponent = hostComponent;

			// The delegate is held in a field, as QcefApi also holds it, so the object behind the
			// function pointer kept by the native layer stays reachable for the garbage collector.
			mHandler = ApiHandler;

			QcefApi.GetInstance().RegisterApiHandler("alrarix.qcef.net", mHandler);
			// The same delegate also answers a host-prefixed namespace: alrarix.app.xpress gives
			// alrarix.app.xpress/alrarix.qcef.net. The method returns 0 whatever the registrations
			// do.
			QcefApi.GetInstance().RegisterApiHandler(hostComponent + "/alrarix.qcef.net", mHandler);
			return 0;
			
		}

		/// <summary>
		/// Api callback on the native side.
		/// This method is registered as an callback on the native side.
		/// It handles the following Apis in alrarix.qcef.net namespace
		/// 1. JSCloseDialog
		/// 2. JSOpenDialog
		/// 3. JSAlert
		/// 4. JSConfirm
		/// 5. JSReadDir
		/// 6. JSPickFolder
		/// 7. JSPutFile
		/// 8. JSUnZipFile
		/// Developer can add their own apis and can be called from java script or
		/// HTML applciations as explained above using alrarix.net.* apis
		/// </summary>
		/// <param name="apiName">Name of the API to be executed</param>
		/// <param name="apiParams">Params passed from html or javascript application</param>
		/// <returns>Response for the api call</returns>
		/// 
		private string ApiHandler(string apiName, string apiParams)
		{
			try
			{
				Console.WriteLine("\nCallback called with param: " + apiParams);

				// Names are matched exactly and case-sensitively. An unknown name gets the text
				// below instead of an exception, and anything a handler throws without catching is
				// returned as its full text.
				switch (apiName)
				{
					case "JSCloseDialog": return CloseDialog(apiParams);
					case "JSOpenDialog": return OpenDialog(apiParams);
					case "JSAlert": return JSAlert(apiParams);
					case "JSConfirm": return JSConfirm(apiParams);
					case "JSReadDir": return ReadDir(apiParams);
					case "JSPickFolder": return PickFolder(apiParams);
					case "JSPutFile": return PutFile(apiParams);
					case "JSUnZipFile": return UnZipFile(apiParams);
				}
				return "API Handler not found";
			}
			catch (Exception e1)
			{
				Console.WriteLine(e1);
				return e1.ToString();
			}
		}

		private delegate string SafeDialogClose(string apiResponse);
		private string CloseDialog(String apiResponse)
		{
			try
			{
				// Peek on an empty stack throws; the catch below logs it and the call still
				// returns its input.
				BrowserWindow myDialog = mDialogs.Peek();
				// The native callback may arrive off the UI thread. Invoke re-enters this method
				// on the window's thread, where InvokeRequired is false and the else branch runs,
				// and it blocks until that branch has finished.
				if (myDialog.InvokeRequired)
				{
					SafeDialogClose scb = new SafeDialogClose(CloseDialog);
					myDialog.Invoke(scb, new object[] { apiResponse });
				}
				else
				{
					// The response is stored before Close so that FormClosing handlers, and the
					// OpenDialog waiting in ShowDialog, can read it. Close then fires FormClosed,
					// which pops this window from the stack.
					myDialog.SetResponse(apiResponse);
					myDialog.Close();
				}
			}
			catch (Exception e1)
			{
				Console.WriteLine(e1);
			}
			// The page gets back the same JSON it sent, for example {"btn":"OK"}.
			return apiResponse;
		}

		private string OpenDialog(string apiParams)
		{
			try
			{
				JavaScriptSerializer jss = new JavaScriptSerializer();
				// Every value is read as a string and converted below. A value that does not
				// convert, such as width "wide", throws, and the method answers an empty string.
				Dictionary<string, string> json = jss.Deserialize<Dictionary<string, string>>(apiParams);

				// Keys that are missing keep these defaults: empty url, title Open from Server,
				// 800 by 700, fixed border, title bar shown and no delay.
				string url = "";
				if (json.ContainsKey("url"))
					url = json["url"];

				string windowName = "Open from Server";
				if (json.ContainsKey("windowName"))
					windowName = json["windowName"];

				int width = 800;
				if (json.ContainsKey("width"))
					width = Convert.ToInt32(json["width"]);

				int height = 700;
				if (json.ContainsKey("height"))
					height = Convert.ToInt32(json["height"]);

				bool resizable = false;
				if (json.ContainsKey("resizable"))
					resizable = Convert.ToBoolean(json["resizable"]);

				bool titlebar = true;
				if (json.ContainsKey("titlebar"))
					titlebar = Convert.ToBoolean(json["titlebar"]);

				int showDelay = 0;
				if (json.ContainsKey("showDelay"))
					showDelay = Convert.ToInt32(json["showDelay"]);

				// Unlike the public overload, this uses the url as given, without a hostComponent
				// query value. ShowDialog blocks until the window closes, and the response set by
				// CloseDialog is read before the using block disposes the window.
				using (BrowserWindow myDialog = new BrowserWindow(url, windowName, width, height, resizable, titlebar, showDelay))
				{
					myDialog.ShowDialog();

					return myDialog.GetResponse();
				}
			}
			catch (Exception e1)
			{
				Console.WriteLine(e1);
			}
			return "";
		}

		/// <summary>
		/// Helper method to open dialog. This method can be called from anywhere to open
		/// a browser dialog window to show a custom HTML content
		/// </summary>
		/// <param name="url">Url of the HTML content to be rendered</param>
		/// <param name="windowName">Title to the dialog window</param>
		/// <param name="width">Width of the Dialog window</param>
		/// <param name="height">Height of teh Dialog widnow</param>
		/// <param name="resizable">tru/false, whether the window is resizable or not</param>
		/// <param name="titlebar">true/false - Whether to show/hide title bar of the window</param>
		/// <param name="showDelay">number of seconds to delay the window appear. !0 if needed</param>
		/// <returns>Response string that is received when the dialog is closed. Usually JSON string</returns>
		public string OpenDialog(string url, string windowName, int width, int height,
			bool resizable, bool titlebar, int showDelay = 0, Func<string, bool> onCloseHandler = null)
		{
			// The host component is appended as one more query value. page.html becomes
			// page.html?hostComponent=H, and page.html?a=1 becomes page.html?a=1&hostComponent=H.
			// Before RegisterApiHandler has run the value is empty, since concatenating null adds
			// nothing.
			if (url.Contains("?"))
				url += "&";
			else
				url += "?";
			url += "hostComponent=" + mHostComponent;

			BrowserWindow myDialog = new BrowserWindow(url, windowName, width, height, resizable, titlebar, showDelay);

			if (onCloseHandler != null)
			{
				// A close is vetoed only when a real response exists and the handler rejects it.
				// With {"btn":"OK"} and a handler that returns false, the response is cleared and
				// the window stays open for another try. An empty response, as from the close box,
				// or {} always lets the window close.
				myDialog.FormClosing += (object sender, FormClosingEventArgs args) => {
					var result = myDialog.GetResponse();

					if (!String.IsNullOrEmpty(result) && result != "{}" && !onCloseHandler(result))
					{
						myDialog.SetResponse("");
						args.Cancel = true;
						return;
					}
				};
				
			}

			// Blocks until the window is closed; the window pushes itself on the stack when it
			// loads.
			myDialog.ShowDialog();
			string response = myDialog.GetResponse();
			//A dialog shown modally is not disposed when it closes
			myDialog.Dispose();
			return response;
		}

		private string PickFolder(string apiParams)
		{
			try
			{

				JavaScriptSerializer jss = new JavaScriptSerializer();
				Dictionary<string, string> json = jss.Deserialize<Dictionary<string, string>>(apiParams);

				// The dialog opens at the desktop root with a new-folder button. title sets its
				// description and defaultFolder the preselected path, and the answer is the chosen
				// path or empty on cancel.
				FolderBrowserDialog fbd = new FolderBrowserDialog();
				fbd.RootFolder = Environment.SpecialFolder.Desktop;
				fbd.ShowNewFolderButton = true;

				if (json.ContainsKey("title"))
					fbd.Description = json["title"];

				if (json.ContainsKey("defaultFolder"))
					fbd.SelectedPath = json["defaultFolder"];

				if (fbd.ShowDialog() == DialogResult.OK)
					return fbd.SelectedPath;
				return "";
			}
			catch (Exception e2)
			{
				//No folder was chosen: the answer is empty, as when the dialog is cancelled
				Console.WriteLine(e2);
				return "";
			}
		}

		private string PutFile(string apiParams)
		{
			try
			{
				JavaScriptSerializer jss = new JavaScriptSerializer();
				Dictionary<string, string> json = jss.Deserialize<Dictionary<string, string>>(apiParams);

				// Only asks for a path: the chosen file name is returned and nothing is written
				// here. acceptTypes is used as a WinForms filter such as Text|*.txt; a malformed
				// filter throws on assignment and leads to the empty answer below.
				SaveFileDialog sfd = new SaveFileDialog();

				if (json.ContainsKey("title"))
					sfd.Title = json["title"];

				if (json.ContainsKey("defaultFolder"))
					sfd.InitialDirectory = json["defaultFolder"];

				if (json.ContainsKey("fileName"))
					sfd.FileName = json["fileName"];

				if (json.ContainsKey("acceptTypes"))
					sfd.Filter = json["acceptTypes"];
				if (sfd.ShowDialog() == DialogResult.OK)
					return sfd.FileName;
				return "";
			}
			catch (Exception e1)
			{
				//No file was chosen: the answer is empty, as when the dialog is cancelled
				Console.WriteLine(e1);
				return "";
			}
		}

		private string ReadDir(string apiParams)
		{
			try
			{
				JavaScriptSerializer jss = new JavaScriptSerializer();

				Dictionary<string, string> json = jss.Deserialize<Dictionary<string, string>>(apiParams);

				// path is required: without it the lookup throws and the answer is empty. Files
				// and folders are both listed, each prefixed with the given path, so path C:\data
				// serializes as {"files":["C:\data\a.txt","C:\data\sub"]}.
				string[] files = Directory.GetFileSystemEntries(json["path"]);

				ReadDirResponce rdr = new ReadDirResponce();
				rdr.files = files;

				return jss.Serialize(rdr);
			}
			catch (Exception e1)
			{
				Console.WriteLine(e1);
			}
			return "";
		}

		private string JSConfirm(string apiParams)
		{
			try
			{

				JavaScriptSerializer jss = new JavaScriptSerializer();
				Dictionary<string, string> json = jss.Deserialize<Dictionary<string, string>>(apiParams);

				string description = "";
				if (json.ContainsKey("description"))
					description = json["description"];


				string title = "";
				if (json.ContainsKey("title"))
					title = json["title"];

				// alertType 1 gives the information icon and 2 the error icon. Any other number
				// leaves no icon, and a value that is not a number throws.
				MessageBoxIcon alertType = MessageBoxIcon.None;
				if (json.ContainsKey("alertType"))
				{
					int alertTypeParam = Convert.ToInt32(json["alertType"]);
					switch (alertTypeParam)
					{
							//Info
						case 1:
							alertType = MessageBoxIcon.Information;
							break;

							//Error
						case 2:
							alertType = MessageBoxIcon.Error;
							break;
					}
				}

				DialogResult mbResult = MessageBox.Show(description, title, MessageBoxButtons.OKCancel, alertType);
				// The answer is the name of the pressed button, OK or Cancel.
				return mbResult.ToString();
			}
			catch (Exception e1)
			{
				Console.WriteLine(e1);
			}
			return "";
		}

		private string JSAlert(string apiParams)
		{
			try
			{

				JavaScriptSerializer jss = new JavaScriptSerializer();
				Dictionary<string, string> json = jss.Deserialize<Dictionary<string, string>>(apiParams);

				string description = "";
				if (json.ContainsKey("description"))
					description = json["description"];


				string title = "";
				if (json.ContainsKey("title"))
					title = json["title"];

				// Same mapping as JSConfirm, except that the default and any unmatched number give
				// the exclamation icon.
				MessageBoxIcon alertType = MessageBoxIcon.Exclamation;
				if (json.ContainsKey("alertType"))
				{
					int alertTypeParam = Convert.ToInt32(json["alertType"]);
					switch (alertTypeParam)
					{
							//Info
						case 1:
							alertType = MessageBoxIcon.Information;
							break;

							//Error
						case 2:
							alertType = MessageBoxIcon.Error;
							break;
					}
				}

				DialogResult mbResult = MessageBox.Show(description, title, MessageBoxButtons.OK, alertType);
				// Only an OK button is shown, so a successful call answers OK.
				return mbResult.ToString();
			}
			catch (Exception e1)
			{
				Console.WriteLine(e1);
			}
			return "";
		}

		private string UnZipFile(string apiParams)
		{
			try
			{

				JavaScriptSerializer jss = new JavaScriptSerializer();
				Dictionary<string, string> json = jss.Deserialize<Dictionary<string, string>>(apiParams);

				// Both keys are required; a missing one throws and is only logged.
				string zipFile = json["zipFile"];
				string zipFolder = json["zipFolder"];

				// Extraction runs only when the target folder does not exist yet and the archive
				// does; otherwise nothing happens. The answer is empty in every case.
				if (!Directory.Exists(zipFolder) && File.Exists(zipFile))
				{
					System.IO.Compression.ZipFile.ExtractToDirectory(zipFile, zipFolder);
				}
			}
			catch (Exception e1)
			{
				Console.WriteLine(e1);
			}
			return "";
		}

		/// <summary>
		/// Class used to hold the response of the JSReadDir api
		/// </summary>
		internal class ReadDirResponce
		{
			/// <summary>
			/// The lower-case property name becomes the JSON key, so pages read the result under
			/// files.
			/// </summary>
			public string[] files { get; set; }
		}
	}
}
