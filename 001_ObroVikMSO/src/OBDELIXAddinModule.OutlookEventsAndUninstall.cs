/*
 * Removes the add-in's command bars, controls and registry entries from each supported Office
 * host, and forwards Outlook explorer and inspector events to the receivers that subscribe to
 * them. UninstallControls drives the removal. It gathers components from the module and from its
 * enabled additional modules. Then, for each supported and installed host, it marks the add-in
 * key, attaches to or starts the host, uninstalls bars through the shared CommandBarsObj field,
 * and deletes the add-in key. GetRegKey, IndexOfApp and IsHostAppInstalled turn a host flag into
 * registry paths and ProgIDs by enum declaration order. The Do* methods pass handler exceptions to
 * DoError, and the Save/Load pair keeps explorer bar positions in the registry.
 */
namespace ObroVik.MSO {
    
    
    public partial class OBDELIXAddinModule : System.Configuration.Install.Installer, Extensibility.IDTExtensibility2 {

        /// <summary>
        /// Resolves where a control should be inserted on cmdBar. An explicit Before index wins,
        /// then the index of the control named by BeforeID, then the slot after the control named
        /// by AfterID. Example: with Before 0, BeforeID 0 and an AfterID control at Index 3, the
        /// result is 4. A result of 0 means no position could be derived.
        /// </summary>
        private int GetControlPosition(Microsoft.Office.Core.CommandBar cmdBar, ObroVik.MSO.OBDELIXCommandBarControl control) {
            if ((control.Before > 0)) {
                return control.Before;
            }
            else {
                // BeforeID and AfterID are exclusive branches. When BeforeID is set but that
                // control is not found, AfterID is never consulted and the method falls through to
                // 0.
                if ((control.BeforeID > 0)) {
                    Microsoft.Office.Core.CommandBarControl theNextControl = cmdBar.FindControl(System.Type.Missing, control.BeforeID, System.Type.Missing, System.Type.Missing, false);
                    if ((theNextControl != null)) {
                        return theNextControl.Index;
                    }
                }
                else {
                    // FindControl is called with Recursive false, so only top-level controls of
                    // cmdBar are matched.
                    if ((control.AfterID > 0)) {
                        Microsoft.Office.Core.CommandBarControl thePreviousControl = cmdBar.FindControl(System.Type.Missing, control.AfterID, System.Type.Missing, System.Type.Missing, false);
                        if ((thePreviousControl != null)) {
                            return (thePreviousControl.Index + 1);
                        }
                    }
                }
            }
            // Reached when no rule applies or the referenced control is missing on the bar.
            return 0;
        }
        
        /// <summary>
        /// Recursively removes a popup's children from both the host and the add-in's registry key.
        /// Each child is looked up first inside the parent popup's own CommandBar and then through
        /// the global FindControlObj overload. For a non-popup child, the subkey named by its tag
        /// is deleted and the live control is deleted. Each popup level deletes its own tag subkey
        /// after its children are done.
        /// </summary>
        private void ClearPopup(Microsoft.Win32.RegistryKey key, ObroVik.MSO.OBDELIXCommandBarPopup popup, Microsoft.Office.Core.CommandBarPopup popupObj) {
            Microsoft.Office.Core.CommandBarControl aCtrl = null;
            foreach (ObroVik.MSO.OBDELIXCommandBarControl item in popup.Controls) {
                aCtrl = null;
                // Popups with _Id above 1 are located by Id, and everything else is located by its
                // tag. popupObj can be null here when an outer lookup failed or the found control
                // was not a CommandBarPopup; in that case only the global search runs.
                if (((item is ObroVik.MSO.OBDELIXCommandBarPopup) 
                            && (item._Id > 1))) {
                    if ((popupObj != null)) {
                        aCtrl = (this.FindControlObj(popupObj.CommandBar, item._ControlType, item._Id) as Microsoft.Office.Core.CommandBarControl);
                    }
                    if ((aCtrl == null)) {
                        aCtrl = (this.FindControlObj(item._ControlType, item._Id) as Microsoft.Office.Core.CommandBarControl);
                    }
                }
                else {
                    if ((popupObj != null)) {
                        aCtrl = (this.FindControlObj(popupObj.CommandBar, item._ControlType, item._ControlTag) as Microsoft.Office.Core.CommandBarControl);
                    }
                    if ((aCtrl == null)) {
                        aCtrl = (this.FindControlObj(item._ControlType, item._ControlTag) as Microsoft.Office.Core.CommandBarControl);
                    }
                }
                // A nested popup recurses with its found object cast to CommandBarPopup. A null
                // result still lets its children be found by the global search.
                if ((item is ObroVik.MSO.OBDELIXCommandBarPopup)) {
                    this.ClearPopup(key, (item as ObroVik.MSO.OBDELIXCommandBarPopup), (aCtrl as Microsoft.Office.Core.CommandBarPopup));
                }
                else {
                    key.DeleteSubKey(item._ControlTag, false);
                    if ((aCtrl != null)) {
                        aCtrl.Delete(false);
                    }
                }
            }
            // DeleteSubKey is called with throwOnMissingSubKey false, so clearing a popup whose
            // key is already gone does not throw.
            key.DeleteSubKey(popup._ControlTag, false);
            // The popup object itself is deleted only when its Id is 1. For any other Id the
            // control stays and only its children and registry entries are removed.
            if (((popupObj != null) 
                        && (popupObj.Id == 1))) {
                popupObj.Delete(false);
            }
        }
        
        /// <summary>
        /// Follows the same lookup order as ClearPopup, by Id for popups with _Id above 1 and
        /// otherwise by tag, first in the parent popup and then globally. It touches no registry
        /// key, and it deletes only leaf controls, never a popup object itself.
        /// </summary>
        private void DeletePopupInPublisher(ObroVik.MSO.OBDELIXCommandBarPopup popup, Microsoft.Office.Core.CommandBarPopup popupObj) {
            Microsoft.Office.Core.CommandBarControl aCtrl = null;
            foreach (ObroVik.MSO.OBDELIXCommandBarControl item in popup.Controls) {
                aCtrl = null;
                if (((item is ObroVik.MSO.OBDELIXCommandBarPopup) 
                            && (item._Id > 1))) {
                    if ((popupObj != null)) {
                        aCtrl = (this.FindControlObj(popupObj.CommandBar, item._ControlType, item._Id) as Microsoft.Office.Core.CommandBarControl);
                    }
                    if ((aCtrl == null)) {
                        aCtrl = (this.FindControlObj(item._ControlType, item._Id) as Microsoft.Office.Core.CommandBarControl);
                    }
                }
                else {
                    if ((popupObj != null)) {
                        aCtrl = (this.FindControlObj(popupObj.CommandBar, item._ControlType, item._ControlTag) as Microsoft.Office.Core.CommandBarControl);
                    }
                    if ((aCtrl == null)) {
                        aCtrl = (this.FindControlObj(item._ControlType, item._ControlTag) as Microsoft.Office.Core.CommandBarControl);
                    }
                }
                // Nested popups recurse. Their leaf controls are deleted, but the popup container
                // is left in place.
                if ((item is ObroVik.MSO.OBDELIXCommandBarPopup)) {
                    this.DeletePopupInPublisher((item as ObroVik.MSO.OBDELIXCommandBarPopup), (aCtrl as Microsoft.Office.Core.CommandBarPopup));
                }
                else {
                    if ((aCtrl != null)) {
                        aCtrl.Delete(false);
                    }
                }
            }
        }
        
        /// <summary>
        /// Binds a built-in control to its live Office control and sets how clicks on it are
        /// handled. Any failure, including a null ControlObj in the cast below, is passed to
        /// DoError instead of propagating.
        /// </summary>
        private void InternalAddBuiltInControl(ObroVik.MSO.OBDELIXBuiltInControl control) {
            try {
                if ((this.CommandBarsObj == null)) {
                    this.CommandBarsObj = this.GetAppCommandBars();
                }
                // Controls whose Id is 1 are skipped entirely, as is the case where no CommandBars
                // object could be obtained from the host.
                if (((this.CommandBarsObj != null) 
                            && (control.Id != 1))) {
                    control.AddinModule = this;
                    // When the owning bar is connected, the search runs inside that bar and
                    // recurses into its popups. Otherwise it runs over the icmdBars collection.
                    if (((control.CommandBar != null) 
                                && control.CommandBar._IsConnected)) {
                        control.ControlObj = (control.CommandBar.CommandBarObj as Microsoft.Office.Core.CommandBar).FindControl(System.Type.Missing, control.Id, System.Type.Missing, System.Type.Missing, true);
                    }
                    else {
                        control.ControlObj = this.icmdBars.FindControl(System.Type.Missing, control.Id, System.Type.Missing, System.Type.Missing);
                    }
                    if (control.IsConnected) {
                        control.UpdateOfficeTag();
                        // With DisableStandardAction set, OnAction is the add-in's progID wrapped
                        // as "!<" and ">". Otherwise OnAction is cleared to an empty string.
                        if (control.DisableStandardAction) {
                            (control.ControlObj as Microsoft.Office.Core.CommandBarControl).OnAction = ("!<" 
                                        + (this.progID + ">"));
                        }
                        else {
                            (control.ControlObj as Microsoft.Office.Core.CommandBarControl).OnAction = "";
                        }
                    }
                }
            }
            catch (System.Exception E) {
                this.DoError(E);
            }
        }
        
        /// <summary>
        /// Reads the default value of HKCR\Excel.Application\CurVer and returns the number after
        /// its last dot. Example: "Excel.Application.16" has its last dot at index 17, so Remove(0,
        /// 18) leaves "16", which gives 16.
        /// </summary>
        private int GetExcelVersion() {
            Microsoft.Win32.RegistryKey key = null;
            try {
                key = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey("Excel.Application\\CurVer", false);
                if ((key != null)) {
                    // A missing default value falls back to "Excel.Application.9", which yields 9.
                    string val = key.GetValue("", "Excel.Application.9").ToString();
                    key.Close();
                    // A value without any dot skips the parse, and the method falls through to
                    // return 9 without closing the key.
                    int i = val.LastIndexOf(".");
                    if ((i >= 0)) {
                        val = val.Remove(0, (i + 1));
                        return System.Convert.ToInt32(val);
                    }
                }
            }
            catch {
                if ((key != null)) {
                    key.Close();
                }
            }
            // Also returned when the CurVer key is missing or when the number after the dot does
            // not convert, which throws and is caught above.
            return 9;
        }
        
        /// <summary>
        /// Returns the position of the enum member among the enum's public static fields, which is
        /// its declaration order. A value with no field of that exact name, such as a combination
        /// of flags, yields -1. The Consts arrays indexed with this result must follow the same
        /// order.
        /// </summary>
        internal int IndexOfApp(ObroVik.MSO.OBDELIXOfficeHostApp host) {
            return System.Array.IndexOf(host.GetType().GetFields((System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static)), host.GetType().GetField(host.ToString(), (System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static)));
        }
        
        /// <summary>
        /// Uses the same declaration-order lookup as IndexOfApp. It indexes
        /// Consts.obdelixStartModeNames in UninstallControls.
        /// </summary>
        internal int IndexOfStartUp(ObroVik.MSO.OBDELIXStartMode mode) {
            return System.Array.IndexOf(mode.GetType().GetFields((System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static)), mode.GetType().GetField(mode.ToString(), (System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static)));
        }
        
        /// <summary>
        /// Builds the per-user or per-machine add-in key path for a host. MapPoint and Visio sit
        /// directly under Software\Microsoft\&lt;app key&gt;\AddIns, and every other host sits
        /// under Software\Microsoft\Office\&lt;app key&gt;\AddIns. An empty pID yields the AddIns
        /// key itself with a trailing backslash, which UninstallControls uses to delete the pID
        /// subtree.
        /// </summary>
        private string GetRegKey(ObroVik.MSO.OBDELIXOfficeHostApp host, string pID) {
            int i = this.IndexOfApp(host);
            if (((host == ObroVik.MSO.OBDELIXOfficeHostApp.ohaMapPoint) 
                        || (host == ObroVik.MSO.OBDELIXOfficeHostApp.ohaVisio))) {
                return System.String.Format("Software\\Microsoft\\{0}\\AddIns\\{1}", ObroVik.MSO.Consts.obdelixOfficeAppKeys[i], pID);
            }
            else {
                return System.String.Format("Software\\Microsoft\\Office\\{0}\\AddIns\\{1}", ObroVik.MSO.Consts.obdelixOfficeAppKeys[i], pID);
            }
        }
        
        /// <summary>
        ///     Returns true when the corresponding Office application is registered
        /// </summary>
        internal bool IsHostAppInstalled(ObroVik.MSO.OBDELIXOfficeHostApp host) {
            // A host counts as installed if its ProgID resolves to a COM type. Failing that, a
            // versioned ProgID built from the highest numeric subkey under
            // HKCU\Software\Microsoft\Office must resolve to a COM type.
            System.Type comType = null;
            try {
                comType = System.Type.GetTypeFromProgID(ObroVik.MSO.Consts.obdelixOfficeProgIDs[this.IndexOfApp(host)], false);
            }
            catch (System.NotImplementedException) {
                // Without COM activation (Mono) the ProgID's class registration is what is read.
                using (Microsoft.Win32.RegistryKey clsidKey = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey((ObroVik.MSO.Consts.obdelixOfficeProgIDs[this.IndexOfApp(host)] + "\\CLSID"), false)) {
                    return (clsidKey != null);
                }
            }
            // This fallback runs only when the plain ProgID did not resolve.
            if ((comType == null)) {
                Microsoft.Win32.RegistryKey key = null;
                try {
                    key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software\\Microsoft\\Office", false);
                    if ((key != null)) {
                        double maxVer = 0;
                        double ver = 0;
                        foreach (string keyName in key.GetSubKeyNames()) {
                            ver = 0;
                            try {
                                // Parsing uses en-US number formatting so that "16.0" reads as 16
                                // regardless of the current culture.
                                ver = System.Convert.ToDouble(keyName, System.Globalization.CultureInfo.CreateSpecificCulture("en-US").NumberFormat);
                            }
                            catch {
                            }
                            if ((ver > maxVer)) {
                                maxVer = ver;
                            }
                        }
                        key.Close();
                        // maxVer is formatted in the current culture, so any decimal comma is
                        // turned back into a dot. Example: 16 gives the ProgID suffix ".16", and
                        // 12.5 in a comma culture gives "12,5", which becomes ".12.5".
                        if ((maxVer != 0)) {
                            comType = System.Type.GetTypeFromProgID((ObroVik.MSO.Consts.obdelixOfficeProgIDs[this.IndexOfApp(host)] 
                                            + ("." 
                                            + maxVer.ToString().Replace(",", "."))), false);
                        }
                    }
                }
                catch {
                    if ((key != null)) {
                        key.Close();
                    }
                }
            }
            return (comType != null);
        }
        
        /// <summary>
        ///     Returns full name of the SPECIFIED folder
        /// </summary>
        internal string GetFullFolderName(object folder) {
            // Builds a backslash-separated path by walking Parent from the given folder for as
            // long as each object answers QueryInterface for iidMapiFolder. Each level's Name is
            // prepended. Example: Inbox under a store named Mailbox, whose parent is not a folder,
            // gives "\Mailbox\Inbox" and then "Mailbox\Inbox". If the starting object fails the
            // interface check, the result is an empty string. The passed folder and each parent
            // visited are handed to Globals.ReleaseComObject along the way.
            string folderName = string.Empty;
            object parentFolder = folder;
            System.IntPtr pUnk = new System.IntPtr();
            System.Guid iidMapiFolder = new System.Guid("00063006-0000-0000-C000-000000000046");
            System.IntPtr ptr = System.Runtime.InteropServices.Marshal.GetIUnknownForObject(folder);
            System.Runtime.InteropServices.Marshal.QueryInterface(ptr, ref iidMapiFolder, out pUnk);
            System.Runtime.InteropServices.Marshal.Release(ptr);
            // pUnk is non-zero only after a successful QueryInterface. The reference it holds is
            // released at once, because the loop needs only the success test.
            while ((pUnk != System.IntPtr.Zero)) {
                System.Runtime.InteropServices.Marshal.Release(pUnk);
                pUnk = System.IntPtr.Zero;
                string nameOfFolder = System.Convert.ToString(folder.GetType().InvokeMember("Name", (System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance), null, folder, null));
                // Names are prepended, so after the walk the string runs from the outermost folder
                // down to the starting one.
                folderName = ("\\" 
                            + (nameOfFolder + folderName));
                try {
                    parentFolder = folder.GetType().InvokeMember("Parent", (System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance), null, folder, null);
                }
                catch {
                    parentFolder = null;
                }
                // A failing Parent call leaves parentFolder null. pUnk then stays zero and the
                // loop ends after this level.
                Globals.ReleaseComObject(folder);
                if ((parentFolder != null)) {
                    ptr = System.Runtime.InteropServices.Marshal.GetIUnknownForObject(parentFolder);
                    System.Runtime.InteropServices.Marshal.QueryInterface(ptr, ref iidMapiFolder, out pUnk);
                    System.Runtime.InteropServices.Marshal.Release(ptr);
                    folder = parentFolder;
                }
            }
            // Strips the single leading separator added by the first prepend.
            if (((folderName != string.Empty) 
                        && (folderName[0] == '\\'))) {
                folderName = folderName.Remove(0, 1);
            }
            Globals.ReleaseComObject(folder);
            return folderName;
        }
        
        /// <summary>
        /// The Do* methods below share one pattern. Each calls its receiver only when it is
        /// subscribed, and any exception the handler throws goes to DoError instead of returning to
        /// the caller.
        /// </summary>
        internal void DoNewInspector(object inspector, string folderName) {
            if ((this.OlNewInspectorReceiver != null)) {
                try {
                    this.OlNewInspectorReceiver(this, inspector, folderName);
                }
                catch (System.Exception e) {
                    this.DoError(e);
                }
            }
        }
        
        internal void DoInspectorActivate(object inspector, string folderName) {
            if ((this.OlInspectorActivateReceiver != null)) {
                try {
                    this.OlInspectorActivateReceiver(this, inspector, folderName);
                }
                catch (System.Exception e) {
                    this.DoError(e);
                }
            }
        }
        
        internal void DoInspectorDeactivate(object inspector, string folderName) {
            if ((this.OlInspectorDeactivateReceiver != null)) {
                try {
                    this.OlInspectorDeactivateReceiver(this, inspector, folderName);
                }
                catch (System.Exception e) {
                    this.DoError(e);
                }
            }
        }
        
        /// <summary>
        /// itemClass is accepted but not passed on; the receiver gets only the inspector and the
        /// folder name.
        /// </summary>
        internal void DoInspectorClose(object inspector, string folderName, int itemClass) {
            if ((this.OlInspectorCloseReceiver != null)) {
                try {
                    this.OlInspectorCloseReceiver(this, inspector, folderName);
                }
                catch (System.Exception e) {
                    this.DoError(e);
                }
            }
        }
        
        internal void DoNewExplorer(object explorer) {
            if ((this.OlNewExplorerReceiver != null)) {
                try {
                    this.OlNewExplorerReceiver(this, explorer);
                }
                catch (System.Exception e) {
                    this.DoError(e);
                }
            }
        }
        
        internal void DoExplorerActivate(object explorer) {
            if ((this.OlExplorerActivateReceiver != null)) {
                try {
                    this.OlExplorerActivateReceiver(this, explorer);
                }
                catch (System.Exception e) {
                    this.DoError(e);
                }
            }
        }
        
        internal void DoExplorerFolderSwitch(object explorer) {
            if ((this.OlExplorerFolderSwitchReceiver != null)) {
                try {
                    this.OlExplorerFolderSwitchReceiver(this, explorer);
                }
                catch (System.Exception e) {
                    this.DoError(e);
                }
            }
        }
        
        internal void DoExplorerClose(object explorer) {
            if ((this.OlExplorerCloseReceiver != null)) {
                try {
                    this.OlExplorerCloseReceiver(this, explorer);
                }
                catch (System.Exception e) {
                    this.DoError(e);
                }
            }
        }
        
        /// <summary>
        /// The incoming cancel flag seeds the event args, and the handler's final Cancel is written
        /// back through the ref parameter. If the handler throws, cancel keeps the value it came in
        /// with.
        /// </summary>
        internal void DoExplorerBeforeFolderSwitch(object explorer, object newFolder, ref bool cancel) {
            if ((this.OlExplorerBeforeFolderSwitchReceiver != null)) {
                try {
                    // When no receiver is subscribed, cancel is left untouched.
                    OBDELIXOlExplorerBeforeFolderSwitchEventArgs args = new OBDELIXOlExplorerBeforeFolderSwitchEventArgs(explorer, newFolder, cancel);
                    this.OlExplorerBeforeFolderSwitchReceiver(this, args);
                    cancel = args.Cancel;
                }
                catch (System.Exception e) {
                    this.DoError(e);
                }
            }
        }
        
        internal void DoExplorerViewSwitch(object explorer) {
            if ((this.OlExplorerViewSwitchReceiver != null)) {
                try {
                    this.OlExplorerViewSwitchReceiver(this, explorer);
                }
                catch (System.Exception e) {
                    this.DoError(e);
                }
            }
        }
        
        /// <summary>
        /// Uses the same cancel round trip as DoExplorerBeforeFolderSwitch: the args carry the
        /// current flag in, and args.Cancel is copied back only on normal return.
        /// </summary>
        internal void DoExplorerBeforeViewSwitch(object explorer, object newView, ref bool cancel) {
            if ((this.OlExplorerBeforeViewSwitchReceiver != null)) {
                try {
                    OBDELIXOlExplorerBeforeViewSwitchEventArgs args = new OBDELIXOlExplorerBeforeViewSwitchEventArgs(explorer, newView, cancel);
                    this.OlExplorerBeforeViewSwitchReceiver(this, args);
                    cancel = args.Cancel;
                }
                catch (System.Exception e) {
                    this.DoError(e);
                }
            }
        }
        
        internal void DoExplorerDeactivate(object explorer) {
            if ((this.OlExplorerDeactivateReceiver != null)) {
                try {
                    this.OlExplorerDeactivateReceiver(this, explorer);
                }
                catch (System.Exception e) {
                    this.DoError(e);
                }
            }
        }
        
        internal void DoExplorerSelectionChange(object explorer) {
            if ((this.OlExplorerSelectionChangeReceiver != null)) {
                try {
                    this.OlExplorerSelectionChangeReceiver(this, explorer);
                }
                catch (System.Exception e) {
                    this.DoError(e);
                }
            }
        }
        
        /// <summary>
        /// Writes Position, Left, Top and RowIndex for each explorer bar in cmdByIndex that is not
        /// built in and is temporary. Each bar gets a subkey named after its CommandBarName under
        /// the add-in's HKCU key, in CommandBars\Positions. CreateSubKey creates missing keys and
        /// overwrites earlier values. LoadExplCommandBars reads the same layout back.
        /// </summary>
        internal void SaveExplCommandBars() {
            Microsoft.Win32.RegistryKey key = null;
            ObroVik.MSO.OBDELIXOlExplorerCommandBar aCmdBar;
            using (Microsoft.Win32.RegistryKey pathKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey((this.GetRegKey(this.applicationType, this.progID) + "\\CommandBars\\Positions"))) {
                for (int i = 0; (i < this.cmdByIndex.Count); i = (i + 1)) {
                    if ((this.cmdByIndex[i] is ObroVik.MSO.OBDELIXOlExplorerCommandBar)) {
                        aCmdBar = (this.cmdByIndex[i] as ObroVik.MSO.OBDELIXOlExplorerCommandBar);
                        // Only non-built-in temporary bars are saved, and LoadExplCommandBars
                        // applies the same filter, so the two stay symmetric.
                        if (((aCmdBar.BuiltIn == false) 
                                    && (aCmdBar.Temporary == true))) {
                            using (key = pathKey.CreateSubKey(aCmdBar.CommandBarName)) {
                                // Position is stored as the integer value of the enum so it can be
                                // cast back on load.
                                key.SetValue("Position", ((int)(aCmdBar.Position)));
                                key.SetValue("Left", aCmdBar.Left);
                                key.SetValue("Top", aCmdBar.Top);
                                key.SetValue("RowIndex", aCmdBar.RowIndex);
                            }
                        }
                    }
                }
            }
        }
        
        internal void SaveInspCommandBars(Microsoft.Office.Core.CommandBars cmdBars, int itemClass) {
        }
        
        /// <summary>
        /// Restores positions written by SaveExplCommandBars onto matching bars. Nothing happens if
        /// the Positions key does not exist, and a bar without its own subkey is skipped.
        /// </summary>
        internal void LoadExplCommandBars() {
            ObroVik.MSO.OBDELIXOlExplorerCommandBar aCmdBar;
            int pos;
            Microsoft.Win32.RegistryKey key = null;
            using (Microsoft.Win32.RegistryKey pathKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey((this.GetRegKey(this.applicationType, this.progID) + "\\CommandBars\\Positions"), false)) {
                if ((pathKey == null)) {
                    return;
                }
                for (int i = 0; (i < this.cmdByIndex.Count); i = (i + 1)) {
                    if ((this.cmdByIndex[i] is ObroVik.MSO.OBDELIXOlExplorerCommandBar)) {
                        aCmdBar = (this.cmdByIndex[i] as ObroVik.MSO.OBDELIXOlExplorerCommandBar);
                        if (((aCmdBar.BuiltIn == false) 
                                    && (aCmdBar.Temporary == true))) {
                            using (key = (pathKey.OpenSubKey(aCmdBar.CommandBarName, false))) {
                                if ((key == null)) {
                                    continue;
                                }
                                try {
                                    // Missing values default to 4 for Position and to -1 for the
                                    // others. A stored value that is not an integer makes the cast
                                    // throw. The catch then abandons the remaining values for that
                                    // bar, so any already applied stay.
                                    pos = ((int)(key.GetValue("Position", 4)));
                                    // Each property is assigned only when it differs from the
                                    // stored value, which avoids needless setter calls on the bar.
                                    if ((((int)(aCmdBar.Position)) != pos)) {
                                        aCmdBar.Position = ((ObroVik.MSO.OBDELIXMsoBarPosition)(pos));
                                    }
                                    pos = ((int)(key.GetValue("Left", -1)));
                                    if ((aCmdBar.Left != pos)) {
                                        aCmdBar.Left = pos;
                                    }
                                    pos = ((int)(key.GetValue("Top", -1)));
                                    if ((aCmdBar.Top != pos)) {
                                        aCmdBar.Top = pos;
                                    }
                                    pos = ((int)(key.GetValue("RowIndex", -1)));
                                    if ((aCmdBar.RowIndex != pos)) {
                                        aCmdBar.RowIndex = pos;
                                    }
                                }
                                catch {
                                }
                            }
                        }
                    }
                }
            }
        }
        
        internal void LoadInspCommandBars(int itemClass) {
        }
        
        /// <summary>
        /// Applies Outlook item-type filtering to explorer controls for the current item type. A
        /// control whose item types match its bar's are left untouched, and so are their children.
        /// Otherwise the control is shown or hidden, or enabled or disabled, depending on
        /// OlItemTypeAction and the result of CheckOlExplorerItemTypes.
        /// </summary>
        internal void ScanOlExplorerControls(int itemType, ObroVik.MSO.OBDELIXBaseControlCollection collection) {
            int i = 0;
            ObroVik.MSO.OBDELIXOlExplorerCommandBar theCmdBar;
            for (; (i < collection.Count); i = (i + 1)) {
                // Each control's bar is expected to be an explorer bar, because ItemTypes is read
                // from this lookup without a null check.
                theCmdBar = (this.CommandBarByName(collection[i].GetCommandBarName()) as ObroVik.MSO.OBDELIXOlExplorerCommandBar);
                if ((collection[i].OlExplorerItemTypes != theCmdBar.ItemTypes)) {
                    switch (collection[i].OlItemTypeAction) {
                        case ObroVik.MSO.ADXOLItemTypeAction.obdelixOlActionShow:
                            collection[i].Visible = this.CheckOlExplorerItemTypes(collection[i].OlExplorerItemTypes, itemType);
                            break;
                        case ObroVik.MSO.ADXOLItemTypeAction.obdelixOlActionEnable:
                            collection[i].Enabled = this.CheckOlExplorerItemTypes(collection[i].OlExplorerItemTypes, itemType);
                            break;
                    }
                    // Recursion into a popup's children happens only when the popup itself
                    // differed from its bar's item types.
                    if ((collection[i] is ObroVik.MSO.OBDELIXCommandBarPopup)) {
                        this.ScanOlExplorerControls(itemType, collection[i].AsPopup.Controls);
                    }
                }
            }
        }
        
        /// <summary>
        /// Mirrors ScanOlExplorerControls for inspector bars, comparing OlInspectorItemTypes and
        /// using CheckOlInspectorItemTypes with the same show or enable actions.
        /// </summary>
        internal void ScanOlInspectorControls(int itemType, ObroVik.MSO.OBDELIXBaseControlCollection collection) {
            int i = 0;
            ObroVik.MSO.OBDELIXOlInspectorCommandBar theCmdBar;
            for (; (i < collection.Count); i = (i + 1)) {
                theCmdBar = (this.CommandBarByName(collection[i].GetCommandBarName()) as ObroVik.MSO.OBDELIXOlInspectorCommandBar);
                if ((collection[i].OlInspectorItemTypes != theCmdBar.ItemTypes)) {
                    switch (collection[i].OlItemTypeAction) {
                        case ObroVik.MSO.ADXOLItemTypeAction.obdelixOlActionShow:
                            collection[i].Visible = this.CheckOlInspectorItemTypes(collection[i].OlInspectorItemTypes, itemType);
                            break;
                        case ObroVik.MSO.ADXOLItemTypeAction.obdelixOlActionEnable:
                            collection[i].Enabled = this.CheckOlInspectorItemTypes(collection[i].OlInspectorItemTypes, itemType);
                            break;
                    }
                    if ((collection[i] is ObroVik.MSO.OBDELIXCommandBarPopup)) {
                        this.ScanOlInspectorControls(itemType, collection[i].AsPopup.Controls);
                    }
                }
            }
        }
        
        /// <summary>
        /// Fallback lookup used when a module ProgID is not registered with COM. It searches the
        /// assembly of this object's runtime type for a public class whose direct base type is
        /// OBDELIXAddinAdditionalModule and which carries a ProgIdAttribute equal to typeProgID. It
        /// returns the first match, or null.
        /// </summary>
        private System.Type TryToFindInAssembly(string typeProgID) {
            System.Reflection.Assembly asm = null;
            try {
                asm = base.GetType().Assembly;
                if ((asm != null)) {
                    foreach (System.Reflection.Module amod in asm.GetModules()) {
                        foreach (System.Type type in amod.GetTypes()) {
                            if ((type.IsPublic && type.IsClass)) {
                                try {
                                    // Only the immediate base type is compared by full name, so a
                                    // class deriving through an intermediate type is not matched.
                                    // Per-type exceptions are swallowed so one bad type does not
                                    // stop the scan.
                                    if (ObroVik.MSO.Globals.CompareOBDELIXStrings(type.BaseType.FullName, "ObroVik.MSO.OBDELIXAddinAdditionalModule")) {
                                        object[] cAttrs = type.GetCustomAttributes(false);
                                        foreach (object cAttr in cAttrs) {
                                            if (ObroVik.MSO.Globals.CompareOBDELIXStrings(cAttr.GetType().FullName, "System.Runtime.InteropServices.ProgIdAttribute") && ObroVik.MSO.Globals.CompareOBDELIXStrings(((System.Runtime.InteropServices.ProgIdAttribute)(cAttr)).Value, typeProgID)) {
                                                return type;
                                            }
                                        }
                                    }
                                }
                                catch {
                                }
                            }
                        }
                    }
                }
            }
            catch {
            }
            finally {
                asm = null;
            }
            return null;
        }
        
        /// <summary>
        ///     Does uninstall all installed controls
        /// </summary>
        public virtual void UninstallControls() {
            // Runs per host in a fixed order. The add-in key is marked first, then the host is
            // attached or started and its bars are removed, and finally the add-in key is deleted.
            // Each step's failures are swallowed so the remaining hosts are still processed.
            System.Type comType = null;
            bool appWasLaunched = false;
            string pID = this.GetProgID();
            this.obdelixComponents = this.GetContainer();
            ObroVik.MSO.OBDELIXAddinAdditionalModule aModule = null;
            // Connect mode is forced to external, as the method runs outside a normal
            // host-initiated load.
            this.connectMode = ObroVik.MSO.OBDELIXConnectMode.obdelix_cm_External;
            int i = 0;
            // Components of every enabled additional module with a non-empty ProgID are merged
            // into obdelixComponents, so that their bars and controls are uninstalled too. A
            // container is created on demand if GetContainer returned none.
            for (; (i < this.Modules.Count); i = (i + 1)) {
                if ((this.obdelixComponents == null)) {
                    this.obdelixComponents = new System.ComponentModel.Container();
                }
                if (((this.Modules[i].Enabled == true) 
                            && (this.Modules[i].ModuleProgID != string.Empty))) {
                    try {
                        comType = System.Type.GetTypeFromProgID(this.Modules[i].ModuleProgID, false);
                        if ((comType == null)) {
                            // A ProgID without a COM registration is resolved by scanning this
                            // assembly. A type found by neither route leaves that module out.
                            // Instantiation errors are also swallowed.
                            comType = this.TryToFindInAssembly(this.Modules[i].ModuleProgID);
                        }
                        if ((comType != null)) {
                            aModule = (System.Activator.CreateInstance(comType) as ObroVik.MSO.OBDELIXAddinAdditionalModule);
                            if ((aModule != null)) {
                                this.Modules[i].SetModule(aModule);
                                foreach (System.ComponentModel.Component item in aModule.GetContainer().Components) {
                                    this.obdelixComponents.Add(item);
                                }
                            }
                        }
                    }
                    catch {
                    }
                }
            }
            // Visits the single-bit host flags 1, 2, 4 and so on up to 512, ten values in all. It
            // acts on those present in SupportedApps and installed on the machine.
            int app = 1;
            for (; (app <= 512); app = (app * 2)) {
                ObroVik.MSO.OBDELIXOfficeHostApp hostApp = ((ObroVik.MSO.OBDELIXOfficeHostApp)(app));
                if ((((this.SupportedApps & hostApp) == hostApp) 
                            && this.IsHostAppInstalled(hostApp))) {
                    Microsoft.Win32.RegistryKey key = null;
                    try {
                        // The key is opened writable under HKCU only. A missing key is skipped
                        // silently.
                        key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(this.GetRegKey(hostApp, pID), true);
                        if ((key != null)) {
                            key.SetValue("OBDELIXStartMode", ObroVik.MSO.Consts.obdelixStartModeNames[this.IndexOfStartUp(ObroVik.MSO.OBDELIXStartMode.smUninstall)]);
                            // LoadBehavior 0 is written before the host is attached or started
                            // below. A host launched here therefore finds the add-in marked as not
                            // to be loaded.
                            key.SetValue("LoadBehavior", 0);
                            key.Close();
                        }
                    }
                    catch {
                        if ((key != null)) {
                            key.Close();
                        }
                    }
                    object appObj = null;
                    string appID = ObroVik.MSO.Consts.obdelixOfficeProgIDs[this.IndexOfApp(hostApp)];
                    try {
                        // A running instance is preferred. appWasLaunched stays false in that
                        // case, so the user's instance is not quit afterwards.
                        try {
                            appWasLaunched = false;
                            appObj = System.Runtime.InteropServices.Marshal.GetActiveObject(appID);
                        }
                        catch {
                        }
                        try {
                            // Only when no running instance exists is the host created. It is
                            // flagged so the finally block below quits it.
                            if ((appObj == null)) {
                                comType = System.Type.GetTypeFromProgID(appID, false);
                                appObj = System.Activator.CreateInstance(comType);
                                appWasLaunched = true;
                            }
                        }
                        catch {
                        }
                        // applicationObject is shared state read by GetAppCommandBars,
                        // SetHostApplication and the Outlook helpers, so it must be set before any
                        // of them run.
                        if ((appObj != null)) {
                            this.applicationObject = appObj;
                            this.SetHostApplication();
                            if ((this.BeforeUninstallControlsReceiver != null)) {
                                try {
                                    this.BeforeUninstallControlsReceiver(this, hostApp, appObj);
                                }
                                catch (System.Exception ex) {
                                    this.DoError(ex);
                                }
                            }
                            try {
                                // Outside Outlook, the bars come from the application itself.
                                // CommandBarsObj is nulled first so GetAppCommandBars fetches this
                                // host's bars and not the previous host's.
                                if ((hostApp != ObroVik.MSO.OBDELIXOfficeHostApp.ohaOutlook)) {
                                    this.CommandBarsObj = null;
                                    this.CommandBarsObj = this.GetAppCommandBars();
                                    if (((this.CommandBarsObj != null) 
                                                && (this.obdelixComponents != null))) {
                                        foreach (System.ComponentModel.IComponent comp in this.obdelixComponents.Components) {
                                            // Built-in controls are uninstalled before any add-in
                                            // bars are removed.
                                            if ((comp is ObroVik.MSO.OBDELIXBuiltInControl)) {
                                                (comp as ObroVik.MSO.OBDELIXBuiltInControl).AddinModule = this;
                                                (comp as ObroVik.MSO.OBDELIXBuiltInControl).Uninstall();
                                            }
                                        }
                                        object organizerObj = null;
                                        string normalTemplateFullName = string.Empty;
                                        // For Word, the Normal template's full name is captured so
                                        // that each removed bar can also be deleted from that
                                        // template through OrganizerDelete.
                                        if ((hostApp == ObroVik.MSO.OBDELIXOfficeHostApp.ohaWord)) {
                                            organizerObj = applicationObject.GetType().InvokeMember("NormalTemplate", (System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance), null, applicationObject, null);
                                            normalTemplateFullName = System.Convert.ToString(organizerObj.GetType().InvokeMember("FullName", (System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance), null, organizerObj, null));
                                        }
                                        ObroVik.MSO.OBDELIXCommandBar aCmdBar = null;
                                        foreach (System.ComponentModel.IComponent comp in this.obdelixComponents.Components) {
                                            if (((!(comp is ObroVik.MSO.OBDELIXOlInspectorCommandBar) 
                                                        && !(comp is ObroVik.MSO.OBDELIXOlExplorerCommandBar)) 
                                                        && (comp is ObroVik.MSO.OBDELIXCommandBar))) {
                                                aCmdBar = (comp as ObroVik.MSO.OBDELIXCommandBar);
                                                // Only plain command bars are handled here, not
                                                // Outlook explorer or inspector bars. A bar is
                                                // uninstalled only when its SupportedApps contains
                                                // the current HostType.
                                                if (((aCmdBar.SupportedApps & this.HostType) 
                                                            == this.HostType)) {
                                                    aCmdBar.AddinModule = this;
                                                    aCmdBar.Uninstall();
                                                    // organizerObj is non-null only for Word. A failing
                                                    // OrganizerDelete is ignored.
                                                    if ((organizerObj != null)) {
                                                        string cmdBarName = (comp as ObroVik.MSO.OBDELIXCommandBar).CommandBarName;
                                                        try {
                                                            System.Type typeObj = applicationObject.GetType();
                                                            typeObj.InvokeMember("OrganizerDelete", (System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance), null, applicationObject, new object[] {
                                                                        normalTemplateFullName,
                                                                        cmdBarName,
                                                                        2});
                                                        }
                                                        catch {
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                else {
                                    // Outlook's bars live in its windows: an explorer on the Inbox and a mail
                                    // inspector are opened to remove them.
                                    object olNameSpace = this.applicationObject.GetType().InvokeMember("GetNamespace", (System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance), null, this.applicationObject, new object[] {
                                                "MAPI"});
                                    this.RemoveOutlookExplorerCommandBars(olNameSpace, ObroVik.MSO.OlDefaultFolders.olFolderInbox);
                                    this.RemoveOutlookInspectorCommandBars(ObroVik.MSO.OlItemType.olMailItem);
                                    Globals.ReleaseComObject(olNameSpace);
                                }
                            }
                            finally {
                                // Runs even when removal threw. It fires the after-event, clears
                                // the shared CommandBarsObj and applicationObject fields, quits
                                // the host only if this method started it, and releases the COM
                                // reference.
                                if ((this.AfterUninstallControlsReceiver != null)) {
                                    try {
                                        this.AfterUninstallControlsReceiver(this, hostApp, appObj);
                                    }
                                    catch (System.Exception ex) {
                                        this.DoError(ex);
                                    }
                                }
                                this.CommandBarsObj = null;
                                // appWasLaunched is reset for each host before the
                                // running-instance lookup, so it reflects only the current host.
                                if (appWasLaunched) {
                                    applicationObject.GetType().InvokeMember("Quit", (System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance), null, applicationObject, null);
                                }
                                Globals.ReleaseComObject(appObj);
                                this.applicationObject = null;
                                appObj = null;
                            }
                        }
                    }
                    catch {
                    }
                    key = null;
                    try {
                        // Deletes the whole pID subtree under the host's AddIns key in HKCU,
                        // whether or not the host could be reached above.
                        key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(this.GetRegKey(hostApp, ""), true);
                        if ((key != null)) {
                            key.DeleteSubKeyTree(pID);
                            key.Close();
                        }
                    }
                    catch {
                        if ((key != null)) {
                            key.Close();
                        }
                    }
                    // The per-machine key under HKLM is removed only when RegisterForAllUsers is
                    // set. Opening it writable can fail without elevation, and that failure is
                    // swallowed.
                    if (this.RegisterForAllUsers) {
                        key = null;
                        try {
                            key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(this.GetRegKey(hostApp, ""), true);
                            if ((key != null)) {
                                key.DeleteSubKeyTree(pID);
                                key.Close();
                            }
                        }
                        catch {
                            if ((key != null)) {
                                key.Close();
                            }
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Uninstalls every component that is an OBDELIXCommandBar against the command bars of an
        /// explorer opened on the given default folder. CommandBarsObj holds those bars during the
        /// loop and is cleared afterwards. Exceptions propagate to the caller, which is
        /// UninstallControls' per-host try block.
        /// </summary>
        private void RemoveOutlookExplorerCommandBars(object olNameSpace, ObroVik.MSO.OlDefaultFolders defFolders) {
            object defFolder = olNameSpace.GetType().InvokeMember("GetDefaultFolder", (System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance), null, olNameSpace, new object[] {
                        defFolders});
            object explObj = defFolder.GetType().InvokeMember("GetExplorer", (System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance), null, defFolder, new object[] {
                        System.Type.Missing});
            // Opens an explorer on a default folder only to reach its command bars, then closes
            // and releases the explorer and folder once every OBDELIX bar has been uninstalled.
            this.CommandBarsObj = explObj.GetType().InvokeMember("CommandBars", (System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance), null, explObj, null);
            if ((this.CommandBarsObj != null)) {
                foreach (System.ComponentModel.IComponent comp in this.obdelixComponents.Components) {
                    if ((comp is ObroVik.MSO.OBDELIXCommandBar)) {
                        (comp as ObroVik.MSO.OBDELIXCommandBar).AddinModule = this;
                        (comp as ObroVik.MSO.OBDELIXCommandBar).Uninstall();
                    }
                }
                this.CommandBarsObj = null;
            }
            explObj.GetType().InvokeMember("Close", (System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance), null, explObj, null);
            Globals.ReleaseComObject(explObj);
            Globals.ReleaseComObject(defFolder);
        }
        
        /// <summary>
        /// Creates an item of the given type only to obtain an inspector and its command bars. It
        /// uninstalls the inspector command bar components against those bars, then closes and
        /// releases the item and the inspector. CommandBarsObj is set for the duration of the loop
        /// and cleared when it completes.
        /// </summary>
        private void RemoveOutlookInspectorCommandBars(ObroVik.MSO.OlItemType itemType) {
            object itemObj = this.applicationObject.GetType().InvokeMember("CreateItem", (System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance), null, this.applicationObject, new object[] {
                        itemType});
            object inspObj = itemObj.GetType().InvokeMember("GetInspector", (System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance), null, itemObj, null);
            this.CommandBarsObj = inspObj.GetType().InvokeMember("CommandBars", (System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance), null, inspObj, null);
            if ((this.CommandBarsObj != null)) {
                foreach (System.ComponentModel.IComponent comp in this.obdelixComponents.Components) {
                    if ((comp is ObroVik.MSO.OBDELIXOlInspectorCommandBar)) {
                        (comp as ObroVik.MSO.OBDELIXOlInspectorCommandBar).AddinModule = this;
                        (comp as ObroVik.MSO.OBDELIXOlInspectorCommandBar).Uninstall();
                    }
                }
                this.CommandBarsObj = null;
            }
            // Both the item and its inspector are closed with the same argument, 1, before
            // release. The item therefore never stays open in Outlook.
            itemObj.GetType().InvokeMember("Close", (System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance), null, itemObj, new object[] {
                        1});
            inspObj.GetType().InvokeMember("Close", (System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance), null, inspObj, new object[] {
                        1});
            Globals.ReleaseComObject(inspObj);
            Globals.ReleaseComObject(itemObj);
        }
    }
}
