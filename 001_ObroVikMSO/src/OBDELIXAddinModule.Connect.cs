using System;
using System.Collections;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using Extensibility;
using Microsoft.Office.Core;

namespace ObroVik.MSO
{
	/// <summary>
	/// The module's connection to its host: IDTExtensibility2.OnConnection/OnDisconnection, error
	/// reporting, installing the components into the host and the command bar helpers they use.
	/// </summary>
	public partial class OBDELIXAddinModule
	{
		#region Extensibility.IDTExtensibility2

		/// <summary>
		/// Keeps the host objects and the components. A host that connects the add-in after its own
		/// startup (or Excel, whose OnStartupComplete returns early) gets the startup here.
		/// </summary>
		void IDTExtensibility2.OnConnection(object application, ext_ConnectMode connectMode, object addInInst, ref Array custom)
		{
			this.applicationObject = application;
			this.comAddinObj = addInInst as COMAddIn;
			this.progID = GetProgID();
			if (this.progID == string.Empty && this.comAddinObj != null)
				this.progID = this.comAddinObj.ProgId;
			this.connectMode = (OBDELIXConnectMode)(int)connectMode;
			this.obdelixComponents = GetContainer();
			AddModulesComponents();

			bool isExcel = false;
			try
			{
				isExcel = Globals.IndexOfOBDELIXString(Convert.ToString(application.GetType().InvokeMember("Name", BindingFlags.GetProperty, null, application, null)), "Excel") >= 0;
			}
			catch {}
			if (connectMode != ext_ConnectMode.ext_cm_Startup || isExcel)
				((IDTExtensibility2)this).OnStartupComplete(ref custom);
		}

		/// <summary>
		/// Raises AddinFinalize, disconnects every host sink and disposes the module (which removes
		/// the bars and controls when the user closed the add-in).
		/// </summary>
		void IDTExtensibility2.OnDisconnection(ext_DisconnectMode removeMode, ref Array custom)
		{
			this.disconnectMode = (OBDELIXDisconnectMode)(int)removeMode;
			this.acsTimer.Enabled = false;
			if (AddinFinalizeReceiver != null)
			{
				try { AddinFinalizeReceiver(this, EventArgs.Empty); }
				catch (Exception exc) { DoError(exc); }
			}
			if (wordEvents != null) wordEvents.RemoveConnection();
			if (outlookEvents != null) outlookEvents.RemoveConnection();
			if (explorersEvents != null) explorersEvents.RemoveConnection();
			if (inspectorsEvents != null) inspectorsEvents.RemoveConnection();
			if (nameSpaceEvents != null) nameSpaceEvents.RemoveConnection();
			if (excelEvents != null) excelEvents.RemoveConnection();
			if (projectEvents != null) projectEvents.RemoveConnection();
			if (pptEvents != null) pptEvents.RemoveConnection();
			if (visioEvents != null) visioEvents.RemoveConnection();
			if (mpEvents != null) mpEvents.RemoveConnection();
			if (publisherEvents != null) publisherEvents.RemoveConnection();
			if (fpEvents != null) fpEvents.RemoveConnection();
			Dispose();
		}

		#endregion

		#region errors

		/// <summary>
		/// Passes an exception to the OnError handlers; without one (or when a handler fails) the
		/// user sees it in a message box.
		/// </summary>
		internal void DoError(Exception e)
		{
			if (OnErrorReceiver != null)
			{
				try
				{
					OnErrorReceiver(new OBDELIXErrorEventArgs(e));
					return;
				}
				catch (Exception ex)
				{
					e = ex;
				}
			}
			MessageBox.Show(
				"{0} error: the add-in has fired an exception. ".Replace("{0}", this.GetType().Name) + e.Message, e.Source,
				MessageBoxButtons.OK, MessageBoxIcon.Stop);
		}

		#endregion

		#region installation

		/// <summary>
		/// Creates the enabled additional modules (by ProgID, else by a type of this assembly) and
		/// moves their components into this module's components.
		/// </summary>
		private void AddModulesComponents()
		{
			for (int i = 0; i < this.Modules.Count; i++)
			{
				if (this.Modules[i].Enabled && this.Modules[i].ModuleProgID != string.Empty)
				{
					try
					{
						Type comType = null;
						try { comType = Type.GetTypeFromProgID(this.Modules[i].ModuleProgID, false); }
						catch {}
						if (comType == null)
							comType = this.TryToFindInAssembly(this.Modules[i].ModuleProgID);
						OBDELIXAddinAdditionalModule aModule = (comType != null) ? Activator.CreateInstance(comType) as OBDELIXAddinAdditionalModule : null;
						if (aModule != null && aModule.GetContainer() != null)
						{
							this.Modules[i].SetModule(aModule);
							if (this.obdelixComponents == null)
								this.obdelixComponents = new Container();
							foreach (IComponent item in new ArrayList(aModule.GetContainer().Components))
								this.obdelixComponents.Add(item);
						}
					}
					catch (Exception e)
					{
						DoError(e);
					}
				}
			}
		}

		/// <summary>
		/// Registers the components with the module (event components by ClassName, adapters by
		/// host, built-in controls and controls by tag) and installs the command bars of this host.
		/// Outlook explorer and inspector bars are installed per window by the Outlook sinks.
		/// </summary>
		private void Install()
		{
			if (this.obdelixComponents == null)
				return;
			ArrayList components = new ArrayList(this.obdelixComponents.Components);
			foreach (IComponent comp in components)
			{
				if (comp is OBDELIXBaseAppEvents)
				{
					OBDELIXBaseAppEvents events = comp as OBDELIXBaseAppEvents;
					events.AddinModule = this;
					if (this.evtByName[events.ClassName] == null)
						this.evtByName[events.ClassName] = events;
				}
				else if (comp is OBDELIXAbstractControlAdapter)
				{
					int index = IndexOfApp((comp as OBDELIXAbstractControlAdapter).GetHostType());
					if (index >= 0)
						this.obdelixControlAdapterClasses[index] = comp.GetType();
				}
				else if (comp is OBDELIXBuiltInControl)
				{
					(comp as OBDELIXBuiltInControl).AddinModule = this;
					this.builtInByTag[(comp as OBDELIXBuiltInControl).ControlTag] = comp;
				}
				else if (comp is OBDELIXCommandBarControl)
				{
					(comp as OBDELIXCommandBarControl).AddinModule = this;
					AddToContainer(comp as OBDELIXCommandBarControl);
				}
			}
			foreach (IComponent comp in components)
			{
				OBDELIXCommandBar cmdBar = comp as OBDELIXCommandBar;
				if (cmdBar != null && !(cmdBar is OBDELIXOlExplorerCommandBar) && !(cmdBar is OBDELIXOlInspectorCommandBar)
					&& (cmdBar.SupportedApps & this.applicationType) == this.applicationType)
				{
					InternalAddCmdBar(cmdBar, true);
				}
			}
			foreach (IComponent comp in components)
			{
				if (comp is OBDELIXBuiltInControl)
					InternalAddBuiltInControl(comp as OBDELIXBuiltInControl);
			}
		}

		/// <summary>
		/// The host's CommandBars (Outlook: those of the active explorer), or null.
		/// </summary>
		internal object GetAppCommandBars()
		{
			object host = this.applicationObject;
			if (host == null)
				return null;
			try
			{
				if (this.applicationType == OBDELIXOfficeHostApp.ohaOutlook)
				{
					host = host.GetType().InvokeMember("ActiveExplorer", BindingFlags.GetProperty, null, host, null);
					if (host == null)
						return null;
				}
				object cmdBars = host.GetType().InvokeMember("CommandBars", BindingFlags.GetProperty, null, host, null);
				if (host != this.applicationObject)
					Globals.ReleaseComObject(host);
				return cmdBars;
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// Connects the component to its bar in the current CommandBars, adding the bar when it is
		/// missing (unless checkRegistry finds that the user already had it and removed it), then
		/// applies its properties and places its controls.
		/// </summary>
		internal void InternalAddCmdBar(OBDELIXCommandBar cmdBar, bool checkRegistry)
		{
			try
			{
				if (this.CommandBarsObj == null)
					this.CommandBarsObj = GetAppCommandBars();
				if (this.icmdBars == null)
					return;
				string regKey = GetRegKey(this.applicationType, this.progID);
				string barKey = regKey + "\\CommandBars\\" + cmdBar.CommandBarTag;
				bool forceUpdate = false;
				cmdBar.AddinModule = this;
				cmdBar.CommandBarObj = FindCommandBarObj(cmdBar.CommandBarName);
				// In Publisher a bar whose InPublisherPresent is 0 is dropped and built again.
				if (cmdBar._IsConnected && this.applicationType == OBDELIXOfficeHostApp.ohaPublisher && !cmdBar.BuiltIn)
				{
					using (RegistryKey rk = Registry.CurrentUser.OpenSubKey(barKey, false))
					{
						if (rk != null && Convert.ToInt32(rk.GetValue("InPublisherPresent", 1)) == 0)
						{
							(cmdBar.CommandBarObj as CommandBar).Delete();
							cmdBar.CommandBarObj = null;
						}
					}
				}
				if (!cmdBar._IsConnected)
				{
					bool found = false;
					if (checkRegistry)
					{
						using (RegistryKey rk = Registry.CurrentUser.OpenSubKey(barKey, false))
						{
							found = (rk != null) && !(this.applicationType == OBDELIXOfficeHostApp.ohaPublisher
								&& Convert.ToInt32(rk.GetValue("InPublisherPresent", 1)) == 1);
						}
					}
					if (found)
						return;
					cmdBar.CommandBarObj = this.icmdBars.Add(cmdBar.CommandBarName, (MsoBarPosition)(int)cmdBar.Position, Type.Missing, cmdBar.Temporary);
					forceUpdate = true;
				}
				if (cmdBar._IsConnected)
				{
					AddToContainer(cmdBar);
					cmdBar.SetProperties(regKey, forceUpdate);
					for (int i = 0; i < cmdBar.Controls.Count; i++)
						InternalAddControl(cmdBar.Controls[i], cmdBar, null, checkRegistry, forceUpdate);
				}
			}
			catch (Exception e)
			{
				DoError(e);
			}
		}

		/// <summary>
		/// Word's template whose FullName is the given one, or null.
		/// </summary>
		private object FindWordTemplate(string fullName)
		{
			object templates = this.applicationObject.GetType().InvokeMember("Templates", BindingFlags.GetProperty, null, this.applicationObject, null);
			try
			{
				int count = Convert.ToInt32(templates.GetType().InvokeMember("Count", BindingFlags.GetProperty, null, templates, null));
				for (int i = 1; i <= count; i++)
				{
					object template = templates.GetType().InvokeMember("Item", BindingFlags.InvokeMethod, null, templates, new object[] {i});
					if (Globals.CompareOBDELIXStrings(Convert.ToString(template.GetType().InvokeMember("FullName", BindingFlags.GetProperty, null, template, null)), fullName))
						return template;
					Globals.ReleaseComObject(template);
				}
			}
			finally
			{
				Globals.ReleaseComObject(templates);
			}
			return null;
		}

		/// <summary>
		/// Deletes a popup after its controls, nested popups first.
		/// </summary>
		private void DeletePopup(CommandBarPopup popup)
		{
			try
			{
				OBDELIXCommandBar.ClearLostControls(popup.Controls);
			}
			catch {}
			popup.Delete(false);
		}

		#endregion

		#region Outlook item types

		/// <summary>
		/// True when the folder's OlItemType (0 mail … 7 distribution list) is one of the types;
		/// bit n of OBDELIXOlExplorerItemTypes stands for OlItemType n.
		/// </summary>
		internal bool CheckOlExplorerItemTypes(OBDELIXOlExplorerItemTypes itemTypes, int itemType)
		{
			return (itemType >= 0) && (itemType <= 7) && (((int)itemTypes & (1 << itemType)) != 0);
		}

		/// <summary>
		/// True when the item's OlObjectClass falls in one of the inspector item types.
		/// </summary>
		internal bool CheckOlInspectorItemTypes(OBDELIXOlInspectorItemTypes itemTypes, int itemClass)
		{
			OBDELIXOlInspectorItemTypes type;
			switch (itemClass)
			{
				case 43: type = OBDELIXOlInspectorItemTypes.olMail; break;
				case 26: type = OBDELIXOlInspectorItemTypes.olAppointment; break;
				case 40: type = OBDELIXOlInspectorItemTypes.olContact; break;
				case 48: type = OBDELIXOlInspectorItemTypes.olTask; break;
				case 42: type = OBDELIXOlInspectorItemTypes.olJournal; break;
				case 44: type = OBDELIXOlInspectorItemTypes.olNote; break;
				case 45: type = OBDELIXOlInspectorItemTypes.olPost; break;
				case 69: type = OBDELIXOlInspectorItemTypes.olDistributionList; break;
				case 53: case 54: case 55: case 56: case 57: type = OBDELIXOlInspectorItemTypes.olMeetingRequest; break;
				case 49: case 50: case 51: case 52: type = OBDELIXOlInspectorItemTypes.olTaskRequest; break;
				case 46: type = OBDELIXOlInspectorItemTypes.olReport; break;
				case 41: type = OBDELIXOlInspectorItemTypes.olDocument; break;
				default: return false;
			}
			return (itemTypes & type) == type;
		}

		/// <summary>
		/// A bar names its folders by FolderName ("*" or empty: any) or by FolderNames.
		/// </summary>
		internal static bool CheckOlFolderName(string folderName, OBDELIXFolderNamesCollection folderNames, string fullFolderName)
		{
			return folderName == string.Empty || folderName == "*" || Globals.CompareOBDELIXStrings(folderName, fullFolderName)
				|| (folderNames != null && folderNames.IndexOf(fullFolderName) >= 0);
		}

		#endregion
	}
}
