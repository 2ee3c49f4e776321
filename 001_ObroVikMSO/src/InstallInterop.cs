using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
	#region TypelibExporter
	/// <summary>
	/// Exports an assembly's type library (.tlb beside the assembly) for the installer, which then
	/// registers it. Referenced assemblies that need a type library of their own are exported the
	/// same way when the converter asks for them. Windows-only: Mono's TypeLibConverter throws.
	/// </summary>
	internal class TypelibExporter : ITypeLibExporterNotifySink
	{
		private string tlbName = string.Empty;

		/// <summary>
		/// The full path of the last type library written by ExportAssembly.
		/// </summary>
		internal string TLBName
		{
			get { return tlbName; }
		}

		internal UCOMITypeLib ExportAssembly(Assembly assembly)
		{
			tlbName = Path.ChangeExtension(assembly.Location, ".tlb");
			return Export(assembly, tlbName) as UCOMITypeLib;
		}

		private object Export(Assembly assembly, string fileName)
		{
			TypeLibConverter converter = new TypeLibConverter();
			object typeLib = converter.ConvertAssemblyToTypeLib(assembly, fileName, TypeLibExporterFlags.None, this);
			// The converter builds the library in memory; it is written to fileName only here.
			if (typeLib is UCOMICreateITypeLib)
				((UCOMICreateITypeLib) typeLib).SaveAllChanges();
			return typeLib;
		}

		void ITypeLibExporterNotifySink.ReportEvent(ExporterEventKind eventKind, int eventCode, string eventMsg)
		{
		}

		object ITypeLibExporterNotifySink.ResolveRef(Assembly assembly)
		{
			return Export(assembly, Path.ChangeExtension(assembly.Location, ".tlb"));
		}
	}

	/// <summary>
	/// ICreateTypeLib (oaidl.h); the slots before SaveAllChanges only keep the vtable order.
	/// </summary>
	[ComImport, Guid("00020406-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	internal interface UCOMICreateITypeLib
	{
		void CreateTypeInfo();
		void SetName();
		void SetVersion();
		void SetGuid();
		void SetDocString();
		void SetHelpFileName();
		void SetHelpContext();
		void SetLcid();
		void SetLibFlags();
		void SaveAllChanges();
	}
	#endregion

	#region Fusion (fusion.h)
	/// <summary>
	/// The global assembly cache; methods in fusion.h vtable order.
	/// </summary>
	[ComImport, Guid("E707DCDE-D1CD-11D2-BAB9-00C04F8ECEAE"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	internal interface IAssemblyCache
	{
		[PreserveSig]
		int UninstallAssembly(uint dwFlags, [MarshalAs(UnmanagedType.LPWStr)] string pszAssemblyName, IntPtr pRefData, out uint pulDisposition);
		[PreserveSig]
		int QueryAssemblyInfo(uint dwFlags, [MarshalAs(UnmanagedType.LPWStr)] string pszAssemblyName, IntPtr pAsmInfo);
		[PreserveSig]
		int CreateAssemblyCacheItem(uint dwFlags, IntPtr pvReserved, out IntPtr ppAsmItem, [MarshalAs(UnmanagedType.LPWStr)] string pszAssemblyName);
		[PreserveSig]
		int CreateAssemblyScavenger(out IntPtr ppAsmScavenger);
		[PreserveSig]
		int InstallAssembly(uint dwFlags, [MarshalAs(UnmanagedType.LPWStr)] string pszManifestFilePath, IntPtr pRefData);
	}

	/// <summary>
	/// An assembly name object; only handed from CreateAssemblyNameObject to CreateInstallReferenceEnum.
	/// </summary>
	[ComImport, Guid("CD193BC0-B4BC-11D2-9833-00C04FC31D2E"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	internal interface IAssemblyName
	{
	}

	[ComImport, Guid("56B1A988-7C0C-4AA2-8639-C3EB5A90226F"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	internal interface IInstallReferenceEnum
	{
		[PreserveSig]
		int GetNextInstallReferenceItem(out IInstallReferenceItem ppRefItem, uint dwFlags, IntPtr pvReserved);
	}

	/// <summary>
	/// One install reference of an assembly; only counted.
	/// </summary>
	[ComImport, Guid("582DAC66-E678-449F-ABA6-6FAAEC8A9394"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	internal interface IInstallReferenceItem
	{
	}

	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	internal struct FUSION_INSTALL_REFERENCE
	{
		public uint cbSize;
		public uint dwFlags;
		public Guid guidScheme;
		[MarshalAs(UnmanagedType.LPWStr)]
		public string szIdentifier;
		[MarshalAs(UnmanagedType.LPWStr)]
		public string szNonCannonicalData;
	}

	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	internal struct ASSEMBLY_INFO
	{
		public uint cbAssemblyInfo;
		public uint dwAssemblyFlags;
		public ulong uliAssemblySizeInKB;
		[MarshalAs(UnmanagedType.LPWStr)]
		public string pszCurrentAssemblyPathBuf;
		public uint cchBuf;
	}

	internal enum InstallAssemblyFlags
	{
		IASSEMBLYCACHE_INSTALL_FLAG_REFRESH = 1
	}

	internal enum QUERYASMINFO_FLAGS
	{
		QUERYASMINFO_FLAG_VALIDATE = 1
	}
	#endregion
}
