/*
 * Public entry point for hosts: QcefApi is a lazily created singleton that starts and stops the
 * native browser layer, registers api callbacks and forwards most calls unchanged to
 * QcefApiWrapper. InitCEF must come first. It points the DLL search path at the native folder and
 * starts a 5 ms UI-thread timer that keeps running the native layer's pending tasks. DeInitQCEF
 * closes the browsers, keeps pumping messages for two seconds, stops the timer and only then
 * deinitializes. HostApplications holds host component strings.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Reflection;


namespace Alrarix.Qcef
{
	/// <summary>
	/// Names of the known host applications
	/// </summary>
	public sealed class HostApplications
	{
		/// <summary>
		/// Values for the hostComponent and hostApp arguments; ApiHandlers prefixes its second
		/// namespace with the value it is given.
		/// </summary>
		public const String HOST_APPLICATION_GARRITOR = "alrarix.app.xpress";
		public const String HOST_APPLICATION_ALRARIX_COPYDESK = "alrarix.app.copydesk";
		public const String HOST_APPLICATION_MICROSOFT_EXCEL = "microsoft.app.excel";
		public const String HOST_APPLICATION_MICROSOFT_POWERPOINT = "microsoft.app.powerpoint";
		public const String HOST_APPLICATION_MICROSOFT_WORD = "microsoft.app.word";
		public const String HOST_APPLICATION_QCEF_NET_CLIENT = "alrarix.app.qcef.net.client";
	}

	/// <summary>
	/// Public QCEF API class
	/// All the C api calls are wrapped in this class
	/// </summary>
	public class QcefApi
	{
		private static QcefApi mInstance;
		private delegate void SafeDialogClose();
		private Dictionary<String, APIHandler> mAPIhandlers = new Dictionary<string, APIHandler>();

		public static QcefApi GetInstance()
		{
			if (null == mInstance)
			{
				mInstance = new QcefApi();
			}
			return mInstance;
		}

		Timer mTimer;
		private void StartTimer()
		{
			// One timer serves every InitCEF: a later call restarts it rather than adding another.
			if (mTimer == null)
			{
				// A WinForms timer ticks on the thread that created it, through that thread's
				// message loop, so StartTimer must be called on the UI thread.
				mTimer = new Timer();
				mTimer.Tick += OnTimerEvent;
				mTimer.Interval = 5;
			}
			mTimer.Start();
		}

		private void OnTimerEvent(Object source, EventArgs e)
		{
			// The tasks run from the message loop rather than inside Tick: a request may open a modal
			// window whose page needs the timer too, and Mono does not fire a timer while its Tick runs.
			System.Threading.SynchronizationContext.Current.Post(state => QcefApiWrapper.CefExecutePendingTasks(), null);
		}


		/// <summary>
		/// Initializes CEF and starts the timer that runs its pending tasks
		/// </summary>
		/// <param name="qcefPath">Folder of the native QCEF binaries; empty to use the qcef folder beside this assembly</param>
		/// <param name="hostApp"></param>
		/// <returns></returns>
		public int InitCEF(System.String qcefPath, System.String hostApp)
		{
			// Only the empty string selects the default; null is passed on unchanged. The default
			// replaces the assembly's file name in its own location with qcef, so C:\app\Lib.dll
			// becomes C:\app\qcef; every occurrence of that name in the path is replaced.
			if (System.String.Empty == qcefPath)
			{
				qcefPath = Assembly.GetExecutingAssembly().Location;
				System.String assemblyName = Assembly.GetExecutingAssembly().GetName().Name + ".dll";
				qcefPath = qcefPath.Replace(assemblyName, "qcef");
			}

			// Set before the native InitCEF call loads the wrapper from this folder.
			QcefApiWrapper.SetDllDirectory(qcefPath);
			// The language code is fixed; callers cannot choose it.
			String langCode = "en-US";
			// The timer starts before native initialization, but its first tick cannot run until
			// this call has returned to the message loop.
			StartTimer();
			return QcefApiWrapper.InitCEF(qcefPath, langCode, hostApp);
		}

		/// <summary>
		/// The common deinitialization method
		/// It will close all the browser controls and do the de-Initialization of CEF
		/// </summary>
		/// <returns></returns>
		public int DeInitQCEF()
		{
			//Close all the browsers if there are any
			CloseAllBrowsers();

			//After all the browsers are closed by default we are waitiing for 2 more seconds
			//for other active processes to get closed. Messages and the pending-task timer keep
			//running meanwhile, so that the browsers can finish closing.
			DateTime waitEnd = DateTime.Now.AddSeconds(2);
			// At 5 ms per round the loop runs about 400 rounds; the sleep keeps it from spinning
			// the processor between DoEvents calls.
			while (DateTime.Now < waitEnd)
			{
				Application.DoEvents();
				System.Threading.Thread.Sleep(5);
			}

			//No pending tasks run once CEF is deinitialized; InitCEF starts the timer again.
			if (mTimer != null)
				mTimer.Stop();

			//QCEF Deinit method. Host application to take care of this call
			return QcefApiWrapper.DeInitCEF();
		}

		/// <summary>
		/// API to create the browser instance and pass the hwnd on which it 
		/// should be drawn
		/// </summary>
		/// <param name="hwnd"></param>
		/// <param name="url"></param>
		/// <returns></returns>
		public int CreateBrowser(IntPtr hwnd, String url)
		{
			// A zero handle opens a modal BrowserWindow, which creates its own browser when it
			// loads; the call then blocks until that window closes. In both branches the result is
			// 0, and the native return value is not passed on.
			if (IntPtr.Zero == hwnd)
			{
				BrowserWindow myDialog = new BrowserWindow(url);
				myDialog.ShowDialog();
				Console.WriteLine("Dialog Closed");
			}
			else
			{
				QcefApiWrapper.CreateBrowser(hwnd, url);
			}

			return 0;
		}

		public void ShowDevTools()
		{
			// Passes browser id 0 and no window handle; the native layer decides what they select.
			QcefApiWrapper.ShowDevTools(0, IntPtr.Zero);
		}

		public void StartDebugger()
		{
			QcefApiWrapper.StartJSDebugger();
		}

		/// <summary>
		/// Registers an api callback inside the native layer
		/// </summary>
		/// <param name="apiNameSpace">Host component name evaluated using QcefApi.HostApplications for default applications</param>
		/// <param name="handler"></param>
		public void RegisterApiHandler(String apiNameSpace, APIHandler handler)
		{
			//Adding additional safty to make sure there are no dangling pointers to delegates
			//A namespace registered again gets the new handler, here as in the native layer
			mAPIhandlers[apiNameSpace] = handler;
			QcefApiWrapper.RegisterAPIRequestHandler(apiNameSpace, handler);
		}

		public void RegisterCommonApiHandler(string hostComponent)
		{
			// Routes through ApiHandlers, so the common alrarix.qcef.net apis are registered under
			// both the plain and the host-prefixed namespace.
			ApiHandlers.GetInstance().RegisterApiHandler(hostComponent);
		}

		/// <summary>
		/// Executes the JavaScript code
		/// </summary>
		/// <param name="browserID"></param>
		/// <param name="code"></param>
		/// <param name="scriptUrl"></param>
		/// <param name="startLine"></param>
		public void ExecuteJavaScript(int browserID, String code, String scriptUrl, int startLine)
		{
			QcefApiWrapper.ExecuteJavaScript(browserID, code, scriptUrl, startLine);
		}

		public void SendMessageToBrowser(int browserID, String messageName, String messageInfo)
		{
			QcefApiWrapper.SendMessageToBrowser(browserID, messageName, messageInfo);
		}

		public void SendMessageToAllBrowsers(String messageName, String messageInfo)
		{
			QcefApiWrapper.SendMessageToAllBrowsers(messageName, messageInfo);
		}

		public void SetBootstarpPath(String path)
		{
			QcefApiWrapper.SetBootstrapPath(path);
		}

		public void OnResize(IntPtr hwnd)
		{
			QcefApiWrapper.OnResize(hwnd);
		}

		public int GetBrowserID(IntPtr hwnd)
		{
			return QcefApiWrapper.GetBrowserID(hwnd);
		}

		public void loadUrl(int browserID, String url)
		{
			QcefApiWrapper.LoadUrl(browserID, url);
		}

		public String GetCookie(String name)
		{
			return QcefApiWrapper.GetCookie(name);
		}

		public void DeleteCookie(String name)
		{
			QcefApiWrapper.DeleteCookie(name);
		}

		public void UpdateCookies()
		{
			QcefApiWrapper.UpdateCookies();
		}

		public String ExecuteRestRequest(String url, String method, String headers, String body)
		{
			return QcefApiWrapper.ExecuteRestRequest(url, method, headers, body);
		}	

		public int UploadFile(String filePath, String url, String method, String headers)
		{
			return QcefApiWrapper.UploadFile(filePath, url, method, headers);
		}

		public String DownloadFile(String url, String headers, String filePath)
		{
			return QcefApiWrapper.DownloadFile(url, headers, filePath);
		}

		/// <summary>
		/// Creates the TaskPane control that renders the Url
		/// Can be placed on a Form.
		/// </summary>
		/// <param name="url"></param>
		/// <returns></returns>
		public TaskPane CreateTaskPane(String url)
		{
			// The browser is not created here but when the control's Load event fires.
			return new TaskPane(url);
		}

		/// <summary>
		/// Gets the url (http/file) of the QCEF error page.
		/// </summary>
		/// <returns></returns>
		public String GetErrorPageUrl()
		{
			return QcefApiWrapper.GetErrorPageUrl();
		}

		/// <summary>
		/// Sets the error page url.
		/// </summary>
		/// <param name="url"></param>
		public void SetErrorPageUrl(String url)
		{
			QcefApiWrapper.SetErrorPageUrl(url);
		}

		public void CloseAllBrowsers()
		{
			QcefApiWrapper.CloseAllBrowsers();
		}

	}


}
