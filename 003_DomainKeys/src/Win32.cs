/*
 * Declares two P/Invoke overloads of crypt32's CryptDecodeObject. One writes into a managed byte
 * array, and the other takes a raw pointer, so a caller can pass IntPtr.Zero to ask only for the
 * size it needs.
 */
using System;
using System.Runtime.InteropServices;		//marshaling

namespace DomainKeys
{
	public class Win32
	{
		[DllImport("crypt32.dll")]
		public static extern bool CryptDecodeObject(
			uint CertEncodingType,
			uint lpszStructType,
			byte[] pbEncoded,
			uint cbEncoded,
			uint flags,
			[In, Out] byte[] pvStructInfo,
			ref uint cbStructInfo
			);

		[DllImport("crypt32.dll")]
		public static extern bool CryptDecodeObject(
			uint CertEncodingType,
			uint lpszStructType,
			byte[] pbEncoded,
			uint cbEncoded,
			uint flags,
			IntPtr pvStructInfo,
			ref uint cbStructInfo
			);
	}
}
