/*
 * Reports the display scale factor as the screen's horizontal dots per inch divided by 96, the dpi
 * that counts as 100%. GetScaleFactor borrows the desktop window's device context, reads its
 * LOGPIXELSX capability and releases the context again. BrowserWindow multiplies requested dialog
 * sizes by the result.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Alrarix.Qcef
{
	/// <summary>
	/// Tool class to indicate if the monitor is configured to high dpi.
	/// 100% scale means no dpi problem.
	/// If something is not 100% scale, it may become smaller or bigger.
	/// </summary>
	public class ScreenCapture
	{
		/// <summary>
		/// Gets the handle to the device context (DC) for a specified window handle
		/// </summary>
		/// <param name="windowHandle">A handle to the window whose DC is to be retrieved.
		/// If this value is null, GetDC retrieves the DC for the entire screen.</param>
		/// <returns>If the function succeeds, the return value is the handle to the DC
		/// for the specified window. If the function fails, the return value is null.</returns>
		[DllImport("user32.dll", EntryPoint = "GetDC", ExactSpelling = true, SetLastError = true)]
		private static extern IntPtr GetDC(IntPtr windowHandle);

		/// <summary>
		/// Retrieves device-specific information about a device
		/// </summary>
		/// <param name="display">Device context</param>
		/// <param name="nIndex">Index of capability to be returned.</param>
		[DllImport("gdi32.dll")]
		private static extern int GetDeviceCaps(IntPtr display, int nIndex);

		/// <summary>
		/// This function retrieves a handle to the desktop window.
		/// </summary>
		/// <returns>The handle to the desktop window.</returns>
		[DllImport("user32.dll", EntryPoint = "GetDesktopWindow")]
		private static extern IntPtr GetDesktopWindow();

		/// <summary>
		/// Releases a device context (DC), freeing it for use by other applications. 
		/// The effect of ReleaseDC depends on the type of device context. It frees only common and window device contexts. 
		/// It has no effect on class or private device contexts.
		/// hWnd Handle to the window whose DC is to be released.
		/// </summary>
		/// <param name="windowHandle">Handle to the window whose DC is to be released</param>
		/// <param name="hDC">Handle to the DC to be released</param>
		[DllImport("user32.dll", EntryPoint = "ReleaseDC", ExactSpelling = true)]
		private static extern IntPtr ReleaseDC(IntPtr windowHandle, IntPtr hDC);

		/// <summary>
		/// Use this api to get the dpi of the current device
		/// </summary>
		/// <returns>Scale-factor of the screen, i.e. 1.0 for 100%, 2.0 for 200%</returns>
		public static float GetScaleFactor()
		{
			// The desktop window's context describes the screen rather than any one form.
			IntPtr windowHandle = GetDesktopWindow();
			IntPtr displayDC = GetDC(windowHandle);
			// GDI index for logical pixels per inch along the width of the screen.
			const int LOGPIXELSX = 88;
			// Integer dpi over a float divisor gives a fractional factor: 96 gives 1.0, 120 gives
			// 1.25 and 144 gives 1.5.
			float dpiScaling = GetDeviceCaps(displayDC, LOGPIXELSX) / 96.0f;
			// Each GetDC is paired with this release, so repeated calls do not pile up device
			// contexts.
			ReleaseDC(windowHandle, displayDC);

			return dpiScaling;
		}

	}

}
