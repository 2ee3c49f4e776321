using System;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
	/// <summary>
	/// Struct layouts must match the native definitions field by field, because marshaling copies
	/// them by position.
	/// </summary>
	internal class Win32
	{
		#region structs for bitmap sample

		/// <summary>
		/// Specifies the bitmap type
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct BITMAP 
		{
			/// <summary>
			/// Filled by GetObject below, with nCount set to the size of this struct. bmBits is
			/// pointer-sized, so the struct size depends on the process bitness.
			/// </summary>
			public int bmType;
			public int bmWidth;
			public int bmHeight;
			public int bmWidthBytes;
			public short bmPlanes;
			public short bmBitsPixel;
			public IntPtr bmBits;
		}

		/// <summary>
		/// Holds room for a single color-table entry only. Formats with a larger palette need a
		/// bigger buffer, so GetDIBits takes its BITMAPINFO as a raw byte array that can be sized
		/// for the full table.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct BITMAPINFO 
		{
			public BITMAPINFOHEADER bmiHeader;
			public RGBQUAD bmiColors;
		}

		/// <summary>
		/// biSize must be set to 40, the size of this struct, before any call reads it. A positive
		/// biHeight means rows are stored bottom-up; a negative one means top-down.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct BITMAPINFOHEADER 
		{
			public uint biSize;
			public int biWidth;
			public int biHeight;
			public ushort biPlanes;
			public ushort biBitCount;
			public uint biCompression;
			public uint biSizeImage;
			public int biXPelsPerMeter;
			public int biYPelsPerMeter;
			public uint biClrUsed;
			public uint biClrImportant;
		}

		/// <summary>
		/// Byte order is blue, green, red. This is the reverse of a COLORREF, which keeps red in
		/// the low byte.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct RGBQUAD 
		{
			public byte rgbBlue;
			public byte rgbGreen;
			public byte rgbRed;
			public byte rgbReserved;
		}
		#endregion

		#region structs for Icon sample

		/// <summary>
		/// Pack = 2 matches the word-aligned group icon resource layout. With it, the first entry
		/// starts at offset 6 and each entry is 14 bytes. With default packing the entry would
		/// start at offset 8 and take 16 bytes, so every entry after the first would be read from
		/// the wrong place.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 2)]
		public struct MEMICONDIR
		{
			public ushort wReserved;				/* must be 0 */
			public ushort wType;					/* type 1 for icons */
			public ushort wCount;					/* number of entries */
			/// <summary>
			/// Only the first entry is declared. The other wCount - 1 entries follow it at 14-byte
			/// steps and have to be read by offset, not through this struct.
			/// </summary>
			public MEMICONDIRENTRY arEntries;		/* First entry. Others may follow */
		}

		/// <summary>
		/// Same fields as the file entry, except it ends in a 2-byte resource id instead of a
		/// 4-byte file offset. That is why it is 14 bytes here against 16 for FILEICONDIRENTRY.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 2)]
		public struct MEMICONDIRENTRY
		{
			public byte bWidth;          /* Width in pixels */
			public byte bHeight;         /* Max Height in pixels - already double-height */ 
			public byte bColorCount;     /* Number of colors (0 if >=8bpp) */
			public byte bReserved;       /* Reserved */
			public ushort wPlanes;       /* Color Planes */
			public ushort wBitCount;     /* Bits Per Pixel */
			public uint dwBytesInRes;    
			public ushort wId;          /* ID to use for LoadImage */
		}

		/// <summary>
		/// On-disk icon directory entry, 16 bytes. Default packing adds no padding because every
		/// field is naturally aligned. Converting to the resource form means replacing
		/// dwImageOffset with a wId.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)] 
		public struct FILEICONDIRENTRY
		{
			public byte  bWidth;				/* Width in pixels */ 
			public byte  bHeight;				/* Max Height in pixels - already double-height */ 
			public byte  bColorCount;			/* Number of colors (0 if >=8bpp) */ 
			public byte  bReserved;				/* Reserved */ 
			public ushort wPlanes;				/* Color Planes */ 
			public ushort wBitCount;			/* Bits Per Pixel */ 
			public uint dwBytesInRes;			/* How many bytes in this resource? */
			public uint dwImageOffset;			/* Where in the file is this image? */ 
		}

		/// <summary>
		/// Return true to keep enumerating and false to stop. pName is either an integer id (value
		/// below 0x10000) or a pointer to a name string.
		/// </summary>
		public delegate bool EnumResNameProc(IntPtr hModule, IntPtr pType, IntPtr pName, IntPtr param);

		#endregion

		#region structs for PICTURE

		/// <summary>
		/// cbSizeOfStruct must hold the struct size, 20 bytes for these five ints. picType decides
		/// which handle fields are read.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct PICTDESC
		{
			public int cbSizeOfStruct;
			public int picType;
			public int handle1;
			public int handle2;
			public int handle3;
		}

		#endregion

		#region structs for flags

		/// <summary>
		/// Right and bottom are exclusive in GDI and USER calls. A rect from (0,0) to (16,16)
		/// covers 16 x 16 pixels.
		/// </summary>
		public struct RECT
		{
			public int left;
			public int top;
			public int right;
			public int bottom;
		}

		/// <summary>
		/// Pattern-based codes use the brush currently selected into the destination DC. Values are
		/// passed as the uint dwRop.
		/// </summary>
		public enum TernaryRasterOperations
		{
			SRCCOPY =			0x00CC0020, /* dest = source                   */
			SRCPAINT =			0x00EE0086, /* dest = source OR dest           */
			SRCAND =			0x008800C6, /* dest = source AND dest          */
			SRCINVERT =			0x00660046, /* dest = source XOR dest          */
			SRCERASE =			0x00440328, /* dest = source AND (NOT dest )   */
			NOTSRCCOPY =		0x00330008, /* dest = (NOT source)             */
			NOTSRCERASE =		0x001100A6, /* dest = (NOT src) AND (NOT dest) */
			MERGECOPY =			0x00C000CA, /* dest = (source AND pattern)     */
			MERGEPAINT =		0x00BB0226, /* dest = (NOT source) OR dest     */
			PATCOPY =			0x00F00021, /* dest = pattern                  */
			PATPAINT =			0x00FB0A09, /* dest = DPnoo                    */
			PATINVERT =			0x005A0049, /* dest = pattern XOR dest         */
			DSTINVERT =			0x00550009, /* dest = (NOT dest)               */
			BLACKNESS =			0x00000042, /* dest = BLACK                    */
			WHITENESS =			0x00FF0062, /* dest = WHITE                    */
		};

		#endregion

		#region bitmaps

		/// <summary>
		/// Creates a OLE IPictureDisp object. A failed HRESULT is thrown as an exception.
		/// </summary>
		[DllImport("olepro32.dll", CallingConvention=CallingConvention.StdCall, CharSet=CharSet.Auto, PreserveSig=false)]
		public static extern void OleCreatePictureIndirect([MarshalAsAttribute(UnmanagedType.Struct)] ref PICTDESC pPictDesc, ref Guid riid, bool fOwn, ref stdole.IPictureDisp ppvObj); 
		
		/// <summary>
		/// Creates a memory device context (DC) compatible with the specified device.
		/// </summary>
		/// <param name="hDC">Handle to an existing device context. If this handle is NULL, the function creates a memory device context compatible with the application's current screen.</param>
		/// <returns>the return value is the handle of a memory device context</returns>
		[DllImport("gdi32.dll")]
		public static extern IntPtr CreateCompatibleDC(IntPtr hDC);

		/// <summary>
		/// Deletes the specified device context (DC). Application should not call this function if the DC was created by using the GetDC function. To release such a DC, use the ReleaseDC function.
		/// </summary>
		/// <param name="hdc">Handle to the device context. </param>
		/// <returns>If the function succeeds, the return value is nonzero.</returns>
		[DllImport("gdi32.dll")]
		public static extern bool DeleteDC(IntPtr hdc);

		/// <summary>
		/// Selects an object into a specified device context (DC). The new object replaces the previous object of the same type.
		/// </summary>
		/// <param name="hDC">Handle to the device context.</param>
		/// <param name="hObject">Handle to the object to be selected.</param>
		/// <returns>If the selected object is not a region and the function succeeds, the return value is the handle of the object being replaced.</returns>
		[DllImport("gdi32.dll")]
		public static extern IntPtr SelectObject(IntPtr hDC, IntPtr hObject);

		/// <summary>
		/// Deletes a logical pen, brush, font, bitmap, region, or palette, freeing all system resources associated with the object.
		/// </summary>
		[DllImport("gdi32.dll")]
		public static extern bool DeleteObject(IntPtr hObject);

		/// <summary>
		/// Used internally to create a new 2d bitmap
		/// </summary>
		[DllImport("gdi32.dll")]
		public static extern IntPtr CreateCompatibleBitmap(IntPtr hObject, int width, int height);

		/// <summary>
		/// Performs a bit-block transfer of the color data corresponding to a rectangle of pixels from the specified source device context into a destination device context.
		/// </summary>
		[DllImport("gdi32.dll")]
		public static extern bool BitBlt(
			IntPtr hObject, 
			int nXDest, 
			int nYDest, 
			int nWidth, 
			int nHeight, 
			IntPtr hObjSource, 
			int nXSrc, 
			int nYSrc, 
			uint dwRop
			); 

		/// <summary>
		/// Source pixels equal to color, a COLORREF, are left out. Source and destination sizes are
		/// given separately, so the copy can also stretch.
		/// </summary>
		[DllImport("Msimg32.dll")]
		public static extern bool TransparentBlt(
			IntPtr hObject, 
			int dstX, 
			int dstY, 
			int dstW, 
			int nHeight, 
			IntPtr hObjSource, 
			int srcX, 
			int srcY, 
			int srcW, 
			int srcH, 
			uint color
			); 

		/// <summary>
		/// Copies a bitmap from a source rectangle into a destination rectangle, stretching or compressing the bitmap to fit the dimensions of the destination rectangle, if necessary. The system stretches or compresses the bitmap according to the stretching mode currently set in the destination device context.
		/// </summary>
		[DllImport("gdi32.dll")]
		public static extern bool StretchBlt(
			IntPtr hObject, 
			int dstX, 
			int dstY, 
			int dstW, 
			int dstH, 
			IntPtr hObjSource, 
			int srcX, 
			int srcY, 
			int srcW, 
			int srcH, 
			uint dwRop
			);

		/// <summary>
		/// Creates a bitmap with the specified width, height, and color format (color planes and bits-per-pixel).
		/// </summary>
		/// <param name="nWidth">[in] Specifies the bitmap width, in pixels.</param>
		/// <param name="nHeight">[in] Specifies the bitmap height, in pixels.</param>
		/// <param name="nPlanes">[in] Specifies the number of color planes used by the device.</param>
		/// <param name="nBitCount">[in] Specifies the number of bits required to identify the color of a single pixel.</param>
		/// <param name="lpBits">[in] An array of bytes used to set the bits of each pixel. If this parameter is NULL, the new bitmap is undefined.</param>
		/// <returns>if the function succeeds, the return value is a handle to a bitmap. If the function fails, the return value is NULL.<br>Windows 95/98/Me: The bitmap must be DWORD aligned and the maximum bitmap size is four megabytes.</br></returns>
		[DllImport("gdi32.dll")]
		public static extern IntPtr CreateBitmap(int nWidth, int nHeight, int nPlanes, int nBitCount, IntPtr lpBits);

		/// <summary>
		/// Retrieves the current background color of the specified device context (DC).
		/// </summary>
		/// <param name="hdc">Handle to the device context. </param>
		/// <returns>If the function succeeds, the return value specifies an RGB color value for the background color.</returns>
		[DllImport("gdi32.dll")]
		public static extern IntPtr GetBkColor(IntPtr hdc);

		/// <summary>
		/// Sets the background color for the specified device context (DC).
		/// </summary>
		/// <param name="hdc">Handle to the device context. </param>
		/// <param name="crColor">Specifies the new background color. (The background color is used primarily for text, for brushes that are not solid, and for converting monochrome bitmaps to color bitmaps.)</param>
		/// <returns>If the function succeeds, the return value specifies the previous background color as a COLORREF.</returns>
		[DllImport("gdi32.dll")]
		public static extern int SetBkColor(IntPtr hdc, int crColor);

		/// <summary>
		/// Retrieves the current text color for the specified device context (DC).
		/// </summary>
		/// <param name="hdc">Handle to the device context. </param>
		/// <returns>If the function succeeds, the return value specifies the RGB color value of the current text color of the specified device context.</returns>
		[DllImport("gdi32.dll")]
		public static extern int GetTextColor(IntPtr hdc);

		/// <summary>
		/// Sets the current text color for the specified device context (DC) to the specified color. Although the function accepts a 32-bit value for the color, the color is matched to a physical color in the device.
		/// </summary>
		/// <param name="hdc">Handle to the device context. </param>
		/// <param name="crColor">Specifies the color of the text. </param>
		/// <returns>If the function succeeds, the return value specifies the previous text color as a COLORREF.</returns>
		[DllImport("gdi32.dll")]
		public static extern int SetTextColor(IntPtr hdc, int crColor);

		/// <summary>
		/// Creates a halftone logical palette for the specified device context (DC).
		/// </summary>
		/// <param name="hdc">Handle to a DC with a pixel format whose colors are converted to halftone colors. When an application calls CreateHalftonePalette, GDI calls Escape with nEscape set to GETCOLORTABLE, to obtain the pixel format.</param>
		/// <returns>If the function succeeds, the return value identifies a logical halftone palette.</returns>
		[DllImport("gdi32.dll")]
		public static extern IntPtr CreateHalftonePalette(IntPtr hdc);
		
		/// <summary>
		/// Selects the specified logical palette into a device context.
		/// </summary>
		/// <param name="hdc">Handle to the device context. </param>
		/// <param name="hPalette">Handle to the logical palette to be selected. </param>
		/// <param name="bForceBackground">Specifies whether to force selection of the palette as a background palette. For background palettes, GDI maps colors to the currently realized colors, even if the window where the palette is selected has the focus. This cannot cause colors in foreground applications to change; however, it may cause colors in background applications to be remapped when the next RealizePalette call takes place. </param>
		/// <returns>If the function succeeds, the return value is the previous logical palette in the device context.</returns>
		[DllImport("gdi32.dll")]
		public static extern IntPtr SelectPalette(IntPtr hdc, IntPtr hPalette, bool bForceBackground);

		/// <summary>
		/// Maps palette entries from the current logical palette to the system palette.
		/// </summary>
		/// <param name="hdc">Handle to the device context. </param>
		/// <returns>If the function succeeds and the device is a memory device context (memory DC), the return value is the number of palette entries.</returns>
		[DllImport("gdi32.dll")]
		public static extern IntPtr RealizePalette(IntPtr hdc);

		/// <summary>
		/// Converts an OLE_COLOR value to a COLORREF
		/// </summary>
		/// <param name="lOleColor">[in] Specifies the OLE_COLOR value to convert.</param>
		/// <param name="lHPalette">[in] Specifies the palette used for logical color matching. Set to 0 (zero) to use the current default palette.</param>
		/// <param name="lColorRef">[out] Pointer to a COLORREF value to receive the translated color value.</param>
		/// <returns>O if succeeded else E_INVALIDARG</returns>
		[DllImport("olepro32.dll")]
		public static extern IntPtr OleTranslateColor(int lOleColor, IntPtr lHPalette, ref int lColorRef);

		/// <summary>
		/// Retrieves the bits of the specified compatible bitmap and copies them into a buffer as a DIB
		/// </summary>
		/// <param name="aHDC">[in] Handle to the device context. </param>
		/// <param name="hBitmap">[in] Handle to the bitmap. This must be a compatible bitmap (DDB). </param>
		/// <param name="nStartScan">[in] Specifies the first scan line to retrieve. </param>
		/// <param name="nNumScans">[in] Specifies the number of scan lines to retrieve. </param>
		/// <param name="lpBits">[in] Buffer to receive the bitmap data. If this parameter is NULL, the function passes the dimensions and format of the bitmap to the BITMAPINFO structure pointed to by the lpbi parameter.the pixel data is not copied.</param>
		/// <param name="lpBI">[out] Pointer to a BITMAPINFO structure that specifies the desired format for the DIB data. </param>
		/// <param name="wUsage">[in] Specifies the format of the bmiColors member of the BITMAPINFO structure. It must be one of the following values.</param>
		/// <returns>The return value is the number of scan lines copied from the bitmap.If the lpvBits parameter is NULL and GetDIBits can fill in the BITMAPINFO structure, the return value is nonzero.If the function fails, the return value is zero.</returns>
		[DllImport("gdi32.dll")]
		public static extern IntPtr GetDIBits(
			IntPtr aHDC,					// Handle to DC
			IntPtr hBitmap,					// Handle to bitmap
			int nStartScan,					// First scan line to set in dest bitmap
			int nNumScans,					// Number of scan lines to copy
			[MarshalAs(UnmanagedType.LPArray)]byte[] lpBits, // [out] Address of array for bitmap bits
			[MarshalAs(UnmanagedType.LPArray)]byte[] lpBI, // [out] Address of BITMAPINFO structure for DIB data
			int wUsage);						// RGB or palette index

		/// <summary>
		/// With a bitmap handle and nCount equal to the size of BITMAP, this fills lpObject with
		/// the bitmap's size and format.
		/// </summary>
		[DllImport("gdi32.dll")]
		public static extern IntPtr GetObject (
			IntPtr hObject, 
			int nCount, 
			[MarshalAs(UnmanagedType.Struct)]ref BITMAP lpObject
			);

		/// <summary>
		/// Where a mask bit in memBmp is 1 the foreground raster operation applies; where it is 0
		/// the background one applies. memBmp must be monochrome.
		/// </summary>
		[DllImport("gdi32.dll")]
		public static extern bool MaskBlt(
			IntPtr dstDC, 
			int dstX, 
			int dstY, 
			int dstW, 
			int dstH, 
			IntPtr srcDC, 
			int srcX, 
			int srcY, 
			IntPtr memBmp, 
			int maskX, 
			int maskY, 
			int dwRop);

		/// <summary>
		/// MAKEROP4 is a header macro, not a gdi32 export: the operation byte of the background
		/// code (bits 16-23) moved into the top byte, over the foreground code.
		/// </summary>
		public static int MakeRop4(int fore, TernaryRasterOperations back)
		{
			return (((int)back << 8) & unchecked((int)0xFF000000)) | fore;
		}
		#endregion

		#region UI
		[System.Runtime.InteropServices.DllImport("User32.dll", 
			 CharSet = System.Runtime.InteropServices.CharSet.Auto, 
			 ExactSpelling = false)]
		public static extern int FillRect(
			IntPtr hDC, 
			ref RECT rect, 
			IntPtr hBrush); 

		[DllImport("user32.dll", CharSet=CharSet.Auto)] 
		public static extern IntPtr SetRect(ref RECT lParam, int x1, int y1, int x2, int y2); 

		/// <summary>
		/// Brushes from GetSysColorBrush belong to the system and must not go to DeleteObject.
		/// Brushes from CreateSolidBrush must be deleted once they are deselected.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("User32.dll", 
			 CharSet = System.Runtime.InteropServices.CharSet.Auto, 
			 ExactSpelling = false)]
		public static extern IntPtr GetSysColorBrush(UInt32 index); 

		[DllImport( "gdi32.dll", CharSet= CharSet.Auto)]
		public static extern IntPtr CreateSolidBrush (UInt32 crColor);
			
		/// <summary>
		/// Returns a COLORREF laid out as 0x00BBGGRR.
		/// </summary>
		[DllImport("User32.dll", 
			 CharSet = System.Runtime.InteropServices.CharSet.Auto, 
			 ExactSpelling = false)]
		public static extern uint GetSysColor(int nIndex); 

		/// <summary>
		/// The parameter is a window handle despite its name, and IntPtr.Zero gives the screen DC.
		/// A DC obtained here goes back through ReleaseDC, never DeleteDC.
		/// </summary>
		[DllImport ("User32.Dll", CharSet= CharSet.Auto)] 
		public static extern IntPtr GetDC(IntPtr hDC);

		[DllImport ("User32.Dll", CharSet= CharSet.Auto)] 
		public static extern IntPtr ReleaseDC(IntPtr hWnd, IntPtr hDC);
		#endregion

		#region clipboard

		/// <summary>
		/// Standard format ids. Registered formats come from RegisterClipboardFormat, which returns
		/// the same id for the same name in every process.
		/// </summary>
		public const int CF_TEXT = 1;
		public const int CF_BITMAP = 2;
		public const int CF_METAFILEPICT = 3;
		public const int CF_SYLK = 4;
		public const int CF_DIF = 5;
		public const int CF_TIFF = 6;
		public const int CF_OEMTEXT = 7;
		public const int CF_DIB = 8;
		public const int CF_PALETTE = 9;
		public const int CF_PENDATA = 10;
		public const int CF_RIFF = 11;
		public const int CF_WAVE = 12;
		public const int CF_UNICODETEXT = 13;
		public const int CF_ENHMETAFILE = 14;
		public const int CF_HDROP = 15;
		public const int CF_LOCALE = 16;
		/// <summary>
		/// Marks one past the last standard format here (CF_LOCALE + 1), not a format of its own.
		/// </summary>
		public const int CF_MAX = 17;
		public const int CF_OWNERDISPLAY = 0x0080;
		public const int CF_DSPTEXT = 0x0081;
		public const int CF_DSPBITMAP = 0x0082;
		public const int CF_DSPMETAFILEPICT = 0x0083;
		public const int CF_DSPENHMETAFILE = 0x008E;

		/// <summary>
		/// Each successful OpenClipboard must be paired with CloseClipboard, or other applications
		/// cannot open the clipboard. Get, Set and Empty work only while it is open.
		/// </summary>
		[DllImport ("User32.Dll", CharSet= CharSet.Auto)]
		public static extern bool OpenClipboard(int hwnd);
		[DllImport ("User32.Dll", CharSet= CharSet.Auto)]
		public static extern IntPtr CloseClipboard();
		[DllImport ("User32.Dll", CharSet= CharSet.Auto)]
		public static extern UInt32 RegisterClipboardFormat([MarshalAs(UnmanagedType.LPWStr)]string lpString);
		[DllImport ("User32.Dll", CharSet= CharSet.Auto)]
		public static extern IntPtr GetClipboardData(UInt32 wFormat);
		/// <summary>
		/// After a successful call the system owns hMem, so the caller must not free or write to it
		/// again.
		/// </summary>
		[DllImport ("User32.Dll", CharSet= CharSet.Auto)]
		public static extern IntPtr SetClipboardData(UInt32 wFormat, IntPtr hMem);
		[DllImport ("User32.Dll", CharSet= CharSet.Auto)]
		public static extern bool EmptyClipboard();

		#endregion

		#region resources

		/// <summary>
		/// With LOAD_LIBRARY_AS_DATAFILE the file is mapped only for reading resources and none of
		/// its code runs. The handle must be released with FreeLibrary after the last resource
		/// pointer is used.
		/// </summary>
		[DllImport ("Kernel32.dll", CharSet= CharSet.Auto, SetLastError=true)] 
		public static extern IntPtr LoadLibraryEx(string strFileName, IntPtr hFile, UInt32 ulFlags);
		public static readonly uint LOAD_LIBRARY_AS_DATAFILE = 0x00000002;

		[DllImport ("Kernel32.dll", SetLastError=true)] 
		public static extern bool FreeLibrary(IntPtr hModule);

		[DllImport ("Kernel32.dll", CharSet= CharSet.Auto, SetLastError=true)] 
		public static extern IntPtr FindResource(IntPtr hModule, IntPtr pName, IntPtr pType);
		/// <summary>
		/// RT_GROUP_ICON holds the icon directory laid out as MEMICONDIR. Its wId values name the
		/// RT_ICON resources that hold the individual images.
		/// </summary>
		public static readonly IntPtr RT_ICON = (IntPtr)3;
		public static readonly IntPtr RT_GROUP_ICON = (IntPtr)14;

		/// <summary>
		/// The pointer from LockResource points into the loaded module. It needs no unlock or free,
		/// but it becomes invalid once FreeLibrary releases the module. SizeofResource gives the
		/// byte count to copy out first.
		/// </summary>
		[DllImport ("Kernel32.dll", SetLastError=true)] 
		public static extern IntPtr LoadResource(IntPtr hModule, IntPtr hResource);

		[DllImport ("Kernel32.dll", SetLastError=true)] 
		public static extern UInt32 SizeofResource(IntPtr hModule, IntPtr hResource);

		[DllImport ("Kernel32.dll")] 
		public static extern IntPtr LockResource(IntPtr hGlobal);

		/// <summary>
		/// Returns nonzero on success. The callback runs on the calling thread, and all calls to it
		/// finish before this returns.
		/// </summary>
		[DllImport ("Kernel32.dll", CharSet= CharSet.Auto, SetLastError=true)] 
		public static extern int EnumResourceNames(IntPtr hModule, IntPtr pType, EnumResNameProc enumFunc, IntPtr param); 

		#endregion

		#region Icons

		[DllImport ("User32.dll", CharSet= CharSet.Auto, SetLastError=true)] 
		public static extern IntPtr LoadIcon(IntPtr hInstance, IntPtr pName);
		/// <summary>
		/// uiIconIndex of uint.MaxValue returns the number of icons in the file instead of an icon.
		/// A return of 1 means the file is not an executable, DLL or icon file.
		/// </summary>
		[DllImport ("Shell32.dll", CharSet= CharSet.Auto)] 
		public static extern IntPtr ExtractIcon(IntPtr hInstance, string strFileName, UInt32 uiIconIndex);
		#endregion

		#region ActiveWindow
		/// <summary>
		/// Blocks until the target window's thread has handled the message. The result is
		/// discarded.
		/// </summary>
		[DllImport ("User32.dll", CharSet= CharSet.Auto, SetLastError=true)] 
		public static extern void SendMessage(IntPtr hWnd, int Msg, 
			IntPtr wParam, IntPtr lParam);
		#endregion

		#region objmodel

		/// <summary>
		/// PreserveSig = false turns a failing HRESULT into an exception instead of a return value.
		/// </summary>
		[DllImport("oleaut32.dll", CharSet=CharSet.Unicode, PreserveSig=false)]
		public static extern void RegisterTypeLib (UCOMITypeLib ptlib, 
			[In, MarshalAs(UnmanagedType.LPWStr)] string szFullPath, [In, MarshalAs(UnmanagedType.LPWStr)] string szHelpDir);

		/// <summary>
		/// Removing registry entries needs the same guid, version, LCID and SYSKIND as when the
		/// type library was registered.
		/// </summary>
		[DllImport("oleaut32.dll", CharSet=CharSet.Unicode, PreserveSig=false)]
		public static extern void UnRegisterTypeLib(
			[In] ref Guid g, ushort wVerMajor, ushort wVerMinor, int LCID, SYSKIND syskind);		
		#endregion
	}
}
