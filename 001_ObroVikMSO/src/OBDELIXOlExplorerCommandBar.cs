/*
 * Describes an Outlook Explorer command bar for the designer, adding to the base command bar the
 * item types and folders the bar is meant for. A single FolderName (default "*") and a FolderNames
 * collection are kept side by side. The collection is created in InitializeComponent with this bar
 * as its owner and is cleared on the first disposing call. SupportedApps ignores assignments, and
 * Visible only forwards to the base so it can carry its own designer attributes.
 */
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Drawing.Design;

namespace ObroVik.MSO
{
	#region OBDELIXOlExplorerCommandBar
	/// <summary>
    /// Represents a Microsoft Outlook Explorer Command Bar component.
	/// </summary>
	[DesignerAttribute(typeof(ObroVik.MSO.OBDELIXCommandBarDesigner))]
	[ToolboxBitmap(typeof(OBDELIXCommandBar), "OlExplorerCommandBar.bmp")]
	[ToolboxItem(false)]
	[ComVisible(false)]
    [DesignTimeVisible(true)]
    public class OBDELIXOlExplorerCommandBar : OBDELIXCommandBar
	{
		#region Designer generated code
        /// <summary>
        /// Guards Dispose so the folder list is cleared only on the first disposing call.
        /// </summary>
        private bool disposed = false;
		private System.ComponentModel.Container components = null;
		#endregion

        #region Private members
        /// <summary>
        /// These initial values match the DefaultValue attributes below, so the designer treats
        /// them as unchanged.
        /// </summary>
        private OBDELIXOlExplorerItemTypes itemTypes = OBDELIXOlExplorerItemTypes.olMailItem;
		private OBDELIXFolderNamesCollection folderNames = null;
        private string folderName = "*";
        #endregion

        #region Constructor
        /// <summary>
		/// Constructor
		/// </summary>
		public OBDELIXOlExplorerCommandBar(System.ComponentModel.IContainer container)
		{
			// container must not be null; InitializeComponent runs after registration so the
			// folder collection exists before any property is read.
			container.Add(this);
			InitializeComponent();
		}

        /// <summary>
        /// OBDELIXOlExplorerCommandBar ctor
		/// </summary>
		public OBDELIXOlExplorerCommandBar() : base() 
		{
			InitializeComponent();
		}

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            folderNames = new OBDELIXFolderNamesCollection(this);
        }
        /// <summary>
        /// Disposes all allocated resources. 
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Clearing happens only on explicit disposal (disposing true), while base.Dispose is
            // still called on every pass.
            if (disposing && !disposed)
            {
                disposed = true;
                if (folderNames != null)
                {
                    folderNames.Clear();
                }
            }
            base.Dispose(disposing);
        }
		#endregion

        #region Properties
        /// <summary>
        /// A object type for which the command bar is shown.
        /// </summary>
        [TypeConverter(typeof(OBDELIXOlExplorerItemTypesConvertor))]
        [Editor(typeof(OBDELIXOlExplorerItemTypesEditor), typeof(UITypeEditor))]
        [Description("Item types for which the command bar is shown.")]
        [DefaultValue(OBDELIXOlExplorerItemTypes.olMailItem)]
        [Browsable(true)]
        public OBDELIXOlExplorerItemTypes ItemTypes
        {
            get
            {
                return this.itemTypes;
            }
            set
            {
                this.itemTypes = value;
            }
		}
        /// <summary>
        /// A folder for which the command bar is shown.
        /// </summary>
        [DefaultValue("*")]
        [Description("A folder for which the command bar is shown.")]
        [Browsable(true)]
        public string FolderName
        {
            get
            {
                return this.folderName;
            }
            set
            {
                // Null is stored as an empty string, so the getter never returns null; an empty
                // string is not the same as the default "*".
                if (value == null)
                {
                    this.folderName = string.Empty;
                }
                else 
                {
                    this.folderName = value;
                }
            }
        }
        /// <summary>
        /// Folders for which the command bar is shown.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Description("Folders for which the command bar is shown.")]
        [Browsable(true)]
        public OBDELIXFolderNamesCollection FolderNames
        {
            // There is no setter: callers edit the collection's contents, and the designer
            // serializes those contents rather than replacing the object.
            get
            {
                return folderNames;
            }
        }
        /// <summary>
        /// The command bar is displayed in all host applications.
        /// </summary>
        [Browsable(false)]
        public override OBDELIXOfficeHostApp SupportedApps
        {
            // Any assigned value is discarded; reads return whatever the base class holds.
            set
            {
                //do nothing;
            }
            get
            {
                return base.SupportedApps;
            }
        }
        /// <summary>
        /// Reports whether the command bar is visible.
        /// </summary>
        [Browsable(true)]
        [DefaultValue(true)]
        public override bool Visible
        {
            set
            {
                base.Visible = value;
            }
            get
            {
                return base.Visible;
            }
        }
        #endregion
	}
	#endregion
}
