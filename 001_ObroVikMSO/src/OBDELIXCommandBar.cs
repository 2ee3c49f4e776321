/*
 * Wraps an Office command bar as a designer component. While no live bar is attached, its settings
 * are kept in private fields; once one is, they are passed on to the Office CommandBar object.
 * Assigning CommandBarObj goes through Connect, which first releases any earlier COM reference.
 * IsConnected checks the bar on each read and, if the check fails, looks it up again by name
 * through the add-in module. SetProperties compares an UpdateCounter stored under a registry key
 * named after the bar's tag and, when the two differ, pushes the cached settings onto the live
 * bar. ReconnectControls, Uninstall and FinalizeCommandBar find, re-create or delete child
 * controls and the bar through the add-in module, deleting only when the module reports that the
 * user closed the host.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
	/// <summary>
	/// OBDELIXMsoBarPosition Enumeration
	/// </summary>
	public enum OBDELIXMsoBarPosition
	{
		/// <summary>
		/// The Position property maps each member to its Office counterpart with an explicit switch
		/// in both directions, so these numbers are not cast to or from the Office enumeration.
		/// </summary>
		obdelixMsoBarBottom = 3,
		obdelixMsoBarFloating = 4,
		obdelixMsoBarLeft = 0,
		obdelixMsoBarMenuBar = 6,
		obdelixMsoBarPopup = 5,
		obdelixMsoBarRight = 2,
		obdelixMsoBarTop = 1,
	}

	/// <summary>
	/// OBDELIXMsoBarProtection Enumeration
	/// </summary>
	[Flags()]
	public enum OBDELIXMsoBarProtection
	{
		/// <summary>
		/// Members are distinct powers of two, with NoProtection as zero. The Protection setter and
		/// getter, however, only translate single members through their switch statements.
		/// </summary>
		obdelixMsoBarNoChangeDock		= 16,
		obdelixMsoBarNoChangeVisible	= 8,
		obdelixMsoBarNoCustomize		= 1,
		obdelixMsoBarNoHorizontalDock	= 64,
		obdelixMsoBarNoMove				= 4,
		obdelixMsoBarNoProtection		= 0,
		obdelixMsoBarNoResize			= 2,
		obdelixMsoBarNoVerticalDock		= 32,
	}

	/// <summary>
	/// OBDELIXMsoBarType Enumeration
	/// </summary>
	public enum OBDELIXMsoBarType
	{
		obdelixMsoBarTypeMenuBar = 1,
		obdelixMsoBarTypeNormal = 0,
		obdelixMsoBarTypePopup = 2,
	}

	/// <summary>
	/// An OBDELIXCommandBar object represents an Office command bar (or menu bar).
	/// </summary>
	/// <remarks>Command bars are user interface objects (such as toolbars or menu bars) that house command bar controls.</remarks>
	[DesignTimeVisible(true)]
	[ToolboxItem(false)]
	[System.ComponentModel.Designer(typeof(ObroVik.MSO.OBDELIXCommandBarDesigner))]
	[ToolboxBitmap(typeof(ObroVik.MSO.OBDELIXCommandBar), "CommandBar.bmp")]
	[System.Runtime.InteropServices.ComVisible(false)]
	public class OBDELIXCommandBar : System.ComponentModel.Component
	{
		/// <summary>
		/// Owned by this bar: it is created with this instance as owner in InitializeComponent and
		/// disposed first in Dispose.
		/// </summary>
		private OBDELIXCommandBarControlCollection controls;
		private bool disposed = false;
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Live COM object. It is set only through Connect, and may still hold a reference after
		/// Disconnect has cleared the connected flag.
		/// </summary>
		private Microsoft.Office.Core.CommandBar commandBar = null;
		private bool enabled = true;
		private OBDELIXMsoBarPosition position = OBDELIXMsoBarPosition.obdelixMsoBarFloating;
		private bool temporary = false;
		/// <summary>
		/// A value of -1 means no position was chosen. UpdateCommandBarObj skips Left, Top and
		/// RowIndex while they are still -1.
		/// </summary>
		private int commandBarLeft = -1;
		private string commandBarName = "";
		private OBDELIXMsoBarProtection protection = OBDELIXMsoBarProtection.obdelixMsoBarNoProtection;
		private int commandBarTop = -1;
		private int rowIndex = -1;
		private bool visible = true;
		private bool adaptiveMenu = false;
		private string commandBarNameLocal = "";
		private string context = "";
		private int height = 0;
		private int width = 0;
		/// <summary>
		/// Compared with the UpdateCounter value stored in the registry to decide whether a
		/// permanent bar's settings must be pushed again.
		/// </summary>
		private int updateCounter  = 0;		
		/// <summary>
		/// Set by Connect when a non-null CommandBar is assigned and cleared by Disconnect.
		/// IsConnected and _IsConnected add a live check on top of it.
		/// </summary>
		private bool isConnectedCommandBar = false;
		private string description = "";
		private OBDELIXAddinModule addinModule = null;
		private string commandBarTag = "";
		/// <summary>
		/// By default, all ten listed host applications are included.
		/// </summary>
		private OBDELIXOfficeHostApp obdelixHostAppSet = 
			OBDELIXOfficeHostApp.ohaExcel | 
			OBDELIXOfficeHostApp.ohaWord | 
			OBDELIXOfficeHostApp.ohaOutlook | 
			OBDELIXOfficeHostApp.ohaPowerPoint |
			OBDELIXOfficeHostApp.ohaAccess | 
			OBDELIXOfficeHostApp.ohaProject | 
			OBDELIXOfficeHostApp.ohaFrontPage | 
			OBDELIXOfficeHostApp.ohaMapPoint | 
			OBDELIXOfficeHostApp.ohaVisio | 
			OBDELIXOfficeHostApp.ohaPublisher;

		/// <summary>
		/// The public constructor.
		/// </summary>
		public OBDELIXCommandBar(System.ComponentModel.IContainer container)
		{
			// Registering with the container makes the container's disposal also dispose this bar.
			container.Add(this);
			InitializeComponent();
		}

		/// <summary>
		/// The public constructor.
		/// </summary>
		public OBDELIXCommandBar()
		{	
			InitializeComponent();
		}

		#region Component Designer generated code
			
		/// <summary>
		/// Each instance gets a fresh GUID as its tag. The tag names its registry subkey under
		/// CommandBars, so two bars do not share one.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.controls = new ObroVik.MSO.OBDELIXCommandBarControlCollection(this);
			this.commandBarTag = System.Guid.NewGuid().ToString();
		}
		#endregion

		/// <summary>
		/// Disposes the resources associated with an instance of the class.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// The disposed flag makes repeated Dispose calls do nothing; finalizer-driven calls,
			// where disposing is false, skip the cleanup entirely.
			if (disposing && !disposed)
			{
				disposed = true;
				try
				{
					// Child controls are disposed before the bar itself is finalized.
					controls.Dispose();
					// Uses _IsConnected rather than IsConnected so that teardown does not trigger
					// a reconnect by name.
					if (_IsConnected) 
					{
						FinalizeCommandBar();
					}
				}
				catch {}
				finally
				{
					// Runs even if finalizing throws. Going through Connect with null releases the
					// held COM object and clears the connection.
					CommandBarObj = null;					
				}
			}
			base.Dispose( disposing );
		}
		
		/// <summary>
		/// (Hidden) Specifies a number that is added to the command bar name in the 
		/// Windows registry entry which is then used for replicating control addition
		/// on each new command bar creation. Called internally only - users should not
		/// use this property.
		/// </summary>
		[Browsable(false)]
		[DefaultValue(0)]
		public int UpdateCounter
		{
			set
			{
				updateCounter = value;
			}
			get
			{
				return updateCounter;
			}
		}
		
		internal OBDELIXAddinModule AddinModule
		{
			set 
			{ 
				// The module reference is copied to every control already in the collection;
				// controls added later do not receive it from here.
				addinModule = value; 
				for (int j = 0; j < this.Controls.Count; j++)
				{
					this.Controls[j].AddinModule = addinModule;
				}
			}
			get 
			{ 
				return addinModule;
			}
		}

		/// <summary>
		/// (Hidden) A unique tag that is assigned to a command bar while adding it to 
		/// the collection. Called internally only - users should not use this property.
		/// </summary>
		[Browsable(false)]
		[DefaultValue("")]
		public string CommandBarTag
		{
			set
			{
				// Null or empty values are ignored, so the GUID tag from InitializeComponent
				// cannot be blanked out.
				if ((value != string.Empty) && (value != null))
					commandBarTag = value;
			}	
			get
			{
				return commandBarTag;		
			}
		}

		/// <summary>
		/// Specifies what host applications will be supported by the command bar. 
		/// </summary>
		[Browsable(true)]
		[DefaultValue(OBDELIXOfficeHostApp.ohaExcel | 
			OBDELIXOfficeHostApp.ohaWord | 
			OBDELIXOfficeHostApp.ohaOutlook | 
			OBDELIXOfficeHostApp.ohaPowerPoint |
			OBDELIXOfficeHostApp.ohaAccess | 
			OBDELIXOfficeHostApp.ohaProject | 
			OBDELIXOfficeHostApp.ohaFrontPage | 
			OBDELIXOfficeHostApp.ohaMapPoint | 
			OBDELIXOfficeHostApp.ohaVisio | 
			OBDELIXOfficeHostApp.ohaPublisher)]
		[TypeConverter(typeof(OBDELIXHostAppSetConvertor))]
		[Editor(typeof(OBDELIXSupportedAppsEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[RefreshProperties(RefreshProperties.Repaint)]
		[Description("Specifies what host applications will be supported by the command bar.")]
		public virtual OBDELIXOfficeHostApp SupportedApps
		{
			get { return obdelixHostAppSet; }
			set { obdelixHostAppSet = value; }
		}

		/// <summary>
		/// The horizontal position of the command bar.
		/// </summary>
		[Browsable(true)]
		[DefaultValue(-1)]
		[Description("The horizontal position of the command bar.")]
		public int Left
		{
			set 
			{
				try
				{
					// Values below -1 are ignored. When a bar is attached, the cached field
					// changes only if the COM write succeeds, because an exception skips the
					// assignment after it.
					if (value >= -1)
					{
						if (IsConnected) 
						{
							commandBar.Left = value;
						}
						this.commandBarLeft = value;
					}
				} 
				catch {}
			}
			get 
			{
				if (IsConnected) 
				{
					return commandBar.Left;
				}
				else 
				{
					return commandBarLeft;
				}
			}
		}

		/// <summary>
		/// A name of the command bar.
		/// </summary>
		[Browsable(true)]
		[DefaultValue("")]
		[Description("A name of the command bar.")]
		public string CommandBarName
		{
			set 
			{
				try
				{
					if (IsConnected) 
					{
						commandBar.Name = value;
					}
					commandBarName = value;
				} 
				catch {}
			}
			get 
			{
				if (IsConnected) 
				{
					return commandBar.Name;
				}
				else
				{
					return commandBarName;
				}
			}
		}

		/// <summary>
		/// The vertical position of the command bar.
		/// </summary>
		[Browsable(true)]
		[DefaultValue(-1)]
		[Description("The vertical position of the command bar.")]
		public int Top
		{
			set 
			{
				try
				{
					// Same rule as Left: values below -1 are dropped, and the field follows only a
					// successful write to the live bar.
					if (value >= -1)
					{
						if (IsConnected) 
						{
							commandBar.Top = value;
						}
						commandBarTop = value;
					}
				} 
				catch {}
			}
			get 
			{
				if (IsConnected)
				{
					return commandBar.Top;			
				}
				else
				{
					return commandBarTop;
				}

			}
		}

		/// <summary>
		/// Enables the command bar. 
		/// </summary>
		[Description("Enables the command bar.")]
		[Browsable(true)]
		[DefaultValue(true)]
		[RefreshProperties(RefreshProperties.Repaint)]
		public bool Enabled
		{
			set
			{
				try
				{
					// The live bar is written first. If Office rejects the value, the exception is
					// swallowed and the cached flag keeps its old value.
					if (IsConnected)
					{
						commandBar.Enabled = value;
					}
					enabled = value;
				}
				catch {}
			}
			get
			{
				if (IsConnected) 
				{
					return commandBar.Enabled;
				} 
				else 
				{
					return enabled;
				}
			}
		}

		/// <summary>
		/// Controls of the command bar.
		/// </summary>
		[Description("Controls of the command bar.")]
		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public OBDELIXCommandBarControlCollection Controls
		{
			get
			{	
				return controls;
			}
		}

		/// <summary>
		/// The type of the command bar.
		/// </summary>
		[Browsable(false)]
		public OBDELIXMsoBarType Type_
		{
			get
			{
				if (IsConnected) 
				{
					// Falls back to Normal both when no bar is attached and when Office reports a
					// type not handled here.
					switch (commandBar.Type) 
					{
						case Microsoft.Office.Core.MsoBarType.msoBarTypeMenuBar:
							return OBDELIXMsoBarType.obdelixMsoBarTypeMenuBar;

						case Microsoft.Office.Core.MsoBarType.msoBarTypeNormal:
							return OBDELIXMsoBarType.obdelixMsoBarTypeNormal;

						case Microsoft.Office.Core.MsoBarType.msoBarTypePopup:
							return OBDELIXMsoBarType.obdelixMsoBarTypePopup;
					}
				}
				return OBDELIXMsoBarType.obdelixMsoBarTypeNormal;
			}
		}
				
		/// <summary>
		/// A position of the command bar.
		/// </summary>
		[Browsable(true)]
		[DefaultValue(OBDELIXMsoBarPosition.obdelixMsoBarFloating)]
		[Description("A position of the command bar.")]
		public OBDELIXMsoBarPosition Position
		{
			set 
			{
				// Popup and menu-bar positions are silently refused while the bar holds any
				// advanced control, leaving both the live bar and the cached position unchanged.
				if ((value == OBDELIXMsoBarPosition.obdelixMsoBarPopup) || (value == OBDELIXMsoBarPosition.obdelixMsoBarMenuBar)) 
				{
					if (IsAdvancedControlExists()) 
					{
						return;
					}
				}

				try
				{
					if (IsConnected) 
					{
						switch(value) 
						{
							case OBDELIXMsoBarPosition.obdelixMsoBarBottom:
								commandBar.Position = Microsoft.Office.Core.MsoBarPosition.msoBarBottom;
								break;
						
							case OBDELIXMsoBarPosition.obdelixMsoBarFloating:
								commandBar.Position = Microsoft.Office.Core.MsoBarPosition.msoBarFloating;
								break;
						
							case OBDELIXMsoBarPosition.obdelixMsoBarLeft:
								commandBar.Position = Microsoft.Office.Core.MsoBarPosition.msoBarLeft;
								break;
						
							case OBDELIXMsoBarPosition.obdelixMsoBarMenuBar:
								commandBar.Position = Microsoft.Office.Core.MsoBarPosition.msoBarMenuBar;
								break;
						
							case OBDELIXMsoBarPosition.obdelixMsoBarPopup:
								commandBar.Position = Microsoft.Office.Core.MsoBarPosition.msoBarPopup;
								break;
						
							case OBDELIXMsoBarPosition.obdelixMsoBarRight:
								commandBar.Position = Microsoft.Office.Core.MsoBarPosition.msoBarRight;
								break;
						
							case OBDELIXMsoBarPosition.obdelixMsoBarTop:
								commandBar.Position = Microsoft.Office.Core.MsoBarPosition.msoBarTop;
								break;
						}
					}

					// The cached value is updated whether or not a bar is attached, so a later
					// UpdateCommandBarObj can reapply it.
					position = value;
				}
				catch {}

			}
			get 
			{
				if (IsConnected) 
				{
					switch (commandBar.Position) 
					{
						case Microsoft.Office.Core.MsoBarPosition.msoBarBottom:
							return OBDELIXMsoBarPosition.obdelixMsoBarBottom;

						case Microsoft.Office.Core.MsoBarPosition.msoBarFloating:
							return OBDELIXMsoBarPosition.obdelixMsoBarFloating;

						case Microsoft.Office.Core.MsoBarPosition.msoBarLeft:
							return OBDELIXMsoBarPosition.obdelixMsoBarLeft;

						case Microsoft.Office.Core.MsoBarPosition.msoBarMenuBar:
							return OBDELIXMsoBarPosition.obdelixMsoBarMenuBar;

						case Microsoft.Office.Core.MsoBarPosition.msoBarPopup:
							return OBDELIXMsoBarPosition.obdelixMsoBarPopup;

						case Microsoft.Office.Core.MsoBarPosition.msoBarRight:
							return OBDELIXMsoBarPosition.obdelixMsoBarRight;

						case Microsoft.Office.Core.MsoBarPosition.msoBarTop:
							return OBDELIXMsoBarPosition.obdelixMsoBarTop;
					}
				}
				return position;
			}
		}
		
		/// <summary>
		/// Scans every control in the collection and stops at the first
		/// OBDELIXCommandBarAdvancedControl.
		/// </summary>
		private bool IsAdvancedControlExists()
		{
			foreach (OBDELIXCommandBarControl cmdBarCtrl in this.Controls) 
			{
				if (cmdBarCtrl is OBDELIXCommandBarAdvancedControl) 
				{
					return true;
				}
			}
			return false;
		}
		
		/// <summary>
		/// Returns or sets the way a command bar is protected from user customization. 
		/// </summary>
		[Browsable(true)]
		[DefaultValue(OBDELIXMsoBarProtection.obdelixMsoBarNoProtection)]
		[Description("Returns or sets the way a command bar is protected from user customization.")]
		public OBDELIXMsoBarProtection Protection
		{
			set 
			{
				// While an advanced control is present, NoChangeDock is the only protection value
				// accepted; any other value returns without effect.
				if (value != OBDELIXMsoBarProtection.obdelixMsoBarNoChangeDock) 
				{
					if (IsAdvancedControlExists()) 
					{
						return;
					}
				}
				try
				{
					if (IsConnected)
					{
						switch(value) 
						{
							case OBDELIXMsoBarProtection.obdelixMsoBarNoChangeDock:
								commandBar.Protection = Microsoft.Office.Core.MsoBarProtection.msoBarNoChangeDock;
								break;
						
							case OBDELIXMsoBarProtection.obdelixMsoBarNoChangeVisible:
								commandBar.Protection = Microsoft.Office.Core.MsoBarProtection.msoBarNoChangeVisible;
								break;
						
							case OBDELIXMsoBarProtection.obdelixMsoBarNoCustomize:
								commandBar.Protection = Microsoft.Office.Core.MsoBarProtection.msoBarNoCustomize;
								break;
						
							case OBDELIXMsoBarProtection.obdelixMsoBarNoHorizontalDock:
								commandBar.Protection = Microsoft.Office.Core.MsoBarProtection.msoBarNoHorizontalDock;
								break;
						
							case OBDELIXMsoBarProtection.obdelixMsoBarNoMove:
								commandBar.Protection = Microsoft.Office.Core.MsoBarProtection.msoBarNoMove;
								break;
						
							case OBDELIXMsoBarProtection.obdelixMsoBarNoProtection:
								commandBar.Protection = Microsoft.Office.Core.MsoBarProtection.msoBarNoProtection;
								break;
						
							case OBDELIXMsoBarProtection.obdelixMsoBarNoResize:
								commandBar.Protection = Microsoft.Office.Core.MsoBarProtection.msoBarNoResize;
								break;
						
							case OBDELIXMsoBarProtection.obdelixMsoBarNoVerticalDock:
								commandBar.Protection = Microsoft.Office.Core.MsoBarProtection.msoBarNoVerticalDock;
								break;
						}
					}
					protection = value;
				}
				catch {}
			}
			get 
			{
				if (IsConnected) 
				{
					switch (commandBar.Protection) 
					{
						case Microsoft.Office.Core.MsoBarProtection.msoBarNoChangeDock:
							return OBDELIXMsoBarProtection.obdelixMsoBarNoChangeDock;

						case Microsoft.Office.Core.MsoBarProtection.msoBarNoChangeVisible:
							return OBDELIXMsoBarProtection.obdelixMsoBarNoChangeVisible;

						case Microsoft.Office.Core.MsoBarProtection.msoBarNoCustomize:
							return OBDELIXMsoBarProtection.obdelixMsoBarNoCustomize;

						case Microsoft.Office.Core.MsoBarProtection.msoBarNoHorizontalDock:
							return OBDELIXMsoBarProtection.obdelixMsoBarNoHorizontalDock;

						case Microsoft.Office.Core.MsoBarProtection.msoBarNoMove:
							return OBDELIXMsoBarProtection.obdelixMsoBarNoMove;

						case Microsoft.Office.Core.MsoBarProtection.msoBarNoProtection:
							return OBDELIXMsoBarProtection.obdelixMsoBarNoProtection;

						case Microsoft.Office.Core.MsoBarProtection.msoBarNoResize:
							return OBDELIXMsoBarProtection.obdelixMsoBarNoResize;

						case Microsoft.Office.Core.MsoBarProtection.msoBarNoVerticalDock:
							return OBDELIXMsoBarProtection.obdelixMsoBarNoVerticalDock;
					}
				}

				return protection;
			}
		}
		
		/// <summary>
		/// A row index of the command bar.
		/// </summary>
		[Browsable(true)]
		[DefaultValue(-1)]
		[Description("A row index of the command bar.")]
		public int RowIndex
		{
			set 
			{
				try
				{
					if (value >= -1)
					{
						if (IsConnected) 
						{
							commandBar.RowIndex = value;
						}
						rowIndex = value;
					}
				} 
				catch {}
			}
			get 
			{
				if (IsConnected) 
				{
					return commandBar.RowIndex;
				}
				return rowIndex;
			}
		}
		
		/// <summary>
		/// Makes the new command bar temporary. A temporary command bar is deleted when 
		/// the host application is closed. A permanent command bar remains available in 
		/// the application and is visible in the Customize dialog box.
		/// </summary>
		[Browsable(true)]
		[DefaultValue(false)]
		[Description("Makes the new command bar temporary.")]
		public bool Temporary
		{
			set
			{
				temporary = value;
				// The flag is copied to every control currently in the collection.
				for (int j = 0; j < this.Controls.Count; j++)
				{
					this.Controls[j].Temporary = temporary;
				}
			}
			get
			{
				return temporary;
			}
		}
		
		/// <summary>
		/// Shows / hides the command bar.
		/// </summary>
		[Browsable(true)]
		[DefaultValue(true)]
		[Description("Shows / hides the command bar.")]
		public virtual bool Visible
		{
			set 
			{
				try
				{
					if (IsConnected) 
					{
						// A disabled bar is always forced hidden. For example, with Enabled false,
						// setting Visible to true stores false both on the live bar and in the
						// field.
						commandBar.Visible = (!Enabled) ? false : value;
					}
					visible = (!Enabled) ? false : value;
				}
				catch {}
			}
			get 
			{
				if (IsConnected)
				{
					return commandBar.Visible;
				} 
				else 
				{
					return this.visible;
				}
			}
		}

		/// <summary>
		/// A description of the command bar.
		/// </summary>
		[Browsable(true)]
		[DefaultValue("")]
		[Description("A description of the command bar.")]
		public string Description
		{
			set 
			{
				description = value;
			}
			get 
			{
				return description;
			}
		}

		/// <summary>
		/// (Hidden) Returns or sets whether a menu is adaptive. 
		/// </summary>
		[Browsable(false)]
		[DefaultValue(false)]
		public bool AdaptiveMenu
		{
			set 
			{
				try
				{
					if (IsConnected) 
					{
						commandBar.AdaptiveMenu = value;
					}
					this.adaptiveMenu = value;
				}
				catch {}
			}
			get 
			{
				if (IsConnected) 
				{
					return commandBar.AdaptiveMenu;
				}
				else 
				{
					return this.adaptiveMenu;
				}
			}
		}

		/// <summary>
		/// (Hidden) Returns whether the specified command bar or control is built-in (that is, whether it was
		/// built into Office or added using code).
		/// </summary>
		[Browsable(false)]
		public bool BuiltIn
		{
			// Returns false when no bar is attached.
			get
			{
				if (this.IsConnected) 
				{
					return commandBar.BuiltIn;
				}
				return false;
			}
		}
				
		/// <summary>
		/// (Hidden) Returns or sets the localized name displayed to users for a command bar.
		/// </summary>
		[Browsable(false)]
		[DefaultValue("")]
		public string CommandBarNameLocal
		{
			set 
			{
				try
				{
					if (IsConnected) 
					{
						commandBar.NameLocal = value;
					}
					this.commandBarNameLocal = value;
				}
				catch {}
			}
			get 
			{
				if (IsConnected) 
				{
					return commandBar.NameLocal;
				}
				else 
				{
					return this.commandBarNameLocal;
				}
			}
		}
		
		/// <summary>
		/// (Hidden) Returns or sets a value that determines where a shared command bar is stored.
		/// </summary>
		[Browsable(false)]
		[DefaultValue("")]
		public string Context
		{
			set 
			{
				try
				{
					if (IsConnected) 
					{
						commandBar.Context = value;
					}
					this.context = value;
				}
				catch {}
			}
			get 
			{
				if (IsConnected) 
				{
					return commandBar.Context;
				}
				return context;
			}
		}
		
		/// <summary>
		/// (Hidden) Returns the height, in pixels, of a control. 
		/// </summary>
		[Browsable(false)]
		[DefaultValue(0)]
		public int Height
		{
			get
			{
				if (IsConnected) 
				{
					// Falls back to the private height field when no bar is attached.
					return commandBar.Height;
				}
				return height;
			}
		}

		/// <summary>
		/// (Hidden) Returns the index of the specified command bar. 
		/// </summary>
		[Browsable(false)]
		public int Index
		{
			get
			{
				if (IsConnected) 
				{
					// Returns 0 when no bar is attached.
					return commandBar.Index;
				}
				return 0;
			}
		}

		/// <summary>
		/// (Hidden) Returns an object that represents the parent of the command bar.
		/// </summary>
		[Browsable(false)]
		public object ParentObj
		{
			get
			{
				if (IsConnected) 
				{
					return commandBar.Parent;
				}
				return null;
				
			}
		}
		
		/// <summary>
		/// (Hidden) Returns the width, in pixels, of a control.
		/// </summary>
		[Browsable(false)]
		[DefaultValue(0)]
		public int Width
		{
			get
			{
				if (IsConnected) 
				{
					return commandBar.Width;
				}
				return width;
			}
		}

		internal bool _IsConnected
		{
			get
			{
				// Reading and writing back Visible checks that the COM object still answers. A
				// failure returns false without changing the flag or trying to reconnect.
				if (isConnectedCommandBar) 
				{
					try
					{
						bool visibleState = (this.CommandBarObj as Microsoft.Office.Core.CommandBar).Visible;
						(this.CommandBarObj as Microsoft.Office.Core.CommandBar).Visible = visibleState;
					}
					catch
					{
						return false;
					}
				}
				return isConnectedCommandBar;
			}
		}

		internal bool IsCollectionExists
		{
			get
			{
				if (_IsConnected) 
				{
					try
					{
						// True only when a bar is attached, answers the check, and exposes a
						// non-null Controls collection; any COM exception gives false.
						return (commandBar.Controls != null);
					}
					catch {}
				}
				return false;
			}
		}
		protected virtual void Connect(Object commandBar) 
		{
			// Any earlier bar is disconnected and its COM reference released before the new one is
			// taken, even when the new value is null.
			if (this.commandBar != null) 
			{
				this.Disconnect();				
				Globals.ReleaseComObject(this.commandBar);
			}
			// A value that is not a CommandBar becomes null here and leaves the bar disconnected.
			this.commandBar = commandBar as Microsoft.Office.Core.CommandBar;
			if (this.commandBar != null) 
			{
				this.isConnectedCommandBar = true;
			}
		}
		protected virtual void Disconnect() 
		{
			this.isConnectedCommandBar = false;
		}
		private void ApplyChanges(String regKey)
		{
			Microsoft.Win32.RegistryKey key = null;
			try 
			{
				key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(regKey);
				if (key != null) 
				{
					// The default value records the bar name, and UpdateCounter records the
					// counter that IsKeyChanged later compares against.
					key.SetValue("", this.CommandBarName);
					key.SetValue("UpdateCounter", this.UpdateCounter);
					key.SetValue("InPublisherPresent", 1);
					key.Close();
				}
			} 
			catch 
			{
				if (key != null) 
				{
					key.Close();
				}
			}
		}
		/// <summary>
		/// Returns true when the stored counter differs from updateCounter, when no counter is
		/// stored yet, or when reading the registry fails. For example, stored 2 and counter 3 give
		/// true, while stored 3 and counter 3 give false.
		/// </summary>
		private bool IsKeyChanged(String regKey)
		{
			bool result = true;
			Microsoft.Win32.RegistryKey key = null;
			try 
			{
				// CreateSubKey opens the key if it exists and creates it otherwise, so even this
				// check can leave an empty key behind.
				key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(regKey);
				if (key != null) 
				{
					Object obj_ = key.GetValue("UpdateCounter", null);
					if (obj_ != null) 
					{
						result = (Convert.ToInt32(key.GetValue("UpdateCounter")) != this.updateCounter);
					}
					key.Close();
				}
			} 
			catch 
			{
				if (key != null) 
				{
					key.Close();
				}
			}
			return result;

		}
		/// <summary>
		/// A method which is intended for internal use only.
		/// </summary>
		public virtual void UpdateCommandBarObj(OBDELIXAddinModule addinModule) 
		{
			if (addinModule != null) 
			{
				this.addinModule = addinModule;
			}
			if (IsConnected) 
			{
				// Enabled is applied before Visible because the Visible setter forces hidden
				// whenever Enabled reads false.
				Enabled = enabled;
				if (Enabled) 
				{
					Visible = visible;
				}
				// Protection and Position go through their setters, so the advanced-control
				// restrictions also apply when the cached values are reapplied.
				Protection = protection;
				Position = position;

				// Left, Top and RowIndex are only pushed when they were set explicitly, leaving
				// Office's own placement otherwise.
				if (commandBarLeft != -1) 
				{
					Left = commandBarLeft;
				}

				if (commandBarTop != -1) 
				{
					Top = commandBarTop;
				}

				if (this.rowIndex != -1) 
				{
					this.RowIndex = this.rowIndex;
				}

			}
		}

		internal bool SetProperties(String regKey, bool forceUpdate)
		{
			// Temporary bars and forced updates always reapply. Permanent bars reapply only when
			// the registry counter under this bar's tag differs from UpdateCounter.
			bool result = Temporary || forceUpdate || IsKeyChanged(regKey + "\\CommandBars\\" + this.CommandBarTag);
			if (result) 
			{
				UpdateCommandBarObj(addinModule);
				// Only permanent bars record the counter, so temporary bars are reapplied on every
				// call.
				if (!Temporary) 
				{
					ApplyChanges(regKey + "\\CommandBars\\" + this.CommandBarTag);							
				}
				
			}
			return result;

		}

		internal static void ClearLostControls(Microsoft.Office.Core.CommandBarControls collection) 
		{
			try 
			{
				// Walks the 1-based Office collection from the last index down to 1, so deleting
				// an item does not shift the indexes still to be visited.
				for (int i = collection.Count; i > 0; i--)
				{
					// A popup's own children are cleared recursively before the popup is deleted.
					// A failure inside the popup is ignored, and the popup is deleted anyway.
					if (collection[i].Type == Microsoft.Office.Core.MsoControlType.msoControlPopup) 
					{
						try
						{
							Microsoft.Office.Core.CommandBarPopup popup = collection[i] as Microsoft.Office.Core.CommandBarPopup;
							if (popup.Controls != null) 
							{
								ClearLostControls(popup.Controls);
							}
						}
						catch {}
					}

					// An exception from any delete ends the whole loop, and it is swallowed by the
					// outer catch.
					collection[i].Delete(false);
				}
			}
			catch {}
		}

		private void FinalizeCommandBar() 
		{
			if (addinModule != null) 
			{
				// The flag is cleared before deletion, but the commandBar reference is still used
				// below to delete the bar.
				Disconnect();
				// The bar is removed only when the user closed the host and it is not a built-in
				// bar; otherwise it is just disconnected.
				if ((addinModule.DisconnectMode == OBDELIXDisconnectMode.obdelix_dm_UserClosed) && (!commandBar.BuiltIn))
				{
					addinModule.DeleteFromContainer(this);
					if (commandBar.Controls != null) 
					{
						ClearLostControls(commandBar.Controls);
					}
					commandBar.Delete();
				}
			}
		}

		internal virtual void Delete() 
		{
			try 
			{
				if (IsConnected) 
				{
					FinalizeCommandBar();
				}
			}
			finally 
			{
				// Releases the COM reference even if finalizing throws.
				CommandBarObj = null;
			}
		}

		internal void UninstallControl(OBDELIXCommandBarControl control) 
		{
			if ((addinModule != null) && (addinModule.DisconnectMode == OBDELIXDisconnectMode.obdelix_dm_UserClosed )) 
			{
				// Popups other than those with _Id equal to 1 are located by Id; all other
				// controls are located by type and tag. Each lookup searches this bar first and
				// then anywhere through the module.
				if ((control is OBDELIXCommandBarPopup) && (control._Id != 1)) 
				{
					control.ControlObj = addinModule.FindControlObj(commandBar, Microsoft.Office.Core.MsoControlType.msoControlPopup, control._Id);
					if (control.ControlObj == null) 
					{
						control.ControlObj = addinModule.FindControlObj(control._ControlType, control._Id);
					}
				} 
				else 
				{
					control.ControlObj = addinModule.FindControlObj(commandBar, control._ControlType, control._ControlTag);
					if (control.ControlObj == null) 
					{
						control.ControlObj = addinModule.FindControlObj(control._ControlType, control._ControlTag);
					}
				}
				// Popups uninstall themselves whether or not a COM object was found; other
				// controls are deleted only if one was found.
				if (control is OBDELIXCommandBarPopup) 
				{
					(control as OBDELIXCommandBarPopup).Uninstall();
				} 
				else 
				{
					if (control.ControlObj != null) 
					{
						control.Delete(false);
					}
				}
			}
		}

		internal void Uninstall()
		{
			if (addinModule != null) 
			{
				// The bar is looked up by name first so that its controls can be searched within
				// it.
				CommandBarObj = addinModule.FindCommandBarObj(CommandBarName);
				// Controls are visited from last to first before the bar itself is deleted.
				for (int j = Controls.Count - 1; j >= 0; j-- ) 
				{
					UninstallControl(Controls[j]);
				}
				Delete();
			}
		}

		internal void SetVisible(bool state) 
		{
			// Changes only the cached values, without touching a live bar; they take effect on the
			// next UpdateCommandBarObj.
			this.enabled = state;
			this.visible = state;			
		}

		internal void ReconnectControls() 
		{	
			bool isAddIned = false;
			if (addinModule != null) 
			{
				object control = null;
				
				// Only a bar that fails the non-reconnecting check is looked up again by name.
				if (!_IsConnected) 
				{
					CommandBarObj = addinModule.FindCommandBarObj(CommandBarName);
				}

				for (int j = 0; j < this.Controls.Count; j++) 
				{
					OBDELIXCommandBarControl municip = this.Controls[j];
					// Controls are revisited when the host is Outlook, when the control is a
					// custom combo box, or when the control is no longer connected; connected
					// controls in other hosts are skipped.
					if ((AddinModule.HostType == OBDELIXOfficeHostApp.ohaOutlook) || (municip is OBDELIXCustomCommandBarComboBox) || (!municip._IsConnected)) 
					{
						if ((municip is OBDELIXCommandBarPopup) && (municip._Id != 1)) 
						{
							control = addinModule.FindControlObj(CommandBarObj, Microsoft.Office.Core.MsoControlType.msoControlPopup, municip._Id);
							if (control == null) 
							{
								control = AddinModule.FindControlObj(Microsoft.Office.Core.MsoControlType.msoControlPopup, municip._Id);
							}
						} 
						else 
						{
							control = addinModule.FindControlObj(CommandBarObj, municip._ControlType, municip._ControlTag);
							if (control == null) 
							{
								control = addinModule.FindControlObj(municip._ControlType, municip._ControlTag);

								// When the control cannot be found in this bar or anywhere else,
								// the module adds it again and the new object is looked up in this
								// bar.
								if (control == null) 
								{
									AddinModule.InternalAddControl(municip, this, null, true, false);					
									control = addinModule.FindControlObj(CommandBarObj, municip._ControlType, municip._ControlTag);					
									isAddIned = true;
								}
							}
						}

						// A popup gets its module and COM object before its own children are
						// reconnected against this bar.
						if (municip is OBDELIXCommandBarPopup) 
						{
							municip.AddinModule = AddinModule;
							municip.ControlObj = control;
							(municip as OBDELIXCommandBarPopup).ReconnectControls(this);
						} 
						else if (municip is OBDELIXCommandBarAdvancedControl) 
						{
							// An advanced control is refreshed from its existing Control only when
							// the add-control path has not been taken.
							if (!isAddIned) 
							{
								OBDELIXCommandBarAdvancedControl contr = municip as OBDELIXCommandBarAdvancedControl;
								if (contr.Control != null) 
								{
									contr.UpdateControlObj(addinModule);
								}
							}
						} 
						else 
						{
							municip.AddinModule = AddinModule;
							municip.ControlObj = control;
							// A combo box is re-initialised only if assigning ControlObj left it
							// connected.
							if ((municip is OBDELIXCustomCommandBarComboBox) && (municip._IsConnected)) 
							{
								(municip as OBDELIXCustomCommandBarComboBox).InitComboBox();
							}
						}


					}

				}
			}
		}

		/// <summary>
		/// (Hidden) Returns or sets an object that represents the specified command bar. 
		/// </summary>
		[Browsable(false)]
		[DefaultValue(null)]
		public object CommandBarObj
		{
			set
			{
				// Every assignment goes through Connect, which releases the previously held COM
				// object.
				Connect(value);
			}
			get
			{
				return this.commandBar;
			}
		}
		internal void TryReconnect() 
		{
			try
			{
				// Uses the cached name field rather than the live Name. Any failure, including a
				// missing module, ends disconnected through a null assignment.
				CommandBarObj = addinModule.FindCommandBarObj(commandBarName);
			}
			catch
			{
				CommandBarObj = null;
			}
		}

		/// <summary>
		/// (Hidden) This member supports the add-in infrastructure and is not intended 
		/// to be used directly from your code. Indicates whether a command bar has been
		/// obtained from Microsoft Office applications.
		/// </summary>
		[Browsable(false)]
		[DefaultValue(false)]
		public bool IsConnected
		{
			get
			{
				if (isConnectedCommandBar) 
				{
					try
					{
						// Same check as _IsConnected, but a failure triggers a lookup by name, so
						// the result can be true again against a newly found bar.
						bool visibleState = (this.CommandBarObj as Microsoft.Office.Core.CommandBar).Visible;
						(this.CommandBarObj as Microsoft.Office.Core.CommandBar).Visible = visibleState;
					}
					catch
					{
						TryReconnect();
					}
				}
				return isConnectedCommandBar;
			}
		}
		

	}
}
