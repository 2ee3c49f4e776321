using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Reflection;
using System.Drawing.Design;

using Microsoft.Office.Core;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Configuration.Install;

namespace ObroVik.MSO {
	/// <summary>
	///  Represents the ObroVik MS Office add-in module.
	/// </summary>
    public partial class OBDELIXAddinModule : Installer, Extensibility.IDTExtensibility2
	{
        #region Extensibility.IDTExtensibility2 Members

		void Extensibility.IDTExtensibility2.OnBeginShutdown(ref System.Array custom)
		{
			if (AddinBeginShutdownReceiver != null)
			{
				try
				{
					AddinBeginShutdownReceiver(this, new EventArgs());
				}
				catch (Exception exception)	
				{
					DoError(exception);
				}
			}

			// MapPoint commands are removed through late binding, passing this module as the
			// owner.
			if (applicationType == OBDELIXOfficeHostApp.ohaMapPoint)
			{
				try
				{
					applicationObject.GetType().InvokeMember("RemoveCommands", BindingFlags.InvokeMethod, null, applicationObject, new object[] {this});
				}
				catch (Exception e)
				{
					DoError(e);
				}
			}
			else if (applicationType == OBDELIXOfficeHostApp.ohaPublisher)
			{
				// Publisher keeps toolbar registry entries under the add-in's key. At shutdown,
				// each non-temporary bar and control that is not connected gets InPublisherPresent
				// set to 0. A missing key is skipped silently.
				Microsoft.Win32.RegistryKey subKey = null;

				for (int i = 0; i < this.CommandBarsCount; i++)
				{
					if (!this.CommandBars(i).Temporary)
					{
						// Controls are handled before their bar. An error on one control is
						// reported and the loop moves on to the next one.
						for (int i2 = 0; i2 < this.CommandBars(i).Controls.Count; i2++)
						{
							try
							{
								subKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(GetRegKey(this.applicationType, this.progID) + "\\Controls\\" + this.CommandBars(i).Controls[i2]._ControlTag, true);

								if (subKey != null)
								{
									// Popups are walked recursively so nested controls get the
									// same registry treatment.
									if (this.CommandBars(i).Controls[i2] is OBDELIXCommandBarPopup && !this.CommandBars(i).Controls[i2].Temporary)
									{
										this.SetPublisherPresentKeyInPopup(this.CommandBars(i).Controls[i2] as OBDELIXCommandBarPopup);
									}

									if (!this.CommandBars(i).Controls[i2].IsConnected && !this.CommandBars(i).Controls[i2].Temporary)
									{
										subKey.SetValue("InPublisherPresent", 0);
									}

									subKey.Close();
								}
							}
							catch (Exception exception)
							{
								// subKey may still point at the key opened for this item when
								// SetValue throws, so it is closed before the error is reported.
								if (subKey != null)
								{
									subKey.Close();
								}
								
								this.DoError(exception);
							}
						}

						try
						{
							subKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(GetRegKey(this.applicationType, this.progID) + "\\CommandBars\\" + this.CommandBars(i).CommandBarTag, true);

							if (subKey != null)
							{
								if (!this.CommandBars(i).IsConnected)
								{
									subKey.SetValue("InPublisherPresent", 0);
								}
						
								subKey.Close();
							}						
						}
						catch (Exception exception)
						{
							if (subKey != null)
							{
								subKey.Close();
							}

							this.DoError(exception);
						}
					}
				}
			}
		}

		/// <summary>
		/// Recurses into nested popups before marking this popup's own controls. Unlike the top
		/// level, it does not check whether a nested popup is Temporary before recursing.
		/// </summary>
		private void SetPublisherPresentKeyInPopup(OBDELIXCommandBarPopup popup)
		{
			Microsoft.Win32.RegistryKey subKey = null;

			for (int i = 0; i < popup.Controls.Count; i++)
			{
				try
				{
					subKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(GetRegKey(applicationType, progID) + "\\Controls\\" + popup.Controls[i]._ControlTag, true);

					if (subKey != null)
					{
						if (popup.Controls[i] is OBDELIXCommandBarPopup)
						{
							this.SetPublisherPresentKeyInPopup(popup.Controls[i] as OBDELIXCommandBarPopup);
						}

						if (!popup.Controls[i].IsConnected && !popup.Controls[i].Temporary)
						{
							subKey.SetValue("InPublisherPresent", 0);
						}

						subKey.Close();
					}
				}
				catch (Exception exception)
				{
					if (subKey != null)
					{
						subKey.Close();
					}

					this.DoError(exception);
				}
			}
		}

		#endregion

		/// <summary>
		/// Indicates how the add-in has been connected to the host application. 
		///	<see cref="OBDELIXConnectMode"/>
		/// </summary>
		[Browsable(false)]
		public OBDELIXConnectMode ConnectMode
		{
			get {return connectMode;}
		}
		
		/// <summary>
		/// Reserved for later use. 
		///	<see cref="OBDELIXDisconnectMode"/>
		/// </summary>
		[Browsable(false)] 
		public OBDELIXDisconnectMode DisconnectMode
		{
			get {return disconnectMode;}
		}

		/// <summary>
		/// Gets or sets an image list that will be used to add icons to command bar buttons.
		/// </summary>
		[Browsable(true),
		 DefaultValue(null),
		 Description("An image list that will be used to add icons to command bar buttons.")]
		public ImageList Images
		{
			get	{return imageList; }
			set 
			{
				imageList = value;
			}
		}

		/// <summary>
		/// Gets a collection of Microsoft Outlook property pages related to folders. Available only for Outlook.
		/// </summary>
		[Browsable(true),
		 Description("A collection of Outlook property pages related to folders."),
		 Category("Microsoft Outlook"),
		 DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public OBDELIXOlFolderPageCollection FolderPages
		{
			get { return folderPages; } 
		}

		/// <summary>
		/// Gets a collection of add-in additional modules.
		/// </summary>
		[Browsable(true),
		 Description(""),
		 DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public OBDELIXAddinAdditionalModuleCollection Modules
		{
			get { return modules; } 
		}
		
		/// <summary>
		/// Gets a host application object.
		/// </summary>
		[Browsable(false)] 
		public object HostApplication 
		{  
			get 
			{ 
				return applicationObject; 
			} 
		}

		/// <summary>
		/// Gets a host application name.
		/// </summary>
		[Browsable(false)] 
		public string HostName 
		{  
			get 
			{ 
				return applicationName; 
			} 
		}

		/// <summary>
		/// Gets an OBDELIXAddinModule.HostApp value that indicates the current host application.
		/// </summary>
		[Browsable(false)] 
		public OBDELIXOfficeHostApp HostType
		{
			get 
			{ 
				return applicationType; 
			} 
		}

		/// <summary>
		/// Specifies how the add-in will be loaded by the host app.
		///	<see cref="OBDELIXLoadBehaviorConvertor"/>
		/// </summary>
		[RefreshProperties(RefreshProperties.All),
		TypeConverter(typeof(OBDELIXLoadBehaviorConvertor)),
		Browsable(true),
		DefaultValue(OBDELIXLoadBehavior.lbConnected | OBDELIXLoadBehavior.lbLoadAtStartup),
		Description("Specifies how the add-in will be loaded by the host app."),
		Editor(typeof(OBDELIXLoadBehaviorEditor), typeof(UITypeEditor))]
		public OBDELIXLoadBehavior LoadBehavior
		{
			get {	return loadBehavior; }
			set 
			{
				this.loadBehavior = value;
			}
		}
		
		/// <summary>
		/// Gets or sets an add-in description.
		/// </summary>
		[Browsable(true),
		 DefaultValue(""),
		 RefreshProperties(RefreshProperties.All),
		 Description("An add-in description.")]
        public string Description
		{
			get { return description; }
			set { description = value;}
		}
		
        /// <summary>
		/// Gets or sets a ProgID that is returned by GetProgID when it is not empty.
		/// </summary>
		[Browsable(true),
		 DefaultValue(""),
		 Description("")]
		public string ShimProgID
		{
			get { return shimProgID; }
			set { shimProgID = value;}
		}

		/// <summary>
		/// Specifies to show alerts when an add-in has being installed and the host is not closed.
		/// </summary>
		[Browsable(true),
		 DefaultValue(false),
		 Description("Specifies to show alerts when an add-in has being installed and the host is not closed.")]
		public bool DisplayAlerts
		{
			get { return displayAlerts; }
			set { displayAlerts = value; }
		}

		/// <summary>
		/// Specifies what host applications will be supported by the add-in.
		/// <see cref="OBDELIXHostAppSetConvertor"/>
		/// </summary>
		[Browsable(true),
		 DefaultValue(OBDELIXOfficeHostApp.ohaUnknown),
		 RefreshProperties(RefreshProperties.All),
		 TypeConverter(typeof(OBDELIXHostAppSetConvertor)),
		 Editor(typeof(OBDELIXSupportedAppsEditor), typeof(UITypeEditor)),
		 Description("Specifies what host applications will be supported by the add-in.")]
		public OBDELIXOfficeHostApp SupportedApps
		{
			get 
			{
				return obdelixHostAppSet;
			}
			set 
			{
				obdelixHostAppSet = value;
			}
		}

		/// <summary>
		/// Gets or sets a ProgID of the property page that will be added to the main Outlook Options dialog box.
		/// </summary>
		[Browsable(true),
		 DefaultValue(""),
		 Category("Microsoft Outlook"),
		 Description("A ProgID of the property page that will be added to the main Outlook Options dialog box.")]
		public string PageProgID
		{
			get { return pageProgID; }
			set { pageProgID = value; }
		}

		/// <summary>
		/// Gets or sets a title of the property page that will be added to the main Outlook Options dialog box.
		/// </summary>
		[Browsable(true),
		 DefaultValue(""),
		 Category("Microsoft Outlook"),
		 Description("A title of the property page that will be added to the main Outlook Options dialog box.")]
		public string PageTitle
		{
			get { return pageTitle; }
			set { pageTitle = value; }
		}

		/// <summary>
		/// Gets or sets a name of the add-in.
		/// </summary>
		[Browsable(true),
		 DefaultValue(""),
		 Description("A name of the add-in.")]
		public string AddinName
		{
			get { return addinName; }
			set { addinName = value; }
		}

		/// <summary>
		/// Gets or sets a value that determines whether the add-in is installed, and its status is changed, under the current user account (HKCU) or for all users on a machine (HKLM).
		/// </summary>
		[Browsable(true),
		 DefaultValue(""),
		 Description("")]
		public bool RegisterForAllUsers
		{
			get { return registerForAllUsers; }
			set { registerForAllUsers = value; }
		}

		/// <summary>
		/// Get help information for the install executable.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public override string HelpText
		{
			get
			{
				return "ObroVik .NET MS Office Add-ins installer";
			}
		}

		/// <summary>
		/// Gets the component's parent component.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public System.Configuration.Install.Installer Parent
		{
			get{ return base.Parent; }
			set{ base.Parent = value; }
		}

        /// <summary>
		/// Gets a ProgID of the add-in.
		/// </summary>
		/// <returns>Returns a ProgID of the add-in.</returns>
		public string GetProgID()
		{
			// A non-empty ShimProgID always wins. Otherwise the ProgIdAttribute on the runtime
			// type is used, and if there is none the empty ShimProgID is returned.
			if (this.shimProgID == string.Empty)
			{
				foreach (System.Attribute item in this.GetType().GetCustomAttributes(false))
				{
					if (Globals.CompareOBDELIXStrings(item.GetType().FullName, "System.Runtime.InteropServices.ProgIdAttribute"))
					{
						return (item as System.Runtime.InteropServices.ProgIdAttribute).Value;
					}
				}
			}

			return this.shimProgID;
		}
		#region internal

		/// <summary>
		/// Gets a value that references a host application's CommandBars collection.
		/// </summary>
		[Browsable(false)] 
		public object CommandBarsObj 
		{  
			get 
			{ 
				return icmdBars;
			} 
			set 
			{
				// The previous CommandBars wrapper is released before it is replaced, so repeated
				// assignments do not keep old COM references alive. Values that are not
				// _CommandBars are stored as null.
				if (this.icmdBars != null)
				{
					Globals.ReleaseComObject(icmdBars);
				}
				icmdBars = value as _CommandBars;
			} 
		}

		/// <summary>
		/// <see cref="OBDELIXStartMode"/>
		/// </summary>
		[Browsable(false)]
		public OBDELIXStartMode StartMode
		{
			get {return startMode;}
		}
		
		/// <summary>
		///  Gets a COMAddIn object that references add-in's entry in the VBE environment.
		/// </summary>
		[Browsable(false)]
		public object COMAddinObj 
		{  
			get 
			{ 
				return comAddinObj; 
			} 
		}

		/// <summary>
		/// Gets the number of command bars added with the Visual Studio .NET environment plus the number of command bars that exist in the host application.
		/// </summary>
		[Browsable(false)]
		public int CommandBarsCount 
		{  
			get 
			{ 
				return cmdByIndex.Count; 
			} 
		}

		/// <summary>
		/// Returns an OBDELIXCommandBar object from the CommandBars collection.
		/// </summary>
		/// <param name="index">The command bar's position number (based on zero) in the CommandBars collection.</param>
		/// <returns>Returns an OBDELIXCommandBar object from the CommandBars collection.</returns>
		public OBDELIXCommandBar CommandBars(int index)
		{
			// Returns null for an out-of-range index or when components are not set up. It does
			// not throw.
			if (obdelixComponents != null)
			{
				if (index >= 0 && index < this.cmdByIndex.Count)
				{
					return this.cmdByIndex[index] as OBDELIXCommandBar;
				}
			}

			return null;
		}

		/// <summary>
		/// Gets the index for a command bar's name.
		/// </summary>
		/// <param name="commandBarName">A command bar's name.</param>
		/// <returns>Returns the index for a command bar's name.</returns>
		public int CommandBarIndexByName(string commandBarName)
		{
			if (obdelixComponents != null)
			{
				if (commandBarName != string.Empty)
				{
					// An unknown name passes null to CommandBarIndexOf, which returns -1.
					return CommandBarIndexOf(this.cmdByName[commandBarName] as OBDELIXCommandBar);
				}
			}

			return -1;
		}

		/// <summary>
		/// Gets a command bar by its Name.
		/// </summary>
		/// <param name="commandBarName">Name of a command bar.</param>
		/// <returns>Returns a command bar by its Name.</returns>
		public OBDELIXCommandBar CommandBarByName(string commandBarName)
		{
			if (obdelixComponents != null)
			{
				if (commandBarName != string.Empty)
				{
					return this.cmdByName[commandBarName] as OBDELIXCommandBar;
				}
			}

			return null;
		}

		/// <summary>
		/// Gets the index for a given command bar.
		/// </summary>
		/// <param name="commandBar">The command bar for which the index is returned.</param>
		/// <returns>Returns the index for a given command bar.</returns>
		public int CommandBarIndexOf(OBDELIXCommandBar commandBar)
		{
			if (obdelixComponents != null)
			{
				if (commandBar != null)
				{
					for (int i = 0;i < this.cmdByIndex.Count;i++)
					{
						if (this.cmdByIndex[i].Equals(commandBar))
						{
							return i;
						}
					}
				}
			}

			return -1;
		}

		/// <summary>
		/// Dynamically adds a new command bar to the add-in module.
		/// <br>A command bar based on the <see cref="OBDELIXCommandBar"/> class will be created.</br>
		/// </summary>
		/// <param name="commandBarType">Reserved for the future version of ObroVik.</param>
		/// <param name="commandBarName">The command bar name.</param>
		/// <returns>Returns an added command bar.</returns>
		public OBDELIXCommandBar CommandBarAdd(Type commandBarType, string commandBarName)
		{
			return CommandBarAdd(commandBarType, commandBarName, OBDELIXMsoBarPosition.obdelixMsoBarFloating, false);
		}

		/// <summary>
		/// Dynamically adds a new command bar to the add-in module.
		/// <br>A command bar based on the <see cref="OBDELIXCommandBar"/> class will be created.</br>
		/// </summary>
		/// <param name="commandBarType">Reserved for the future version of ObroVik.</param>
		/// <param name="commandBarName">A command bar name.</param>
		/// <param name="position">A command baar's position.</param>
		/// <param name="temporary">
		/// <para>True, if the command bar is temporary; otherwise, false.</para>
		/// <para>The command bar is automatically deleted when Excel closes.</para>
		/// </param>
		/// <returns>Returns an added command bar.</returns>
		public OBDELIXCommandBar CommandBarAdd(Type commandBarType, string commandBarName, OBDELIXMsoBarPosition position, bool temporary)
		{
			OBDELIXCommandBar cmdBar;
			object normalTemplate, wordTemplate;
			string fullName, context;

			if (this.obdelixComponents != null)
			{
				if (commandBarName != string.Empty)
				{
					// Only these three bar types are accepted. Outlook explorer and inspector bars
					// are refused with null outside Outlook.
					if (!Globals.CompareOBDELIXStrings(commandBarType.Name, "OBDELIXCommandBar") && 
						!Globals.CompareOBDELIXStrings(commandBarType.Name, "OBDELIXOlExplorerCommandBar") && 
						!Globals.CompareOBDELIXStrings(commandBarType.Name, "OBDELIXOlInspectorCommandBar"))
					{
						MessageBox.Show("Unsupported type.", "ObroVik .NET", MessageBoxButtons.OK, MessageBoxIcon.Stop);
						return null;
					}

					// A bar already registered under this name is reused and reconfigured instead
					// of being created twice.
					cmdBar = this.cmdByName[commandBarName] as OBDELIXCommandBar;

					try
					{
						switch (commandBarType.Name)
						{
							case "OBDELIXCommandBar":
								if (cmdBar == null)
								{
									cmdBar = new OBDELIXCommandBar();
								}
								break;
							case "OBDELIXOlExplorerCommandBar":
								if (this.HostType == OBDELIXOfficeHostApp.ohaOutlook)
								{
									if (cmdBar == null)
									{
										cmdBar = new OBDELIXOlExplorerCommandBar();
									}
								}
								else
								{
									return null;
								}
								break;
							case "OBDELIXOlInspectorCommandBar":
								if (this.HostType == OBDELIXOfficeHostApp.ohaOutlook)
								{
									if (cmdBar == null)
									{
										cmdBar = new OBDELIXOlInspectorCommandBar();
									}
								}
								else
								{
									return null;
								}
								break;
							default:
								MessageBox.Show("Unsupported type.", "ObroVik .NET", MessageBoxButtons.OK, MessageBoxIcon.Stop);
								break;
						}

						if (cmdBar != null)
						{
							cmdBar.AddinModule = this;

							cmdBar.CommandBarName = commandBarName;
							cmdBar.Position = position;
							cmdBar.Temporary = temporary;

							// A bar that already exists in the host is attached first. The host's
							// Add is called only when no bar by that name is found.
							cmdBar.CommandBarObj = this.FindCommandBarObj(commandBarName);
					
							if (!cmdBar._IsConnected)
							{
								try
								{
									cmdBar.CommandBarObj = this.icmdBars.Add(commandBarName, position, Type.Missing, temporary);

									// Add can return without a usable bar. In that case the
									// wrapper is disposed and null is returned rather than a
									// disconnected bar.
									if (!cmdBar._IsConnected)
									{
										throw new ApplicationException();
									}
								}
								catch
								{
									if (cmdBar != null)
									{
										cmdBar.Dispose();
									}

									return null;
								}
							}

							if (cmdBar._IsConnected)
							{
								AddToContainer(cmdBar);

								cmdBar.CommandBarNameLocal = cmdBar.CommandBarName;

								// In Word, a new bar may be stored in a template other than
								// Normal. It is copied into the Normal template and deleted from
								// its source, and the source template is then marked Saved. This
								// keeps Word from prompting to save that template because of the
								// move.
								if (this.HostType == OBDELIXOfficeHostApp.ohaWord)
								{
									normalTemplate = applicationObject.GetType().InvokeMember("NormalTemplate", BindingFlags.GetProperty, null, applicationObject, null);

									if (normalTemplate != null)
									{
										fullName = System.Convert.ToString(normalTemplate.GetType().InvokeMember("FullName", BindingFlags.GetProperty, null, normalTemplate, null));

										if (cmdBar.Context != fullName)
										{
											context = cmdBar.Context;

											try
											{
												applicationObject.GetType().InvokeMember("OrganizerCopy", BindingFlags.InvokeMethod, null, applicationObject, new object[] {context, fullName, cmdBar.CommandBarName, 2});
												applicationObject.GetType().InvokeMember("OrganizerDelete", BindingFlags.InvokeMethod, null, applicationObject, new object[] {context, cmdBar.CommandBarName, 2});

												wordTemplate = FindWordTemplate(context);

												if (wordTemplate != null)
												{
													wordTemplate.GetType().InvokeMember("Saved", BindingFlags.SetProperty, null, wordTemplate, new object[] {true});
													Globals.ReleaseComObject(wordTemplate);
												}
											}
											catch
											{
											}
										}
									}
								}

								return cmdBar;
							}
						}
					}
					catch
					{
						if (cmdBar != null)
						{
							cmdBar.Dispose();
						}
					}
				}
			}

			return null;
		}
	
		/// <summary>
		/// Gets a command bar object. Available only for COM add-ins.
		/// </summary>
		/// <param name="cmdBarName">A command bar name.</param>
		/// <returns>Returns a command bar object.</returns>
		public object FindCommandBarObj(string cmdBarName)
		{
			// CommandBars is fetched lazily on first use and cached through the setter above.
			if (CommandBarsObj == null)
			{
				CommandBarsObj = this.GetAppCommandBars();
			}

			if (CommandBarsObj != null)
			{
				_CommandBars commandBars = CommandBarsObj as _CommandBars;

				try
				{
					// A missing bar name makes the indexer throw, and that becomes a null result.
					return commandBars[cmdBarName];
				}
				catch
				{
				}
			}

			return null;
		}

		/// <summary>
		/// Gets a command bar control by its Id. Available only for COM add-ins.
		/// </summary>
		/// <param name="cmdBar">A command bar object.</param>
		/// <param name="type">A command bar control type.</param>
		/// <param name="id">A command bar control Id.</param>
		/// <returns>Returns a command bar control by its Id.</returns>
		public object FindControlObj(object cmdBar, object type, int id)
		{
			if (cmdBar != null)
			{
				try
				{
					// msoControlCustom, null or Type.Missing all search without a type filter, so
					// custom controls are found by id or tag alone.
					if (type != null && type != Type.Missing && !(type.Equals(Microsoft.Office.Core.MsoControlType.msoControlCustom)))
					{
						// The final true argument makes FindControl search inside popups on this
						// bar as well.
						return (cmdBar as CommandBar).FindControl((Microsoft.Office.Core.MsoControlType) type, id, Type.Missing, Type.Missing, true);
					}
					else
					{
						return (cmdBar as CommandBar).FindControl(Type.Missing, id, Type.Missing, Type.Missing, true);
					}
				}
				catch
				{
				}
			}
			
			return null;
		}

		/// <summary>
		/// Gets a command bar control by its tag. Available only for COM add-ins.
		/// </summary>
		/// <param name="cmdBar">A command bar object.</param>
		/// <param name="type">A command bar control type.</param>
		/// <param name="tag">A command bar control tag.</param>
		/// <returns>Returns a command bar control by its tag.</returns>
		public object FindControlObj(object cmdBar, object type, string tag)
		{
			if (cmdBar != null)
			{
				try
				{
					if (type != null && type != Type.Missing && !(type.Equals(Microsoft.Office.Core.MsoControlType.msoControlCustom)))
					{
						return (cmdBar as CommandBar).FindControl((Microsoft.Office.Core.MsoControlType) type, Type.Missing, tag, Type.Missing, true);
					}
					else
					{
						return (cmdBar as CommandBar).FindControl(Type.Missing, Type.Missing, tag, Type.Missing, true);
					}
				}
				catch
				{
				}
			}
			
			return null;
		}

		/// <summary>
		/// Gets a command bar control by its Id. Available only for COM add-ins.
		/// </summary>
		/// <param name="type">A command bar control type.</param>
		/// <param name="id">A command bar control Id.</param>
		/// <returns>Returns a command bar control by its Id.</returns>
		public object FindControlObj(object type, int id)
		{
			if (CommandBarsObj == null)
			{
				CommandBarsObj = this.GetAppCommandBars();
			}

			if (CommandBarsObj != null)
			{
				try
				{
					if (type != null && type != Type.Missing && !(type.Equals(Microsoft.Office.Core.MsoControlType.msoControlCustom)))
					{
						return this.icmdBars.FindControl((Microsoft.Office.Core.MsoControlType) type, id, Type.Missing, Type.Missing);
					}
					else
					{
						return this.icmdBars.FindControl(Type.Missing, id, Type.Missing, Type.Missing);
					}
				}
				catch
				{
				}
			}
			
			return null;
		}

		/// <summary>
		/// Gets a command bar control by its tag. Available only for COM add-ins.
		/// </summary>
		/// <param name="type">A command bar control type.</param>
		/// <param name="tag">A command bar control tag.</param>
		/// <returns>Returns a command bar control by its tag.</returns>
		public object FindControlObj(object type, string tag)
		{
			if (CommandBarsObj == null)
			{
				CommandBarsObj = this.GetAppCommandBars();
			}

			if (CommandBarsObj != null)
			{
				try
				{
					if (type != null && type != Type.Missing && !(type.Equals(Microsoft.Office.Core.MsoControlType.msoControlCustom)))
					{
						return this.icmdBars.FindControl((Microsoft.Office.Core.MsoControlType) type, Type.Missing, tag, Type.Missing);
					}
					else
					{
						return this.icmdBars.FindControl(Type.Missing, Type.Missing, tag, Type.Missing);
					}
				}
				catch
				{
				}
			}
			
			return null;
		}
		
		/// <summary>
		/// Returns a container you should add controls to in the overrided GetContainer function.
		/// </summary>
		public virtual IContainer GetContainer()
		{
			// Returns null by default, and every container method below then does nothing. An
			// override must return a container for bars and controls to be registered.
			return null;
		}

		internal Type ControlAdapterClass
		{	
			get
			{
				if (!this.DesignMode)
				{
					// The adapter class is looked up from the current host's index; in design mode
					// there is no host, so null is returned.
					return obdelixControlAdapterClasses[IndexOfApp(this.HostType)];
				}
				else
				{
					return null;
				}
			}
		}

		internal SortedList GetControlTagList()
		{
			return this.crlByTag;
		}
		
		internal SortedList GetBuiltInControlTagList()
		{
			return this.builtInByTag;
		}

		internal SortedList GetCommandBarByNameList()
		{
			return this.cmdByName;
		}

		internal void AddToContainer(OBDELIXCommandBar cmdBar)
		{
			if (this.GetContainer() != null)
			{
				// Names are unique. A bar whose name is already registered is not added again.
				if (this.cmdByName[cmdBar.CommandBarName] == null)
				{
					// The current count is used as the next key, so a new bar is appended at the
					// end of the index list.
					this.cmdByIndex[this.cmdByIndex.GetKeyList().Count] = cmdBar;
					this.cmdByName[cmdBar.CommandBarName] = cmdBar;
				
					this.GetContainer().Add(cmdBar);
				}
			}
		}

		internal void AddToContainer(OBDELIXCommandBarControl control)
		{
			if (this.GetContainer() != null)
			{
				// Controls are keyed by _ControlTag; a duplicate tag is ignored.
				if (this.crlByTag[control._ControlTag] == null)
				{
					this.crlByTag[control._ControlTag] = control;

					this.GetContainer().Add(control);
				}
			}
		}

		internal void DeleteFromContainer(OBDELIXCommandBar cmdBar)
		{
			if (this.GetContainer() != null)
			{
				// Nothing is removed when connected in external mode.
				if (this.ConnectMode != OBDELIXConnectMode.obdelix_cm_External)
				{
					this.cmdByName.Remove(cmdBar.CommandBarName);

					int index = this.cmdByIndex.IndexOfValue(cmdBar);

					if (index >= 0)
					{
						// Keys stay 0..Count-1: the bars after the removed one move down a key.
						this.cmdByIndex.RemoveAt(index);
						for (int i = index; i < this.cmdByIndex.Count; i++)
						{
							object bar = this.cmdByIndex.GetByIndex(i);
							this.cmdByIndex.RemoveAt(i);
							this.cmdByIndex.Add(i, bar);
						}
					}

					this.GetContainer().Remove(cmdBar);
				}
			}
		}

		internal void DeleteFromContainer(OBDELIXCommandBarControl control)
		{
			if (this.GetContainer() != null)
			{
				if (this.ConnectMode != OBDELIXConnectMode.obdelix_cm_External)
				{
					this.crlByTag.Remove(control._ControlTag);

					this.GetContainer().Remove(control);
				}
			}
		}

		#endregion

		private void AccessTick(object sender, System.EventArgs e)
		{
			// timerLocked keeps a tick from running again while a previous tick is still inside
			// the COM calls below. It is cleared only at the end, so the late-bound reads are
			// guarded and a failed read skips just this tick.
			if (!this.timerLocked)
			{
				this.timerLocked = true;

				object currentProject = null;
				try
				{
					currentProject = this.applicationObject.GetType().InvokeMember("CurrentProject", BindingFlags.GetProperty, null, this.applicationObject, null);
				}
				catch
				{
				}

				if (currentProject != null)
				{
					string fullName = "";
					bool isConnected = false;

					try
					{
						isConnected = Convert.ToBoolean(currentProject.GetType().InvokeMember("IsConnected", BindingFlags.GetProperty, null, currentProject, null));
						fullName = Convert.ToString(currentProject.GetType().InvokeMember("FullName", BindingFlags.GetProperty, null, currentProject, null));
					}
					catch
					{
					}
					
					if (isConnected)
					{
						// When a different database is now open, Close is raised for the old one
						// and the cached bar and control interfaces are dropped before Open is
						// raised for the new one. Subscribers therefore always see Close before
						// the next Open.
						if (this.dbLoaded && this.dbFullName != fullName)
						{
							if (this.evtByName[("Microsoft Access Events")] is OBDELIXAccessAppEvents)
							{
								(this.evtByName[("Microsoft Access Events")] as OBDELIXAccessAppEvents).DoCloseDatabase();
							}

							ClearAccessCommandBarsInterfaces();
						}
							
						// This runs for the first database after load and for every database
						// switch. dbFullName is updated only after DoOpenDatabase, so the old name
						// is still stored while the handlers run.
						if (!this.dbLoaded || this.dbFullName != fullName)
						{
							this.dbLoaded = true;

							if (this.obdelixComponents != null)
							{
								// Only the first OBDELIXAccessAppEvents component is registered,
								// under its ClassName. The lookups below use the fixed key
								// "Microsoft Access Events", so events fire only if ClassName has
								// that value.
								for (int i = 0;i < this.obdelixComponents.Components.Count;i++)
								{
									IComponent component = this.obdelixComponents.Components[i];

									if (component is OBDELIXAccessAppEvents)
									{
										(component as OBDELIXAccessAppEvents).AddinModule = this;
										this.evtByName[(component as OBDELIXAccessAppEvents).ClassName] = component;
										break;
									}
								}
							}

							if (this.evtByName[("Microsoft Access Events")] is OBDELIXAccessAppEvents)
							{
								(this.evtByName[("Microsoft Access Events")] as OBDELIXAccessAppEvents).DoOpenDatabase();
							}

							this.dbFullName = fullName;
										
							try
							{
								// Install is re-run for each newly opened database so command bars
								// are rebuilt against it. Its failures are ignored so they cannot
								// stop the timer loop.
								this.Install();
							}
							catch
							{
							}
						}
						else
						{
							string objectName = null;
							OBDELIXAcObjectType objectType = OBDELIXAcObjectType.obdelixAcDefault;
							OBDELIXAcObjectState objectState = OBDELIXAcObjectState.acObjStateDefault;
																	
							try
							{
								objectName = System.Convert.ToString(applicationObject.GetType().InvokeMember("CurrentObjectName", BindingFlags.GetProperty, null, applicationObject, null));
								objectType = (OBDELIXAcObjectType) System.Convert.ToInt32(applicationObject.GetType().InvokeMember("CurrentObjectType", BindingFlags.GetProperty, null, applicationObject, null));

								// The state query needs an object name; with none, objectState
								// stays acObjStateDefault.
								if (objectName != null && objectName != string.Empty)
								{
									objectState = (OBDELIXAcObjectState) System.Convert.ToInt32(applicationObject.GetType().InvokeMember("SysCmd", BindingFlags.InvokeMethod, null, applicationObject, new object[] {10, objectType, objectName}));
								}
							}
							catch
							{
							}
								
							// CurrentObjectChanged is raised only when the name, type or state
							// differs from the last tick; otherwise the tick counts as idle and
							// DoAccessIdle is raised.
							if (objectName != this.currentObjectName || objectType != this.currentObjectType || objectState != this.currentObjectState)
							{
								this.currentObjectName = objectName;
								this.currentObjectType = objectType;
								this.currentObjectState = objectState;

								if (this.evtByName[("Microsoft Access Events")] is OBDELIXAccessAppEvents)
								{
									(this.evtByName[("Microsoft Access Events")] as OBDELIXAccessAppEvents).DoCurrentObjectChanged(this.currentObjectName, this.currentObjectType, this.currentObjectState);
								}
							}
							else
							{
								if (this.evtByName[("Microsoft Access Events")] is OBDELIXAccessAppEvents)
								{
									(this.evtByName[("Microsoft Access Events")] as OBDELIXAccessAppEvents).DoAccessIdle();
								}
							}
						}
					}
					else
					{
						// Close is raised once on the transition from an open database to none,
						// not on every tick that finds no connection.
						if (this.dbLoaded)
						{
							this.dbLoaded = false;
							this.dbFullName = fullName;

							if (this.evtByName[("Microsoft Access Events")] is OBDELIXAccessAppEvents)
							{
								(this.evtByName[("Microsoft Access Events")] as OBDELIXAccessAppEvents).DoCloseDatabase();
							}

							ClearAccessCommandBarsInterfaces();
						}
					}
							
					// The CurrentProject wrapper fetched at the start of each tick is released on
					// each tick so references do not build up.
					Globals.ReleaseComObject(currentProject);
				}

				this.timerLocked = false;
			}
		}

		/// <summary>
		/// Drops the cached COM bar and control objects so they are fetched again for the next
		/// database.
		/// </summary>
		private void ClearAccessCommandBarsInterfaces()
		{
			if (this.obdelixComponents != null)
			{
				foreach (IComponent component  in  this.obdelixComponents.Components)
				{
					if (component is OBDELIXCommandBar)
					{
						(component as OBDELIXCommandBar).CommandBarObj = null;
					}
					else if (component is OBDELIXCommandBarControl)
					{
						(component as OBDELIXCommandBarControl).ControlObj = null;
					}
					else if (component is OBDELIXBuiltInControl)
					{
						(component as OBDELIXBuiltInControl).ControlObj = null;
					}
				}
			}
		}
		
		#region installation
		private void SetHostApplication()
		{
			object appName = null;

			try
			{
				appName = applicationObject.GetType().InvokeMember("Name", BindingFlags.GetProperty, null, applicationObject, null);
			}
			catch
			{
			}

			// Some hosts expose ProductName rather than Name, so it is tried only when Name failed
			// or returned null.
			if (appName == null)
			{
				try
				{
					appName = applicationObject.GetType().InvokeMember("ProductName", BindingFlags.GetProperty, null, applicationObject, null);
				}
				catch
				{
				}
			}

			if (appName != null)
			{
                // A non-string Name or ProductName value throws an InvalidCastException here,
                // because this cast is not inside a try block.
                this.applicationName = (string)appName;

                int pos;
                FieldInfo[] aryFieldInfo;

                // The loop stops at the first entry found in the host name, either by its display
                // name or by its key, so an entry listed earlier wins when two of them could both
                // match.
                for (int i = 0; i < Consts.obdelixOfficeAppNames.Length; i++)
                {
                    pos = Globals.IndexOfOBDELIXString(this.applicationName, Consts.obdelixOfficeAppNames[i]);

                    if (pos == -1)
                    {
                        pos = Globals.IndexOfOBDELIXString(this.applicationName, Consts.obdelixOfficeAppKeys[i]);
                    }

                    if (pos >= 0)
                    {
                        applicationName = Consts.obdelixOfficeAppNames[i];
                        // The match index i is used to pick the i-th public static field of
                        // OBDELIXOfficeHostApp, so Consts.obdelixOfficeAppNames,
                        // Consts.obdelixOfficeAppKeys and the enum's field declaration order must
                        // stay aligned. For example, a match at i = 3 assigns whatever enum member
                        // is declared fourth. Reordering either side makes the add-in report the
                        // wrong host type.
                        aryFieldInfo = this.applicationType.GetType().GetFields(BindingFlags.Public | BindingFlags.Static | BindingFlags.GetField);
                        this.applicationType = (OBDELIXOfficeHostApp)aryFieldInfo[i].GetValue(this.applicationType);
                        break;
                    }
                }

                // applicationType stays ohaUnknown when no entry matched, and the user is warned
                // with the raw host name.
                if (this.applicationType == OBDELIXOfficeHostApp.ohaUnknown)
                {
                    MessageBox.Show("Unknown application (" + appName + ").", "ObroVik .NET", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
			}
			else
			{
				MessageBox.Show("Unknown application (" + appName + ").", "ObroVik .NET", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}
		#endregion
	}
}
