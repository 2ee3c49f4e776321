/*
 * Holds the settings for a custom property page to be added to Outlook folders: the page's ProgID
 * and tab title, the folder name or names, and the item types it applies to. Apart from keeping
 * these values, the component only stores a back-reference to the OBDELIXOlFolderPageCollection it
 * belongs to. SetCollection sets that reference. Dispose uses it to detach the page from its
 * collection the first time it is disposed.
 */
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Runtime.InteropServices;
using System.Drawing.Design;

namespace ObroVik.MSO
{
	#region OBDELIXOlFolderPage
	/// <summary>
    /// Represents a component that supplies a custom property page to appear in Microsoft Outlook folders. 
	/// </summary>
    [ToolboxItem(false)]
    [ComVisible(false)]
    [DesignTimeVisible(false)]
    public sealed class OBDELIXOlFolderPage : System.ComponentModel.Component
	{
        #region Designer generated code
        /// <summary>
        /// Ensures the page is removed from its collection only once, even if Dispose runs
        /// repeatedly.
        /// </summary>
        private bool disposed = false;
        #endregion

        #region Private members
        private string folderName = "*";
        /// <summary>
        /// Both default to empty; nothing here checks the ProgID or the title before storing them.
        /// </summary>
        private string pageProgId = "";
        private string pageTitle = "";
        /// <summary>
        /// Null until SetCollection is called; read through the Collection property and by Dispose.
        /// </summary>
        private OBDELIXOlFolderPageCollection collection = null;
		private OBDELIXFolderNamesCollection folderNames = null;
		private OBDELIXOlExplorerItemTypes itemTypes = OBDELIXOlExplorerItemTypes.olMailItem; 
		#endregion

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public OBDELIXOlFolderPage(System.ComponentModel.IContainer container)
        {
            // container must not be null; the folder collection is created after registration.
            container.Add(this);
            InitializeComponent();
        }

        /// <summary>
        /// OBDELIXOlFolderPage ctor
        /// </summary>
        public OBDELIXOlFolderPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Disposes all allocated resources. 
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Detaching happens only on explicit disposal (disposing true); base.Dispose runs on
            // every call.
            if (disposing && !disposed)
            {
                disposed = true;
                if (collection != null)
                {
                    // Removes this page from its owning collection so the collection does not keep
                    // listing a disposed component.
                    collection.Remove(this);
                }
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            folderNames = new OBDELIXFolderNamesCollection(this);
        }
        #endregion

        #region Properties
        /// <summary>
        /// A folder for which the property page will be shown.
        /// </summary>
        [DefaultValue("*")]
        [Description("A folder for which the property page will be shown.")]
        [Browsable(true)]
        public string FolderName
        {
            get
            {
                return this.folderName;
            }
            set
            {
                // Stores the value as given, including null; the command bar classes instead turn
                // null into an empty string.
                this.folderName = value;
            }
        }
        /// <summary>
        /// Folders for which the property page will be shown.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Description("Folders for which the property page will be shown.")]
        [Browsable(true)]
        public OBDELIXFolderNamesCollection FolderNames
        {
            get
            {
                return folderNames;
            }
        }
        /// <summary>
        /// A ProgID of the property page. 
        /// </summary>
        [DefaultValue("")]
        [Description("A ProgID of the property page.")]
        [Browsable(true)]
        public string PageProgID
        {
            get
            {
                return pageProgId;
            }
            set
            {
                pageProgId = value;
            }
        }
        /// <summary>
        /// A title of the property page tab. 
        /// </summary>
        [DefaultValue("")]
        [Description("A title of the property page tab.")]
        [Browsable(true)]
        public string PageTitle
        {
            get
            {
                return pageTitle;
            }
            set
            {
                pageTitle = value;
            }
        }
        /// <summary>
        ///Item types for which the property page will be shown. 
        /// </summary>
        [TypeConverter(typeof(OBDELIXOlExplorerItemTypesConvertor))]
        [Editor(typeof(OBDELIXOlExplorerItemTypesEditor), typeof(UITypeEditor))]
        [Description("Item types for which the property page will be shown.")]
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
        /// OBDELIXOlFolderPageCollection collection.
        /// </summary>
        [Browsable(false)]
        public OBDELIXOlFolderPageCollection Collection
        {
            // Has no public setter; it reflects whatever SetCollection last stored.
            get
            {
                return collection;
            }
        }
        /// <summary>
        /// Only stores the back-reference and does not add the page to the collection, so the
        /// caller has to keep both sides consistent.
        /// </summary>
        internal void SetCollection(OBDELIXOlFolderPageCollection collection)
        {
            this.collection = collection;
        }
        #endregion
	}
	#endregion
}
