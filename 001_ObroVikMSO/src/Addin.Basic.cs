/*
 * Reconciles one OBDELIX control component with the Office command bar objects in the host and
 * binds the two together. The caller passes the component, the target bar and, for nested
 * controls, the OBDELIX popup that contains it. The method looks for an existing Office control by
 * tag or Id, first on the target bar and then host-wide, and deletes one whose Id no longer
 * matches. It then reads the per-user registry key GetRegKey(...)\Controls, where subkeys are
 * named by control tag and hold values such as Id and InPublisherPresent, to decide whether to
 * create a new control. After adding one at a computed or remembered position, it sets AddinModule
 * and ControlObj and calls SetProperties. Popups are bound first and then recurse into their
 * children, passing themselves as the parent popup.
 */
using System;
using System.Configuration.Install;
using System.ComponentModel.Design;
using System.Reflection;
using System.Windows.Forms;
using System.Security;
using System.Security.Permissions;
using System.Resources;
using Extensibility;
using Office = Microsoft.Office.Core;
using ObroVik.MSO;
using Microsoft.Win32;

#pragma warning disable 1591

namespace ObroVik.MSO
{
	public partial class OBDELIXAddinModule: System.Configuration.Install.Installer, Extensibility.IDTExtensibility2
	{	
		/// <summary>
		/// Places one OBDELIX control on an Office command bar or popup, or reconnects it to one
		/// already there, then binds the Office object to the OBDELIX component. A control is searched
		/// on its own bar first and then in the whole host, so a copy left on another bar is reused
		/// instead of duplicated. When checkRegistry is true, a registry entry under the Controls
		/// key is taken to mean the user already had the control and removed it, so it is not
		/// recreated. All errors end in DoError instead of reaching the caller.
		/// </summary>
		internal void InternalAddControl(OBDELIXCommandBarControl control, OBDELIXCommandBar commandBar, OBDELIXCommandBarPopup commandBarPopup, bool checkRegistry, bool forceUpdate)
		{
			// This host check runs before the try block, so its exception reaches the caller
			// instead of DoError.
			if (applicationType == OBDELIXOfficeHostApp.ohaMapPoint)
				throw new Exception("Can't add a control to MS MapPoint.");
		
			// With no bar, or a bar without an Office object, there is nothing to attach to, and
			// the call returns without any change.
			if (commandBar == null || commandBar.CommandBarObj == null)
				return;
		
			// The cast uses as, so an object of another type becomes null here rather than
			// throwing at this point.
			Microsoft.Office.Core.CommandBar commandBarObj = commandBar.CommandBarObj as Microsoft.Office.Core.CommandBar;
		
			try
			{
				// A null control type is the generic OBDELIXCommandBarControl path. Only built-in
				// controls with Id above 1 are placed here. Otherwise any leftover with this tag
				// is removed.
				if (control._ControlType == null)
				{
					// Declared outside the try so that the finally block can drop the reference on
					// every exit path.
					Microsoft.Office.Core.CommandBarControl controlObj = null;
					try
					{
						if (control._Id > 1)
						{
							// zOrder and parentCommandBar record where a stale control stood, so
							// its replacement lands in the same place. They stay 0 and null unless
							// a stale control is deleted below.
							int zOrder = 0;
							Microsoft.Office.Core.CommandBar parentCommandBar = null;
							// Type.Missing leaves the type open, so only the tag is matched. This
							// bar is searched first, and the whole host only when nothing is found
							// here.
							controlObj = FindControlObj(commandBarObj, Type.Missing, control._ControlTag) as Microsoft.Office.Core.CommandBarControl;
							if (controlObj == null)
							{
								controlObj = FindControlObj(Type.Missing, control._ControlTag) as Microsoft.Office.Core.CommandBarControl;
							}
							
							if (controlObj != null)
							{
								RegistryKey rk = null;
								// A control carries this tag but a different built-in Id, so the
								// component's Id has changed. For example, a stored Id 3 at index
								// 4 on bar X, with the component now set to Id 5, is deleted, and
								// Id 5 is later added at index 4 on bar X.
								if (control._Id != controlObj.Id)
								{
									try
									{
										// CreateSubKey opens the key or creates it. DeleteSubKey
										// with false does not throw when the subkey is missing.
										// Registry errors are swallowed so that the Office-side
										// deletion still goes ahead.
										rk = Registry.CurrentUser.CreateSubKey(GetRegKey(applicationType, progID) + "\\Controls");
										if (rk != null)
										{
											rk.DeleteSubKey(control._ControlTag, false);
											rk.Close();
										}
									}
									catch
									{
										if (rk != null)
											rk.Close();
									}
									// Parent and Index are read before Delete, because controlObj
									// is cleared right after it.
									parentCommandBar = controlObj.Parent;
									zOrder = controlObj.Index;
									controlObj.Delete(false);
									controlObj = null;
								}
								else
								{
									// In Publisher only, a matching control is removed when
									// InPublisherPresent is 0. The default of 1 keeps the control
									// when the value is absent. A value stored as a non-int fails
									// the cast, and the catch closes the key.
									if (applicationType == OBDELIXOfficeHostApp.ohaPublisher)
									{
										try
										{
											rk = Registry.CurrentUser.CreateSubKey(GetRegKey(applicationType, progID) + "\\Controls\\" + control._ControlTag);
											if (rk != null)
											{
												if ((int) rk.GetValue("InPublisherPresent", 1) == 0)
												{
													controlObj.Delete(false);
													controlObj = null;
												}		
												rk.Close();
											}
										}
										catch
										{
											if (rk != null)
												rk.Close();
										}	
									}
								}
							}
							
							// Reached when nothing was found or the found control was just
							// deleted.
							if (controlObj == null)
							{
								bool bFound = false;
								// A subkey named by the tag marks the control as known, so it is
								// not recreated. In Publisher, an InPublisherPresent of 1 (or no
								// value) clears that mark. For example, in Word an existing subkey
								// gives bFound true and nothing is added, while in Publisher with
								// InPublisherPresent 1 the control is added.
								if (checkRegistry)
								{
									RegistryKey rk = null;
									RegistryKey rk1 = null;
									try
									{
										// CreateSubKey makes the Controls key if it is missing, so
										// the lookup itself does not fail on a fresh profile.
										rk = Registry.CurrentUser.CreateSubKey(GetRegKey(applicationType, progID) + "\\Controls");
										if (rk != null)
										{
											rk1 = rk.OpenSubKey(control._ControlTag, false);
											if (rk1 != null)
											{
												bFound = true;
												if (applicationType == OBDELIXOfficeHostApp.ohaPublisher)
												{
													if ((int) rk1.GetValue("InPublisherPresent", 1) == 1)
														bFound = false;
												}
												rk1.Close();
												rk1 = null;
											}
											rk.Close();
										}
									}
									catch
									{
										if (rk1 != null)
											rk1.Close();
										
										if (rk != null)
											rk.Close();
									}
								}
								
								if (!bFound)
								{
									// A replacement goes back to the deleted control's own parent
									// bar and index, ahead of the popup or target bar placement
									// below.
									if (parentCommandBar != null && zOrder != 0)
									{
										try
										{
											if (parentCommandBar.Controls != null)
											{
												try
												{
													// Controls.Add takes type, Id, parameter, before
													// position and temporary flag. Leaving the type
													// missing lets Office take it from the built-in Id.
													controlObj = parentCommandBar.Controls.Add(Type.Missing, control._Id, control._Parameter, (zOrder == 0) ? Type.Missing : zOrder, control.Temporary);
												}
												catch (Exception ex)
												{
													throw new Exception("The built-in control with Id=" + control._Id + " can not be added to command bar: " + ex.Message);
												}
											}
											// Both exits jump to skip. The wrapped exception from
											// a failed Add is caught by this outer catch, so
											// controlObj stays null, nothing is bound and DoError
											// is not reached.
											goto skip;
										}
										catch
										{
											goto skip;
										}
									}
									
									// GetControlPosition returns 0 when no position applies. 0 is
									// passed as Type.Missing, so Office appends the control at the
									// end.
									int pos = 0;
									// Inside a popup, the control is placed on popup.CommandBar
									// instead of on the target bar.
									if (commandBarPopup != null)
									{
										try
										{
											// The as cast yields null when ControlObj is not a
											// popup. The Controls access then throws, the catch
											// jumps to skip, and nothing is added.
											Microsoft.Office.Core.CommandBarPopup popup = commandBarPopup.ControlObj as Microsoft.Office.Core.CommandBarPopup;
											if (popup.Controls != null)
											{
												try
												{
													pos = GetControlPosition(popup.CommandBar, control);
													controlObj = popup.Controls.Add(Type.Missing, control._Id, control._Parameter, (pos != 0) ? pos : Type.Missing, control.Temporary);
												}
												catch (Exception ex)
												{
													throw new Exception("The built-in control with Id=" + control._Id + " can not be added to a popup: " + ex.Message);
												}
											}
											goto skip;
										}
										catch
										{
											goto skip;
										}
									}
									
									// This is the last placement path, straight onto the target
									// bar. Its empty catch means a failure leaves the control
									// unbound without any report.
									try
									{
										if (commandBarObj.Controls != null)
										{
											try
											{
												pos = GetControlPosition(commandBarObj, control);
												controlObj = commandBarObj.Controls.Add(Type.Missing, control._Id, control._Parameter, (pos != 0) ? pos : Type.Missing, control.Temporary);
											}
											catch (Exception ex)
											{
												throw new Exception("The built-in control with Id=" + control._Id + " can not be added to a command bar: " + ex.Message);
											}
										}
									}
									catch
									{
									}
								}
							}
							
							// All placement paths meet here. AddinModule and ControlObj are set
							// before SetProperties, which receives the add-in's registry base key
							// and the forceUpdate flag.
							skip:
							if (controlObj != null)
							{
								control.AddinModule = this;
								control.ControlObj = controlObj;
								control.SetProperties(GetRegKey(applicationType, progID), forceUpdate);
							}
						}
						else
						{
							// Only a host-wide search by tag is done, because any control found
							// here is removed rather than reused.
							controlObj = FindControlObj(Type.Missing, control._ControlTag) as Microsoft.Office.Core.CommandBarControl;
							if (controlObj != null)
							{
								RegistryKey rk = null;
								try
								{
									rk = Registry.CurrentUser.CreateSubKey(GetRegKey(applicationType, progID) + "\\Controls");
									if (rk != null)
									{
										rk.DeleteSubKey(control._ControlTag, false);
										rk.Close();
									}
								}
								catch
								{
									if (rk != null)
										rk.Close();
								}
								// The registry entry is removed before the Office control, so the
								// tag is not later read as a control the user removed.
								controlObj.Delete(false);
								controlObj = null;
							}
						}
					}
					finally
					{
						// Clearing the local drops this method's reference to the COM object even
						// when an exception leaves the block.
						controlObj = null;
					}
					// The generic path never enters the type switch below.
					goto exit;
				}
				
				// The stored _ControlType is cast to the Office enum to choose how the control is
				// placed and which Office object type it must turn out to be.
				switch ((Microsoft.Office.Core.MsoControlType) control._ControlType)
				{
					case Microsoft.Office.Core.MsoControlType.msoControlCustom:
						// Custom controls are handled only when an adapter class is set and the
						// component, as OBDELIXCommandBarAdvancedControl, has a Control. Placement
						// is left to UpdateControlObj, and its errors are ignored. Only the
						// built-in bar check reaches DoError.
						if (this.ControlAdapterClass != null && (control as OBDELIXCommandBarAdvancedControl).Control != null)
						{
							if (commandBar.BuiltIn)
								throw new ApplicationException("The OBDELIXCommandBarAdvancedControl cannot be placed into the built-in commandbar.");
							try
							{
								control.UpdateControlObj(this);
							}
							catch
							{}
						}
						break;
					// Buttons follow the generic pattern, but the search also matches the control
					// type, and a component with Id 1 or below becomes a custom button instead of
					// being removed.
					case Microsoft.Office.Core.MsoControlType.msoControlButton:
						{
							Microsoft.Office.Core.CommandBarControl controlObj = null;
							try
							{
								int zOrder = 0;
								Microsoft.Office.Core.CommandBar parentCommandBar = null;
								controlObj = FindControlObj(commandBarObj, control._ControlType, control._ControlTag) as Microsoft.Office.Core.CommandBarControl;
								if (controlObj == null)
								{
									controlObj = FindControlObj(control._ControlType, control._ControlTag) as Microsoft.Office.Core.CommandBarControl;
								}
						
								if (controlObj != null)
								{
									RegistryKey rk = null;
						
									// Same rule as the generic path: a different Id on the found
									// control makes it stale, so it is deleted and its position is
									// kept.
									if (control._Id != controlObj.Id)
									{
										try
										{
											rk = Registry.CurrentUser.CreateSubKey(GetRegKey(applicationType, progID) + "\\Controls");
											if (rk != null)
											{
												rk.DeleteSubKey(control._ControlTag, false);
												rk.Close();
											}
										}
										catch
										{
											if (rk != null)
												rk.Close();
										}
										parentCommandBar = controlObj.Parent;
										zOrder = controlObj.Index;
										controlObj.Delete(false);
										controlObj = null;
									}
									else
									{
										if (applicationType == OBDELIXOfficeHostApp.ohaPublisher)
										{
											try
											{
												rk = Registry.CurrentUser.CreateSubKey(GetRegKey(applicationType, progID) + "\\Controls\\" + control._ControlTag);
												if (rk != null)
												{
													if ((int) rk.GetValue("InPublisherPresent", 1) == 0)
													{
														controlObj.Delete(false);
														controlObj = null;
													}
													rk.Close();
												}
											}
											catch
											{
												if (rk != null)
													rk.Close();
											}
										}
									}
								}
							
								if (controlObj == null)
								{
									bool bFound = false;
									if (checkRegistry)
									{
										RegistryKey rk = null;
										RegistryKey rk1 = null;
										try
										{
											rk = Registry.CurrentUser.CreateSubKey(GetRegKey(applicationType, progID) + "\\Controls");
											if (rk != null)
											{
												rk1 = rk.OpenSubKey(control._ControlTag, false);
												if (rk1 != null)
												{
													bFound = true;
													if (applicationType == OBDELIXOfficeHostApp.ohaPublisher)
													{
														if ((int) rk1.GetValue("InPublisherPresent", 1) == 1)
															bFound = false;
													}
													rk1.Close();
													rk1 = null;
												}
												rk.Close();
											}
										}
										catch
										{
											if (rk1 != null)
												rk1.Close();
											
											if (rk != null)
												rk.Close();
										}
									}
								
									if (!bFound)
									{
										if (parentCommandBar != null && zOrder != 0)
										{
											try
											{
												if (parentCommandBar.Controls != null)
												{
													try
													{
														// A built-in Id above 1 is added by Id with the type
														// missing. Otherwise it is added by type with the Id
														// missing, creating a custom control. For example,
														// _Id 3 gives Add(Missing, 3, ...), and _Id 1 gives
														// Add(msoControlButton, Missing, ...).
														controlObj = parentCommandBar.Controls.Add((control._Id > 1) ? Type.Missing : control._ControlType, (control._Id > 1) ? (object) control._Id : Type.Missing, control._Parameter, (zOrder == 0) ? Type.Missing : zOrder, control.Temporary);
													}
													catch (Exception ex)
													{
														// Built-in controls are named by Id in the message
														// and custom ones by tag. Either message is caught
														// by the enclosing catch and does not reach DoError.
														if (control._Id > 1)
															throw new Exception("The built-in control with Id=" + control._Id + " can not be added to a command bar: " + ex.Message);
														else
															throw new Exception("The control with ControlTag=" + control._ControlTag + " can not be added to a command bar: " + ex.Message);
													}
												}
												goto skip;
											}
											catch
											{
												goto skip;
											}
										}
									
										int pos = 0;
										if (commandBarPopup != null)
										{
											try
											{
												Microsoft.Office.Core.CommandBarPopup popup = commandBarPopup.ControlObj as Microsoft.Office.Core.CommandBarPopup;
												if (popup.Controls != null)
												{
													try
													{
														pos = GetControlPosition(popup.CommandBar, control);
														controlObj = popup.Controls.Add((control._Id > 1) ? Type.Missing : control._ControlType, (control._Id > 1) ? (object) control._Id : Type.Missing, control._Parameter, (pos != 0) ? pos : Type.Missing, control.Temporary);
													}
													catch (Exception ex)
													{
														if (control._Id > 1)
															throw new Exception("The built-in control with Id=" + control._Id + " can not be added to a popup: " + ex.Message);
														else
															throw new Exception("The control with ControlTag=" + control._ControlTag + " can not be added to a popup: " + ex.Message);
													}
												}
												goto skip;
											}
											catch
											{
												goto skip;
											}
										}
									
										try
										{
											if (commandBarObj.Controls != null)
											{
												try
												{
													pos = GetControlPosition(commandBarObj, control);
													controlObj = commandBarObj.Controls.Add((control._Id > 1) ? Type.Missing : control._ControlType, (control._Id > 1) ? (object) control._Id : Type.Missing, control._Parameter, (pos != 0) ? pos : Type.Missing, control.Temporary);
												}
												catch (Exception ex)
												{
													if (control._Id > 1)
														throw new Exception("The built-in control with Id=" + control._Id + " can not be added to a command bar: " + ex.Message);
													else
														throw new Exception("The control with ControlTag=" + control._ControlTag + " can not be added to a command bar: " + ex.Message);
												}
											}
										}
										catch
										{
										}
									}
								}
							
								skip:
								if (controlObj != null)
								{
									// A built-in Id may refer to a non-button. Such a control is
									// deleted at once and reported, because it cannot back an
									// OBDELIXCommandBarButton. This throw is outside the placement try
									// blocks, so it reaches DoError.
									if (!(controlObj is Microsoft.Office.Core.CommandBarButton))
									{
										controlObj.Delete(false);
										throw new Exception("The control with Id=" + control._Id + " is not a CommandBarButton object. Use the OBDELIXCommandBarControl component to add this control to a command bar.");
									}
							
									// Binding happens only after the type check passes, so
									// ControlObj always holds a CommandBarButton here.
									control.AddinModule = this;
									control.ControlObj = controlObj;
									control.SetProperties(GetRegKey(applicationType, progID), forceUpdate);
								}
							}
							finally
							{
								controlObj = null;
							}
						}
						break;
					// Combo box, edit and dropdown share one path, because each must come back
					// from Office as a CommandBarComboBox.
					case Microsoft.Office.Core.MsoControlType.msoControlComboBox:
					case Microsoft.Office.Core.MsoControlType.msoControlEdit:
					case Microsoft.Office.Core.MsoControlType.msoControlDropdown:
						{
							Microsoft.Office.Core.CommandBarControl controlObj = null;
							try
							{
								int zOrder = 0;
								Microsoft.Office.Core.CommandBar parentCommandBar = null;
								// The search matches the component's own control type as well as
								// its tag, so, for example, an edit control with the same tag as a
								// dropdown is not picked up.
								controlObj = FindControlObj(commandBarObj, control._ControlType, control._ControlTag) as Microsoft.Office.Core.CommandBarControl;
								if (controlObj == null)
								{
									controlObj = FindControlObj(control._ControlType, control._ControlTag) as Microsoft.Office.Core.CommandBarControl;
								}
						
								if (controlObj != null)
								{
									RegistryKey rk = null;
						
									if (control._Id != controlObj.Id)
									{
										try
										{
											rk = Registry.CurrentUser.CreateSubKey(GetRegKey(applicationType, progID) + "\\Controls");
											if (rk != null)
											{
												rk.DeleteSubKey(control._ControlTag, false);
												rk.Close();
											}
										}
										catch
										{
											if (rk != null)
												rk.Close();
										}
										parentCommandBar = controlObj.Parent;
										zOrder = controlObj.Index;
										controlObj.Delete(false);
										controlObj = null;
									}
									else
									{
										if (applicationType == OBDELIXOfficeHostApp.ohaPublisher)
										{
											try
											{
												rk = Registry.CurrentUser.CreateSubKey(GetRegKey(applicationType, progID) + "\\Controls\\" + control._ControlTag);
												if (rk != null)
												{
													if ((int) rk.GetValue("InPublisherPresent", 1) == 0)
													{
														controlObj.Delete(false);
														controlObj = null;
													}
													rk.Close();
												}
											}
											catch
											{
												if (rk != null)
													rk.Close();
											}
										}
									}
								}
							
								if (controlObj == null)
								{
									bool bFound = false;
									if (checkRegistry)
									{
										RegistryKey rk = null;
										RegistryKey rk1 = null;
										try
										{
											rk = Registry.CurrentUser.CreateSubKey(GetRegKey(applicationType, progID) + "\\Controls");
											if (rk != null)
											{
												rk1 = rk.OpenSubKey(control._ControlTag, false);
												if (rk1 != null)
												{
													bFound = true;
													if (applicationType == OBDELIXOfficeHostApp.ohaPublisher)
													{
														if ((int) rk1.GetValue("InPublisherPresent", 1) == 1)
															bFound = false;
													}
													rk1.Close();
													rk1 = null;
												}
												rk.Close();
											}
										}
										catch
										{
											if (rk1 != null)
												rk1.Close();
											
											if (rk != null)
												rk.Close();
										}
									}
								
									if (!bFound)
									{
										if (parentCommandBar != null && zOrder != 0)
										{
											try
											{
												if (parentCommandBar.Controls != null)
												{
													try
													{
														// Placement mirrors the button path: by Id for
														// built-in controls and by type for custom ones.
														controlObj = parentCommandBar.Controls.Add((control._Id > 1) ? Type.Missing : control._ControlType, (control._Id > 1) ? (object) control._Id : Type.Missing, control._Parameter, (zOrder == 0) ? Type.Missing : zOrder, control.Temporary);
													}
													catch (Exception ex)
													{
														if (control._Id > 1)
															throw new Exception("The built-in control with Id=" + control._Id + " can not be added to a command bar: " + ex.Message);
														else
															throw new Exception("The control with ControlTag=" + control._ControlTag + " can not be added to a command bar: " + ex.Message);
													}
												}
												goto skip;
											}
											catch
											{
												goto skip;
											}
										}
									
										int pos = 0;
										if (commandBarPopup != null)
										{
											try
											{
												Microsoft.Office.Core.CommandBarPopup popup = commandBarPopup.ControlObj as Microsoft.Office.Core.CommandBarPopup;
												if (popup.Controls != null)
												{
													try
													{
														pos = GetControlPosition(popup.CommandBar, control);
														controlObj = popup.Controls.Add((control._Id > 1) ? Type.Missing : control._ControlType, (control._Id > 1) ? (object) control._Id : Type.Missing, control._Parameter, (pos != 0) ? pos : Type.Missing, control.Temporary);
													}
													catch (Exception ex)
													{
														if (control._Id > 1)
															throw new Exception("The built-in control with Id=" + control._Id + " can not be added to a popup: " + ex.Message);
														else
															throw new Exception("The control with ControlTag=" + control._ControlTag + " can not be added to a popup: " + ex.Message);
													}
												}
												goto skip;
											}
											catch
											{
												goto skip;
											}
										}
									
										try
										{
											if (commandBarObj.Controls != null)
											{
												try
												{
													pos = GetControlPosition(commandBarObj, control);
													controlObj = commandBarObj.Controls.Add((control._Id > 1) ? Type.Missing : control._ControlType, (control._Id > 1) ? (object) control._Id : Type.Missing, control._Parameter, (pos != 0) ? pos : Type.Missing, control.Temporary);
												}
												catch (Exception ex)
												{
													if (control._Id > 1)
														throw new Exception("The built-in control with Id=" + control._Id + " can not be added to a command bar: " + ex.Message);
													else
														throw new Exception("The control with ControlTag=" + control._ControlTag + " can not be added to a command bar: " + ex.Message);
												}
											}
										}
										catch
										{
										}
									}
								}
							
								skip:
								if (controlObj != null)
								{
									// Any other object type is deleted and reported. As with
									// buttons, this throw lies outside the placement try blocks,
									// so it reaches DoError.
									if (!(controlObj is Microsoft.Office.Core.CommandBarComboBox))
									{
										controlObj.Delete(false);
										throw new Exception("The control with Id=" + control._Id + " is not a CommandBarComboBox object. Use the OBDELIXCommandBarControl component to add this control to a command bar.");
									}
							
									control.AddinModule = this;
									control.ControlObj = controlObj;
									control.SetProperties(GetRegKey(applicationType, progID), forceUpdate);
								}
							}
							finally
							{
								controlObj = null;
							}
						}
						break;
					// Popups split on _Id. Any value other than 1 is treated as a built-in popup
					// and is only looked up and bound, never added. An _Id of 1 is a custom popup,
					// found by tag or created.
					case Microsoft.Office.Core.MsoControlType.msoControlPopup:
						{
							Microsoft.Office.Core.CommandBarPopup controlObj = null;
							try
							{
								OBDELIXCommandBarPopup obdelixPopupControl = control as OBDELIXCommandBarPopup;
								if (obdelixPopupControl._Id != 1)
								{
									// Built-in popups are found by their Id, using the Id overload
									// of FindControlObj, on this bar first and then host-wide.
									controlObj = FindControlObj(commandBarObj, Microsoft.Office.Core.MsoControlType.msoControlPopup, obdelixPopupControl._Id) as Microsoft.Office.Core.CommandBarPopup;
									if (controlObj == null)
									{
										controlObj = FindControlObj(Microsoft.Office.Core.MsoControlType.msoControlPopup, obdelixPopupControl._Id) as Microsoft.Office.Core.CommandBarPopup;
									}
	
									RegistryKey rk = null;
									RegistryKey rk1 = null;	
									try
									{
										Microsoft.Office.Core.CommandBarPopup popup = null;
										Microsoft.Office.Core.CommandBarControl ctrl = null;
										// OpenSubKey opens writable, since subkeys are deleted
										// below. Unlike CreateSubKey, it returns null when
										// Controls is absent, and then this cleanup is skipped.
										rk = Registry.CurrentUser.OpenSubKey(GetRegKey(applicationType, progID) + "\\Controls", true);
										if (rk != null)
										{
											rk1 = rk.OpenSubKey(obdelixPopupControl._ControlTag, false);
											if (rk1 != null)
											{
												// The Id value records the Id the popup had last
												// time. Its default is the current Id, so a missing
												// value counts as no change. For example, a stored 1
												// with the component now at 30002 means a former
												// custom popup must be cleared.
												int tagId = (int) rk1.GetValue("Id", obdelixPopupControl._Id);
												rk1.Close();
												rk1 = null;
					
												if (tagId != obdelixPopupControl._Id)
												{
													rk.DeleteSubKey(obdelixPopupControl._ControlTag, false);
													if (commandBarPopup != null)
													{
														// A stored Id of 1 marks a former custom popup,
														// found by tag. Any other value is looked up as a
														// built-in Id. The parent popup's bar is searched
														// before the target bar, and the whole host last.
														if (tagId == 1)
														{
															popup = FindControlObj((commandBarPopup.ControlObj as Microsoft.Office.Core.CommandBarPopup).CommandBar, obdelixPopupControl._ControlType, obdelixPopupControl._ControlTag) as Microsoft.Office.Core.CommandBarPopup;
														}
														else
														{
															popup = FindControlObj((commandBarPopup.ControlObj as Microsoft.Office.Core.CommandBarPopup).CommandBar, obdelixPopupControl._ControlType, tagId) as Microsoft.Office.Core.CommandBarPopup;
														}
													}
													else
													{
														if (tagId == 1)
														{
															popup = FindControlObj(commandBarObj, obdelixPopupControl._ControlType, obdelixPopupControl._ControlTag) as Microsoft.Office.Core.CommandBarPopup;
														}
														else
														{
															popup = FindControlObj(commandBarObj, obdelixPopupControl._ControlType, tagId) as Microsoft.Office.Core.CommandBarPopup;
														}
													}
						
													if (popup == null)
													{
														if (tagId == 1)
														{
															popup = FindControlObj(obdelixPopupControl._ControlType, obdelixPopupControl._ControlTag) as Microsoft.Office.Core.CommandBarPopup;
														}
														else
														{
															popup = FindControlObj(obdelixPopupControl._ControlType, tagId) as Microsoft.Office.Core.CommandBarPopup;
														}
													}
						
													// Each child component is matched to its old Office
													// control, nested built-in popups by Id and
													// everything else by tag, first inside the old popup
													// and then host-wide. Nested popups are handed to
													// ClearPopup with the same open Controls key. Other
													// children lose their subkey and, when found, their
													// Office control.
													foreach (OBDELIXCommandBarControl childCtrl in obdelixPopupControl.Controls)
													{
														ctrl = null;
														if (childCtrl is OBDELIXCommandBarPopup && childCtrl._Id > 1)
														{
															if (popup != null)
															{
																ctrl = FindControlObj(popup.CommandBar, childCtrl._ControlType, childCtrl._Id) as Microsoft.Office.Core.CommandBarControl;
															}
															if (ctrl == null)
															{
																ctrl = FindControlObj(childCtrl._ControlType, childCtrl._Id) as Microsoft.Office.Core.CommandBarControl;
															}
														}
														else
														{
															if (popup != null)
															{
																ctrl = FindControlObj(popup.CommandBar, childCtrl._ControlType, childCtrl._ControlTag) as Microsoft.Office.Core.CommandBarControl;
															}
															if (ctrl == null)
															{
																ctrl = FindControlObj(childCtrl._ControlType, childCtrl._ControlTag) as Microsoft.Office.Core.CommandBarControl;
															}
														}
														if (childCtrl is OBDELIXCommandBarPopup)
														{
															ClearPopup(rk, childCtrl as OBDELIXCommandBarPopup, ctrl as Microsoft.Office.Core.CommandBarPopup);
														}
														else
														{
															rk.DeleteSubKey(childCtrl._ControlTag, false);
															if (ctrl != null)
															{
																ctrl.Delete(false);
															}
														}
													}
													
													// Only a former custom popup (Id 1) is deleted as a
													// whole. A built-in popup stays, stripped of the
													// children added by this add-in.
													if (popup != null && popup.Id == 1)
													{
														DeletePopup(popup);
													}
												}
											}
											rk.Close();
										}
									}
									catch
									{
										if (rk1 != null)
											rk1.Close();
										if (rk != null)
											rk.Close();
									}
									// Registry-based creation is skipped: a built-in popup is
									// bound at skip2 if one was found, and otherwise nothing
									// happens.
									goto skip2;
								}
								else
								{
									// A custom popup is searched only host-wide by tag, without
									// first checking this bar.
									controlObj = FindControlObj(Microsoft.Office.Core.MsoControlType.msoControlPopup, obdelixPopupControl._ControlTag) as Microsoft.Office.Core.CommandBarPopup;
									if (controlObj != null && applicationType == OBDELIXOfficeHostApp.ohaPublisher)
									{
										RegistryKey rk = null;
										try
										{
											rk = Registry.CurrentUser.CreateSubKey(GetRegKey(applicationType, progID) + "\\Controls\\" + control._ControlTag);
											if (rk != null)
											{
												if ((int) rk.GetValue("InPublisherPresent", 1) == 0)
												{
													// In Publisher, the popup's children are removed
													// through DeletePopupInPublisher before the popup
													// itself is deleted.
													this.DeletePopupInPublisher(obdelixPopupControl, controlObj);
													controlObj.Delete(false);
													controlObj = null;
												}
												rk.Close();
											}
										}
										catch
										{
											if (rk != null)
												rk.Close();
										}
									}
								}
						
								if (controlObj == null)
								{
									bool bFound = false;
									if (checkRegistry)
									{
										RegistryKey rk = null;
										RegistryKey rk1 = null;
										try
										{
											rk = Registry.CurrentUser.CreateSubKey(GetRegKey(applicationType, progID) + "\\Controls");
											if (rk != null)
											{
												rk1 = rk.OpenSubKey(control._ControlTag, false);
												if (rk1 != null)
												{
													// For popups, a subkey counts only when its Id value
													// equals the component's Id. In this branch _Id is
													// 1, so a subkey without an Id value (default -1)
													// never counts.
													int id = (int) rk1.GetValue("Id", -1);
													if (id == obdelixPopupControl._Id)
													{
														bFound = true;
														if (applicationType == OBDELIXOfficeHostApp.ohaPublisher)
														{
															if ((int) rk1.GetValue("InPublisherPresent", 1) == 1)
																bFound = false;
														}
													}
													rk1.Close();
													rk1 = null;
												}
												rk.Close();
											}
										}
										catch
										{
											if (rk1 != null)
												rk1.Close();
											
											if (rk != null)
												rk.Close();
										}
									}
								
									if (!bFound)
									{
										// Popups here are always custom and added by type. No
										// remembered parent or index is used, only the popup or
										// bar position.
										int pos = 0;
										if (commandBarPopup != null)
										{
											try
											{
												Microsoft.Office.Core.CommandBarPopup popup = commandBarPopup.ControlObj as Microsoft.Office.Core.CommandBarPopup;
												if (popup.Controls != null)
												{
													try
													{
														pos = GetControlPosition(popup.CommandBar, obdelixPopupControl);
														// The result is cast with as, so a non-popup object
														// leaves controlObj null and nothing is bound.
														controlObj = popup.Controls.Add(Microsoft.Office.Core.MsoControlType.msoControlPopup, Type.Missing, obdelixPopupControl._Parameter, (pos != 0) ? pos : Type.Missing, obdelixPopupControl.Temporary) as Microsoft.Office.Core.CommandBarPopup;
														
													}
													catch (Exception ex)
													{
														throw new Exception("The control with ControlTag=" + control._ControlTag + " can not be added to a popup: " + ex.Message);
													}
												}
												goto skip2;
											}
											catch
											{
												goto skip2;
											}
										}
										
										try
										{
											if (commandBarObj.Controls != null)
											{
												try
												{
													pos = GetControlPosition(commandBarObj, obdelixPopupControl);
													controlObj = commandBarObj.Controls.Add(Microsoft.Office.Core.MsoControlType.msoControlPopup, Type.Missing, obdelixPopupControl._Parameter, (pos != 0) ? pos : Type.Missing, obdelixPopupControl.Temporary) as Microsoft.Office.Core.CommandBarPopup;
													
												}
												catch (Exception ex)
												{
													throw new Exception("The control with ControlTag=" + control._ControlTag + " can not be added to a command bar: " + ex.Message);
												}
											}
										}
										catch
										{
										}
									}
								}
							
								// Reached by built-in popups directly and by custom popups once
								// found or added.
								skip2:
								if (controlObj != null)
								{
									// The Office popup is bound before the cleanup and
									// SetProperties that follow, and before its children are
									// placed.
									obdelixPopupControl.AddinModule = this;
									obdelixPopupControl.ControlObj = controlObj;
									RegistryKey rk = null;
									RegistryKey rk1 = null;	
									try
									{
										Microsoft.Office.Core.CommandBarPopup popup = null;
										Microsoft.Office.Core.CommandBarControl ctrl = null;
										// This second cleanup handles a popup whose stored Id
										// differs from the current one. For built-in popups the
										// first pass has already deleted the subkey, so rk1 is
										// null here and nothing happens.
										rk = Registry.CurrentUser.OpenSubKey(GetRegKey(applicationType, progID) + "\\Controls", true);
										if (rk != null)
										{
											rk1 = rk.OpenSubKey(obdelixPopupControl._ControlTag, false);
											if (rk1 != null)
											{
												int tagId = (int) rk1.GetValue("Id", obdelixPopupControl._Id);
												rk1.Close();
												rk1 = null;
					
												if (tagId != obdelixPopupControl._Id)
												{
													// Removing the popup's own subkey first means a
													// later run finds no stored Id and sees no change.
													rk.DeleteSubKey(obdelixPopupControl._ControlTag, false);
													if (commandBarPopup != null)
													{
														// Unlike the first pass, the old popup is looked up
														// only by the stored Id, with no tag fallback for a
														// stored Id of 1.
														popup = FindControlObj((commandBarPopup.ControlObj as Microsoft.Office.Core.CommandBarPopup).CommandBar, obdelixPopupControl._ControlType, tagId) as Microsoft.Office.Core.CommandBarPopup;
													}
													else
													{
														popup = FindControlObj(commandBarObj, obdelixPopupControl._ControlType, tagId) as Microsoft.Office.Core.CommandBarPopup;
													}
						
													if (popup == null)
													{
														popup = FindControlObj(obdelixPopupControl._ControlType, tagId) as Microsoft.Office.Core.CommandBarPopup;
													}
						
													foreach (OBDELIXCommandBarControl childCtrl in obdelixPopupControl.Controls)
													{
														ctrl = null;
														if (childCtrl is OBDELIXCommandBarPopup && childCtrl._Id > 1)
														{
															if (popup != null)
															{
																ctrl = FindControlObj(popup.CommandBar, childCtrl._ControlType, childCtrl._Id) as Microsoft.Office.Core.CommandBarControl;
															}
															if (ctrl == null)
															{
																ctrl = FindControlObj(childCtrl._ControlType, childCtrl._Id) as Microsoft.Office.Core.CommandBarControl;
															}
														}
														else
														{
															if (popup != null)
															{
																ctrl = FindControlObj(popup.CommandBar, childCtrl._ControlType, childCtrl._ControlTag) as Microsoft.Office.Core.CommandBarControl;
															}
															if (ctrl == null)
															{
																ctrl = FindControlObj(childCtrl._ControlType, childCtrl._ControlTag) as Microsoft.Office.Core.CommandBarControl;
															}
														}
														if (childCtrl is OBDELIXCommandBarPopup)
														{
															ClearPopup(rk, childCtrl as OBDELIXCommandBarPopup, ctrl as Microsoft.Office.Core.CommandBarPopup);
														}
														else
														{
															rk.DeleteSubKey(childCtrl._ControlTag, false);
															if (ctrl != null)
															{
																ctrl.Delete(false);
															}
														}
													}
												}
											}
											rk.Close();
										}
									}
									catch
									{
										if (rk1 != null)
											rk1.Close();
										if (rk != null)
											rk.Close();
									}
									// The popup must be bound and configured before its children,
									// because each child is placed through this popup's
									// ControlObj. The recursion passes the OBDELIX popup as
									// commandBarPopup.
									obdelixPopupControl.SetProperties(GetRegKey(applicationType, progID), forceUpdate);
									// Children are placed in collection order, each with this
									// popup as commandBarPopup, so their positions come from the
									// popup's own bar. checkRegistry and forceUpdate pass through
									// unchanged.
									for (int i = 0; i < obdelixPopupControl.Controls.Count; i++)
										InternalAddControl(obdelixPopupControl.Controls[i], commandBar, obdelixPopupControl, checkRegistry, forceUpdate);
								}
							}
							finally
							{
								controlObj = null;
							}
						}
						break;
					default:
						// Any other MsoControlType is rejected, and the exception is handed to
						// DoError.
						throw new Exception(String.Format("Can't create a control. The {0} type control does not supported.", control._ControlType.ToString()));
				}
			// The generic path jumps here past the switch. Both routes clear the local reference
			// to the Office bar.
			exit:
				commandBarObj = null;
			}
			catch (Exception error)
			{
				// Exceptions raised inside the try, such as the type checks after placement, the
				// built-in bar check for custom controls and unsupported types, are passed to
				// DoError here.
				DoError(error);
			}
		}
		
	}
}
