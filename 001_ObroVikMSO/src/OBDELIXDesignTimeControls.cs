/*
 * Design-time support for the add-in component model: one designer per command bar control type, a
 * document designer for the add-in module root, and a collection editor for command bar controls.
 * Each control designer checks in Initialize that the root being designed is an OBDELIXAddinModule
 * or OBDELIXAddinAdditionalModule, then subscribes to IComponentChangeService. Dispose removes
 * those same handlers. Most control designers react to property edits on their own component by
 * incrementing its UpdateCounter. The root designer adds verbs that create command bars and
 * built-in controls inside designer transactions, keeps buttons' ImageList references consistent,
 * and rejects some component kinds. It also asks a COM object reached by ProgID for registration
 * status and type names.
 */
using System;
using System.Drawing.Design;
using System.Drawing;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Collections;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Reflection;
using System.Runtime.InteropServices;
namespace ObroVik.MSO
{
	#region OBDELIXCommandBarButtonDesigner class
	/// <summary>
	/// Designer for OBDELIXCommandBarButton: it only allows the button on an add-in module root and
	/// bumps the button's UpdateCounter whenever a property of that button changes.
	/// </summary>
	internal class OBDELIXCommandBarButtonDesigner: ComponentDesigner 
	{
		/// <summary>
		/// Kept so Dispose can unsubscribe from the same service instance it subscribed to in
		/// Initialize; it stays null if the host offers no change service.
		/// </summary>
		private System.ComponentModel.Design.IComponentChangeService iComponentChangeService = null;
		private OBDELIXCommandBarButton commandBarButton = null;
		public OBDELIXCommandBarButtonDesigner(): base()
		{
		}
		/// <summary>
		/// base.Initialize runs first so the designer's Component and site are set before
		/// GetService is used. Throwing here rejects placing the button under any other root
		/// designer.
		/// </summary>
		public override void Initialize(System.ComponentModel.IComponent component)
		{
			base.Initialize(component);
			IDesignerHost idh = (IDesignerHost)(GetService(typeof(IDesignerHost)));
			this.commandBarButton = component as OBDELIXCommandBarButton;
			if (!((idh.RootComponent is OBDELIXAddinModule) || (idh.RootComponent is OBDELIXAddinAdditionalModule)))
				throw new Exception("It isn't possible to place the OBDELIXCommandBarButton component here!");
			iComponentChangeService = (IComponentChangeService)(GetService(typeof(IComponentChangeService)));
			if (iComponentChangeService != null) 
			{
				// Handlers are added only when the host supplies a change service, and Dispose
				// removes them under the same check.
				iComponentChangeService.ComponentChanged += new ComponentChangedEventHandler(ComponentPropertyChanged);
				iComponentChangeService.ComponentRemoved += new ComponentEventHandler(ComponentRemoved);
			}
		}
		public void ComponentRemoved (object sender, ComponentEventArgs e)
		{
		}
		/// <summary>
		/// The change service raises this event for every component in the document, so the
		/// reference check limits the increment to this designer's own button.
		/// </summary>
		public void ComponentPropertyChanged (object sender, ComponentChangedEventArgs e)
		{
			if (this.commandBarButton == e.Component) 
			{
				this.commandBarButton.UpdateCounter++;
			}
		}
		/// <summary>
		/// Removal with a new delegate works because delegates compare equal on target and method,
		/// so the handlers added in Initialize are detached.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (iComponentChangeService != null) 
			{
				iComponentChangeService.ComponentChanged -= new ComponentChangedEventHandler(ComponentPropertyChanged);
				iComponentChangeService.ComponentRemoved -= new ComponentEventHandler(ComponentRemoved);
			}
			base.Dispose (disposing);
		}
	}
	#endregion
	#region OBDELIXCommandBarPopupDesigner class
	/// <summary>
	/// Designer for OBDELIXCommandBarPopup: it checks the root, counts property edits on the popup
	/// except edits to its Controls member, and reports every nested control as an associated
	/// component.
	/// </summary>
	internal class OBDELIXCommandBarPopupDesigner: ComponentDesigner 
	{
		private System.ComponentModel.Design.IComponentChangeService iComponentChangeService = null;
		private OBDELIXCommandBarPopup commandBarPopup = null;
		public OBDELIXCommandBarPopupDesigner(): base()
		{
		}
		/// <summary>
		/// Depth-first walk that appends each control, then recurses into any popup that has
		/// children. For a popup holding [A, P2[B, C]], the order is A, P2, B, C.
		/// </summary>
		private void AddControls(OBDELIXCommandBarPopupControlCollection controls, ArrayList components)
		{
			foreach (OBDELIXCommandBarControl control in controls)
			{
				components.Add(control);
				if ((control is OBDELIXCommandBarPopup) && ((OBDELIXCommandBarPopup)control).Controls.Count > 0)
					AddControls(((OBDELIXCommandBarPopup)control).Controls, components);
			}
		}
		/// <summary>
		/// A new list is built on every call. The initial capacity only covers the top-level
		/// controls, and the list grows as nested popups add their children. An empty Controls
		/// collection gives an empty list.
		/// </summary>
		public override ICollection AssociatedComponents
		{
			get
			{
				ArrayList list = new ArrayList(commandBarPopup.Controls.Count);
				foreach (OBDELIXCommandBarControl control in commandBarPopup.Controls)
				{
					list.Add(control);
					if ((control is OBDELIXCommandBarPopup) && ((OBDELIXCommandBarPopup)control).Controls.Count > 0)
						AddControls(((OBDELIXCommandBarPopup)control).Controls, list);
				}
				return list;
			}
		}

		/// <summary>
		/// Same root check as the other control designers. Only ComponentChanged is subscribed
		/// here, so only property changes are tracked.
		/// </summary>
		public override void Initialize(System.ComponentModel.IComponent component)
		{
			base.Initialize(component);
			IDesignerHost idh = (IDesignerHost)(GetService(typeof(IDesignerHost)));
			this.commandBarPopup = component as OBDELIXCommandBarPopup;
			if (!((idh.RootComponent is OBDELIXAddinModule) || (idh.RootComponent is OBDELIXAddinAdditionalModule)))
				throw new Exception("It isn't possible to place the OBDELIXCommandBarPopup component here!");
			iComponentChangeService = (IComponentChangeService)(GetService(typeof(IComponentChangeService)));
			if (iComponentChangeService != null) 
			{
				iComponentChangeService.ComponentChanged += new ComponentChangedEventHandler(ComponentPropertyChanged);
			}
		}

		/// <summary>
		/// A null Member, meaning the whole component changed, still counts. A change whose member
		/// name matches "Controls" under Globals.CompareOBDELIXStrings is skipped, so adding or
		/// removing child controls does not bump the popup's UpdateCounter.
		/// </summary>
		public void ComponentPropertyChanged (object sender, ComponentChangedEventArgs e)
		{
			if (this.commandBarPopup == e.Component && (e.Member == null || !Globals.CompareOBDELIXStrings(e.Member.Name, "Controls")))
			{
				this.commandBarPopup.UpdateCounter++;
			}
		}
		protected override void Dispose(bool disposing)
		{
			if (iComponentChangeService != null) 
			{
				iComponentChangeService.ComponentChanged -= new ComponentChangedEventHandler(ComponentPropertyChanged);
			}
			base.Dispose (disposing);
		}
	}
	#endregion
	#region OBDELIXBuiltInControlDesigner class
	/// <summary>
	/// Designer for OBDELIXBuiltInControl: it checks the root and listens only for component
	/// removal, so it can drop a reference to a command bar that has been deleted.
	/// </summary>
	internal class OBDELIXBuiltInControlDesigner: ComponentDesigner 
	{
		private System.ComponentModel.Design.IComponentChangeService iComponentChangeService = null;
		private OBDELIXBuiltInControl control = null;
		public OBDELIXBuiltInControlDesigner(): base()
		{
		}
		public override void Initialize(System.ComponentModel.IComponent component)
		{
			base.Initialize(component);
			IDesignerHost idh = (IDesignerHost)(GetService(typeof(IDesignerHost)));
			this.control = component as OBDELIXBuiltInControl;
			if (!((idh.RootComponent is OBDELIXAddinModule) || (idh.RootComponent is OBDELIXAddinAdditionalModule)))
				throw new Exception("It isn't possible to place the OBDELIXBuiltInControl component here!");
			iComponentChangeService = (IComponentChangeService)(GetService(typeof(IComponentChangeService)));
			if (iComponentChangeService != null) 
			{
				iComponentChangeService.ComponentRemoved += new ComponentEventHandler(ComponentRemoved);
			}
		}
		/// <summary>
		/// When the removed component is an OBDELIXCommandBar that this control's CommandBar
		/// property points at, the property is cleared. This keeps the control from holding a
		/// reference to a component that no longer exists in the document. Removing any other
		/// component leaves it unchanged.
		/// </summary>
		public void ComponentRemoved (object sender, ComponentEventArgs e)
		{
			if (e.Component is OBDELIXCommandBar && this.control.CommandBar == e.Component)
				this.control.CommandBar = null;
		}
		protected override void Dispose(bool disposing)
		{
			if (iComponentChangeService != null) 
			{
				iComponentChangeService.ComponentRemoved -= new ComponentEventHandler (ComponentRemoved);
			}
			base.Dispose (disposing);
		}
	}
	#endregion
	#region OBDELIXCommandBarEditDesigner class
	/// <summary>
	/// Designer for OBDELIXCommandBarEdit that applies the root check and increments the edit's
	/// UpdateCounter on each change to that edit.
	/// </summary>
	internal class OBDELIXCommandBarEditDesigner: ComponentDesigner 
	{
		private System.ComponentModel.Design.IComponentChangeService iComponentChangeService = null;
		private OBDELIXCommandBarEdit commandBarEdit = null;
		public OBDELIXCommandBarEditDesigner(): base()
		{
		}
		public override void Initialize(System.ComponentModel.IComponent component)
		{
			base.Initialize(component);
			IDesignerHost idh = (IDesignerHost)(GetService(typeof(IDesignerHost)));
			this.commandBarEdit = component as OBDELIXCommandBarEdit;
			if (!((idh.RootComponent is OBDELIXAddinModule) || (idh.RootComponent is OBDELIXAddinAdditionalModule)))
				throw new Exception("It isn't possible to place the OBDELIXCommandBarEdit component here!");
			iComponentChangeService = (IComponentChangeService)(GetService(typeof(IComponentChangeService)));
			if (iComponentChangeService != null) 
			{
				iComponentChangeService.ComponentChanged += new ComponentChangedEventHandler(ComponentPropertyChanged);
			}
		}
		public void ComponentPropertyChanged (object sender, ComponentChangedEventArgs e)
		{
			if (this.commandBarEdit == e.Component) 
			{
				this.commandBarEdit.UpdateCounter++;
			}
		}
		protected override void Dispose(bool disposing)
		{
			if (iComponentChangeService != null) 
			{
				iComponentChangeService.ComponentChanged -= new ComponentChangedEventHandler(ComponentPropertyChanged);
			}
			base.Dispose (disposing);
		}
	}
	#endregion
	#region OBDELIXCommandBarComboBoxDesigner class
	/// <summary>
	/// Designer for OBDELIXCommandBarComboBox that applies the root check and increments the combo
	/// box's UpdateCounter on each change to it.
	/// </summary>
	internal class OBDELIXCommandBarComboBoxDesigner: ComponentDesigner 
	{
		private System.ComponentModel.Design.IComponentChangeService iComponentChangeService = null;
		private OBDELIXCommandBarComboBox commandBarComboBox = null;
		public OBDELIXCommandBarComboBoxDesigner(): base()
		{
		}
		public override void Initialize(System.ComponentModel.IComponent component)
		{
			base.Initialize(component);
			IDesignerHost idh = (IDesignerHost)(GetService(typeof(IDesignerHost)));
			this.commandBarComboBox = component as OBDELIXCommandBarComboBox;
			if (!((idh.RootComponent is OBDELIXAddinModule) || (idh.RootComponent is OBDELIXAddinAdditionalModule)))
				throw new Exception("It isn't possible to place the OBDELIXCommandBarComboBox component here!");
			iComponentChangeService = (IComponentChangeService)(GetService(typeof(IComponentChangeService)));
			if (iComponentChangeService != null) 
			{
				iComponentChangeService.ComponentChanged += new ComponentChangedEventHandler(ComponentPropertyChanged);
			}
		}
		public void ComponentPropertyChanged (object sender, ComponentChangedEventArgs e)
		{
			if (this.commandBarComboBox == e.Component) 
			{
				this.commandBarComboBox.UpdateCounter++;
			}
		}
		protected override void Dispose(bool disposing)
		{
			if (iComponentChangeService != null) 
			{
				iComponentChangeService.ComponentChanged -= new ComponentChangedEventHandler(ComponentPropertyChanged);
			}
			base.Dispose (disposing);
		}
	}
	#endregion
	#region OBDELIXCommandBarDropDownListDesigner class
	/// <summary>
	/// Designer for OBDELIXCommandBarDropDownList that applies the root check and increments the
	/// list's UpdateCounter on each change to it.
	/// </summary>
	internal class OBDELIXCommandBarDropDownListDesigner: ComponentDesigner 
	{
		private System.ComponentModel.Design.IComponentChangeService iComponentChangeService = null;
		private OBDELIXCommandBarDropDownList commandBarDropDownList = null;
		public OBDELIXCommandBarDropDownListDesigner(): base()
		{
		}
		public override void Initialize(System.ComponentModel.IComponent component)
		{
			base.Initialize(component);
			IDesignerHost idh = (IDesignerHost)(GetService(typeof(IDesignerHost)));
			this.commandBarDropDownList = component as OBDELIXCommandBarDropDownList;
			if (!((idh.RootComponent is OBDELIXAddinModule) || (idh.RootComponent is OBDELIXAddinAdditionalModule)))
				throw new Exception("It isn't possible to place the OBDELIXCommandBarDropDownList component here!");
			iComponentChangeService = (IComponentChangeService)(GetService(typeof(IComponentChangeService)));
			if (iComponentChangeService != null) 
			{
				iComponentChangeService.ComponentChanged += new ComponentChangedEventHandler(ComponentPropertyChanged);
			}
		}
		public void ComponentPropertyChanged (object sender, ComponentChangedEventArgs e)
		{
			if (this.commandBarDropDownList == e.Component) 
			{
				this.commandBarDropDownList.UpdateCounter++;
			}
		}
		protected override void Dispose(bool disposing)
		{
			if (iComponentChangeService != null) 
			{
				iComponentChangeService.ComponentChanged -= new ComponentChangedEventHandler(ComponentPropertyChanged);
			}
			base.Dispose (disposing);
		}
	}
	#endregion
	#region AddinContainerDesigner class
	/// <summary>
	/// Root document designer for OBDELIXAddinAdditionalModule. It gates creation on a registration
	/// check, offers verbs that add command bar components, keeps buttons consistent with ImageList
	/// edits and removals, and vetoes adding certain component base types.
	/// </summary>
	internal class AddinContainerDesigner : System.Windows.Forms.Design.ComponentDocumentDesigner
	{
		private System.ComponentModel.Design.IComponentChangeService iComponentChangeService = null;
		/// <summary>
		/// The root component as OBDELIXAddinAdditionalModule; the ImageList handlers enumerate its
		/// container's components.
		/// </summary>
		private OBDELIXAddinAdditionalModule instance = null;
		public AddinContainerDesigner() : base()
		{
			// The ProgID lookup passes false, so a missing registration gives null instead of an
			// exception. The user is shown a message box before the exception aborts designer
			// creation.
			Type type = Type.GetTypeFromProgID("OBDELIXUtils.DTTools", false);
			if (type == null) 
			{
				System.Windows.Forms.MessageBox.Show("Class DTTools is not registered.", "ObroVik .NET", MessageBoxButtons.OK, MessageBoxIcon.Error);
				throw new System.Exception("Class DTTools is not registered.");
			}
			object dttools = Activator.CreateInstance(type);
			try 
			{
				// IsRegistered returning 2 makes the constructor show the expired-trial message
				// and throw, so the designer is not created. Values 0 and 1 let construction
				// continue.
				if (Convert.ToInt32(dttools.GetType().InvokeMember("IsRegistered", BindingFlags.InvokeMethod, null, dttools, null)) == 2) 
				{
					System.Windows.Forms.MessageBox.Show("The trial period of ObroVik .NET is expired.", "ObroVik .NET", MessageBoxButtons.OK, MessageBoxIcon.Error);
					throw new System.Exception("ObroVik library is not activated.");
				}

			} 
			finally 
			{
				// The finally block releases the COM object even when the check above throws.
				if (dttools != null) 
				{ 
					Marshal.ReleaseComObject(dttools);
					dttools = null;
				}
			}
		}
		/// <summary>
		/// A new collection is built on each call, and the array order sets the order of the verbs
		/// in the designer's menu.
		/// </summary>
		public override System.ComponentModel.Design.DesignerVerbCollection Verbs
		{
			get 
			{
				DesignerVerb verbAddCommandBar = new DesignerVerb("Add Command Bar", new System.EventHandler(this.OnVerbAddCommandBar));
				DesignerVerb verbAddOlExplorerCommandBar = new DesignerVerb("Add Explorer Command Bar", new System.EventHandler(this.OnVerbAddOlExplorerCommandBar));
				DesignerVerb verbAddOlInspectorCommandBar = new DesignerVerb("Add Inspector Command Bar", new System.EventHandler(this.OnVerbAddOlInspectorCommandBar));
				DesignerVerb verbAddBuiltInControl = new DesignerVerb("Add Built-in Control", new System.EventHandler(this.OnVerbAddBuiltInControl));
				DesignerVerb verbAbout = new DesignerVerb("About", new System.EventHandler(this.OnVerbAbout));
				DesignerVerb[] verbs = new DesignerVerb[]{verbAddCommandBar, verbAddOlExplorerCommandBar, verbAddOlInspectorCommandBar, verbAddBuiltInControl, verbAbout};
				return new DesignerVerbCollection(verbs);
			}
		}
		/// <summary>
		/// Handlers are attached only when the change service exists. ComponentAdding is used so
		/// that disallowed components can be rejected by throwing before they are added.
		/// </summary>
		public override void Initialize(System.ComponentModel.IComponent component)
		{
			base.Initialize(component);
			this.instance = component as OBDELIXAddinAdditionalModule;
			this.iComponentChangeService = (IComponentChangeService)this.GetService(typeof(IComponentChangeService));
			if (this.iComponentChangeService != null) 
			{
				this.iComponentChangeService.ComponentAdding += new ComponentEventHandler(this.ComponentAdding);
				this.iComponentChangeService.ComponentChanged += new ComponentChangedEventHandler(this.ComponentPropertyChanged);
				this.iComponentChangeService.ComponentRemoving += new ComponentEventHandler(this.ComponentRemoving);
			}
		}
		/// <summary>
		/// A fresh COM instance is created for each call, asked for the type name at the given
		/// index, and released before the name is returned. The name is only resolved to a Type
		/// later through the designer host.
		/// </summary>
		private string GetTypeName(int index)
		{
			string typeName = "";
			Type type = Type.GetTypeFromProgID("OBDELIXUtils.DTTools", false);
			if (type == null)
				throw new Exception("Class DTTools is not registered.");
			object dttools = Activator.CreateInstance(type);
			typeName = Convert.ToString(dttools.GetType().InvokeMember("GetTypeName", BindingFlags.InvokeMethod, null, dttools, new object[]{index}));
			Marshal.ReleaseComObject(dttools);
			dttools = null;
			return typeName;
		}
		
		/// <summary>
		/// If the host can't resolve the returned name, nothing is created. Otherwise creation,
		/// naming and commit happen in one transaction, so the designer records them as a single
		/// step.
		/// </summary>
		private void OnVerbAddCommandBar(object sender, System.EventArgs e)
		{
			IDesignerHost idh = this.GetService(typeof(IDesignerHost)) as IDesignerHost;
			if (idh != null)
			{
				Type commandBarType = idh.GetType(GetTypeName(1));
				if (commandBarType != null) 
				{
					using (DesignerTransaction tran = idh.CreateTransaction("Creating new ObroVik.MSO.OBDELIXCommandBar..."))
					{
						IComponent component = idh.CreateComponent(commandBarType);
						// The property is set only if it exists and is a string. It receives the
						// site name the host generated, so a new bar's CommandBarName matches its
						// component name.
						PropertyDescriptor pd =	TypeDescriptor.GetProperties(component)["CommandBarName"];
						if (pd != null && pd.PropertyType == typeof(string))
							pd.SetValue(component, component.Site.Name);
						// Selection happens after commit, so the new component is already in the
						// container when the property grid shows it.
						tran.Commit();
						ISelectionService iSelService = this.GetService(typeof(ISelectionService)) as ISelectionService;
						if (iSelService != null)
							iSelService.SetSelectedComponents(new IComponent[]{component});					
					}					
				}
			}
		}
		/// <summary>
		/// Same flow as OnVerbAddCommandBar with type index 2. It also sets a bool Temporary
		/// property to true when the component has one.
		/// </summary>
		private void OnVerbAddOlExplorerCommandBar(object sender, System.EventArgs e)
		{
			IDesignerHost idh = this.GetService(typeof(IDesignerHost)) as IDesignerHost;
			if (idh != null)
			{
				Type commandBarType = idh.GetType(GetTypeName(2));
				if (commandBarType != null) 
				{
					using (DesignerTransaction tran = idh.CreateTransaction("Creating new ObroVik.MSO.OBDELIXOlExplorerCommandBar..."))
					{
						IComponent component = idh.CreateComponent(commandBarType);
						PropertyDescriptor pd =	TypeDescriptor.GetProperties(component)["CommandBarName"];
						if (pd != null && pd.PropertyType == typeof(string))
							pd.SetValue(component, component.Site.Name);
						// The property collection is fetched again after the name was set. The
						// value is written only when the property exists and is typed bool.
						pd = TypeDescriptor.GetProperties(component)["Temporary"];
						if (pd != null && pd.PropertyType == typeof(bool))
							pd.SetValue(component, true);
						tran.Commit();
						ISelectionService iSelService = this.GetService(typeof(ISelectionService)) as ISelectionService;
						if (iSelService != null)
							iSelService.SetSelectedComponents(new IComponent[]{component});					
					}					
				}
			}
		}		
		/// <summary>
		/// Same as the explorer verb with type index 3: the name comes from the site, and Temporary
		/// is set to true if present.
		/// </summary>
		private void OnVerbAddOlInspectorCommandBar(object sender, System.EventArgs e)
		{
			IDesignerHost idh = this.GetService(typeof(IDesignerHost)) as IDesignerHost;
			if (idh != null)
			{
				Type commandBarType = idh.GetType(GetTypeName(3));
				if (commandBarType != null) 
				{
					using (DesignerTransaction tran = idh.CreateTransaction("Creating new ObroVik.MSO.OBDELIXOlInspectorCommandBar..."))
					{
						IComponent component = idh.CreateComponent(commandBarType);
						PropertyDescriptor pd =	TypeDescriptor.GetProperties(component)["CommandBarName"];
						if (pd != null && pd.PropertyType == typeof(string))
							pd.SetValue(component, component.Site.Name);
						pd = TypeDescriptor.GetProperties(component)["Temporary"];
						if (pd != null && pd.PropertyType == typeof(bool))
							pd.SetValue(component, true);
						tran.Commit();
						ISelectionService iSelService = this.GetService(typeof(ISelectionService)) as ISelectionService;
						if (iSelService != null)
							iSelService.SetSelectedComponents(new IComponent[]{component});					
					}					
				}
			}
		}
		
		/// <summary>
		/// Type index 4. No properties are set; the new component is only created, committed and
		/// selected.
		/// </summary>
		private void OnVerbAddBuiltInControl(object sender, System.EventArgs e)
		{
			IDesignerHost idh = this.GetService(typeof(IDesignerHost)) as IDesignerHost;
			if (idh != null)
			{
				Type commandBarType = idh.GetType(GetTypeName(4));
				if (commandBarType != null) 
				{
					using (DesignerTransaction tran = idh.CreateTransaction("Creating new ObroVik.MSO.OBDELIXBuiltInControl..."))
					{
						IComponent component = idh.CreateComponent(commandBarType);
						tran.Commit();
						ISelectionService iSelService = this.GetService(typeof(ISelectionService)) as ISelectionService;
						if (iSelService != null)
							iSelService.SetSelectedComponents(new IComponent[]{component});					
					}					
				}
			}
		}
		/// <summary>
		/// Uses the same COM call as the constructor, on a new instance that is released
		/// afterwards. It throws when the ProgID is not registered.
		/// </summary>
		private int IsRegistered()
		{
			int result = 0;
			Type type = Type.GetTypeFromProgID("OBDELIXUtils.DTTools", false);
			if (type == null)
				throw new Exception("Class DTTools is not registered.");
			object dttools = Activator.CreateInstance(type);
			result = Convert.ToInt32(dttools.GetType().InvokeMember("IsRegistered", BindingFlags.InvokeMethod, null, dttools, null));
			Marshal.ReleaseComObject(dttools);
			dttools = null;
			return result;
		}
		/// <summary>
		/// Status maps 0 to "Registered" and 1 to "Trial"; any other value leaves the dialog's
		/// Status as its default. The dialog is modal and is disposed once it closes.
		/// </summary>
		private void OnVerbAbout(object sender, System.EventArgs e)
		{
			ObroVik.MSO.About about = new About();
			if (about != null)
			{
				int reg = IsRegistered();
				if (reg == 0)
					about.Status = "Registered";
				else
				{
					if (reg == 1)
						about.Status = "Trial";
				}
				about.ShowDialog();
				about.Dispose();
			}
		}
		/// <summary>
		/// A change to an ImageList can shrink its image count, so buttons using that list get
		/// their Image index checked against the new count. For example, if the list drops from 5
		/// images to 3, a button with Image 4 is reset to -1, while a button with Image 2 keeps its
		/// value.
		/// </summary>
		private void ComponentPropertyChanged(object sender, ComponentChangedEventArgs e)
		{
			if (e.Component is ImageList)
			{
				OBDELIXCommandBarButton button;
				foreach (System.ComponentModel.Component component in instance.Container.Components)
				{
					if (component is OBDELIXCommandBarButton)
					{
						button = component as OBDELIXCommandBarButton;
						// The comparison is >= because image indexes are zero-based: with 3
						// images, only 0 to 2 are valid.
						if (button.ImageList != null && e.Component.Equals(button.ImageList))
							if (button.Image >= button.ImageList.Images.Count)
								button.Image = -1;
					}
				}
			}
		}
		/// <summary>
		/// Runs before an ImageList leaves the container and clears it from every button that uses
		/// it, so no button keeps a reference to a removed component.
		/// </summary>
		private void ComponentRemoving(object sender, ComponentEventArgs e)
		{
			if (e.Component is ImageList)
			{
				OBDELIXCommandBarButton button;
				foreach (System.ComponentModel.Component component in instance.Container.Components)
				{
					if (component is OBDELIXCommandBarButton)
					{
						button = component as OBDELIXCommandBarButton;
						if (button.ImageList != null && e.Component.Equals(button.ImageList))
							button.ImageList = null;
					}
				}
			}
		}
		/// <summary>
		/// Throwing from ComponentAdding cancels the add. Components derived from
		/// OBDELIXBaseAppEvents or OBDELIXAbstractControlAdapter are refused on this root, while
		/// every other type passes.
		/// </summary>
		private void ComponentAdding(object sender, ComponentEventArgs e)
		{
			if (e.Component is OBDELIXBaseAppEvents)
				throw new Exception("It isn't possible to place the ObroVik.MSO.OBDELIXBaseAppEvents based components here!");
			if (e.Component is OBDELIXAbstractControlAdapter)
				throw new Exception("It isn't possible to place the ObroVik.MSO.OBDELIXAbstractControlAdapter based components here!");			
		}		
		/// <summary>
		/// Unlike the control designers, this designer detaches its three handlers only when
		/// disposing is true.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && this.iComponentChangeService != null) 
			{
				this.iComponentChangeService.ComponentChanged -= new ComponentChangedEventHandler(this.ComponentPropertyChanged);
				this.iComponentChangeService.ComponentAdding -= new ComponentEventHandler(this.ComponentAdding);
				this.iComponentChangeService.ComponentRemoving -= new ComponentEventHandler(this.ComponentRemoving);
			}
			base.Dispose(disposing);
		}
	}
	#endregion
	#region OBDELIXCommandBarAdvancedControlDesigner class
	/// <summary>
	/// Designer for OBDELIXCommandBarAdvancedControl that applies the root check and increments the
	/// control's UpdateCounter on each change to it. Its removal handler has an empty body.
	/// </summary>
	internal class OBDELIXCommandBarAdvancedControlDesigner: ComponentDesigner 
	{
		private System.ComponentModel.Design.IComponentChangeService iComponentChangeService = null;
		private OBDELIXCommandBarAdvancedControl commandBarControl = null;
		public OBDELIXCommandBarAdvancedControlDesigner(): base()
		{
		}
		public override void Initialize(System.ComponentModel.IComponent component)
		{
			base.Initialize(component);
			IDesignerHost idh = (IDesignerHost)(GetService(typeof(IDesignerHost)));
			this.commandBarControl = component as OBDELIXCommandBarAdvancedControl;
			if (!((idh.RootComponent is OBDELIXAddinModule) || (idh.RootComponent is OBDELIXAddinAdditionalModule)))
				throw new Exception("It isn't possible to place the OBDELIXCommandBarAdvancedControl component here!");
			iComponentChangeService = (IComponentChangeService)(GetService(typeof(IComponentChangeService)));
			if (iComponentChangeService != null) 
			{
				iComponentChangeService.ComponentChanged += new ComponentChangedEventHandler(ComponentPropertyChanged);
				iComponentChangeService.ComponentRemoved += new ComponentEventHandler(ComponentRemoved);
			}
		}
		public void ComponentRemoved (object sender, ComponentEventArgs e)
		{
		}
		public void ComponentPropertyChanged (object sender, ComponentChangedEventArgs e)
		{
			if (this.commandBarControl == e.Component) 
			{
				this.commandBarControl.UpdateCounter++;
			}
		}
		protected override void Dispose(bool disposing)
		{
			if (iComponentChangeService != null) 
			{
				iComponentChangeService.ComponentChanged -= new ComponentChangedEventHandler(ComponentPropertyChanged);
				iComponentChangeService.ComponentRemoved -= new ComponentEventHandler(ComponentRemoved);
			}
			base.Dispose (disposing);
		}
	}
	#endregion
	#region OBDELIXCommandBarControlCollectionEditor class
	/// <summary>
	/// Collection editor for command bar control lists. It fixes the set of item types the user can
	/// add and adjusts the stock collection form.
	/// </summary>
	internal class OBDELIXCommandBarControlCollectionEditor: CollectionEditor
	{
		/// <summary>
		/// Built in the constructor and returned unchanged by CreateNewItemTypes. Its order is the
		/// order the types are offered when a new item is added.
		/// </summary>
		private Type[] types = null;
		public OBDELIXCommandBarControlCollectionEditor(Type type): base(type)
		{
			this.types = new Type[] 
			{
				typeof(OBDELIXCommandBarButton), 
				typeof(OBDELIXCommandBarComboBox), 
				typeof(OBDELIXCommandBarEdit), 
				typeof(OBDELIXCommandBarPopup), 
				typeof(OBDELIXCommandBarDropDownList), 
				typeof(OBDELIXCommandBarControl), 
				typeof(OBDELIXCommandBarAdvancedControl)
			};
		}
		/// <summary>
		/// Overrides the base choice, which would offer only the collection's item type, so the
		/// user can pick any of the seven listed control types.
		/// </summary>
		protected override Type[] CreateNewItemTypes()
		{
			return this.types;
		}
		/// <summary>
		/// Controls are matched by their Name on the form the base class builds. Any name not
		/// listed is left as it is, and a name that is absent simply changes nothing.
		/// </summary>
		protected override CollectionForm CreateCollectionForm() 
		{
			CollectionForm collectionForm = base.CreateCollectionForm();
			Form frm = collectionForm;
			frm.Text = "OBDELIXCommandBarControl Collection Editor";
			foreach (Control c in frm.Controls)
			{
				switch (c.Name)
				{
					case "helpButton":
						c.Visible = false;
						break;
					case "cancelButton":
						c.Visible = false;
						break;
					case "okButton":
						c.Text = "Close";
						// With Cancel hidden, OK becomes the only closing button. It is relabelled
						// "Close" and moved 130 pixels to the right.
						c.Left += 130;
						break;
					case "membersLabel":
						c.Text = "Controls";
						break;
					default:
						break;
				}
			}
			// A fixed single border stops the user from resizing the form, which would otherwise
			// shift the moved and hidden buttons out of line.
			frm.FormBorderStyle = FormBorderStyle.FixedSingle;
			return collectionForm;
		}
	}
	#endregion
}
