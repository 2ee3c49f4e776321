/*
 * Provides design-time support for an add-in module and the command bar components placed on it,
 * using the System.ComponentModel.Design services. AddinModuleDesigner is the root document
 * designer. Its constructor checks a late-bound COM helper's status before the designer can load,
 * its verbs create components inside designer transactions, and the change-service handlers it
 * hooks in Initialize keep image indices, references and tags consistent as components are added,
 * changed or removed. The two smaller designers refuse to load unless the root component is one of
 * the two module types. After that, they raise an UpdateCounter on their component whenever its
 * properties change. Every handler subscribed in an Initialize is detached in the matching
 * Dispose.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing.Design;
using System.Security.Permissions;
using System.Reflection;
using System.Runtime.InteropServices;
using System.IO;
using Microsoft.Win32;

namespace ObroVik.MSO
{
	internal class AddinModuleDesigner : ComponentDocumentDesigner
	{
		/// <summary>
		/// Stays null when the root component is not an OBDELIXAddinModule; the change handlers and
		/// OnVerbAddEvents dereference it without checking.
		/// </summary>
		OBDELIXAddinModule instance = null;
		IComponentChangeService iComponentChangeService = null;
		Guid regMenuGroup;

		/// <summary>
		/// GetTypeFromProgID is called with throwOnError false, so a null type means the COM class
		/// is missing; the message box is shown and the exception thrown so the designer never
		/// loads.
		/// </summary>
		public AddinModuleDesigner()
		{
			Type t = Type.GetTypeFromProgID("OBDELIXUtils.DTTools", false);
			if (t == null) 
			{
				MessageBox.Show("Class DTTools is not registered.", "ObroVik .NET",
					MessageBoxButtons.OK, MessageBoxIcon.Error);
				throw new Exception("Class DTTools is not registered.");
			}
			object o = Activator.CreateInstance(t);
			try 
			{
				// The helper is called late-bound through InvokeMember because no interop type for
				// it is referenced; a result of 2 blocks loading, while any other value lets the
				// designer open.
				int ires = Convert.ToInt32(o.GetType().InvokeMember("IsRegistered",
					(BindingFlags.Default | BindingFlags.InvokeMethod), null, o, null));
				if (ires == 2) 
				{
					MessageBox.Show("The trial period of ObroVik .NET is expired.", "ObroVik .NET",
						MessageBoxButtons.OK, MessageBoxIcon.Error);
					throw new Exception("ObroVik library is not activated.");
				}
			}
			finally 
			{
				// Runs both after the expired-trial throw and on the normal path, so the runtime
				// callable wrapper is released either way.
				if (o != null)
				{
					Marshal.ReleaseComObject(o);
					o = null;	
				}
			}

		}

		public override DesignerVerbCollection Verbs 
		{
			get 
			{
				// A new collection is built on every read of the property; the array order is the
				// order the verbs appear in the designer's menus.
				DesignerVerb[] verbs = null;
				verbs = new DesignerVerb[6];
				verbs[0] = new DesignerVerb("Add Command Bar", new EventHandler(this.OnVerbAddCommandBar));
				verbs[1] = new DesignerVerb("Add Explorer Command Bar", new EventHandler(this.OnVerbAddOlExplorerCommandBar));
				verbs[2] = new DesignerVerb("Add Inspector Command Bar", new EventHandler(this.OnVerbAddOlInspectorCommandBar));
				verbs[3] = new DesignerVerb("Add Built-in Control", new EventHandler(this.OnVerbAddBuiltInControl));
				verbs[4] = new DesignerVerb("Add Events", new EventHandler(this.OnVerbAddEvents));
				verbs[5] = new DesignerVerb("About", new EventHandler(this.OnVerbAbout));
				return new DesignerVerbCollection(verbs);
			}
		}

		/// <summary>
		/// Adds an F1 keyword to the help context through the site's IHelpService and immediately
		/// shows help for it; removeKeyword removes the same attribute again.
		/// </summary>
		private void addKeyword(object sender, EventArgs e)
		{
			IHelpService helpService = (IHelpService)this.Component.Site.GetService(typeof(IHelpService));
			helpService.AddContextAttribute("keyword", "IHelpService interface", HelpKeywordType.F1Keyword);
			helpService.ShowHelpFromKeyword("IHelpService interface");
		}

		private void removeKeyword(object sender, EventArgs e)
		{
			IHelpService helpService = (IHelpService)this.Component.Site.GetService(typeof(IHelpService));
			helpService.RemoveContextAttribute("keyword", "IHelpService interface");
		}

		/// <summary>
		/// The base call comes first so the component is sited before GetService is used; if no
		/// IComponentChangeService is available, none of the consistency handlers below will ever
		/// run.
		/// </summary>
		public override void Initialize(System.ComponentModel.IComponent component)
		{
			base.Initialize(component);

			this.regMenuGroup = Guid.NewGuid();

			instance = component as OBDELIXAddinModule;
			this.iComponentChangeService = (IComponentChangeService)this.GetService(typeof(IComponentChangeService));
			if (this.iComponentChangeService != null)
			{
				this.iComponentChangeService.ComponentAdding += new ComponentEventHandler(ComponentAdding);
				this.iComponentChangeService.ComponentAdded += new ComponentEventHandler(ComponentAdded);
				this.iComponentChangeService.ComponentChanged += new ComponentChangedEventHandler(ComponentPropertyChanged);
				this.iComponentChangeService.ComponentRemoving += new ComponentEventHandler(ComponentRemoving);
			}
		}


		/// <summary>
		/// Creates a fresh COM helper for each call and asks it for a type name by index; the add
		/// verbs pass 1 through 4, one per component kind.
		/// </summary>
		private string GetTypeName(int index) 
		{
			string _val = "";
			Type t = Type.GetTypeFromProgID("OBDELIXUtils.DTTools", false);
			if (t == null) 
			{
				throw new Exception("Class DTTools is not registered.");
			}
			object o = Activator.CreateInstance(t);
			_val = Convert.ToString(o.GetType().InvokeMember("GetTypeName",
				(BindingFlags.Default | BindingFlags.InvokeMethod), null, o, new Object[]{ index}));
			Marshal.ReleaseComObject(o);
			o = null;
			return _val;
		}

		private void OnVerbAddCommandBar(object sender, EventArgs e)
		{

			// The type is resolved through the designer host rather than Type.GetType, so it is
			// loaded from the design-time project context; a null type or missing host makes the
			// verb do nothing.
			IDesignerHost designerHost = this.GetService(typeof(IDesignerHost)) as IDesignerHost;
			if (designerHost != null)
			{
				Type type = designerHost.GetType(this.GetTypeName(1));
				if (type != null) 
				{
					// Wrapping creation in a transaction makes the new component and its property
					// changes a single undoable step.
					using (DesignerTransaction dt = designerHost.CreateTransaction("Creating new ObroVik.MSO.OBDELIXCommandBar..."))
					{
						IComponent comp = designerHost.CreateComponent(type);
						PropertyDescriptorCollection props = TypeDescriptor.GetProperties(comp);
						// CommandBarName is only set when the component exposes it as a string
						// property, and it is given the site name the host assigned.
						PropertyDescriptor pd = props["CommandBarName"];
						if ((pd != null) && pd.PropertyType == typeof(System.String)) 
						{
							pd.SetValue(comp, comp.Site.Name);
						}
						// The transaction is committed before selection, so the property grid
						// shows the component in its committed state.
						dt.Commit();
						ISelectionService svc = this.GetService(typeof(ISelectionService)) as ISelectionService;
						if (svc != null) 
						{
							svc.SetSelectedComponents(new IComponent[]{comp});
						}
					}
				}
			}		
		}

		/// <summary>
		/// Same flow as OnVerbAddCommandBar, using type index 2, and additionally sets Temporary to
		/// true when a boolean property of that name exists.
		/// </summary>
		private void OnVerbAddOlExplorerCommandBar(object sender, EventArgs e)
		{

			IDesignerHost designerHost = this.GetService(typeof(IDesignerHost)) as IDesignerHost;
			if (designerHost != null)
			{
				Type type = designerHost.GetType(this.GetTypeName(2));
				if (type != null) 
				{
					using (DesignerTransaction dt = designerHost.CreateTransaction("Creating new ObroVik.MSO.OBDELIXOlExplorerCommandBar..."))
					{
						IComponent comp = designerHost.CreateComponent(type);
						PropertyDescriptorCollection props = TypeDescriptor.GetProperties(comp);
						PropertyDescriptor pd = props["CommandBarName"];
						if ((pd != null) && pd.PropertyType == typeof(System.String)) 
						{
							pd.SetValue(comp, comp.Site.Name);
						}
						pd = props["Temporary"];
						if ((pd != null) && pd.PropertyType == typeof(System.Boolean)) 
						{
							pd.SetValue(comp, true);
						}
						dt.Commit();
						ISelectionService svc = this.GetService(typeof(ISelectionService)) as ISelectionService;
						if (svc != null) 
						{
							svc.SetSelectedComponents(new IComponent[]{comp});
						}
					}
				}
			}		

		}

		/// <summary>
		/// Same flow as the explorer variant, but resolves type index 3; it also sets
		/// CommandBarName and Temporary when those properties exist.
		/// </summary>
		private void OnVerbAddOlInspectorCommandBar(object sender, EventArgs e)
		{

			IDesignerHost designerHost = this.GetService(typeof(IDesignerHost)) as IDesignerHost;
			if (designerHost != null)
			{
				Type type = designerHost.GetType(this.GetTypeName(3));
				if (type != null) 
				{
					using (DesignerTransaction dt = designerHost.CreateTransaction("Creating new ObroVik.MSO.OBDELIXOlInspectorCommandBar..."))
					{
						IComponent comp = designerHost.CreateComponent(type);
						PropertyDescriptorCollection props = TypeDescriptor.GetProperties(comp);
						PropertyDescriptor pd = props["CommandBarName"];
						if ((pd != null) && pd.PropertyType == typeof(System.String)) 
						{
							pd.SetValue(comp, comp.Site.Name);
						}
						pd = props["Temporary"];
						if ((pd != null) && pd.PropertyType == typeof(System.Boolean)) 
						{
							pd.SetValue(comp, true);
						}
						dt.Commit();
						ISelectionService svc = this.GetService(typeof(ISelectionService)) as ISelectionService;
						if (svc != null) 
						{
							svc.SetSelectedComponents(new IComponent[]{comp});
						}
					}
				}
			}	
	
		}

		/// <summary>
		/// Resolves type index 4 and only creates and selects the component; no properties are
		/// preset.
		/// </summary>
		private void OnVerbAddBuiltInControl(object sender, EventArgs e)
		{

			IDesignerHost designerHost = this.GetService(typeof(IDesignerHost)) as IDesignerHost;
			if (designerHost != null)
			{
				Type type = designerHost.GetType(this.GetTypeName(4));
				if (type != null) 
				{
					using (DesignerTransaction dt = designerHost.CreateTransaction("Creating new ObroVik.MSO.OBDELIXBuiltInControl..."))
					{
						IComponent comp = designerHost.CreateComponent(type);

						dt.Commit();
						ISelectionService svc = this.GetService(typeof(ISelectionService)) as ISelectionService;
						if (svc != null) 
						{
							svc.SetSelectedComponents(new IComponent[]{comp});
						}
					}
				}
			}	
	
		}
		
		/// <summary>
		/// Shows a checklist of ten host event entries, pre-checked for event components already in
		/// the container, and then reconciles the container with the user's choices. Unchecked
		/// entries with a component are destroyed, and checked entries without one are created.
		/// Each change runs in its own transaction. Cancelling changes nothing, and the form is
		/// disposed either way.
		/// </summary>
		private void OnVerbAddEvents(object sender, EventArgs e)
		{
			IDesignerHost designerHost = this.GetService(typeof(IDesignerHost)) as IDesignerHost;			
			if (designerHost != null)
			{
				OBDELIXEventsForm eventsForm = new OBDELIXEventsForm();
				eventsForm.ChkBox.Items.Add("Microsoft Outlook Events", false);
				eventsForm.ChkBox.Items.Add("Microsoft Word Events", false);
				eventsForm.ChkBox.Items.Add("Microsoft Excel Events", false);
				eventsForm.ChkBox.Items.Add("Microsoft Project Events", false);
				eventsForm.ChkBox.Items.Add("Microsoft PowerPoint Events", false);
				eventsForm.ChkBox.Items.Add("Microsoft Visio Events", false);
				eventsForm.ChkBox.Items.Add("Microsoft MapPoint Events", false);
				eventsForm.ChkBox.Items.Add("Microsoft Publisher Events", false);
				eventsForm.ChkBox.Items.Add("Microsoft FrontPage Events", false);
				eventsForm.ChkBox.Items.Add("Microsoft Access Events", false);

				// Maps ClassName to component; a pre-check only happens when a component's
				// ClassName equals an item's text exactly, and a second component with the same
				// ClassName replaces the first in this map.
				SortedList _events = new SortedList();
				foreach (Component component in this.instance.Container.Components)
				{
					if (component is OBDELIXBaseAppEvents)
					{
						_events[(component as OBDELIXBaseAppEvents).ClassName] = component;
						int _index = eventsForm.ChkBox.Items.IndexOf((component as OBDELIXBaseAppEvents).ClassName);
						if (_index != -1) eventsForm.ChkBox.SetItemChecked(_index, true);
					}
				}

				Type t = null;
				string ProgID = string.Empty;
				if (eventsForm.ShowDialog() == DialogResult.OK)
				{
					for (int i = 0; i < eventsForm.ChkBox.Items.Count; i++)
					{
						if (!eventsForm.ChkBox.GetItemChecked(i))
						{
							// The SortedList indexer returns null for a missing key, which is how
							// absence is tested here and below.
							if (_events[eventsForm.ChkBox.Items[i].ToString()] != null)
							{
								using (DesignerTransaction dt = designerHost.CreateTransaction("Removing " + eventsForm.ChkBox.Items[i].ToString() + "..."))
								{
									designerHost.DestroyComponent(_events[eventsForm.ChkBox.Items[i].ToString()] as Component);
									dt.Commit();
								}
							}
						}
						else
						{
							if (_events[eventsForm.ChkBox.Items[i].ToString()] == null)
							{
								t = null;
								ProgID = string.Empty;
								// Every item added above has a case here, so t is set before
								// CreateComponent; a new list item needs a matching case or a null
								// type would be passed on.
								switch (eventsForm.ChkBox.Items[i].ToString())
								{
									case "Microsoft Outlook Events" : t = typeof(OBDELIXOutlookAppEvents); ProgID = "obdelixOutlookEvents"; break;
									case "Microsoft Word Events" : t = typeof(OBDELIXWordAppEvents); ProgID = "obdelixWordEvents"; break;
									case "Microsoft Excel Events" : t = typeof(OBDELIXExcelAppEvents); ProgID = "obdelixExcelEvents"; break;
									case "Microsoft Project Events" : t = typeof(OBDELIXProjectAppEvents); ProgID = "obdelixProjectEvents"; break;
									case "Microsoft PowerPoint Events" : t = typeof(OBDELIXPowerPointAppEvents); ProgID = "obdelixPowerPointEvents"; break;
									case "Microsoft Visio Events" : t = typeof(OBDELIXVisioAppEvents); ProgID = "obdelixVisioEvents"; break;
									case "Microsoft MapPoint Events" : t = typeof(OBDELIXMapPointAppEvents); ProgID = "obdelixMapPointEvents"; break;
									case "Microsoft Publisher Events" : t = typeof(OBDELIXPublisherAppEvents); ProgID = "obdelixPublisherEvents"; break;
									case "Microsoft FrontPage Events" : t = typeof(OBDELIXFrontPageAppEvents); ProgID = "obdelixFrontPageEvents"; break;
									case "Microsoft Access Events" : t = typeof(OBDELIXAccessAppEvents); ProgID = "obdelixAccessEvents"; break;
								}
								using (DesignerTransaction dt = designerHost.CreateTransaction("Creating new " + eventsForm.ChkBox.Items[i].ToString() + "..."))
								{
									// The second argument becomes the component's site name;
									// ComponentAdding rejects the call if an event component with
									// the same ClassName already exists.
									designerHost.CreateComponent(t, ProgID);
									dt.Commit();
								}
							}
						}						
					}
				}
				eventsForm.Dispose();
			}
		}

		/// <summary>
		/// Same late-bound status call as the constructor, but it only throws when the COM class is
		/// missing; the caller interprets the returned code.
		/// </summary>
		private int IsRegistered()
		{
			int _val = 0;
			Type t = Type.GetTypeFromProgID("OBDELIXUtils.DTTools", false);
			if (t == null) 
			{
				throw new Exception("Class DTTools is not registered.");
			}
			object o = Activator.CreateInstance(t);
			_val = Convert.ToInt32(o.GetType().InvokeMember("IsRegistered",
				(BindingFlags.Default | BindingFlags.InvokeMethod), null, o, null));
			Marshal.ReleaseComObject(o);
			o = null;
			return _val;
		}

		private void OnVerbRegister(object sender, EventArgs e)
		{
			try
			{
				// GlobalInvoke dispatches the command identified by group GUID and number 256; a
				// false result means no handler claimed it, and any exception is shown with its
				// source as the caption.
				IMenuCommandService mcs = (IMenuCommandService)instance.Site.GetService(typeof(IMenuCommandService));
				if ((mcs != null) && !mcs.GlobalInvoke(new CommandID(new Guid("{B0FCCA2D-C6A2-4f0c-B066-B63B5BD84BE1}"), 256))) // CommandNumber=256
					MessageBox.Show("Command 'Build.RegisterAddin' is not found.", "ObroVik .NET", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			catch (Exception exc)
			{
				MessageBox.Show(exc.Message, exc.Source, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}

		}

		private void OnVerbUnregister(object sender, EventArgs e)
		{
			try
			{
				// Same as OnVerbRegister but dispatches command number 257.
				IMenuCommandService mcs = (IMenuCommandService)instance.Site.GetService(typeof(IMenuCommandService));
				if ((mcs != null) && !mcs.GlobalInvoke(new CommandID(new Guid("{B0FCCA2D-C6A2-4f0c-B066-B63B5BD84BE1}"), 257))) // CommandNumber=257
					MessageBox.Show("Command 'Build.UnregisterAddin' is not found.", "ObroVik .NET", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			catch (Exception exc)
			{
				MessageBox.Show(exc.Message, exc.Source, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}

		}

		private void OnVerbAbout(object sender, EventArgs e)
		{
			About aboutForm = new ObroVik.MSO.About();

			if (aboutForm != null) 
			{
				// Only results 0 and 1 set a status; any other value leaves the form's own default
				// Status text.
				int ires = IsRegistered();
				if (ires == 0) 
				{
					aboutForm.Status = "Registered";
				}
				else if (ires == 1) 
				{
					aboutForm.Status = "Trial";
				}

				aboutForm.ShowDialog();
				aboutForm.Dispose();
			}
		}

		/// <summary>
		/// Reads InstallRoot from the framework key and appends the running runtime version. For
		/// example, Environment.Version 4.0.30319 yields the subfolder "v4.0.30319". It returns an
		/// empty string if the key is absent or any step throws, closing the key in both paths.
		/// </summary>
		private string GetFrameworkPath()
		{
			string _result = string.Empty;
			RegistryKey _key = null;
			try
			{
				_key = Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\.NETFramework", false);
				if (_key != null)
				{
					string _root = (string)_key.GetValue("InstallRoot", "");
					string _ver = "v" + Environment.Version.Major.ToString() + "." + Environment.Version.Minor.ToString() + "." + Environment.Version.Build.ToString();
					_result = Path.Combine(_root, _ver);
					_key.Close();
				}
			}
			catch
			{
				if(_key != null) _key.Close();
			}
			return _result;
		}

		/// <summary>
		/// Handles two cases. When the root's Images property changes, buttons without their own
		/// ImageList get Image -1 if the new value is null or too short. When an ImageList
		/// component itself changes, buttons using that list are checked the same way. For example,
		/// Image 5 with five images (valid 0 to 4) becomes -1.
		/// </summary>
		private void ComponentPropertyChanged(object sender, ComponentChangedEventArgs e)
		{
			if ((instance.Equals(e.Component)) 
				&& (Globals.CompareOBDELIXStrings(e.Member.Name, "Images")))
			{
				foreach (Component component in this.instance.Container.Components)
				{
					if (component is OBDELIXCommandBarButton)
					{
						OBDELIXCommandBarButton _btn = component as OBDELIXCommandBarButton;
						if (_btn.ImageList == null)
						{
							if ((e.NewValue == null) || (_btn.Image >= (e.NewValue as ImageList).Images.Count)) _btn.Image = -1;
						}
					}
				}
			}
			else if (e.Component is ImageList)
			{
				foreach (Component component in this.instance.Container.Components)
				{
					if (component is OBDELIXCommandBarButton)
					{
						OBDELIXCommandBarButton _btn = component as OBDELIXCommandBarButton;
						if (_btn.ImageList == null)
						{
							// A button without its own ImageList draws from the root's Images, so
							// it is only affected when the changed list is that one.
							if ((e.Component.Equals(this.instance.Images)) 
								&& (_btn.Image >= (e.Component as ImageList).Images.Count)) _btn.Image = -1;
						}
						else if (e.Component.Equals(_btn.ImageList) && (_btn.Image >= _btn.ImageList.Images.Count)) _btn.Image = -1;
					}
				}
			}
		}

		/// <summary>
		/// Runs before an ImageList leaves the container. Buttons that reference it directly lose
		/// the reference, and buttons relying on the root's Images get Image -1. Advanced controls
		/// whose Control is that list are also cleared.
		/// </summary>
		private void ComponentRemoving(object sender, ComponentEventArgs e)
		{
			bool removed = false;
			if (e.Component is ImageList)
			{
				foreach (Component component in this.instance.Container.Components)
				{
					if (component is OBDELIXCommandBarButton)
					{
						OBDELIXCommandBarButton _button = component as OBDELIXCommandBarButton;
						if (_button.ImageList == null)
						{
							if (e.Component.Equals(this.instance.Images))
							{
								removed = true;
								_button.Image = -1;
							}
						}
						else if (e.Component.Equals(_button.ImageList))
							_button.ImageList = null;
					}
					else if (component is OBDELIXCommandBarAdvancedControl)
					{
						OBDELIXCommandBarAdvancedControl _ctrl = component as OBDELIXCommandBarAdvancedControl;
						if ((_ctrl.Control != null) && (e.Component.Equals(_ctrl.Control))) _ctrl.Control = null;
					}
				}
			}
			// Clearing Images is deferred until after the loop so that every button's comparison
			// against this.instance.Images above still sees the list being removed.
			if (removed)
				this.instance.Images = null;
		}

		/// <summary>
		/// Throwing here aborts the add, so the caller of CreateComponent sees the exception. Event
		/// components are unique per ClassName (compared with Globals.CompareOBDELIXStrings), and
		/// control adapters are unique per host type returned by GetHostType. Because the component
		/// being added is not yet in the container, any match counts as a duplicate.
		/// </summary>
		private void ComponentAdding(object sender, ComponentEventArgs e)
		{
			if (e.Component is OBDELIXBaseAppEvents)
			{
				int _val = 0;
				string _ClassName = (e.Component as OBDELIXBaseAppEvents).ClassName;
				foreach (Component component in this.instance.Container.Components)
				{
					if ((component is OBDELIXBaseAppEvents) && (Globals.CompareOBDELIXStrings(_ClassName, (component as OBDELIXBaseAppEvents).ClassName))) 
					{
						_val++;
					}
				}
				if (_val > 0)
					throw new Exception("This components is already added.");
			}
			else if (e.Component is OBDELIXAbstractControlAdapter)
			{
				int _val = 0;
				OBDELIXOfficeHostApp _type = (e.Component as OBDELIXAbstractControlAdapter).GetHostType();
				foreach (Component component in this.instance.Container.Components)
				{
					if ((component is OBDELIXAbstractControlAdapter) && (_type == (component as OBDELIXAbstractControlAdapter).GetHostType()))
					{
						_val++;
					}
				}
				if (_val > 0)
					throw new Exception("This type of the host adapters is already added.");
			}
		}

		/// <summary>
		/// After a command bar or control is added, for example by paste, its tag is compared
		/// against those of the others. On the first clash the new component gets a fresh GUID tag,
		/// and a command bar also has its name reset to its site name. The loop breaks because a
		/// new GUID cannot clash.
		/// </summary>
		private void ComponentAdded(object sender, ComponentEventArgs e)
		{
			if (e.Component is OBDELIXCommandBar)
			{
				OBDELIXCommandBar _com = e.Component as OBDELIXCommandBar;
				string _tag = _com.CommandBarTag;
				foreach (Component component in this.instance.Container.Components)
				{
					if ((component is OBDELIXCommandBar) && (!component.Equals(_com)) && (Globals.CompareOBDELIXStrings(_tag, (component as OBDELIXCommandBar).CommandBarTag)))
					{
						_com.CommandBarTag = Guid.NewGuid().ToString();
						_com.CommandBarName = _com.Site.Name;
						break;
					}
				}
			}
			else if (e.Component is OBDELIXCommandBarControl)
			{
				OBDELIXCommandBarControl _comCtrl = e.Component as OBDELIXCommandBarControl;
				string _tag = _comCtrl.ControlTag;
				foreach (Component component in this.instance.Container.Components)
				{
					if ((component is OBDELIXCommandBarControl) && (!component.Equals(_comCtrl)) && (Globals.CompareOBDELIXStrings(_tag, (component as OBDELIXCommandBarControl).ControlTag)))
					{
						_comCtrl.ControlTag = Guid.NewGuid().ToString();
						break;
					}
				}
			}
		}

		protected override void Dispose(bool disposing) 
		{
			if (disposing) 
			{
				// Removing with new delegate instances works because delegate equality compares
				// target and method. Without this, the service would keep calling a disposed
				// designer.
				if (this.iComponentChangeService != null)
				{
					this.iComponentChangeService.ComponentChanged -= new ComponentChangedEventHandler(ComponentPropertyChanged);
					this.iComponentChangeService.ComponentAdding -= new ComponentEventHandler(ComponentAdding);
					this.iComponentChangeService.ComponentAdded -= new ComponentEventHandler(ComponentAdded);
					this.iComponentChangeService.ComponentRemoving -= new ComponentEventHandler(ComponentRemoving);
				}
			}
			base.Dispose(disposing);
		}

	}

	/// <summary>
	/// Designer for OBDELIXCommandBar; it refuses to load outside the two module root types and
	/// counts property changes on its bar.
	/// </summary>
	internal class OBDELIXCommandBarDesigner : ComponentDesigner
	{
		OBDELIXCommandBar commandBar = null;
		IComponentChangeService iComponentChangeService = null;

		public OBDELIXCommandBarDesigner() : base()
		{
			
		}

		/// <summary>
		/// Exposes the bar's Controls as associated components so the host handles them together
		/// with the bar; the foreach casts every element, so Controls must only hold
		/// OBDELIXCommandBarControl items.
		/// </summary>
		public override System.Collections.ICollection AssociatedComponents 
		{
			get
			{
				ArrayList _components = new ArrayList(commandBar.Controls.Count);
				foreach (OBDELIXCommandBarControl component in commandBar.Controls)
				{
					_components.Add(component);
				}
				return _components;
			}
		}

		public override void Initialize(System.ComponentModel.IComponent component)
		{
			base.Initialize(component);
			IDesignerHost idh = this.GetService(typeof(IDesignerHost)) as IDesignerHost;

			commandBar = component as OBDELIXCommandBar;
			// Checks the host's root component, not the component itself, so a command bar dropped
			// on any other designer surface fails to load with this exception.
			if (!(idh.RootComponent is OBDELIXAddinModule) && !(idh.RootComponent is OBDELIXAddinAdditionalModule))
			{
				throw(new Exception("It isn't possible to place the OBDELIXCommandBar component here!"));
			}

            this.iComponentChangeService = (IComponentChangeService)this.GetService(typeof(IComponentChangeService));
			if (this.iComponentChangeService != null)
			{
				this.iComponentChangeService.ComponentChanged += new ComponentChangedEventHandler(ComponentPropertyChanged);
			}
		}

		public void ComponentPropertyChanged(object sender, ComponentChangedEventArgs e)
		{
			// Any change to the bar except its Controls list raises UpdateCounter by one; changes
			// to other components are ignored by the reference comparison.
			if ((commandBar == e.Component) && (!Globals.CompareOBDELIXStrings(e.Member.Name, "Controls")))
			{
				commandBar.UpdateCounter += 1;
			}
		}

		/// <summary>
		/// Unsubscribes whether or not disposing is true, before handing off to the base class.
		/// </summary>
		protected override void Dispose(bool disposing) 
		{
			if (this.iComponentChangeService != null)
			{
				this.iComponentChangeService.ComponentChanged -= new ComponentChangedEventHandler(ComponentPropertyChanged);
			}
			base.Dispose(disposing);
		}

	}

	/// <summary>
	/// Designer for OBDELIXCommandBarControl with the same placement rule as the command bar
	/// designer.
	/// </summary>
	internal class OBDELIXCommandBarControlDesigner : ComponentDesigner
	{
		OBDELIXCommandBarControl commandBarControl = null;
		IComponentChangeService iComponentChangeService = null;

		public OBDELIXCommandBarControlDesigner() : base()
		{
		}

		public override void Initialize(System.ComponentModel.IComponent component)
		{
			base.Initialize(component);
			IDesignerHost idh = this.GetService(typeof(IDesignerHost)) as IDesignerHost;

			commandBarControl = component as OBDELIXCommandBarControl;
			if (!(idh.RootComponent is OBDELIXAddinModule) && !(idh.RootComponent is OBDELIXAddinAdditionalModule))
			{
				throw(new Exception("It isn't possible to place the OBDELIXCommandBarControl component here!"));
			}

			this.iComponentChangeService = (IComponentChangeService)this.GetService(typeof(IComponentChangeService));
			if (this.iComponentChangeService != null)
			{
				this.iComponentChangeService.ComponentChanged += new ComponentChangedEventHandler(ComponentPropertyChanged);
				this.iComponentChangeService.ComponentRemoved += new ComponentEventHandler(ComponentRemoved);
			}

		}

		public void ComponentRemoved(object sender, ComponentEventArgs e)
		{
		}

		/// <summary>
		/// Unlike the bar designer, every property change on the control raises its UpdateCounter,
		/// with no member excluded.
		/// </summary>
		public void ComponentPropertyChanged(object sender, ComponentChangedEventArgs e)
		{
			if (commandBarControl == e.Component)
			{
				commandBarControl.UpdateCounter += 1;
			}
		}

		/// <summary>
		/// Detaches both handlers attached in Initialize, regardless of the disposing flag.
		/// </summary>
		protected override void Dispose(bool disposing) 
		{
			if (this.iComponentChangeService != null)
			{
				this.iComponentChangeService.ComponentChanged -= new ComponentChangedEventHandler(ComponentPropertyChanged);
				this.iComponentChangeService.ComponentRemoved -= new ComponentEventHandler(ComponentRemoved);
			}
			base.Dispose(disposing);
		}

	}

}
