using System;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
	/// <summary>
	/// A class with a methods for working with the .NET Framework Version 2.0 Global Assembly Cache (GAC).
	/// </summary>
	internal class GACInstall
	{
		/// <summary>
		/// Schemes for FUSION_INSTALL_REFERENCE.guidScheme; only the file-path scheme is used here.
		/// Install and uninstall must pass the same scheme and identifier, or the reference does
		/// not match.
		/// </summary>
		static readonly Guid FUSION_REFCOUNT_UNINSTALL_SUBKEY_GUID = new Guid(0x8cedc215, 0xac4b, 0x488b, 0x93, 0xc0, 0xa5, 0x0a, 0x49, 0xcb, 0x2f, 0xb8);
		static readonly Guid FUSION_REFCOUNT_FILEPATH_GUID = new Guid(0xb02f9d65, 0xfb77, 0x4f7a, 0xaf, 0xa5, 0xb3, 0x91, 0x30, 0x9f, 0x11, 0xc9);
		static readonly Guid FUSION_REFCOUNT_OPAQUE_STRING_GUID = new Guid(0x2ec93463, 0xb0c3, 0x45e1, 0x83, 0x64, 0x32, 0x7e, 0x96, 0xae, 0xa8, 0x56);
		static readonly Guid FUSION_REFCOUNT_MSI_GUID = new Guid(0x25df0fc1, 0x7f97, 0x4070, 0xad, 0xd7, 0x4b, 0x13, 0xbb, 0xfd, 0x7c, 0xb8);

		[DllImport("Fusion.dll", CharSet = CharSet.Auto)]
		internal static extern int CreateAssemblyCache([MarshalAsAttribute(UnmanagedType.Interface)]out IAssemblyCache ppAsmCache, uint dwReserved);

		[DllImport("Fusion.dll", CharSet=CharSet.Auto)]
		internal static extern int CreateAssemblyNameObject([MarshalAsAttribute(UnmanagedType.Interface)]out IAssemblyName ppAssemblyNameObj,
			[MarshalAsAttribute(UnmanagedType.LPWStr)] string szAssemblyName, uint dwFlags, IntPtr pvReserved);

		[DllImport("Fusion.dll", CharSet=CharSet.Auto)]
		internal static extern int CreateInstallReferenceEnum(
			[MarshalAsAttribute(UnmanagedType.Interface)]out IInstallReferenceEnum ppRefEnum,
			[MarshalAsAttribute(UnmanagedType.Interface)]IAssemblyName pName,
			uint dwFlags, 
			IntPtr pvReserved);

		/// <summary>
		/// Adds the specified assembly to the .NET Framework Version 2.0 GAC.
		/// </summary>
		/// <param name="assembly">The name of the assembly to add.</param>
		/// <param name="productName">The product name private for the assembly reference.</param>
		/// <returns>Returns S_OK if successfully added the assembly; otherwise, returns an OLE error code.</returns>
		internal static int AddAssemblyToCache(string assembly, string productName)
		{
			int hr;
			IAssemblyCache __cache = null;
			// Only S_OK counts as success. Any other HRESULT is returned unchanged and skips the
			// install.
			hr = CreateAssemblyCache(out __cache, 0);
			if (hr == 0)
			{
				FUSION_INSTALL_REFERENCE fir = new FUSION_INSTALL_REFERENCE(); 
				fir.cbSize = (uint)Marshal.SizeOf(fir);
				fir.dwFlags = 0;		
				fir.guidScheme = FUSION_REFCOUNT_FILEPATH_GUID;	
				fir.szIdentifier = productName;			
				fir.szNonCannonicalData = "Add-in";	 
				// The struct holds strings, so StructureToPtr makes unmanaged copies of them.
				// DestroyStructure must run before FreeHGlobal, or those copies leak.
				IntPtr pRef = Marshal.AllocHGlobal((int)fir.cbSize);
				Marshal.StructureToPtr(fir, pRef, false);
 
				// install the assembly using the same reference as the target assembly
				hr = __cache.InstallAssembly((uint)InstallAssemblyFlags.IASSEMBLYCACHE_INSTALL_FLAG_REFRESH, 
					assembly, pRef);
				Marshal.DestroyStructure(pRef, typeof(FUSION_INSTALL_REFERENCE));
				Marshal.FreeHGlobal(pRef);
				Marshal.ReleaseComObject(__cache);
			}
			return hr;
		}

		/// <summary>
		/// Removes the specified assembly from the .NET Framework Version 2.0 GAC.
		/// </summary>
		/// <param name="assembly">The name of the assembly to remove.</param>
		/// <param name="productName">The product name private for the assembly reference.</param>
		/// <returns>Returns S_OK if successfully removed the assembly; otherwise, returns an OLE error code.</returns>
		internal static int RemoveAssemblyFromCache(string assembly, string productName)
		{
			int hr;
			IAssemblyCache __cache = null;
			hr = CreateAssemblyCache(out __cache, 0);
			if (hr == 0)
			{
				FUSION_INSTALL_REFERENCE fir = new FUSION_INSTALL_REFERENCE(); 
				fir.cbSize = (uint)Marshal.SizeOf(fir);
				fir.dwFlags = 0;	
				fir.guidScheme = FUSION_REFCOUNT_FILEPATH_GUID;
				fir.szIdentifier = productName;	
				fir.szNonCannonicalData = "Add-in";
				IntPtr pRef = Marshal.AllocHGlobal((int)fir.cbSize);
				Marshal.StructureToPtr(fir, pRef, false);

				// uninstall the assembly using the same reference as the target assembly
				uint res;
				// res receives the uninstall disposition and is discarded, so hr alone decides the
				// result. The assembly stays cached while other references remain.
				hr = __cache.UninstallAssembly((uint)0, assembly, pRef, out res);
				Marshal.DestroyStructure(pRef, typeof(FUSION_INSTALL_REFERENCE));
				Marshal.FreeHGlobal(pRef);
				Marshal.ReleaseComObject(__cache);
			}
			return hr;
		}

		/// <summary>
		/// Get the count of references to the specified assembly.
		/// </summary>
		/// <param name="assembly">The name of the assembly.</param>
		/// <returns>The count of references to the specified assembly.</returns>
		internal static int GetReferenceCount(string assembly)
		{
			// Returns 0 both when the assembly has no references and when any Fusion call fails.
			int counter = 0;
			IAssemblyCache __cache = null;
			IAssemblyName __name = null;
			IInstallReferenceItem __ref = null;
			IInstallReferenceEnum __refenum = null;
			int hr = CreateAssemblyCache(out __cache, 0);
			if (hr == 0)
			{
				hr = CreateAssemblyNameObject(out __name, assembly, 0, (IntPtr)0);
				if (hr == 0)
				{
					hr = CreateInstallReferenceEnum(out __refenum, __name, 0, (IntPtr)0);
					if (hr == 0)
					{
						// Stops at the first nonzero HRESULT, which covers both the end of the
						// list and an error. Each item is released as soon as it is counted.
						while (__refenum.GetNextInstallReferenceItem(out __ref, 0, (IntPtr)0) == 0)
						{
							counter++;
							Marshal.ReleaseComObject(__ref);
						}
						Marshal.ReleaseComObject(__refenum);
					}
					Marshal.ReleaseComObject(__name);
				}
				Marshal.ReleaseComObject(__cache);
			}
			return counter;
		}

		/// <summary>
		/// Check if the specified assembly is installed to the GAC.
		/// </summary>
		/// <param name="assembly">The name of the assembly to check.</param>
		/// <returns>Returns true if the assembly is installed to the GAC; otherwise, returns false.</returns>
		internal static bool IsInstalled(string assembly)
		{
			bool result = false;
			IAssemblyCache __cache = null;
			int hr = CreateAssemblyCache(out __cache, 0);
			if (hr == 0)
			{
				ASSEMBLY_INFO assemblyInfo = new ASSEMBLY_INFO();
				assemblyInfo.cbAssemblyInfo = (uint)Marshal.SizeOf(typeof(ASSEMBLY_INFO));
				IntPtr structPtr = Marshal.AllocHGlobal((int)assemblyInfo.cbAssemblyInfo);
				Marshal.StructureToPtr(assemblyInfo, structPtr, false);

				// Any nonzero HRESULT, including not found, yields false. The validate flag also
				// checks the cached files.
				if (__cache.QueryAssemblyInfo((uint)QUERYASMINFO_FLAGS.QUERYASMINFO_FLAG_VALIDATE, assembly, structPtr) == 0)
					result = true;
				Marshal.FreeHGlobal(structPtr);
				Marshal.ReleaseComObject(__cache);
			}
			return result;
		}
	}
}
