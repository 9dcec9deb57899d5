/*
 * Declares kernel32 imports: GetVersionEx under two managed names, one taking OSVersionInfo with
 * In/Out marshaling and one taking OSVersionInfo2 by ref, plus GetComputerName with
 * array-marshaled buffer and size.
 */
using System.Runtime.InteropServices;

namespace Spy
{
	public class LibWrap
	{
		[DllImport("kernel32", EntryPoint="GetVersionEx")]
		public static extern bool GetVersionEx([In,Out]OSVersionInfo osvi);
		[DllImport("kernel32", EntryPoint="GetVersionEx")]
		public static extern bool GetVersionEx2(
			ref OSVersionInfo2 osvi);
		[DllImport("kernel32", EntryPoint="GetComputerName")]
		public static extern bool GetComputerName(
			[MarshalAs(UnmanagedType.LPArray)]byte[] lpBuffer,
			[MarshalAs(UnmanagedType.LPArray)]int[] nSize);
		public LibWrap()
		{
		}
	}
}
