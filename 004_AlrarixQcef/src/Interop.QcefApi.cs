/*
 * Declares the managed signatures of the native browser wrapper and the callback type it calls
 * back with. QcefApiWrapper only binds entry points: QcefApi wraps them for callers, and
 * BrowserWindow and ApiHandlers call some of them directly. Strings cross as UTF-16 pointers in
 * both directions. A browser is addressed either by the window handle it draws on or by an integer
 * id that GetBrowserID maps from such a handle. UrlRequestStatus names the outcomes of REST
 * requests.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Alrarix.Qcef
{
	/// <summary>
	/// Callback invoked by the native layer to handle an api request
	/// </summary>
	[return: MarshalAs(UnmanagedType.LPWStr)]
	public delegate string APIHandler([MarshalAs(UnmanagedType.LPWStr)] string apiName, [MarshalAs(UnmanagedType.LPWStr)] string apiParams);

	/// <summary>
	/// Wrapper interop calls
	/// </summary>
	class QcefApiWrapper
	{
		/// <summary>
		/// Adds a folder to the Windows DLL search path. It must run before the first call into
		/// CEFWrapper.dll, because that library is located and loaded only on first use; this is
		/// why QcefApi.InitCEF calls it first.
		/// </summary>
		[DllImport("kernel32.dll")]
		public static extern bool SetDllDirectory(string dllToLoad);

		/// <summary>
		/// hostApp is the host component string; the callers shown always pass en-US as langCode.
		/// </summary>
		[DllImport("CEFWrapper.dll", CharSet = CharSet.Unicode)]
		public static extern int InitCEF([MarshalAs(UnmanagedType.LPWStr)]string qcefPath, [MarshalAs(UnmanagedType.LPWStr)]string langCode, [MarshalAs(UnmanagedType.LPWStr)]string hostApp);
		[DllImport("CEFWrapper.dll")]
		public static extern int DeInitCEF();
		[DllImport("CEFWrapper.dll", CharSet = CharSet.Unicode)]
		public static extern int CreateBrowser(IntPtr hwnd, [MarshalAs(UnmanagedType.LPWStr)]string url);
		[DllImport("CEFWrapper.dll", CharSet = CharSet.Unicode)]
		public static extern int LoadUrl(int browserId, [MarshalAs(UnmanagedType.LPWStr)]string url);
		[DllImport("CEFWrapper.dll")]
		public static extern void CloseBrowser(IntPtr hwnd);
		[DllImport("CEFWrapper.dll", CharSet = CharSet.Unicode)]
		public static extern bool ExecuteJavaScript(int browserId, [MarshalAs(UnmanagedType.LPWStr)]string code, [MarshalAs(UnmanagedType.LPWStr)]string scriptUrl, int startLine);
		[DllImport("CEFWrapper.dll", CharSet = CharSet.Unicode)]
		public static extern bool SendMessageToBrowser(int browserId, [MarshalAs(UnmanagedType.LPWStr)] string messageName, [MarshalAs(UnmanagedType.LPWStr)] string messageInfo);
		[DllImport("CEFWrapper.dll", CharSet = CharSet.Unicode)]
		public static extern bool SendMessageToAllBrowsers([MarshalAs(UnmanagedType.LPWStr)] string messageName, [MarshalAs(UnmanagedType.LPWStr)] string messageInfo);
		[DllImport("CEFWrapper.dll")]
		public static extern void OnResize(IntPtr hWnd);
		[DllImport("CEFWrapper.dll")]
		public static extern void CloseAllBrowsers();
		[DllImport("CEFWrapper.dll")]
		public static extern void ShowDevTools(int browserID, IntPtr hwnd);
		/// <summary>
		/// This is the only entry point declared Cdecl. The native side keeps the function pointer
		/// made from the handler delegate, so that delegate must stay referenced from managed code
		/// for as long as the namespace is registered.
		/// </summary>
		[DllImport("CEFWrapper.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
		public static extern void RegisterAPIRequestHandler([MarshalAs(UnmanagedType.LPWStr)] string apiNameSpace, APIHandler handler);
		/// <summary>
		/// Runs the work the native layer has queued; QcefApi calls it every few milliseconds from
		/// a timer on the UI thread.
		/// </summary>
		[DllImport("CEFWrapper.dll")]

		public static extern void CefExecutePendingTasks();
		[DllImport("CEFWrapper.dll")]

		public static extern void StartJSDebugger();
		[DllImport("CEFWrapper.dll", CharSet = CharSet.Unicode)]

		public static extern void SetBootstrapPath([MarshalAs(UnmanagedType.LPWStr)] string path);
		[DllImport("CEFWrapper.dll")]
		
		public static extern int GetBrowserID(IntPtr hwnd);
		/// <summary>
		/// The marshaller turns a returned wide string into a managed string; a null pointer gives
		/// null.
		/// </summary>
		[DllImport("CEFWrapper.dll", CharSet = CharSet.Unicode)]

		[return: MarshalAs(UnmanagedType.LPWStr)]
		public static extern string GetCookie([MarshalAs(UnmanagedType.LPWStr)] string name);
		[DllImport("CEFWrapper.dll", CharSet = CharSet.Unicode)]

		public static extern void DeleteCookie([MarshalAs(UnmanagedType.LPWStr)] string name);
		[DllImport("CEFWrapper.dll")]

		public static extern void UpdateCookies();
		[DllImport("CEFWrapper.dll", CharSet = CharSet.Unicode)]

		[return: MarshalAs(UnmanagedType.LPWStr)]
		public static extern string ExecuteRestRequest([MarshalAs(UnmanagedType.LPWStr)] string url,
			[MarshalAs(UnmanagedType.LPWStr)] string method,
			[MarshalAs(UnmanagedType.LPWStr)] string headers,
			[MarshalAs(UnmanagedType.LPWStr)] string body);
		[DllImport("CEFWrapper.dll", CharSet = CharSet.Unicode)]

		public static extern int UploadFile([MarshalAs(UnmanagedType.LPWStr)] string filePath,
											[MarshalAs(UnmanagedType.LPWStr)] string url,
											[MarshalAs(UnmanagedType.LPWStr)] string method,
											[MarshalAs(UnmanagedType.LPWStr)] string headers);
		[DllImport("CEFWrapper.dll", CharSet = CharSet.Unicode)]
		
		[return: MarshalAs(UnmanagedType.LPWStr)]
		public static extern string DownloadFile([MarshalAs(UnmanagedType.LPWStr)] string url,
											        [MarshalAs(UnmanagedType.LPWStr)] string headers,
											        [MarshalAs(UnmanagedType.LPWStr)] string filePath);
		[DllImport("CEFWrapper.dll", CharSet = CharSet.Unicode)]

		[return: MarshalAs(UnmanagedType.LPWStr)]
		public static extern string GetErrorPageUrl();

		[DllImport("CEFWrapper.dll", CharSet = CharSet.Unicode)]
		public static extern void SetErrorPageUrl([MarshalAs(UnmanagedType.LPWStr)] string url);
	}
}

namespace Alrarix.Qcef.Rest
{
	/// <summary>
	/// Return type for the Rest APIs
	/// </summary>
	enum UrlRequestStatus
	{
		/// <summary>
		/// The explicit numbers fix each member's integer value, so reordering or inserting members
		/// does not change them.
		/// </summary>
		URS_UNKNOWN = 0,
		URS_SUCCESS = 1,
		URS_IO_PENDING = 2,
		URS_CANCELED = 3,
		URS_FAILED = 4,
	}
}
