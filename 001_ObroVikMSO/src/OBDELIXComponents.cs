namespace ObroVik.MSO
{
	using System;
	using System.ComponentModel;
	using System.ComponentModel.Design;
	using System.Drawing;
	using System.Runtime.InteropServices;
	using System.Windows.Forms;
	using Microsoft.Office.Core;

	#region OBDELIXBaseAppEvents
	/// <summary>
	/// Base of the per-host application events components. The module registers each one under
	/// its ClassName, where the host's sink finds it.
	/// </summary>
	[ToolboxItem(false)]
	[ComVisible(false)]
	public class OBDELIXBaseAppEvents : Component
	{
		private OBDELIXAddinModule addinModule = null;

		/// <summary>
		/// The name the module registers the component under, e.g. "Microsoft Outlook Events".
		/// </summary>
		[Browsable(false)]
		public virtual string ClassName
		{
			get { return string.Empty; }
		}

		internal OBDELIXAddinModule AddinModule
		{
			get { return addinModule; }
			set { addinModule = value; }
		}

		/// <summary>
		/// Raises a plain event; a handler's exception goes to the module's DoError.
		/// </summary>
		protected void DoEvent(EventHandler handler)
		{
			if (handler != null)
				try
				{
					handler(this, EventArgs.Empty);
				}
				catch (Exception ex)
				{
					AddinModule.DoError(ex);
				}
		}
	}
	#endregion

	#region OBDELIXCommandBarButton
	/// <summary>
	/// Represents a command bar button. Its Click event fires when the user clicks the button the
	/// host shows for it.
	/// </summary>
	[Designer(typeof(OBDELIXCommandBarButtonDesigner))]
	[ToolboxItem(false)]
	[ComVisible(false)]
	[DesignTimeVisible(false)]
	public sealed class OBDELIXCommandBarButton : OBDELIXCommandBarControl
	{
		private CommandBarButton button = null;
		private int image = -1;
		private ImageList imageList = null;
		private Color imageTransparentColor = Color.Transparent;
		private OBDELIXMsoButtonStyle style = OBDELIXMsoButtonStyle.obdelixMsoButtonAutomatic;
		// Office's MsoButtonStyle values in the order of OBDELIXMsoButtonStyle.
		private static readonly MsoButtonStyle[] officeStyles = new MsoButtonStyle[] {
			MsoButtonStyle.msoButtonAutomatic, MsoButtonStyle.msoButtonIcon, MsoButtonStyle.msoButtonCaption,
			MsoButtonStyle.msoButtonIconAndCaption, MsoButtonStyle.msoButtonIconAndWrapCaption,
			MsoButtonStyle.msoButtonIconAndCaptionBelow, MsoButtonStyle.msoButtonWrapCaption,
			MsoButtonStyle.msoButtonIconAndWrapCaptionBelow };

		/// <summary>
		/// Occurs when the user clicks the button.
		/// </summary>
		[Description("Occurs when the user clicks the button.")]
		public event OBDELIXClick_EventHandler Click;

		public OBDELIXCommandBarButton(System.ComponentModel.IContainer container) : base(container)
		{
		}

		public OBDELIXCommandBarButton() : base()
		{
		}

		[Browsable(true)]
		[DefaultValue(-1)]
		[Description("The index of the button's image in ImageList (or in the module's Images); -1 for none.")]
		public int Image
		{
			get { return image; }
			set
			{
				image = value;
				if (IsConnected) UpdateFace();
			}
		}

		[Browsable(true)]
		[DefaultValue(null)]
		[Description("The image list the button's image comes from; without one the module's Images are used.")]
		public ImageList ImageList
		{
			get { return imageList; }
			set { imageList = value; }
		}

		[Browsable(true)]
		[Description("The color of the image that is shown transparent.")]
		public Color ImageTransparentColor
		{
			get { return imageTransparentColor; }
			set { imageTransparentColor = value; }
		}

		[Browsable(true)]
		[DefaultValue(OBDELIXMsoButtonStyle.obdelixMsoButtonAutomatic)]
		[Description("The way the button is displayed.")]
		public OBDELIXMsoButtonStyle Style
		{
			get { return style; }
			set
			{
				style = value;
				try { if (IsConnected) button.Style = officeStyles[(int)value]; }
				catch {}
			}
		}

		protected override object GetSupportedTypeControl()
		{
			return MsoControlType.msoControlButton;
		}

		protected override void Connect(object control)
		{
			base.Connect(control);
			button = control as CommandBarButton;
			if (button != null)
				button.Click += new _CommandBarButtonEvents_ClickEventHandler(OnButtonClick);
		}

		protected override void Disconnect()
		{
			if (button != null)
			{
				try { button.Click -= new _CommandBarButtonEvents_ClickEventHandler(OnButtonClick); }
				catch {}
				button = null;
			}
			base.Disconnect();
		}

		public override void UpdateControlObj(OBDELIXAddinModule addinModule)
		{
			base.UpdateControlObj(addinModule);
			if (IsConnected)
			{
				Style = style;
				UpdateFace();
			}
		}

		/// <summary>
		/// The host raises Click for every button with this tag, so only the button's own tag
		/// reaches the handlers.
		/// </summary>
		private void OnButtonClick(CommandBarButton ctrl, ref bool cancelDefault)
		{
			if (Click != null && ctrl.Tag == this._ControlTag)
			{
				try
				{
					Click(this);
				}
				catch (Exception ex)
				{
					AddinModule.DoError(ex);
				}
			}
			Globals.ReleaseComObject(ctrl);
		}

		/// <summary>
		/// Gives the button its picture through OLE (Windows only; elsewhere the button keeps
		/// its face).
		/// </summary>
		private void UpdateFace()
		{
			ImageList images = (imageList != null) ? imageList : ((AddinModule != null) ? AddinModule.Images : null);
			if (images == null || image < 0 || image >= images.Images.Count)
				return;
			try
			{
				Bitmap bitmap = new Bitmap(images.Images[image]);
				if (imageTransparentColor != Color.Transparent)
					bitmap.MakeTransparent(imageTransparentColor);
				Win32.PICTDESC pictDesc = new Win32.PICTDESC();
				pictDesc.cbSizeOfStruct = Marshal.SizeOf(pictDesc);
				pictDesc.picType = 1;
				pictDesc.handle1 = bitmap.GetHbitmap(SystemColors.Control).ToInt32();
				Guid iid = typeof(stdole.IPictureDisp).GUID;
				stdole.IPictureDisp picture = null;
				Win32.OleCreatePictureIndirect(ref pictDesc, ref iid, true, ref picture);
				button.Picture = picture;
			}
			catch {}
		}
	}
	#endregion

	#region OBDELIXBuiltInControl (connecting)
	public sealed partial class OBDELIXBuiltInControl
	{
		/// <summary>
		/// Hooks the host's built-in control: a button's Click or a combo box's Change reaches
		/// Action. A still hooked previous control is unhooked here; its release is left to the
		/// callers (IsConnected, Uninstall).
		/// </summary>
		private void Connect(object value)
		{
			if (this.isConnectedControl)
				Disconnect();
			this.control = value as CommandBarControl;
			if (this.control != null)
			{
				this.isConnectedControl = true;
				if (this.control is CommandBarButton)
					(this.control as CommandBarButton).Click += new _CommandBarButtonEvents_ClickEventHandler(OnButtonClick);
				else if (this.control is CommandBarComboBox)
					(this.control as CommandBarComboBox).Change += new _CommandBarComboBoxEvents_ChangeEventHandler(OnControlChange);
			}
		}

		private void Disconnect()
		{
			try
			{
				if (this.control is CommandBarButton)
					(this.control as CommandBarButton).Click -= new _CommandBarButtonEvents_ClickEventHandler(OnButtonClick);
				else if (this.control is CommandBarComboBox)
					(this.control as CommandBarComboBox).Change -= new _CommandBarComboBoxEvents_ChangeEventHandler(OnControlChange);
			}
			catch {}
			this.isConnectedControl = false;
		}
	}
	#endregion

	#region OBDELIXAddinAdditionalModule
	/// <summary>
	/// A module of components (bars, controls, events) that an add-in module merges into its own
	/// when the item naming it in Modules is enabled.
	/// </summary>
	[Designer(typeof(AddinContainerDesigner), typeof(IRootDesigner))]
	[ToolboxItem(false)]
	[ComVisible(false)]
	public class OBDELIXAddinAdditionalModule : Component
	{
		private ImageList imageList = null;

		/// <summary>
		/// The container of the module's components; an override returns it.
		/// </summary>
		public virtual IContainer GetContainer()
		{
			return null;
		}

		[Browsable(true)]
		[DefaultValue(null)]
		[Description("An image list that will be used to add icons to command bar buttons.")]
		public ImageList Images
		{
			get { return imageList; }
			set { imageList = value; }
		}
	}

	/// <summary>
	/// An entry of the add-in module's Modules: the ProgID of an additional module and whether it
	/// is used.
	/// </summary>
	[ToolboxItem(false)]
	[DesignTimeVisible(false)]
	[ComVisible(false)]
	public class OBDELIXAddinAdditionalModuleItem : Component
	{
		private bool enabled = true;
		private string moduleProgID = string.Empty;
		private OBDELIXAddinAdditionalModuleCollection collection = null;
		private OBDELIXAddinAdditionalModule module = null;

		public OBDELIXAddinAdditionalModuleItem()
		{
		}

		public OBDELIXAddinAdditionalModuleItem(IContainer container)
		{
			container.Add(this);
		}

		[DefaultValue(true)]
		[Description("Determines whether the module is loaded.")]
		public bool Enabled
		{
			get { return enabled; }
			set { enabled = value; }
		}

		[DefaultValue("")]
		[Description("The ProgID of the additional module.")]
		public string ModuleProgID
		{
			get { return moduleProgID; }
			set { moduleProgID = (value == null) ? string.Empty : value; }
		}

		[Browsable(false)]
		public OBDELIXAddinAdditionalModule Module
		{
			get { return module; }
		}

		internal void SetCollection(OBDELIXAddinAdditionalModuleCollection collection)
		{
			this.collection = collection;
		}

		internal void SetModule(OBDELIXAddinAdditionalModule module)
		{
			this.module = module;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (collection != null)
					collection.Remove(this);
				if (module != null)
				{
					module.Dispose();
					module = null;
				}
			}
			base.Dispose(disposing);
		}
	}
	#endregion

	#region OBDELIXAbstractControlAdapter
	/// <summary>
	/// Puts the .NET control of an OBDELIXCommandBarAdvancedControl on a host's command bar. A
	/// subclass for one host sits among the module's components; the module makes one per
	/// advanced control through its constructor that takes the control.
	/// </summary>
	[ToolboxItem(false)]
	[ComVisible(false)]
	public abstract class OBDELIXAbstractControlAdapter : Component
	{
		/// <summary>
		/// Creates the host's control for the advanced control's Control and returns it.
		/// </summary>
		public abstract object DoCreateInstance();

		/// <summary>
		/// The instance of the .NET control in the active window.
		/// </summary>
		public abstract Control DoGetActiveInstance();

		/// <summary>
		/// The host this adapter is for.
		/// </summary>
		public abstract OBDELIXOfficeHostApp GetHostType();
	}
	#endregion
}
