/*
 * Describes an Outlook Inspector command bar for the designer, adding to the base command bar the
 * inspector item types and folders the bar targets. The item type defaults to olMail, and the
 * folder name defaults to "*". A FolderNames collection sits beside the single name; it is created
 * in InitializeComponent with this bar as owner and cleared on the first disposing call.
 * SupportedApps ignores assignments, and Visible forwards to the base so it can carry its own
 * designer attributes.
 */
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
	#region OBDELIXOlInspectorCommandBar
	/// <summary>
    /// Represents a Microsoft Outlook Inspector Command Bar component.
	/// </summary>
	[DesignerAttribute(typeof(ObroVik.MSO.OBDELIXCommandBarDesigner))]
	[ToolboxBitmap(typeof(OBDELIXCommandBar), "OlInspectorCommandBar.bmp")]
	[ToolboxItem(false)]
	[ComVisible(false)]
    [DesignTimeVisible(true)]
    public class OBDELIXOlInspectorCommandBar : OBDELIXCommandBar
	{
		#region Designer generated code
        /// <summary>
        /// Guards Dispose so the folder list is cleared only once.
        /// </summary>
        private bool disposed = false;
        /// <summary>
        /// Initial value matches the DefaultValue("*") attribute on FolderName, so the designer
        /// treats it as unchanged.
        /// </summary>
        private string folderName = "*";
        private System.ComponentModel.Container components = null;
		#endregion

        #region Private members 
        /// <summary>
        /// Backing field for ItemTypes; olMail matches that property's DefaultValue attribute.
        /// </summary>
        private OBDELIXOlInspectorItemTypes objClass = OBDELIXOlInspectorItemTypes.olMail;
        private OBDELIXFolderNamesCollection folderNames = null;
		#endregion

        #region Constructor
        /// <summary>
		/// Constructor
		/// </summary>
		public OBDELIXOlInspectorCommandBar(System.ComponentModel.IContainer container)
		{
			// container must not be null; the folder collection is created after registration so
			// it exists before any property is read.
			container.Add(this);
			InitializeComponent();
		}

        /// <summary>
        /// OBDELIXOlInspectorCommandBar ctor
		/// </summary>
		public OBDELIXOlInspectorCommandBar() : base() 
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
            // called every time.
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
        [TypeConverter(typeof(OBDELIXOlInspectorItemTypesConvertor))]
        [Editor(typeof(OBDELIXOlInspectorItemTypesEditor), typeof(UITypeEditor))]
        [Description("Item types for which the command bar is shown.")]
        [DefaultValue(OBDELIXOlInspectorItemTypes.olMail)]
        [Browsable(true)]
        public OBDELIXOlInspectorItemTypes ItemTypes
        {
            get
            {
                return this.objClass;
            }
            set
            {
                this.objClass = value;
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
                // Null is stored as an empty string, so FolderName never returns null; an empty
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
        [Description("Item types for which the command bar is shown.")]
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
