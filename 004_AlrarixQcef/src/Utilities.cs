/*
 * Gives code outside the library a static way to open a modal browser dialog. The call goes to the
 * ApiHandlers singleton, which adds the hostComponent query value, blocks until the window closes
 * and returns its response.
 */
using System;

namespace Alrarix.Qcef
{
	/// <summary>
	/// Public Utilities helper class
	/// </summary>
	public class Utilities
	{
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
		public static string OpenDialog(string url, string windowName, int width, int height,
			bool resizable, bool titlebar, int showDelay = 0, Func<string, bool> onCloseHandler = null)
		{
			// onCloseHandler receives each response that is neither empty nor {} and returns false
			// to keep the dialog open; null lets every close through.
			return ApiHandlers.GetInstance().OpenDialog(url, windowName, width, height, resizable, titlebar, showDelay, onCloseHandler);
		}
	}
}
