/*
 * Provides a WinForms user control that Outlook hosts as a property page through the IPropertyPage
 * interface. When the host asks whether the page is dirty, the control raises its Dirty event and
 * returns the handlers' answer. When the host asks it to apply, it raises Apply. On load, it finds
 * its COM client site by reflection, and OnStatusChange later calls that site to tell the host the
 * page changed. Static COM registration functions add or remove a "Control" subkey under the
 * class's registry key.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Drawing.Design;
using Microsoft.Win32;

namespace ObroVik.MSO
{
	#region OBDELIXDirtyEventArgs
	/// <summary>
	/// Provides data for the OBDELIXOlPropertyPage.Dirty event.
	/// </summary>
	public class OBDELIXDirtyEventArgs : System.ComponentModel.CancelEventArgs
	{
		/// <summary>
		/// False unless set through the constructor or the Dirty setter.
		/// </summary>
		private bool _dirty;

        /// <summary>
        /// OBDELIXDirtyEventArgs constructor.
        /// </summary>
        /// <param name="dirty"></param>
		public OBDELIXDirtyEventArgs( bool dirty ):base(false)
		{
			this._dirty = dirty;
		}

        /// <summary>
        /// OBDELIXDirtyEventArgs constructor.
        /// </summary>
        public OBDELIXDirtyEventArgs():base(false)
        {
        }

        /// <summary>
        /// The status of the OBDELIXOlPropertyPage: 'True' if any changes have been made, otherwise 'False'.
        /// </summary>
		public bool Dirty
		{
			get
			{
				return _dirty;
			}
			set
			{
				_dirty = value;
			}
		}
	}
	#endregion
	/// <summary>
	/// This delegate declares a new DirtyHandler that initializes an instance of
	/// the OBDELIXDirtyEventArgs ( )
	/// </summary>
	public delegate void OBDELIXDirty_EventHandler( object sender, OBDELIXDirtyEventArgs e );
    /// <summary>
    /// Provides the base class for property pages used in Microsoft@ Outlook applications.
	/// </summary>
	[Guid("7778C053-6FF1-409a-A0B9-CE47F50ECAC3")]
	[ToolboxItem(false)]
    public class OBDELIXOlPropertyPage : System.Windows.Forms.UserControl, IPropertyPage
	{
		#region Event declarations
		/// <summary>
		/// Null when nobody subscribes, in which case IPropertyPage.Dirty reports true.
		/// </summary>
		private OBDELIXDirty_EventHandler _dirtyEvent;
        /// <summary>
        /// Occurs when a property page is called to find whether any changes made to the user control data.
        /// </summary>
        [Category("Outlook")]
		public event OBDELIXDirty_EventHandler Dirty
		{
			add { _dirtyEvent = (OBDELIXDirty_EventHandler) System.Delegate.Combine(_dirtyEvent, value); }
			remove { _dirtyEvent = (OBDELIXDirty_EventHandler) System.Delegate.Remove(_dirtyEvent, value); }
		}
		private System.EventHandler _applyEvent;
        /// <summary>
        /// Occurs when a property page is asked to save its data.
        /// </summary>
        [Category("Outlook")]
		public event System.EventHandler Apply
		{
			add { _applyEvent = (System.EventHandler) System.Delegate.Combine(_applyEvent, value); }
			remove { _applyEvent = (System.EventHandler) System.Delegate.Remove(_applyEvent, value); }
		}
		#endregion

		#region Designer generated code
		private System.ComponentModel.Container components = null;
		#endregion

		#region Private members
		/// <summary>
		/// HelpFile and HelpContext are handed to the host through GetPageInfo.
		/// </summary>
		private string helpFile = "";
		private int helpContext = 0;
		/// <summary>
		/// Null until GetClientSite succeeds; it is protected so derived pages can read the site
		/// too.
		/// </summary>
		protected object clientSite = null;
		#endregion

		#region Constructor
		/// <summary>
		/// Constructor
		/// </summary>
		public OBDELIXOlPropertyPage()
		{
			InitializeComponent();
		}

		#endregion

		#region Dispose
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region private void InitializeComponent()
		/// <summary>
		/// Hooks Load so the client site is fetched when the control first loads.
		/// </summary>
		private void InitializeComponent()
		{
			this.Name = "OlPropertyPage";
			this.Size = new System.Drawing.Size(168, 136);
			this.Load += new System.EventHandler(this.OlPropertyPage_Load);
		}
		#endregion

		#region IPropertyPage implementation
        /// <summary>
        /// Copies the HelpFile and HelpContext property values into the host's ref parameters.
        /// </summary>
        void IPropertyPage.GetPageInfo(ref string helpFile, ref int helpContext)
        {
            helpFile = HelpFile;
            helpContext = HelpContext;
        }
        /// <summary>
        /// Handlers share one args object that starts with Dirty false, so the value set last wins.
        /// With no subscribers the page reports true. For example, a handler that leaves e.Dirty
        /// untouched makes this return false.
        /// </summary>
        bool IPropertyPage.Dirty
        {
            get
            {
                if (_dirtyEvent != null)
                {
                    OBDELIXDirtyEventArgs e = new OBDELIXDirtyEventArgs();
                    _dirtyEvent(this, e);
                    return e.Dirty;
                }
                else
                {
                    return true;
                }
            }
        }
		/// <summary>
		/// The Help file.
		/// </summary>
		[Category("Outlook")]
		[DefaultValue("")]
		[Browsable(true)]
		public string HelpFile
		{
			get
			{
				return helpFile;
			}
			set
			{
				helpFile = value;
			}
		}
		/// <summary>
		/// The help context number in the Help file.
		/// </summary>
		[Category("Outlook")]
		[DefaultValue(0)]
        [Browsable(true)]
		public int HelpContext
		{
			get
			{
				return helpContext;
			}
			set
			{
				helpContext = value;
			}
		}
        /// <summary>
        /// Handler exceptions are not caught here and propagate to the caller.
        /// </summary>
        void IPropertyPage.Apply()
        {
            if (_applyEvent != null)
            {
                _applyEvent(this, EventArgs.Empty);
            }
        }

        #endregion

		#region Private/Protected methods
		#region GetMemberByName
		/// <summary>
		/// Linear search by exact, case-sensitive name; returns the first match or null.
		/// </summary>
		private PropertyInfo GetMemberByName(PropertyInfo[] pi, string suche)
		{
			foreach ( PropertyInfo info in pi )
			{
				if ( info.Name == suche )
				{
					return (PropertyInfo)info;
				}
			}
			return null;
		}
		#endregion

        /// <summary>
        /// Stores the client site in clientSite, or leaves it null and shows a message box if any
        /// step fails.
        /// </summary>
        private void GetClientSite()
        {
            try
            {
                #region Get the control's ActiveXControl
                string sysAssembly = System.Type.GetType("System.Object").Assembly.CodeBase;
                sysAssembly = sysAssembly.Replace("mscorlib.dll", "System.Windows.Forms.dll");
                sysAssembly = sysAssembly.Replace("file:///", String.Empty);
                string sysAssemblyFullName = null;
                sysAssemblyFullName = AssemblyName.GetAssemblyName(sysAssembly).FullName;
                // An assembly-qualified name lets Type.GetType load Control from that exact
                // assembly.
                string sProc = Assembly.CreateQualifiedName(sysAssemblyFullName, "System.Windows.Forms.Control");
                System.Type typ = System.Type.GetType(sProc);

                BindingFlags bf = BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
                PropertyInfo[] pi = typ.GetProperties(bf);
                // ActiveXInstance is non-public, so the broad binding flags are needed; if it is
                // not found, ac is null and the next line throws into the catch.
                PropertyInfo ac = this.GetMemberByName(pi, "ActiveXInstance");
                object tt = ac.GetValue(this, null);
                // Calls GetClientSite on the ActiveX wrapper late-bound and keeps the returned
                // object as clientSite.
                clientSite = tt.GetType().InvokeMember("GetClientSite", BindingFlags.InvokeMethod, null, tt, null);
                #endregion
            }
            catch (System.Exception ex)
            {
                // The message is the runtime type name followed by " error: the add-in has fired
                // an exception. " and the exception text, captioned with ex.Source.
                System.Windows.Forms.MessageBox.Show(
                    "{0} error: the add-in has fired an exception. ".Insert(0, String.Empty)
                    .Replace("{0}", this.GetType().Name) + ex.Message, ex.Source,
                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Stop);
            }
        }

        /// <summary>
        /// Use this method to notify the host that the data in your property page is dirty (the user has made changes).
        /// </summary>
        public void OnStatusChange()
        {
            // Any exception is swallowed, including the one raised when the lookup has failed and
            // clientSite is still null, so this method never throws.
            try
            {
                if (clientSite == null)
                {
                    GetClientSite();
                }
                // Late-bound call on the site object; no COM interface is declared for it here.
                clientSite.GetType().InvokeMember("OnStatusChange", BindingFlags.InvokeMethod, null, clientSite, null);
            }
            catch
            {
            }
        }
		private void OlPropertyPage_Load(object sender, System.EventArgs e)
		{
			// Skips the reflection lookup if a site is already known.
			if (clientSite == null)
			{
				this.GetClientSite();
			}
		}
        #region RegisterFunction
        /// <summary>
        /// Maintains an association between individual property page components
        /// and their class identifiers (CLSID's).
        /// </summary>
        /// <param name="key"></param>
        [ComRegisterFunction()]
        public static void OlPropertyPageRegister(string key)
        {
            // Both keys are declared outside the try so the catch can close whichever ones were
            // opened.
            RegistryKey rk = null, controlKey = null;
            try
            {
                StringBuilder s = new StringBuilder(key);
                // COM passes the full key path; removing the hive prefix makes it relative to
                // ClassesRoot. For example, @"HKEY_CLASSES_ROOT\CLSID\{x}" becomes @"CLSID\{x}".
                s.Replace(@"HKEY_CLASSES_ROOT\", "");
                rk = Registry.ClassesRoot.OpenSubKey(s.ToString(), true);
                if (rk != null)
                {
                    // Creates an empty "Control" subkey, or opens it if it already exists; if the
                    // class key is missing, nothing is written.
                    controlKey = rk.CreateSubKey("Control");
                    if (controlKey != null)
                    {
                        controlKey.Close();
                    }
                    if (rk != null)
                    {
                        rk.Close();
                    }
                }
            }
            catch
            {
                // Registration errors are not rethrown; the catch only closes the open keys.
                if (rk != null)
                {
                    rk.Close();
                }
                if (controlKey != null)
                {
                    controlKey.Close();
                }
            }
        }
        #endregion
        #region UnregisterFunction
        /// <summary>
        /// Removes the association between individual property page components
        /// and their class identifiers (CLSID's).
        /// </summary>
        /// <param name="key"></param>
        [ComUnregisterFunction()]
        public static void OlPropertyPageUnregister(string key)
        {
            RegistryKey rk = null;
            try
            {
                StringBuilder s = new StringBuilder(key);
                // The prefix is removed the same way as in OlPropertyPageRegister.
                s.Replace(@"HKEY_CLASSES_ROOT\", "");
                rk = Registry.ClassesRoot.OpenSubKey(s.ToString(), true);
                if (rk != null)
                {
                    // Passing false makes the delete a no-op when the subkey is already absent.
                    rk.DeleteSubKey("Control", false);
                    rk.Close();
                }
            }
            catch
            {
                // Errors are not rethrown; the catch only closes the key if it was opened.
                if (rk != null)
                {
                    rk.Close();
                }
            }
        }
        #endregion
        #endregion
	}

}
