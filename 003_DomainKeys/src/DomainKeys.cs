using System;
using System.Security;
using System.Security.Cryptography;

namespace DomainKeys
{
	/// <summary>
	/// enum defining possible test mode states for
	/// a given domain.
	/// </summary>
	public enum TestMode
	{
		None=0,
		Testing=1,
		Production=2
	}

	/// <summary>
	/// Status returned after verifying message
	/// </summary>
	public enum DomainKey_Status
	{
		/// <summary>
		/// The numeric values are explicit so casts to and from int stay stable.
		/// </summary>
		good			= 0,	// message signature OK
		bad				= 1,	// message signature revoked, not valid
		nokey			= 2,	// public key not found
		revoked			= 3,	// public key revoked
		nosignature		= 4,	// no signature present in the message
		badformat		= 5,	// bad selector or signature format
		nonparticipant	= 6,	// domain is not signing messages
		rejected		= 7,	// unknown error caused rejection
		error			= 8		// unknown error
	}
			
	/// <summary>
	/// Field order and widths define this struct's layout, so reordering or resizing fields changes
	/// any interop use of it.
	/// </summary>
	public struct PUBKEYBLOBHEADERS {
		public byte  bType;
		public byte  bVersion;
		public Int16 reserved;
		public UInt32 aiKeyAlg;
		public UInt32 magic;
		public UInt32 bitlen;
		public UInt32 pubexp;
	}

	/// <summary>
	/// Each cbData/pbData pair gives the byte count and the pointer to the data it describes.
	/// </summary>
	public struct CERT_PUBLIC_KEY_INFO {
		public IntPtr SubjPKIAlgpszObjId;
		public int SubjPKIAlgParameterscbData;
		public IntPtr SubjPKIAlgParameterspbData;

		public int PublicKeycbData;
		public IntPtr PublicKeypbData;
		public int PublicKeycUnusedBits;
	}
}
