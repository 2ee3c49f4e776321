using System;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Configuration.Install;
using System.Resources;
using System.Windows.Forms;
using System.Collections;
using System.Globalization;
using System.Reflection;
using Microsoft.Win32;
using stdole;
using Extensibility;
using Microsoft.Office.Core;

namespace ObroVik.MSO {
/// <summary>
///   OBDELIXAddinModule object (Office Add-in Module) property &amp; event wrapper - Main dispatcher
/// </summary>
[GuidAttribute("8373210C-24AF-4561-9AE9-C829C4922415")]
[Designer(typeof(AddinModuleDesigner), typeof(IRootDesigner))]
[ToolboxItem(false), RunInstaller(true)]
public partial class OBDELIXAddinModule : Installer, IDTExtensibility2
{

  #region Receivers

  #region private

  /// <summary>
  /// The host application's root object. Members such as ActiveExplorer, Documents and Workbooks
  /// are read from it by late binding. FinalizeComponent releases it only for Outlook and FrontPage
  /// hosts and then clears the reference for every host.
  /// </summary>
  private object applicationObject;
  private COMAddIn comAddinObj;
  /// <summary>
  /// Container that OnStartupComplete searches for the MapPoint events component, so on a MapPoint
  /// host it must be set before startup completes.
  /// </summary>
  private IContainer obdelixComponents;
  /// <summary>
  /// Command bars of the host, released in FinalizeComponent when it is not null.
  /// </summary>
  private _CommandBars icmdBars;

  // Word Application Events Sink.
  private WordApplicationEvents_SinkHelper wordEvents = null;
  // Outlook Application Events Sink.
  private OlApplicationEvents_SinkHelper outlookEvents = null;
  /// <summary>
  /// Outlook is the only host with several sinks (application, explorers, inspectors and
  /// namespace), and FinalizeComponent disposes each one that was created.
  /// </summary>
  private OlExplorersEvents_SinkHelper explorersEvents = null;
  private OlInspectorsEvents_SinkHelper inspectorsEvents = null;
  private OlNameSpaceEvents_SinkHelper nameSpaceEvents = null;
  // Excel Application Events Sink.
  private ExcelApplicationEvents_SinkHelper excelEvents = null;
  // Project Application Events Sink.
  private ProjectApplicationEvents_SinkHelper projectEvents = null;
  // PowerPoint Application Events Sink.
  private PowerPointApplicationEvents_SinkHelper pptEvents = null;
  // Visio Application Events Sink.
  private VisioApplicationEvents_SinkHelper visioEvents = null;
  // MapPoint Application Events Sink.
  private MapPointApplicationEvents_SinkHelper mpEvents = null;
  // Publisher Application Events Sink.
  private PublisherApplicationEvents_SinkHelper publisherEvents = null;
  // FrontPage Application Events Sink.
  private FrontPageApplicationEvents_SinkHelper fpEvents = null;

  // "AddinInitialize" event receiver.
  private OBDELIXEvents_EventHandler AddinInitializeReceiver;
  // "AddinStartupComplete" event receiver.
  private OBDELIXEvents_EventHandler AddinStartupCompleteReceiver;
  // "AddinFinalize" event receiver.
  private OBDELIXEvents_EventHandler AddinFinalizeReceiver;
  // "AddinBeginShutdown" event receiver.
  private OBDELIXEvents_EventHandler AddinBeginShutdownReceiver;
  // "OnError" event receiver.
  private OBDELIXError_EventHandler OnErrorReceiver;
  // "OlNewInspector" event receiver.
  private OBDELIXOlInspector_EventHandler OlNewInspectorReceiver;
  // "OlInspectorActivate" event receiver.
  private OBDELIXOlInspector_EventHandler OlInspectorActivateReceiver;
  // "OlInspectorDeactivate" event receiver.
  private OBDELIXOlInspector_EventHandler OlInspectorDeactivateReceiver;
  // "OlInspectorClose" event receiver.
  private OBDELIXOlInspector_EventHandler OlInspectorCloseReceiver;
  // "OlNewExplorer" event receiver.
  private OBDELIXOlExplorer_EventHandler OlNewExplorerReceiver;
  // "OlExplorerActivate" event receiver.
  private OBDELIXOlExplorer_EventHandler OlExplorerActivateReceiver;
  // "OlExplorerFolderSwitch" event receiver.
  private OBDELIXOlExplorer_EventHandler OlExplorerFolderSwitchReceiver;
  // "OlExplorerClose" event receiver.
  private OBDELIXOlExplorer_EventHandler OlExplorerCloseReceiver;
  // "OlExplorerBeforeFolderSwitch" event receiver.
  private OBDELIXOlExplorerBeforeFolderSwitch_EventHandler OlExplorerBeforeFolderSwitchReceiver;
  // "OlExplorerViewSwitch" event receiver.
  private OBDELIXOlExplorer_EventHandler OlExplorerViewSwitchReceiver;
  // "OlExplorerBeforeViewSwitch" event receiver.
  private OBDELIXOlExplorerBeforeViewSwitch_EventHandler OlExplorerBeforeViewSwitchReceiver;
  // "OlExplorerDeactivate" event receiver.
  private OBDELIXOlExplorer_EventHandler OlExplorerDeactivateReceiver;
  // "OlExplorerSelectionChange" event receiver.
  private OBDELIXOlExplorer_EventHandler OlExplorerSelectionChangeReceiver;
  // "BeforeUninstallControls" event receiver.
  private OBDELIXUninstallControls_EventHandler BeforeUninstallControlsReceiver;
  // "AfterUninstallControls" event receiver.
  private OBDELIXUninstallControls_EventHandler AfterUninstallControlsReceiver;

  #endregion

  #region public

  /// <summary>
  /// Represents Office Add-in module.
  /// </summary>
  public OBDELIXAddinModule()
  {
    // Required for Windows.Forms.Class Composition Designer support
    InitializeComponent();
  }

  /// <summary>
  /// Removes this <see cref="OBDELIXAddinModule">OBDELIXAddinModule</see> and disposes.
  /// </summary>
  ~OBDELIXAddinModule()
  {
    // Unmanaged resources only: Dispose releases the host objects and the components
    Dispose(false);
  }

  /// <summary>
  /// Releases the resources used by the <see cref="Component">OBDELIXAddinModule</see>. 
  /// </summary>
  /// <param name="disposing">
  /// <see langword="true"/> to release both managed and unmanaged resources; 
  /// <see langword="false"/> to release only unmanaged resources. 
  /// </param>
  protected override void Dispose(bool disposing)
  {    
    // Only the disposing path reaches FinalizeComponent. The disposed flag it sets stops a second
    // Dispose(true) from running the cleanup again. With false, as passed by the finalizer, only
    // the base Installer dispose runs.
    if (disposing)
    {
      //Clean up any resources being used.
      if (!disposed)
      {
        FinalizeComponent();
      }
    }
    base.Dispose(disposing);
  }

  #endregion

  #endregion

  #region Property processing

  #region Members

  #region private
  /// <summary>
  /// Set at the very start of FinalizeComponent, before any sink is disposed, so a Dispose(true)
  /// that arrives during or after cleanup finds it true and skips the work.
  /// </summary>
  private bool disposed = false;
  /// <summary>
  /// Compared against "Excel" when startup completes; a match makes OnStartupComplete return before
  /// doing anything else.
  /// </summary>
  private string applicationName = "";
  private OBDELIXOlFolderPageCollection folderPages = null;
  private OBDELIXAddinAdditionalModuleCollection modules = null;
  /// <summary>
  /// Decides which branch OnStartupComplete takes and which sinks FinalizeComponent disposes. The
  /// initial ohaUnknown matches none of those cases, so no host-specific work runs until the host
  /// type is set.
  /// </summary>
  private OBDELIXOfficeHostApp applicationType = OBDELIXOfficeHostApp.ohaUnknown;
  /// <summary>
  /// Passed with applicationType to GetRegKey to find the add-in's key under the current user's
  /// registry hive.
  /// </summary>
  private string progID = string.Empty;
  /// <summary>
  /// Flags joined with a bitwise OR. The LoadBehavior property is stored as an int in the
  /// "LoadBehavior" value when the registry key is first created.
  /// </summary>
  private OBDELIXLoadBehavior loadBehavior = OBDELIXLoadBehavior.lbConnected | OBDELIXLoadBehavior.lbLoadAtStartup;
  private string description = "";
  private bool displayAlerts = false;
  private OBDELIXOfficeHostApp obdelixHostAppSet = OBDELIXOfficeHostApp.ohaUnknown;
  /// <summary>
  /// Starts as smFirstStart. OnStartupComplete replaces it with the mode read from the registry,
  /// and after startup it writes smNormal back if the mode is still smFirstStart.
  /// </summary>
  private OBDELIXStartMode startMode = OBDELIXStartMode.smFirstStart;
  private string pageProgID = "";
  private string pageTitle = "";
  private ImageList imageList = null;
  private string addinName = "";

  /// <summary>
  /// Lookup lists created in InitializeComponent and cleared together in FinalizeComponent.
  /// evtByName maps an events component's name to the component, and a name that is absent yields
  /// null from the SortedList indexer.
  /// </summary>
  private SortedList cmdByIndex = null;
  private SortedList cmdByName = null;
  private SortedList crlByTag = null;
  private SortedList builtInByTag = null;
  private SortedList evtByName = null;

  private bool registerForAllUsers = false;
  private string shimProgID = string.Empty;

  // "Access events" timer implementation
  private Timer acsTimer = null;
  /// <summary>
  /// Access state kept beside the timer. The object name, type, state and lock flag are reset in
  /// OnStartupComplete just before the timer is enabled, and dbLoaded is cleared when the module
  /// finalizes.
  /// </summary>
  private bool dbLoaded = false;
  private string dbFullName = "";
  private bool timerLocked = false;
  private string currentObjectName = "";
  private OBDELIXAcObjectType currentObjectType = OBDELIXAcObjectType.obdelixAcDefault;
  private OBDELIXAcObjectState currentObjectState = OBDELIXAcObjectState.acObjStateDefault;

  // "COM add-in connect" processing
  private OBDELIXConnectMode connectMode = OBDELIXConnectMode.obdelix_cm_AfterStartup;
  private OBDELIXDisconnectMode disconnectMode = OBDELIXDisconnectMode.obdelix_dm_UserClosed;

  /// <summary>
  /// One slot per public static field of OBDELIXOfficeHostApp, which for an enum means one per
  /// declared member. Adding a host type to the enum therefore grows the array.
  /// </summary>
  private Type[] obdelixControlAdapterClasses = null;

  // wizard's localization
  private CultureInfo wizardLocalization = new CultureInfo("en-US");

  #endregion

  #endregion

  #endregion

  #region Events processing

  #region events

  #region Add-in Events

  #region AddinInitialize
  /// <summary>
  /// Each public event only adds handlers to, or removes them from, its private receiver delegate.
  /// Raising code invokes that field directly and tests it for null first, because the field is
  /// null while nothing is subscribed.
  /// </summary>
  [Category("Office Add-in"), 
  Description("Occurs when the add-in is connected to the host application.")]
  public event OBDELIXEvents_EventHandler AddinInitialize
  {
    add { AddinInitializeReceiver += value; }
    remove { AddinInitializeReceiver -= value; }
  }
  #endregion

  #region AddinStartupComplete
  [Category("Office Add-in"), 
  Description("Fires when the startup of the host application is complete (after the AddInInitialize event).")]
  public event OBDELIXEvents_EventHandler AddinStartupComplete
  {
    add { AddinStartupCompleteReceiver += value; }
    remove { AddinStartupCompleteReceiver -= value; }
  }
  #endregion

  #region AddinFinalize
  [Category("Office Add-in"), 
  Description("This event fires when the add-in is disconnected from the host application, either programmatically or through the Add-in Manager.")]
  public event OBDELIXEvents_EventHandler AddinFinalize
  {
    add { AddinFinalizeReceiver += value; }
    remove { AddinFinalizeReceiver -= value; }
  }
  #endregion

  #region AddinBeginShutdown
  [Category("Office Add-in"), 
  Description("This event fires before the host application begins its unloading process.")]
  public event OBDELIXEvents_EventHandler AddinBeginShutdown
  {
    add { AddinBeginShutdownReceiver += value; }
    remove { AddinBeginShutdownReceiver -= value; }
  }
  #endregion

  #region OnError
  [Category("Office Add-in"), 
  Description("Fires when the add-in code generates an exception.")]
  public event OBDELIXError_EventHandler OnError
  {
    add { OnErrorReceiver += value; }
    remove { OnErrorReceiver -= value; }
  }
  #endregion

  #region BeforeUninstallControls
  [Category("Office Add-in"),
  Browsable(true),
  Description("")]
  public event OBDELIXUninstallControls_EventHandler BeforeUninstallControls
  {
    add { BeforeUninstallControlsReceiver += value; }
    remove { BeforeUninstallControlsReceiver -= value; }
  }
  #endregion

  #region AfterUninstallControls
  [Category("Office Add-in"),
  Browsable(true),
  Description("")]
  public event OBDELIXUninstallControls_EventHandler AfterUninstallControls
  {
    add { AfterUninstallControlsReceiver += value; }
    remove { AfterUninstallControlsReceiver -= value; }
  }
  #endregion

  #endregion

  #region Outlook Inspector Events

  #region OlNewInspector
  /// <summary>
  /// The Outlook inspector and explorer events carry Browsable(false), which hides them from the
  /// designer's property grid, while the add-in events above remain visible there.
  /// </summary>
  [Category("Outlook Inspector"),
  Browsable(false),
  Description("")]
  public event OBDELIXOlInspector_EventHandler OlNewInspector
  {
    add { OlNewInspectorReceiver += value; }
    remove { OlNewInspectorReceiver -= value; }
  }
  #endregion

  #region OlInspectorActivate
  [Category("Outlook Inspector"), 
  Browsable(false), 
  Description("")]
  public event OBDELIXOlInspector_EventHandler OlInspectorActivate
  {
    add { OlInspectorActivateReceiver += value; }
    remove { OlInspectorActivateReceiver -= value; }
  }
  #endregion

  #region OlInspectorDeactivate
  [Category("Outlook Inspector"), 
  Browsable(false), 
  Description("")]
  public event OBDELIXOlInspector_EventHandler OlInspectorDeactivate
  {
    add { OlInspectorDeactivateReceiver += value; }
    remove { OlInspectorDeactivateReceiver -= value; }
  }
  #endregion

  #region OlInspectorClose
  [Category("Outlook Inspector"), 
  Browsable(false), 
  Description("")]
  public event OBDELIXOlInspector_EventHandler OlInspectorClose
  {
    add { OlInspectorCloseReceiver += value; }
    remove { OlInspectorCloseReceiver -= value; }
  }
  #endregion

  #endregion
  
  #region Outlook Explorer Events

  #region OlNewExplorer
  [Category("Outlook Explorer"),
  Browsable(false), 
  Description("")]
  public event OBDELIXOlExplorer_EventHandler OlNewExplorer
  {
    add { OlNewExplorerReceiver += value; }
    remove { OlNewExplorerReceiver -= value; }
  }
  #endregion

  #region OlExplorerActivate
  [Category("Outlook Explorer"), 
  Browsable(false), 
  Description("")]
  public event OBDELIXOlExplorer_EventHandler OlExplorerActivate
  {
    add { OlExplorerActivateReceiver += value; }
    remove { OlExplorerActivateReceiver -= value; }
  }
  #endregion
  
  #region OlExplorerFolderSwitch
  [Category("Outlook Explorer"), 
  Browsable(false), 
  Description("")]
  public event OBDELIXOlExplorer_EventHandler OlExplorerFolderSwitch
  {
    add { OlExplorerFolderSwitchReceiver += value; }
    remove { OlExplorerFolderSwitchReceiver -= value; }
  }
  #endregion
  
  #region OlExplorerClose
  [Category("Outlook Explorer"), 
  Browsable(false), 
  Description("")]
  public event OBDELIXOlExplorer_EventHandler OlExplorerClose
  {
    add { OlExplorerCloseReceiver += value; }
    remove { OlExplorerCloseReceiver -= value; }
  }
  #endregion
  
  #region OlExplorerBeforeFolderSwitch
  /// <summary>
  /// This event and OlExplorerBeforeViewSwitch have their own delegate types; the other explorer
  /// events share OBDELIXOlExplorer_EventHandler.
  /// </summary>
  [Category("Outlook Explorer"), 
  Browsable(false),
  Description("")]
  public event OBDELIXOlExplorerBeforeFolderSwitch_EventHandler OlExplorerBeforeFolderSwitch
  {
    add { OlExplorerBeforeFolderSwitchReceiver += value; }
    remove { OlExplorerBeforeFolderSwitchReceiver -= value; }
  }
  #endregion
  
  #region OlExplorerViewSwitch
  [Category("Outlook Explorer"), 
  Browsable(false), 
  Description("")]
  public event OBDELIXOlExplorer_EventHandler OlExplorerViewSwitch
  {
    add { OlExplorerViewSwitchReceiver += value; }
    remove { OlExplorerViewSwitchReceiver -= value; }
  }
  #endregion

  #region OlExplorerBeforeViewSwitch
  [Category("Outlook Explorer"), 
  Browsable(false), 
  Description("")]
  public event OBDELIXOlExplorerBeforeViewSwitch_EventHandler OlExplorerBeforeViewSwitch
  {
    add { OlExplorerBeforeViewSwitchReceiver += value; }
    remove { OlExplorerBeforeViewSwitchReceiver -= value; }
  }
  #endregion
  
  #region OlExplorerDeactivate
  [Category("Outlook Explorer"), 
  Browsable(false), 
  Description("")]
  public event OBDELIXOlExplorer_EventHandler OlExplorerDeactivate
  {
    add { OlExplorerDeactivateReceiver += value; }
    remove { OlExplorerDeactivateReceiver -= value; }
  }
  #endregion
  
  #region OlExplorerSelectionChange
  [Category("Outlook Explorer"), 
  Browsable(false), 
  Description("")]
  public event OBDELIXOlExplorer_EventHandler OlExplorerSelectionChange
  {
    add { OlExplorerSelectionChangeReceiver += value; }
    remove { OlExplorerSelectionChangeReceiver -= value; }
  }
  #endregion

  #endregion

  #endregion

  #endregion

  #region Event processing methods

  #region private

  /// <summary>
  /// Runs from the constructor, so every collection and lookup list exists before FinalizeComponent
  /// clears them. The Access timer is created disabled with a 250 ms interval and ticks into
  /// AccessTick. It starts only when OnStartupComplete finds an Access host.
  /// </summary>
  private void InitializeComponent()
  {
    folderPages = new OBDELIXOlFolderPageCollection(this);
    modules = new OBDELIXAddinAdditionalModuleCollection(this);

    cmdByIndex = new SortedList();
    cmdByName = new SortedList();
    crlByTag = new SortedList();
    evtByName = new SortedList();
    builtInByTag = new SortedList();

    //
    // Access events' processing timer
    //
    acsTimer = new Timer();
    acsTimer.Enabled = false;
    acsTimer.Interval = 250;
    acsTimer.Tick += new EventHandler(AccessTick);

    obdelixControlAdapterClasses = new Type[typeof(OBDELIXOfficeHostApp).GetFields(BindingFlags.GetField | BindingFlags.Public | BindingFlags.Static).Length];
  }

  /// <summary>
  /// Tears down in a fixed order: the event sinks of the current host, then the command bars, the
  /// lookup lists, the contained components with the folder pages and additional modules, and last
  /// the host object.
  /// </summary>
  private void FinalizeComponent()
  {
    disposed = true;

    // Only the sinks belonging to the host in applicationType are disposed. Each sink is checked
    // for null because startup may have stopped before creating it.
    switch (applicationType)
    {
      case OBDELIXOfficeHostApp.ohaWord:
        if (wordEvents != null)
        {
          wordEvents.Dispose();
        }
        break;
      // The four Outlook sinks are disposed in this order: explorers, inspectors, application,
      // then namespace.
      case OBDELIXOfficeHostApp.ohaOutlook:
        if (explorersEvents != null)
        {
          explorersEvents.Dispose();
        }
        if (inspectorsEvents != null)
        {
          inspectorsEvents.Dispose();
        }
        if (outlookEvents != null)
        {
          outlookEvents.Dispose();
        }
        if (nameSpaceEvents != null)
        {
          nameSpaceEvents.Dispose();
        }
        break;
      case OBDELIXOfficeHostApp.ohaExcel:
        if (excelEvents != null)
        {
          excelEvents.Dispose();
        }
        break;
      case OBDELIXOfficeHostApp.ohaProject:
        if (projectEvents != null)
        {
          projectEvents.Dispose();
        }
        break;
      case OBDELIXOfficeHostApp.ohaPowerPoint:
        if (pptEvents != null)
        {
          pptEvents.Dispose();
        }
        break;
      case OBDELIXOfficeHostApp.ohaVisio:
        if (visioEvents != null)
        {
          visioEvents.Dispose();
        }
        break;
      case OBDELIXOfficeHostApp.ohaMapPoint:
        if (mpEvents != null)
        {
          mpEvents.Dispose();
        }
        break;
      case OBDELIXOfficeHostApp.ohaPublisher:
        if (publisherEvents != null)
        {
          publisherEvents.Dispose();
        }
        break;
      case OBDELIXOfficeHostApp.ohaFrontPage:
        if (fpEvents != null)
        {
          fpEvents.Dispose();
        }
        break;
      // Access has no sink. Turning the timer off and clearing dbLoaded stops the polling.
      case OBDELIXOfficeHostApp.ohaAccess:
        dbLoaded = false;
        acsTimer.Enabled = false;
        break;
    }

    if (icmdBars != null)
      Globals.ReleaseComObject(icmdBars);
    // Clearing the lists drops the module's references to commands, controls and event components,
    // even when their owners are disposed elsewhere.
    cmdByIndex.Clear();
    cmdByName.Clear();
    crlByTag.Clear();
    evtByName.Clear();
    builtInByTag.Clear();

    if (GetContainer() != null)
    {
      // Always disposes index 0. The loop ends because disposing a sited component removes it from
      // its container, which shrinks Count each pass. Folder pages and modules are disposed only
      // when a container exists.
      while (GetContainer().Components.Count > 0)
      {
        GetContainer().Components[0].Dispose();
      }
      folderPages.Dispose();
      modules.Dispose();
    }

    // Only Outlook and FrontPage hosts get an explicit release of the host object; the field is
    // set to null for every host.
    if (applicationObject != null)
    {
      if ((applicationType == OBDELIXOfficeHostApp.ohaOutlook)
        || (applicationType == OBDELIXOfficeHostApp.ohaFrontPage))
      {
        Globals.ReleaseComObject(applicationObject);
      }
    }
    applicationObject = null;
  }

  #endregion

  #region Extensibility.IDTExtensibility2

  /// <summary>
  /// A change to the host's add-in list needs no handling in this module.
  /// </summary>
  void IDTExtensibility2.OnAddInsUpdate(ref System.Array custom)
  {
  }

  /// <summary>
  /// Runs once the host has finished loading. It resolves the host type, reads or creates the
  /// registry settings, fetches command bars and raises AddinInitialize. It then does the
  /// host-specific setup, raises AddinStartupComplete, records that the first start is over, and
  /// connects the event sinks last. Because the sinks connect last, Outlook, Word and Excel startup
  /// events are raised by hand for the windows and documents already open.
  /// </summary>
  void IDTExtensibility2.OnStartupComplete(ref System.Array custom)
  {
    // Host Application has completed loading
    if (Globals.CompareOBDELIXStrings(applicationName, "Excel"))
      return;

    // Reached only when applicationName is not "Excel". The host type must be set here, because
    // GetRegKey and both later switches depend on it.
    SetHostApplication();

    RegistryKey registryKey = null;
    string startUpSetting;
    try
    {
      // Opened read-only. A missing value defaults to an empty string, which contains no
      // start-mode name, so startMode stays smFirstStart.
      registryKey = Registry.CurrentUser.OpenSubKey(
        GetRegKey(applicationType, progID), false);
      if (registryKey != null)
      {
        // Get our OBDELIXStartMode setting
        startUpSetting = (string)registryKey.GetValue(
          "OBDELIXStartMode", "");
        int i;
        // Names are tested in array order, and the loop stops at the first one found inside the
        // stored string. A stored value that contains two names therefore resolves to the lower
        // index.
        for (i = 0; i < Consts.obdelixStartModeNames.Length; i++)
        {
          int iPos = Globals.IndexOfOBDELIXString(startUpSetting,
            Consts.obdelixStartModeNames[i]);
          if (iPos < 0)
            continue;

          // Picks the i-th public static field of OBDELIXStartMode, so Consts.obdelixStartModeNames must
          // list names in the same order the enum declares its members. A match at index 1 selects
          // the second declared member.
          startMode = (OBDELIXStartMode)startMode.GetType().GetFields(
            BindingFlags.GetField | BindingFlags.Static |
            BindingFlags.Public)[i].GetValue(startMode);
          break;
        }

        registryKey.Close();
        registryKey = null;
      }
      else
      {
        // With no key yet, the add-in is registered for the current user. The friendly name falls
        // back to the class name when AddinName is empty, CommandLineSafe is 0, and the start mode
        // written is the first-start name.
        registryKey = Registry.CurrentUser.CreateSubKey(
          GetRegKey(applicationType, progID));
        if (registryKey != null)
        {
          registryKey.SetValue("FriendlyName", (AddinName != string.Empty ?
            AddinName : this.GetType().Name));
          registryKey.SetValue("Description", Description);
          registryKey.SetValue("CommandLineSafe", 0);
          registryKey.SetValue("LoadBehavior", (int)LoadBehavior);
          registryKey.SetValue("OBDELIXStartMode",
            Consts.obdelixStartModeNames[IndexOfStartUp(OBDELIXStartMode.smFirstStart)]);
          registryKey.Close();
        }
      }
    }
    catch (Exception exc)
    {
      // A registry failure is passed to DoError and does not stop startup; startMode keeps the
      // value it had when the failure happened.
      if (registryKey != null)
        registryKey.Close();
      DoError(exc);
    }

    // Command bars are fetched before AddinInitialize is raised, so its handlers can already use
    // them.
    CommandBarsObj = GetAppCommandBars();

    // Call AddinInitialize Event Handler
    if (AddinInitializeReceiver != null)
    {
      // The receiver is a multicast delegate. An exception from one handler ends the call, so
      // handlers later in the list do not run, and the exception goes to DoError.
      try { AddinInitializeReceiver(this, System.EventArgs.Empty); }
      catch (Exception exc) { DoError(exc); }
    }

    // Access hosts skip Install and get their events from the timer, whose state is reset first.
    // MapPoint hosts also skip Install and only register their events component. Every other host
    // calls Install.
    if (applicationType == OBDELIXOfficeHostApp.ohaAccess)
    {
      currentObjectName = "";
      currentObjectType = OBDELIXAcObjectType.obdelixAcDefault;
      currentObjectState = OBDELIXAcObjectState.acObjStateDefault;
      // Cleared before the timer is enabled, so the first tick starts unlocked.
      timerLocked = false;
      // Dispatch access events.
      acsTimer.Enabled = true;
    }
    else if (applicationType == OBDELIXOfficeHostApp.ohaMapPoint)
    {
      // Only the first OBDELIXMapPointAppEvents component is linked to this module and registered by
      // class name. The later MapPoint sink looks it up by name in evtByName.
      IComponent comp;
      // Find the MapPoint events component
      for (int i = 0; i < obdelixComponents.Components.Count; i++)
      {
        comp = obdelixComponents.Components[i];
        // Only the first OBDELIXMapPointAppEvents found is linked. If none exists, nothing is
        // registered and the MapPoint sink later receives null from evtByName.
        if (comp is OBDELIXMapPointAppEvents)
        {
          (comp as OBDELIXMapPointAppEvents).AddinModule = this;
          // Register the component by its class name
          evtByName[(comp as OBDELIXMapPointAppEvents).ClassName] = comp;
          break;
        }
      }
    }
    else
    {
      // Install Plug-In into the Host Application
      Install();
    }

    // Call AddinStartupComplete Event Handler
    if (AddinStartupCompleteReceiver != null)
    {
      try { AddinStartupCompleteReceiver(this, System.EventArgs.Empty); }
      catch (Exception exc) { DoError(exc); }
    }

    registryKey = null;
    try
    {
      // Reopened writable. Example: on a first run no key exists, so it is created with the
      // first-start name, startMode stays smFirstStart, and here the smNormal name replaces it.
      // The next start reads smNormal and leaves the value alone.
      registryKey = Registry.CurrentUser.OpenSubKey(
        GetRegKey(applicationType, progID), true);
      if (registryKey != null)
      {
        // Reset OBDELIXStartMode to smNormal
        if (startMode ==
          OBDELIXStartMode.smFirstStart)
        {
          registryKey.SetValue("OBDELIXStartMode",
            Consts.obdelixStartModeNames[IndexOfStartUp(
            OBDELIXStartMode.smNormal)]);
        }
        registryKey.Close();
      }
    }
    catch (Exception exc)
    {
      if (registryKey != null)
        registryKey.Close();
      DoError(exc);
    }

    // The sinks connect only after AddinStartupComplete. Each one receives its events component
    // from evtByName under a fixed name, and a missing name passes null.
    switch (applicationType)
    {
      case OBDELIXOfficeHostApp.ohaOutlook:
      {
        // The same events component, or null, is handed to all four Outlook sinks.
        object outlookObject = evtByName["Microsoft Outlook Events"];

        // Outlook Application Events Class Initialization and Module Forwarding
        outlookEvents = new OlApplicationEvents_SinkHelper(this);
        outlookEvents.ConnectTo(applicationObject, outlookObject);

        // Outlook Namespace Events Class Initialization and Module Forwarding
        nameSpaceEvents = new OlNameSpaceEvents_SinkHelper(this);
        nameSpaceEvents.ConnectTo(applicationObject, outlookObject);

        // Outlook Explorers Events Class Initialization and Module Forwarding
        explorersEvents = new OlExplorersEvents_SinkHelper(this);
        // The explorer that was already open before the sink connected is fetched by late binding.
        // It is passed to DoNewExplorer with a null sender so handlers see it. A failed lookup is
        // swallowed and leaves explorer null, which skips the call.
        if (explorersEvents.ConnectTo(applicationObject, outlookObject))
        {
          // Obtain active explorer from Outlook.
          object explorer = null;
          try
          {
            explorer = applicationObject.GetType().InvokeMember(
              "ActiveExplorer",
              BindingFlags.GetProperty,
              null,
              applicationObject,
              null);
          }
          catch { }

          if (explorer != null)
          {
            // Force OlExplorerEvents.NewExplorer at startup.
            explorersEvents.DoNewExplorer(null, explorer);
          }
        }

        // Outlook Inspectors Events Class Initialization and Module Forwarding
        inspectorsEvents = new OlInspectorsEvents_SinkHelper(this);
        // Does the same for inspectors: when the sink connects, an already open inspector is
        // passed to DoNewInspector, and a failed lookup is ignored.
        if (inspectorsEvents.ConnectTo(applicationObject, outlookObject))
        {
          // Obtain active Inspector from Outlook.
          object inspector = null;
          try
          {
            inspector = applicationObject.GetType().InvokeMember(
              "ActiveInspector",
              BindingFlags.GetProperty,
              null,
              applicationObject,
              null);
          }
          catch { }

          if (inspector != null)
          {
            // Force OlInspectorEvents.OlNewInspector at startup.
            inspectorsEvents.DoNewInspector(null, inspector);
          }
        }
        break;
      }
      case OBDELIXOfficeHostApp.ohaWord:
      {
        // Unlike the Outlook branch, the late-bound Word calls below have no try block, so a
        // failure there propagates out of OnStartupComplete.
        object wordObject = evtByName["Microsoft Word Events"];

        // Word Application Events Class Initialization and Module Forwarding
        wordEvents = new WordApplicationEvents_SinkHelper(this);
        wordEvents.ConnectTo(applicationObject, wordObject);

        // Forcing WordEvents.NewDocument (or WordEvents.DocumentOpen) in startup.
        // Obtaining a Documents collection.
        object documents = applicationObject.GetType().InvokeMember(
          "Documents",
          BindingFlags.GetProperty,
          null,
          applicationObject,
          null);
        // Obtaining a number of documents from the host application.
        int nDocsCount = Convert.ToInt32(documents.GetType().InvokeMember(
          "Count",
          BindingFlags.GetProperty,
          null,
          documents,
          null));

        // Documents.Count > 0
        if (nDocsCount > 0)
        {
          // Obtaining current document.
          object document = applicationObject.GetType().InvokeMember(
            "ActiveDocument",
            BindingFlags.GetProperty,
            null,
            applicationObject,
            null);
          // Obtaining the Words collection of the document.
          object words = document.GetType().InvokeMember(
            "Words",
            BindingFlags.GetProperty,
            null,
            document,
            null);
          // Obtaining a number of words in the document.
          int wordscount = Convert.ToInt32(words.GetType().InvokeMember(
            "Count",
            BindingFlags.GetProperty,
            null,
            words,
            null));
          // Words.Count > 1.
          if (wordscount > 1)
          {
            // A word count above 1 counts as an opened document, and 1 or fewer as a new one. A
            // document with two words raises DocumentOpen; an empty one raises NewDocument.
            wordEvents.DoDocumentOpen(document);
          }
          // Words.Count <= 1.
          else
          {
            wordEvents.DoNewDocument(document);
          }
          // Only the Words collection is released here, after its count has been read.
          Globals.ReleaseComObject(words);
        }
        break;
      }
      case OBDELIXOfficeHostApp.ohaExcel:
      {
        // Excel Application Events Class Initialization and Module Forwarding
        object excelObject = evtByName["Microsoft Excel Events"];
        excelEvents = new ExcelApplicationEvents_SinkHelper(this);
        // Connected before the workbook count is read, so the events raised by hand below reach
        // the sink's handlers.
        excelEvents.ConnectTo(applicationObject, excelObject);

        // Forcing Excel events in startup process.
        // Obtaining a Workbook collection.
        object workbooks = applicationObject.GetType().InvokeMember(
          "Workbooks",
          BindingFlags.GetProperty,
          null,
          applicationObject,
          null);
        // Obtaining a number of workbooks from the host application.
        int nWorkbooksCount = Convert.ToInt32(workbooks.GetType().InvokeMember(
          "Count",
          BindingFlags.GetProperty,
          null,
          workbooks,
          null));
        // Workbooks.Count > 0
        if (nWorkbooksCount > 0)
        {
          // Obtaining Active Workbook.
          object activeWorkbook = applicationObject.GetType().InvokeMember(
            "ActiveWorkbook",
            BindingFlags.GetProperty,
            null,
            applicationObject,
            null);
          // Obtaining Active Window.
          object activeWindow = applicationObject.GetType().InvokeMember(
            "ActiveWindow",
            BindingFlags.GetProperty,
            null,
            applicationObject,
            null);
          // When at least one workbook is open, three events are raised for the active workbook in
          // this order: new workbook, workbook activate, then window activate with the active
          // window.
          excelEvents.DoNewWorkbook(activeWorkbook);
          excelEvents.DoWorkbookActivate(activeWorkbook);
          excelEvents.DoWindowActivate(activeWorkbook, activeWindow);
        }
        break;
      }
      case OBDELIXOfficeHostApp.ohaProject:
      {
        // Project Application Events Class Initialization and Module Forwarding
        projectEvents = new ProjectApplicationEvents_SinkHelper(this);
        // Project, PowerPoint, Visio, MapPoint, Publisher and FrontPage hosts only connect their
        // sink; no startup events are raised by hand for them.
        projectEvents.ConnectTo(applicationObject, evtByName["Microsoft Project Events"]);
        break;
      }
      case OBDELIXOfficeHostApp.ohaPowerPoint:
      {
        // PowerPoint Application Events Class Initialization and Module Forwarding
        pptEvents = new PowerPointApplicationEvents_SinkHelper(this);
        pptEvents.ConnectTo(applicationObject, evtByName["Microsoft PowerPoint Events"]);
        break;
      }
      case OBDELIXOfficeHostApp.ohaVisio:
      {
        // Visio Application Events Class Initialization and Module Forwarding
        visioEvents = new VisioApplicationEvents_SinkHelper(this);
        visioEvents.ConnectTo(applicationObject, evtByName["Microsoft Visio Events"]);
        break;
      }
      case OBDELIXOfficeHostApp.ohaMapPoint:
      {
        // MapPoint Application Events Class Initialization and Module Forwarding
        mpEvents = new MapPointApplicationEvents_SinkHelper(this);
        // Finds a component only if the ClassName registered in the MapPoint branch above equals
        // this key.
        mpEvents.ConnectTo(applicationObject, evtByName["Microsoft MapPoint Events"]);
        break;
      }
      case OBDELIXOfficeHostApp.ohaPublisher:
      {
        // Publisher Application Events Class Initialization and Module Forwarding
        publisherEvents = new PublisherApplicationEvents_SinkHelper(this);
        publisherEvents.ConnectTo(applicationObject, evtByName["Microsoft Publisher Events"]);
        break;
      }
      case OBDELIXOfficeHostApp.ohaFrontPage:
      {
        // FrontPage Application Events Class Initialization and Module Forwarding
        fpEvents = new FrontPageApplicationEvents_SinkHelper(this);
        fpEvents.ConnectTo(applicationObject, evtByName["Microsoft FrontPage Events"]);
        break;
      }
    }
  }

  #endregion

  #endregion
}
}
