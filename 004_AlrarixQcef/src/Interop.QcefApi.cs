using System;
using System.Windows.Forms;

namespace Alrarix.Qcef
{
	/// <summary>
	/// Callback invoked by the native layer to handle an api request
	/// </summary>
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)]
	public delegate string APIHandler([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string apiName, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string apiParams);

	/// <summary>
	/// Wrapper interop calls
	/// </summary>
	class QcefApiWrapper
	{
		[System.Runtime.InteropServices.DllImport("kernel32.dll")]
		public static extern bool SetDllDirectory(string dllToLoad);

		[System.Runtime.InteropServices.DllImport("CEFWrapper.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
		public static extern int InitCEF([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)]string qcefPath, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)]string langCode, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)]string hostApp);
		[System.Runtime.InteropServices.DllImport("CEFWrapper.dll")]
		public static extern int DeInitCEF();
		[System.Runtime.InteropServices.DllImport("CEFWrapper.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
		public static extern int CreateBrowser(IntPtr hwnd, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)]string url);
		[System.Runtime.InteropServices.DllImport("CEFWrapper.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
		public static extern int LoadUrl(int browserId, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)]string url);
		[System.Runtime.InteropServices.DllImport("CEFWrapper.dll")]
		public static extern void CloseBrowser(IntPtr hwnd);
		[System.Runtime.InteropServices.DllImport("CEFWrapper.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
		public static extern bool ExecuteJavaScript(int browserId, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)]string code, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)]string scriptUrl, int startLine);
		[System.Runtime.InteropServices.DllImport("CEFWrapper.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
		public static extern bool SendMessageToBrowser(int browserId, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string messageName, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string messageInfo);
		[System.Runtime.InteropServices.DllImport("CEFWrapper.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
		public static extern bool SendMessageToAllBrowsers([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string messageName, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string messageInfo);
		[System.Runtime.InteropServices.DllImport("CEFWrapper.dll")]
		public static extern void OnResize(IntPtr hWnd);
		[System.Runtime.InteropServices.DllImport("CEFWrapper.dll")]
		public static extern void CloseAllBrowsers();
		[System.Runtime.InteropServices.DllImport("CEFWrapper.dll")]
		public static extern void ShowDevTools(int browserID, IntPtr hwnd);
		[System.Runtime.InteropServices.DllImport("CEFWrapper.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
		public static extern void RegisterAPIRequestHandler([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string apiNameSpace, APIHandler handler);
		[System.Runtime.InteropServices.DllImport("CEFWrapper.dll")]

		public static extern void CefExecutePendingTasks();
		[System.Runtime.InteropServices.DllImport("CEFWrapper.dll")]

		public static extern void StartJSDebugger();
		[System.Runtime.InteropServices.DllImport("CEFWrapper.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode)]

		public static extern void SetBootstrapPath([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string path);
		[System.Runtime.InteropServices.DllImport("CEFWrapper.dll")]
		
		public static extern int GetBrowserID(IntPtr hwnd);
		[System.Runtime.InteropServices.DllImport("CEFWrapper.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode)]

		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)]
		public static extern string GetCookie([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string name);
		[System.Runtime.InteropServices.DllImport("CEFWrapper.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode)]

		public static extern void DeleteCookie([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string name);
		[System.Runtime.InteropServices.DllImport("CEFWrapper.dll")]

		public static extern void UpdateCookies();
		[System.Runtime.InteropServices.DllImport("CEFWrapper.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode)]

		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)]
		public static extern string ExecuteRestRequest([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string url,
			[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string method,
			[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string headers,
			[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string body);
		[System.Runtime.InteropServices.DllImport("CEFWrapper.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode)]

		public static extern int UploadFile([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string filePath,
											[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string url,
											[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string method,
											[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string headers);
		[System.Runtime.InteropServices.DllImport("CEFWrapper.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
		
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)]
		public static extern string DownloadFile([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string url,
											        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string headers,
											        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string filePath);
		[System.Runtime.InteropServices.DllImport("CEFWrapper.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode)]

		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)]
		public static extern string GetErrorPageUrl();

		[System.Runtime.InteropServices.DllImport("CEFWrapper.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
		public static extern void SetErrorPageUrl([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string url);
	}
}

namespace Alrarix.Qcef.Rest
{
	/// <summary>
	/// Return type for the Rest APIs
	/// </summary>
	enum UrlRequestStatus
	{
		URS_UNKNOWN = 0,
		URS_SUCCESS = 1,
		URS_IO_PENDING = 2,
		URS_CANCELED = 3,
		URS_FAILED = 4,
	}
}
