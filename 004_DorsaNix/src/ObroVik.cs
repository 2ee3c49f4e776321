/*
 * Adds a toolbar to Outlook mail windows that turns an unsent message into a protected package and
 * sends that instead. AddinModule builds the toolbar (send button, template combo box, date-range
 * button) and fills the template list at startup. It checks licensing whenever a window opens and
 * shows the toolbar only on unsent mail. Per-window template and release/expiration choices live
 * in InspectorContext objects, kept in a hashtable keyed by a toolbar control's instance id. The
 * send button runs HandleSendSecure, which renders the body, builds the package through a
 * DortalixSDK template, mails it as a new item to the original recipients and deletes the
 * original; ItemSend then reports and resets the count of such sends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Reflection;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Drawing;
using Microsoft.Win32;       
using ObroVik.MSO;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace DorsaNix
{
	/// <summary>
	///   ObroVik Outlook Add-in Module
	/// </summary>
	[ProgId("DorsaNix.AddinModule")]
	[Guid("3F62886D-5B67-470E-8566-8D2C82443A54")]
    [RunInstaller(true)]
	public class AddinModule : OBDELIXAddinModule
	{
		/// <summary>
		/// Images for the toolbar buttons: button1 uses index 0 and button3 uses index 1, both from
		/// the resource stream loaded in InitializeComponent.
		/// </summary>
		private System.Windows.Forms.ImageList imageList1;
		/// <summary>
		/// Inspector toolbar holding the three controls below; it is temporary and is shown or
		/// hidden per window in obdelixOutlookEvents_InspectorActivate.
		/// </summary>
		private ObroVik.MSO.OBDELIXOlInspectorCommandBar obdelixOlInspectorCommandBar1;
		/// <summary>
		/// The send-secure button; its Click runs HandleSendSecure only when mEnabled is true.
		/// </summary>
		private ObroVik.MSO.OBDELIXCommandBarButton obdelixCommandBarButton1;
		/// <summary>
		/// Button whose caption shows the current window's release/expiration range; clicking it
		/// opens the template dialog. Its control instance id also keys the per-window contexts.
		/// </summary>
		private ObroVik.MSO.OBDELIXCommandBarButton obdelixCommandBarButton3;
		/// <summary>
		/// Template list filled from RMCTemplateMgr at startup; AffirmInspectorContext copies its
		/// text into the window's context.
		/// </summary>
		private ObroVik.MSO.OBDELIXCommandBarComboBox obdelixCommandBarComboBox1;
		/// <summary>
		/// Outlook application events: NewInspector refreshes licensing, InspectorActivate sets up
		/// the toolbar, and ItemSend reports the send count.
		/// </summary>
		private ObroVik.MSO.OBDELIXOutlookAppEvents obdelixOutlookEvents;

		// A couple of shortcuts:
		private int pInspectorID
		{
			get
			{
				// The InstanceId of the control behind obdelixCommandBarButton3 is the key into
				// mInspectorContext, so a context belongs to whichever control instance is current
				// when this is read.
				Microsoft.Office.Core.CommandBarButton cb = obdelixCommandBarButton3.ControlObj as Microsoft.Office.Core.CommandBarButton;

				return cb.InstanceId;
			}
		}

		/// <summary>
		/// Context of the window that last ran HandleSendSecure; the send reads the author,
		/// template and dates from it.
		/// </summary>
		private InspectorContext mCurrentSettings = null;
		/// <summary>
		/// Stays false until a NewInspector event finds a license; it gates the send button and the
		/// toolbar's Enabled state.
		/// </summary>
		private bool mEnabled = false;
		/// <summary>
		/// Number of secure messages sent since the last ItemSend event, which reports it and
		/// resets it to zero.
		/// </summary>
		private int mSecureSendCount = 0;

		/// <summary>
		/// Maps pInspectorID to InspectorContext; AffirmInspectorContext creates entries lazily and
		/// only DeleteInspectorContext removes them.
		/// </summary>
		private System.Collections.Hashtable mInspectorContext = new System.Collections.Hashtable();

		#region Required by ObroVik

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components; 

		public AddinModule(System.ComponentModel.IContainer container) : base()
		{
			// Registering with the supplied container lets it dispose this module along with its
			// other components.
			container.Add(this);
			InitializeComponent();

            // Perform other custom initialization here...
			CustomInit();
		}

		// This constructor for ObroVik internal use only
		public AddinModule()
		{
			// Same order as the other constructor: the controls must exist before CustomInit
			// writes their text.
			InitializeComponent();

			// Perform other custom initialization here...
			CustomInit();
		}

		/// <summary>
		/// Replaces the English literals set in InitializeComponent with strings looked up by key
		/// in DortalixSDK.Blather, so it must run after InitializeComponent. Button3's caption is
		/// not set here because each inspector activation rebuilds it from the context.
		/// </summary>
		public void CustomInit()
		{
			AddinName = DortalixSDK.Blather.String( "OLAddinName" );

			obdelixOlInspectorCommandBar1.CommandBarName = DortalixSDK.Blather.String( "OLToolbarName" );

			obdelixCommandBarButton1.Caption = DortalixSDK.Blather.String( "OLAddinSendButtonText" );
			obdelixCommandBarButton1.TooltipText = DortalixSDK.Blather.String( "OLAddinSendButtonTooltip" );
	        
			obdelixCommandBarComboBox1.TooltipText = DortalixSDK.Blather.String( "OLAddinTemplateDropdownTooltip" );
			obdelixCommandBarButton3.TooltipText = DortalixSDK.Blather.String( "OLAddinCalendarButtonTooltip" );
		}

		/// <summary>
		/// Creates the toolbar, its three controls and the image list, and wires Click, Change and
		/// the Outlook application events to the handlers below. It also sets the module name, the
		/// shim ProgID and Outlook as the only supported host. All controls are marked Temporary.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			// Note: This is not managed by the Microsoft Visual Studio .NET. Do not rename it!
			System.Resources.ResourceManager resources = new 
				System.Resources.ResourceManager(typeof(AddinModule));
			this.obdelixOlInspectorCommandBar1 = new ObroVik.MSO.OBDELIXOlInspectorCommandBar(this.components);
			this.obdelixCommandBarButton1 = new ObroVik.MSO.OBDELIXCommandBarButton(this.components);
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.obdelixCommandBarComboBox1 = new ObroVik.MSO.OBDELIXCommandBarComboBox(this.components);
			this.obdelixCommandBarButton3 = new ObroVik.MSO.OBDELIXCommandBarButton(this.components);
			this.obdelixOutlookEvents = new ObroVik.MSO.OBDELIXOutlookAppEvents(this.components);
			// 
			// obdelixOlInspectorCommandBar1
			// 
			this.obdelixOlInspectorCommandBar1.CommandBarName = "Dortalix Email Toolbar";
			this.obdelixOlInspectorCommandBar1.CommandBarTag = "39922725-0f13-4326-8f8f-5ae17e330775";
			this.obdelixOlInspectorCommandBar1.Controls.Add(this.obdelixCommandBarButton1);
			this.obdelixOlInspectorCommandBar1.Controls.Add(this.obdelixCommandBarComboBox1);
			this.obdelixOlInspectorCommandBar1.Controls.Add(this.obdelixCommandBarButton3);
			this.obdelixOlInspectorCommandBar1.Position = ObroVik.MSO.OBDELIXMsoBarPosition.obdelixMsoBarTop;
			this.obdelixOlInspectorCommandBar1.Temporary = true;
			this.obdelixOlInspectorCommandBar1.UpdateCounter = 6;
			// 
			// obdelixCommandBarButton1
			// 
			this.obdelixCommandBarButton1.Caption = "Send Secure";
			this.obdelixCommandBarButton1.ControlTag = "583f175b-26e0-4389-8356-502b7c6cc70e";
			this.obdelixCommandBarButton1.Image = 0;
			this.obdelixCommandBarButton1.ImageList = this.imageList1;
			this.obdelixCommandBarButton1.ImageTransparentColor = System.Drawing.Color.Lime;
			this.obdelixCommandBarButton1.Style = ObroVik.MSO.OBDELIXMsoButtonStyle.obdelixMsoButtonIconAndCaption;
			this.obdelixCommandBarButton1.Temporary = true;
			this.obdelixCommandBarButton1.UpdateCounter = 8;
			this.obdelixCommandBarButton1.Click += new ObroVik.MSO.OBDELIXClick_EventHandler(this.obdelixCommandBarButton1_Click);
			// 
			// imageList1
			// 
			this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// obdelixCommandBarComboBox1
			// 
			this.obdelixCommandBarComboBox1.ControlTag = "9963bc22-0c0c-4698-aabf-3a4108464fc4";
			this.obdelixCommandBarComboBox1.Temporary = true;
			this.obdelixCommandBarComboBox1.UpdateCounter = 11;
			this.obdelixCommandBarComboBox1.Width = 160;
			this.obdelixCommandBarComboBox1.Change += new ObroVik.MSO.OBDELIXChange_EventHandler(this.obdelixCommandBarComboBox1_Change);
			// 
			// obdelixCommandBarButton3
			// 
			this.obdelixCommandBarButton3.Caption = "Today to 12/1/05";
			this.obdelixCommandBarButton3.ControlTag = "c988cae9-7e5d-4d08-a1f7-44ac567fa0f4";
			this.obdelixCommandBarButton3.Image = 1;
			this.obdelixCommandBarButton3.ImageList = this.imageList1;
			this.obdelixCommandBarButton3.ImageTransparentColor = System.Drawing.Color.Transparent;
			this.obdelixCommandBarButton3.Style = ObroVik.MSO.OBDELIXMsoButtonStyle.obdelixMsoButtonIconAndCaption;
			this.obdelixCommandBarButton3.Temporary = true;
			this.obdelixCommandBarButton3.UpdateCounter = 7;
			this.obdelixCommandBarButton3.Click += new ObroVik.MSO.OBDELIXClick_EventHandler(this.obdelixCommandBarButton3_Click);
			// 
			// obdelixOutlookEvents
			// 
			this.obdelixOutlookEvents.InspectorActivate += new ObroVik.MSO.OBDELIXOlInspector_EventHandler(this.obdelixOutlookEvents_InspectorActivate);
			this.obdelixOutlookEvents.ItemSend += new ObroVik.MSO.OBDELIXOlItemSend_EventHandler(this.obdelixOutlookEvents_ItemSend);
			this.obdelixOutlookEvents.NewInspector += new ObroVik.MSO.OBDELIXOlInspector_EventHandler(this.obdelixOutlookEvents_NewInspector);
			// 
			// OBDELIXAddinModule
			// 
			this.AddinName = "DorsaNix";
			this.ShimProgID = "DorsaNixShim.Proxy";
			this.SupportedApps = ObroVik.MSO.OBDELIXOfficeHostApp.ohaOutlook;
			this.AddinInitialize +=
				new ObroVik.MSO.OBDELIXEvents_EventHandler(AddinModule_AddinInitialize);
			this.AddinFinalize +=
				new ObroVik.MSO.OBDELIXEvents_EventHandler(AddinModule_AddinFinalize);
		}
		
		public override System.ComponentModel.IContainer GetContainer()
		{
			// Returns the designer container, creating an empty one if none exists yet, so callers
			// never get null.
			if(null == components)
			{
				components = new System.ComponentModel.Container();
			}
			return components;
		}
		#region ObroVik automatic code

		// Required by ObroVik - do not modify
		// the methods within this region

		[System.Runtime.InteropServices.ComRegisterFunctionAttribute()]
		public static void AddinRegister(System.Type t)
		{
			// .NET invokes this when the assembly is registered for COM; it delegates to the base
			// class registration.
			OBDELIXRegister(t);
		}
		
		[System.Runtime.InteropServices.ComUnregisterFunctionAttribute()]
		public static void AddinUnregister(System.Type t)
		{
			// Counterpart that runs on COM unregistration.
			OBDELIXUnregister(t);
		}

		public override void UninstallControls()
		{
			// Only forwards to the base class.
			base.UninstallControls();
		}
		#endregion
		#endregion

	/// We need a context per inspector window.  We need to initialize this on new inspectors
	/// and muck with it on various inspector events...
	private InspectorContext AffirmInspectorContext()
	{
		// Looks up the current window's context by control instance id. The result is null when
		// the key is absent or the stored value is not an InspectorContext.
		InspectorContext context = mInspectorContext[pInspectorID] as InspectorContext;

		if( null == context )
		{
			context = new InspectorContext();
			mInspectorContext[pInspectorID] = context;
		}

		// This runs on every call, not just on creation, so the context always takes the template
		// shown in the combo box. obdelixCommandBarButton3_Click writes the dialog's choice after
		// calling this.
		context.mTemplateName = obdelixCommandBarComboBox1.Text;

		return context;
	}

	private void DeleteInspectorContext()
	{
		// An absent key is skipped; the method does nothing else with the context.
		if( mInspectorContext.Contains( pInspectorID ) )
		{
			mInspectorContext.Remove( pInspectorID );
		}
	}

	/// <summary>
	/// Converts the active unsent mail into a package and sends it as a new message. It returns
	/// false without sending in these cases: the host is not Outlook, the window is not mail, the
	/// user cancels the alias prompt, there are no recipients, no template can be created, the user
	/// declines a warning, or a limited license exceeds the size limit. Otherwise the original is
	/// saved, closed and deleted, and the method returns true. Exceptions propagate to the click
	/// handler.
	/// </summary>
	public bool HandleSendSecure()
    	{
		Outlook.Application  application      = HostApplication as Outlook.Application;
		if( null == application )
		{
		    DortalixSDK.DebugLog.WriteLine( "Not Outlook - abort." );
		    return false;
		}

		// Get the current inspector and item:
		Outlook.Inspector inspector = application.ActiveInspector();
		// A non-mail item in the active window, such as an appointment, ends the send here.
		if( ( null == inspector ) || ( false == ( inspector.CurrentItem is Outlook.MailItem ) ) )
		{
		    DortalixSDK.DebugLog.WriteLine( "Not mail inspector - abort." );
		    return false;
		}

		Outlook.MailItem mailItem = inspector.CurrentItem as Outlook.MailItem;
		if( null == mailItem )
		{
		    DortalixSDK.DebugLog.WriteLine( "No mail item - abort." );
		    return false;
		}


		// Grab current context and execute.
		DortalixSDK.DebugLog.WriteLine( "Affirming current inspector context..." );
		// Stores the combo box's template in the context and keeps that context in
		// mCurrentSettings for the rest of the send.
		mCurrentSettings = AffirmInspectorContext();

	    	// If the mail item is dirty, force save it now.  We do this here so we have the best chance
	    	// of being able to find our author recipient in later checks - either sender name or email...
    		DortalixSDK.DebugLog.WriteLine( "Force save the mail..." );
	    	mailItem.Save();

	    	// If we can derive the sender's email address, do so:
	    	mCurrentSettings.mAuthorEmail = DortalixSDK.Utility.GetSenderAddress(mailItem);
	    	DortalixSDK.DebugLog.WriteLine("Author email address: {0}", mCurrentSettings.mAuthorEmail);

	        // When the sender address is not among the licensed aliases, the user must pick one
	        // from pEmailAliasNameList; Cancel aborts before anything is built.
	        if (false == DortalixSDK.LicenseClientAPI.pSingle.HasEmailAlias(mCurrentSettings.mAuthorEmail))
	        {
	            string msg;
	            DortalixSDK.DebugLog.WriteLine("No match for author email address could be found!");
	            DortalixSDK.DebugLog.WriteLine("Prompting user for new email address.");

	            msg = "You do not have a license for the e-mail address: "
	                + mCurrentSettings.mAuthorEmail + Environment.NewLine
	                + "You must have a valid e-mail license to create an ECC file." + Environment.NewLine
	                + "Please select an e-mail address from the list of valid licenses on this system and continue."
	                + Environment.NewLine + Environment.NewLine;
	            
	            LicensePrompt aliasPrompt = new LicensePrompt();
	            DialogResult result = aliasPrompt.Show(msg, DortalixSDK.LicenseClientAPI.pSingle.pEmailAliasNameList);
	            
	            if (result == DialogResult.Cancel)
	            {
	                return false;
	            }
	            else
	            {
	                // set new email account
	                mCurrentSettings.mAuthorEmail = aliasPrompt.SelectedEmailAddress;
	                DortalixSDK.DebugLog.WriteLine("Author email address is now: {0}", mCurrentSettings.mAuthorEmail);
	            }
	        }

		// Check the recipient list:
		if( 0 == mailItem.Recipients.Count )
		{
		    // This check runs after the save and the license prompt, so an empty message has
		    // already been saved.
		    DortalixSDK.DebugLog.WriteLine( "No recipients - abort." );
		    DortalixSDK.MessageManager.Error( DortalixSDK.Blather.String( "OLAddinNoRecipients" ) );
		    return false;
		}

		// We need the template object up front:
		DortalixSDK.aRMCTemplate template = DortalixSDK.RMCTemplateMgr.pSingle.CreateTemplate( mCurrentSettings.mTemplateName );

		// CreateTemplate receives the name from the combo box or the template dialog; null means
		// no template could be made for it.
		if( null == template )
		{
		    DortalixSDK.MessageManager.Error( DortalixSDK.Blather.String( "OLAddinNoValidTemplate" ) );
		    return false;
		}

		bool attachmentExists = false;
		bool unrenderableAttachmentExists = false;
		bool eccAttachmentExists = false;

		// This first pass only classifies attachments. Outlook collections are 1-based, hence 1 to
		// Count. Each attachment falls into exactly one class: .ecc by extension
		// (case-insensitive), renderable per FileInfoUtil, or other.
		for( int i = 1; i <= mailItem.Attachments.Count; i++)
		{
		    string path = DortalixSDK.Utility.GetAttachmentPath ( mailItem.Attachments.Item( i ) );
		    if( path.EndsWith(".ecc", StringComparison.OrdinalIgnoreCase ) )
		    {
			eccAttachmentExists = true;
		    }
		    else if( DortalixSDK.FileInfoUtil.IsRenderableFileType( path ) )
		    {
			attachmentExists = true;
		    }
		    else
		    {
			unrenderableAttachmentExists = true;
		    }
		}

		// Warn about having attachments - for now we are doing this whether we are configured to check for attachments or not:
		if( attachmentExists || unrenderableAttachmentExists )
		{
		    // A limited license warns about any attachment, renderable or not. The unrenderable
		    // check below applies only to full licenses whose template asks for it.
		    if( DortalixSDK.LicenseClientAPI.pSingle.IsLimited() )
		    {
			if( DialogResult.OK != DortalixSDK.MessageManager.Confirm( DortalixSDK.Blather.String( "OLAddinLimitedNoAttachmentsCaption" ), 
									   DortalixSDK.Blather.String( "OLAddinLimitedNoAttachments" ) ) )
			{
			    return false;
			}
		    }
		    else if( template.pShouldCheckForUnrenderableFiles )
		    {
			// Check if we might have attached some unrenderable files - if so let the user know that 
			// it might be bad:
			if( unrenderableAttachmentExists )
			{
			    if( DialogResult.OK != DortalixSDK.MessageManager.Confirm( DortalixSDK.Blather.String( "OLAddinUnrenderableFiles" ) ) )
			    {
				return false;
			    }
			}
		    }
		}

		// Existing .ecc attachments are not packaged; they are attached unchanged to the outgoing
		// mail later.
		if( eccAttachmentExists )
		{
		    // Warn user that we have attached some RMCs - we can't handle this properly:
		    if( DialogResult.OK != DortalixSDK.MessageManager.Confirm( DortalixSDK.Blather.String( "OLAddinAttachedECCs" ) ) )
		    {
			return false;
		    }
		}

		// Build the recipients list:
		System.Collections.IList to  = DortalixSDK.Utility.GetRecipients( mailItem );
		// Recipient lists come from the original mail before CreateRMC, which starts the package
		// with the author address and the two group names.
		System.Collections.IList bcc = DortalixSDK.Utility.GetBCCRecipients( mailItem );

		template.CreateRMC( mCurrentSettings.mAuthorEmail, DortalixSDK.Blather.String( "OLAddinAuthorsGroup" ), DortalixSDK.Blather.String( "OLAddinRecipientsGroup" ) );
		template.AddRecipients( to, bcc );

		// Build a list of attached documents:
		System.Collections.IList files = new System.Collections.ArrayList();

		// This second pass collects the package files and skips .ecc files. When the template does
		// not check renderability, every other file is taken; when it does, only renderable ones
		// are. Example: with attachments a, b and c.ecc, checking on and only a renderable, files
		// holds just a.
		for( int i = 1; i <= mailItem.Attachments.Count; i++ )
		{
		    string path = DortalixSDK.Utility.GetAttachmentPath ( mailItem.Attachments.Item( i ) );

		    if( true == path.EndsWith(".ecc", StringComparison.OrdinalIgnoreCase ) )
		    {
			continue;
		    }

		    if( false == template.pShouldCheckForUnrenderableFiles || DortalixSDK.FileInfoUtil.IsRenderableFileType( path ) )
		    {
			files.Add( path );
			DortalixSDK.DebugLog.WriteLine( "    Attachment: {0}", path );
		    }
		}

		// If this isn't an embedded Word editor, then print a progress dialog so user knows that something is
		// happening.  If it is embedded, don't, because that will force it to close and that's bad.
		if( false == inspector.IsWordMail() )
		{
		    // The dialog is shown before the slow attachment and render steps. It is closed again
		    // after rendering, or by the click handler after an early return.
		    DortalixSDK.MessageManager.PrintDialog();
		}

		// When limited we don't want to add anything to the RMC
		if( false == DortalixSDK.LicenseClientAPI.pSingle.IsLimited() )
		{
		    // With a limited license the file list is built but never added to the package.
		    template.AddAttachments( DortalixSDK.Blather.String( "OLAddinAttachmentsFolder" ), files, null );
		}

		// Temp folder plus a localized file name. SaveEmailBody may return a different path, and
		// the rest of the method uses that returned path.
		string emailPath = System.IO.Path.GetFullPath( System.IO.Path.GetTempPath() + DortalixSDK.Blather.String( "OLAddinMessageName" ) );

		// Save the contents of the email message via the current inspector format:
		emailPath = DortalixSDK.Utility.SaveEmailBody( inspector, mailItem, emailPath );
		DortalixSDK.DebugLog.WriteLine( "Email path: {0}", emailPath );

		if( DortalixSDK.LicenseClientAPI.pSingle.IsLimited() )
		{
			// Refuse emails over the licensed size limit
			System.IO.FileInfo fi = new System.IO.FileInfo(emailPath);
			// Size of the saved body, compared against the license limit in bytes; the limit is
			// also passed into the caption string.
			long len = fi.Length;
            if (len > DortalixSDK.LicenseClientAPI.pSingle.GetFileSizeLimitInBytes())
            {
                DortalixSDK.MessageManager.Notify(DortalixSDK.Blather.String("OLAddinLimitedEmailOverSizeLimitCaption", DortalixSDK.LicenseClientAPI.pSingle.GetFileSizeLimitInBytes()),
                                        DortalixSDK.Blather.String("OLAddinLimitedEmailOverSizeLimit"));
                return false;
            }
		}

		// For Special Char fix
		DortalixSDK.Utility.FixDates( emailPath );

		// The rendered output sits beside the saved body with only the extension changed, and both
		// are deleted together later.
		string finalPath = System.IO.Path.ChangeExtension( emailPath, "nan" );
		DortalixSDK.DebugLog.WriteLine( "Rendered email path: {0}", finalPath );

		// Set up the renderer
		ESS.Rendering.PDFRenderer renderer = new ESS.Rendering.PDFRenderer( emailPath );

		// Render it:
		renderer.PrintToFile( finalPath );

		if( false == inspector.IsWordMail() )
		{
		    DortalixSDK.MessageManager.PrintDialogClose();
		}

		// Add the main message:
		template.AddMainMessage( finalPath );
		// Now set rights:
		template.SetRights();
		// Unused dates become DateTime.MinValue and DateTime.MaxValue, giving an open-ended range
		// (see InspectorContext).
		template.SetTimingRights( mCurrentSettings.GetReleaseDate(),
					  mCurrentSettings.GetExpirationDate(),
					  "No Rights",
					  template.pName,
					  "No Rights" );
		// Get a temp path:
		string eccPath = System.IO.Path.GetTempPath() + DortalixSDK.Blather.String( "OLAddinEmailECCName" );

		DortalixSDK.DebugLog.WriteLine( "Saving RMC: {0}", eccPath );

	if( false == inspector.IsWordMail() )
	{
	    // Like the print dialog above, the progress meter appears only outside Word-based editors.
	    DortalixSDK.MessageManager.startProgressMeter();
	}

		// Write out the new RMC:
		template.SaveRMC( eccPath );

		DortalixSDK.DebugLog.WriteLine( "Deleting rendered email." );
		// The temp body and its render are no longer needed once SaveRMC has written the package.
		// Delete failures are ignored so the send continues.
		try
		{
		    System.IO.File.Delete( emailPath );
		    System.IO.File.Delete( finalPath );
		}
		catch
		{
		}

		// Create a new email and shove in the attachments:
		DortalixSDK.DebugLog.WriteLine( "Creating new email." );

		// Missing.Value fills the optional COM parameters of Attachments.Add.
		object missing = System.Reflection.Missing.Value;
		Outlook.MailItem newItem		= application.CreateItem( Outlook.OlItemType.olMailItem ) as Outlook.MailItem;

		DortalixSDK.DebugLog.WriteLine( "Adding recipients." );

		// Copy recipients from the old email:
		// This preserves the recip order - So Sender no longer is always the 
		// 1st recip in the list.
		Redemption.SafeMailItem safe = new Redemption.SafeMailItem();
		// Recipients are read from the original item through the SafeMailItem wrapper rather than
		// directly.
		safe.Item = mailItem;
		foreach ( Redemption.SafeRecipient recip in safe.Recipients )
		{
			// The type is cast back so To, CC and BCC recipients keep their kind on the new
			// message; the originator entry is dropped.
			Outlook.OlMailRecipientType rtype = (Outlook.OlMailRecipientType)recip.Type;
			DortalixSDK.DebugLog.WriteLine("Recipient Address: {0}", recip.Address);
			if ( rtype == Outlook.OlMailRecipientType.olOriginator )
			{
				DortalixSDK.DebugLog.WriteLine("Recipient is sender, so skip.");
			}
			else
			{
				Outlook.Recipient or = newItem.Recipients.Add(recip.Address);
                or.Type = (int)rtype;
			}
		}

		DortalixSDK.DebugLog.WriteLine( "Subject: {0}", mailItem.Subject );
		newItem.Subject = mailItem.Subject;

		DortalixSDK.DebugLog.WriteLine( "Adding message body..." );
		// The new mail carries none of the original text. Its body comes from EmailMessageBody,
		// which is given the author address as a hex string.
		newItem.Body = DortalixSDK.Utility.EmailMessageBody( DortalixSDK.HexConvert.StringToHexStr( mCurrentSettings.mAuthorEmail ) );

		DortalixSDK.DebugLog.WriteLine( "Attaching RMC: {0}", eccPath );
		// The package is always the first attachment; pre-existing .ecc files follow in their
		// original order.
		newItem.Attachments.Add( eccPath, missing, missing, missing );

		DortalixSDK.DebugLog.WriteLine( "Build lists of attachments..." );

		for( int i = 1; i <= mailItem.Attachments.Count; i++ )
		{
			string attachedPath = DortalixSDK.Utility.GetAttachmentPath ( mailItem.Attachments.Item( i ) );
			if( attachedPath.EndsWith(".ecc", StringComparison.OrdinalIgnoreCase ) ) // add any .ecc-type attachments to output
			{
				DortalixSDK.DebugLog.WriteLine( "    Attaching add'l RMC: {0}", attachedPath );
				newItem.Attachments.Add( attachedPath, missing, missing, missing );
			}
		}

		DortalixSDK.DebugLog.WriteLine( "Saving new mail item." );
		newItem.Save();
		// The count goes up after Save and before Send, so it already includes this message if
		// obdelixOutlookEvents_ItemSend runs during Send.
		mSecureSendCount++;

		DortalixSDK.DebugLog.WriteLine( "Sending mail." );
		newItem.Send();

		// The package was copied into the sent mail, so its temp file can go (best-effort).
		try
		{
		    System.IO.File.Delete( eccPath );
		}
		catch
		{
		}

		// mailItem.Close() crashes if we embed the editor,
		// so we call Close on the inspector window instead
		DortalixSDK.DebugLog.WriteLine( "Closing original mail inspector." );
		// Closing with save stores the original once more just before Delete removes it.
		inspector.Close( Outlook.OlInspectorClose.olSave );

		DortalixSDK.DebugLog.WriteLine( "Deleting the original mail." );
		// The original is deleted only after the new mail has been sent; an exception at any
		// earlier step leaves it in place.
		mailItem.Delete();

		DortalixSDK.DebugLog.WriteLine( "And we're done." );

		return true;
    }

	/// <summary>
	/// True only in an Outlook host, for a window showing a MailItem that has not been sent, such
	/// as a message being composed.
	/// </summary>
	public bool QualifyInspector( Outlook.Inspector inspector )
	{
		Outlook.Application  application      = HostApplication as Outlook.Application;
		if( null == application )
		{
			return false;
		}

		if( ( null == inspector ) || ( false == ( inspector.CurrentItem is Outlook.MailItem ) ) )
		{
			return false;
		}

		Outlook.MailItem mailItem = inspector.CurrentItem as Outlook.MailItem;

		if( mailItem.Sent )
		{
			return false;
		}

		return true;
	}

	private void SelectTemplate( string templateName )
	{
		// Finds the 1-based position of templateName in the combo box. The counter goes up before
		// the comparison, so a match on the first item gives 1, matching the ListIndex numbering
		// used in InspectorActivate. Without a match, cnt ends at the item count and the last item
		// is selected; with no items it stays 0.
		int cnt = 0;
		foreach( string template in obdelixCommandBarComboBox1.Items )
		{
			cnt++;
			// string.Compare with two arguments is case-sensitive and culture-sensitive.
			if( 0 == string.Compare( template, templateName ) )
			{
			    break;
			}
		}

		obdelixCommandBarComboBox1.ListIndex = cnt;
	}

#region Event Handlers
	private void AddinModule_AddinFinalize(object sender, System.EventArgs e)
	{
	        try
	        {
			// The log is closed first. Any exception, from here or from the collections, is
			// swallowed so shutdown continues.
			DortalixSDK.DebugLog.Close();
			// get rid of Word, etc.:
			System.GC.WaitForPendingFinalizers();
			// Two collect-and-finalize rounds: objects released by finalizers in the first round
			// become collectable in the second. This lets COM objects held by the add-in be freed
			// before the host exits.
			System.GC.Collect();
			System.GC.WaitForPendingFinalizers();
			System.GC.Collect();
		}
		catch
		{
		}
	}

	private void AddinModule_AddinInitialize(object sender, System.EventArgs e)
	{
		try
		{
			// In any other host the combo box stays empty and the library is not initialized.
			Microsoft.Office.Interop.Outlook.Application application = HostApplication as Microsoft.Office.Interop.Outlook.Application;

			if( null == application)
			{			
				return;
			}
			
			
			// We are Outlook!
				
			DortalixSDK.DortalixCommandLibInit.Init();
			// The log opened here is closed in AddinModule_AddinFinalize.
			DortalixSDK.DebugLog.Open();

			foreach ( string templateName in DortalixSDK.RMCTemplateMgr.pSingle.pTemplateNames )
			{
			    // Items are appended in the order pTemplateNames gives, and that order decides
			    // which template InspectorActivate selects first.
			    obdelixCommandBarComboBox1.Items.Add( templateName );
			}
		}
		catch
		{
		}
	}

	private void obdelixCommandBarButton1_Click(object sender)
	{
	 try
	 {
	        DortalixSDK.DebugLog.BeginMethodEntry( "obdelixCommandBarButton1_Click ()" );
		
		// Clicks do nothing while the product is unlicensed; obdelixOutlookEvents_NewInspector
		// sets mEnabled.
		if( true == mEnabled )
		{
		    try
		    {
			// Do the damn thing - if an exception occurrs, throw a message but DO NOT PASS GO:
			HandleSendSecure();
		    }
		    catch( Exception e )
		    {
			DortalixSDK.DebugLog.WriteLine( "An exception occured:" );
			DortalixSDK.DebugLog.WriteLine( e.Message );

			// The inner catch reports the error to the user. HandleSendSecure's boolean result is
			// not used here.
			DortalixSDK.MessageManager.Exception( DortalixSDK.Blather.String( "OLAddinName" ), e.Message );
		    }
		    
		    // Dismiss the meter if it is up:
		    DortalixSDK.MessageManager.PrintDialogClose();
		}
		
		// The outer catch swallows everything, so no exception reaches the host.
		DortalixSDK.DebugLog.EndMethodEntry();
	    }
	    catch
	    {
	    }
	}

	private void obdelixCommandBarComboBox1_Change(object sender)
	{
	    try
	    {
	        // AffirmInspectorContext stores the new combo text in the window's context.
	        DortalixSDK.DebugLog.BeginMethodEntry( "obdelixCommandBarComboBox1_Change ()" );
		// I call this simply to force the current caption refresh:
		AffirmInspectorContext();

		DortalixSDK.DebugLog.EndMethodEntry();
	    }
	    catch
	    {
	    }
	}

	private void obdelixCommandBarButton3_Click(object sender)
	{
	    try
	    {
	        DortalixSDK.DebugLog.BeginMethodEntry( "obdelixCommandBarButton3_Click ()" );
		// Opens the dialog seeded from the window's context. On OK, all five values are copied
		// back, the combo box moves to the chosen template and the caption is rebuilt. On Cancel
		// only the template name changes, refreshed from the combo box.
		InspectorContext context = AffirmInspectorContext();

		DortalixSDK.TemplateDialog dlg = new DortalixSDK.TemplateDialog( obdelixCommandBarComboBox1.Text, context.mUseReleaseDate, context.mReleaseDate, context.mUseExpirationDate, context.mExpirationDate );

		if( DialogResult.OK == dlg.ShowDialog( DortalixSDK.DesktopWindow.Instance ) )
		{
		    context.mTemplateName = dlg.TemplateUsed;
		    context.mUseReleaseDate = dlg.OpenUntil;
		    context.mReleaseDate = dlg.OpenUntilValue;
		    context.mUseExpirationDate = dlg.ExpireOn;
		    context.mExpirationDate = dlg.ExpireOnValue;

		    SelectTemplate( context.mTemplateName );
		    obdelixCommandBarButton3.Caption = context.GetCaption();
		}

		DortalixSDK.DebugLog.EndMethodEntry();
	    }
	    catch
	    {
	    }
	}

	private void obdelixOutlookEvents_InspectorActivate(object sender, object inspector, string folderName)
	{
	    try
	    {
	        DortalixSDK.DebugLog.BeginMethodEntry( "obdelixOutlookEvents_InspectorActivate ()" );

		// Enabled follows the licensing result of the most recent NewInspector event.
		obdelixOlInspectorCommandBar1.Enabled = mEnabled;

		// If this inspector is qualified we need to set up the command values:
		DortalixSDK.DebugLog.WriteLine( "Attempting to qualify inspector..." );
		// Non-mail or already-sent items hide the toolbar and skip context setup.
		if( false == QualifyInspector( inspector as Outlook.Inspector ) )
		{
		    DortalixSDK.DebugLog.WriteLine( "Inspector not qualified." );
		    obdelixOlInspectorCommandBar1.Visible = false;
		    DortalixSDK.DebugLog.EndMethodEntry();
		    return;
		}
		DortalixSDK.DebugLog.WriteLine( "Inspector passed qualification." );

		InspectorContext context = AffirmInspectorContext();

		// Only a window's first activation picks a default template, so later activations keep the
		// user's choice. ListIndex 1 is the first item.
		if( false == context.mActivated )
		{
		    if( obdelixCommandBarComboBox1.ListCount > 0 )
		    {
				// Select the "first" template:
				
				obdelixCommandBarComboBox1.ListIndex = 1;
		    }

		    context.mActivated = true;
		}

		// Force a caption refresh:
		obdelixCommandBarButton3.Caption = context.GetCaption();
		
		// This should be last
		obdelixOlInspectorCommandBar1.Visible = true;
		DortalixSDK.DebugLog.EndMethodEntry();
	    }
	    catch
	    {
	    }
	}

	private void obdelixOutlookEvents_ItemSend(object sender, ObroVik.MSO.OBDELIXOlItemSendEventArgs e)
	{
	    try
	    {
	        DortalixSDK.DebugLog.BeginMethodEntry( "obdelixOutlookEvents_ItemSend ()" );

		// Reports mSecureSendCount in mode 1. The reset below happens on every sent item, secure
		// or not.
		DortalixSDK.SecureSendLog.Update( /* Just Outlook mode */ 1, mSecureSendCount );

		// Since there's no way of knowing what was sent (all we get is
		// an email msg object!), we can't attribute it to the given template source,
		// so throw it away.
		mSecureSendCount = 0;

		DortalixSDK.DebugLog.EndMethodEntry();
	    }
	    catch
	    {
	    }
	}

	private void obdelixOutlookEvents_NewInspector(object sender, object inspector, string folderName)
	{
	    try
	    {
	        DortalixSDK.DebugLog.BeginMethodEntry( "obdelixOutlookEvents_NewInspector ()" );

			DortalixSDK.DebugLog.WriteLine("Refresh licensing info...");
			// Licensing is re-read for every new window, so a license change applies without
			// restarting Outlook.
			DortalixSDK.LicenseClientAPI.pSingle.Init();

			bool licensed = true;
			if ( false == DortalixSDK.LicenseClientAPI.pSingle.IsLicensed() )
			{
				DortalixSDK.DebugLog.WriteLine("Product not licensed.");
				licensed = false;
			}
			else
			{
				DortalixSDK.DebugLog.WriteLine("Product is licensed.");
			}

			// An exception from Init or IsLicensed leaves mEnabled at its previous value.
			mEnabled = licensed;

			DortalixSDK.DebugLog.EndMethodEntry();
	    }
	    catch
	    {
	    }
	}
#endregion
	};

	/// <summary>
	/// It's a context that we keep per inspector...
	/// </summary>
	public class InspectorContext
	{
		/// <summary>
		/// Set on the first qualified activation, so the default template is chosen once per
		/// window.
		/// </summary>
		public bool mActivated = false;

		/// <summary>
		/// Defaults: the release date is used and the expiration date is not.
		/// </summary>
		public bool mUseReleaseDate = true;
		public bool mUseExpirationDate = false;

		public DateTime mReleaseDate;
		public DateTime mExpirationDate;

		public string mTemplateName;
		public string mAuthorEmail;

		/// <summary>
		/// Release defaults to now and expiration to one month later. While mUseExpirationDate is
		/// false, the expiration only seeds the dialog.
		/// </summary>
		public InspectorContext()
		{
			mReleaseDate = DateTime.Now;
			mExpirationDate = mReleaseDate.AddMonths( 1 );
		}

		/// <summary>
		/// Builds "release, separator, expiration". Each side is a localized "none" or "today"
		/// string, or the date formatted as MM/dd/yy. Example: release today with expiration off
		/// gives the OLAddinReleaseDateIsToday string, then a space, the OLAddinTimeToTime string
		/// and a space, then the OLAddinNoExpirationDate string.
		/// </summary>
		public string GetCaption()
		{
			System.IO.StringWriter sw = new System.IO.StringWriter();

			string dateFormat = "MM/dd/yy";

			if( false == mUseReleaseDate )
			{
				sw.Write( DortalixSDK.Blather.String( "OLAddinNoReleaseDate" ) );
			}
			else
			{
				// The comparison is at date precision, so a release time earlier today still shows
				// as today.
				if( DortalixSDK.TimeMgr.IsEqual( mReleaseDate, DateTime.Today, DortalixSDK.TimeMgr.ePrecision.eDate ) )
				{
					sw.Write( DortalixSDK.Blather.String( "OLAddinReleaseDateIsToday" ) );
				}
				else
				{
					sw.Write( mReleaseDate.ToString( dateFormat ) );
				}
			}

			sw.Write( " {0} ", DortalixSDK.Blather.String( "OLAddinTimeToTime" ) );

			if( false == mUseExpirationDate )
			{
				sw.Write( DortalixSDK.Blather.String( "OLAddinNoExpirationDate" ) );
			}
			else
			{
				if( DortalixSDK.TimeMgr.IsEqual( mExpirationDate, DateTime.Today, DortalixSDK.TimeMgr.ePrecision.eDate ) )
				{
					sw.Write( DortalixSDK.Blather.String( "OLAddinExpirationDateIsToday" ) );
				}
				else
				{
					sw.Write( mExpirationDate.ToString( dateFormat ) );
				}
			}

			return sw.ToString();
		}

		/// <summary>
		/// MaxValue stands for no expiration when passed to SetTimingRights.
		/// </summary>
		public DateTime GetExpirationDate()
		{
			if( true == mUseExpirationDate )
			{
				return mExpirationDate;
			}

			return DateTime.MaxValue;
		}
		/// <summary>
		/// MinValue stands for no release restriction when passed to SetTimingRights.
		/// </summary>
		public DateTime GetReleaseDate()
		{
			if( true == mUseReleaseDate )
			{
				return mReleaseDate;
			}

			return DateTime.MinValue;
		}
	};
}
