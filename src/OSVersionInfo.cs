/*
 * Two managed layouts of the Win32 OSVERSIONINFO record for GetVersionEx. The class form is passed
 * as a class reference and the struct form with ref. For either one, the caller sets
 * OSVersionInfoSize to the marshalled size before the call.
 */
using System.Runtime.InteropServices;

namespace Spy
{
	/// <summary>
	/// GetVersionEx 使用的 OSVERSIONINFO 结构（类方式传递）
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public class OSVersionInfo
	{
		public int OSVersionInfoSize;
		public int MajorVersion;
		public int MinorVersion;
		public int BuildNumber;
		public int PlatformId;
		/// <summary>
		/// VersionString maps to the record's fixed inline buffer of 128 characters.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst=128)]
		public string VersionString;
	}

	/// <summary>
	/// GetVersionEx 使用的 OSVERSIONINFO 结构（ref 结构方式传递）
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct OSVersionInfo2
	{
		public int OSVersionInfoSize;
		public int MajorVersion;
		public int MinorVersion;
		public int BuildNumber;
		public int PlatformId;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst=128)]
		public string VersionString;
	}
}
