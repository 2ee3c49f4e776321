using System;
using System.Windows.Forms;

namespace DortalixSDK
{
	/// <summary>
	///   The desktop as the owner of the SDK's dialogs (an owner handle of zero).
	/// </summary>
	public sealed class DesktopWindow : IWin32Window
	{
		private static DesktopWindow mInstance = new DesktopWindow();

		private DesktopWindow()
		{
		}

		public static IWin32Window Instance
		{
			get
			{
				return mInstance;
			}
		}

		public IntPtr Handle
		{
			get
			{
				return IntPtr.Zero;
			}
		}
	}
}
