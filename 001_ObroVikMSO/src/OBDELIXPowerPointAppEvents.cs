/*
 * Exposes PowerPoint application-level notifications as .NET events on a designer component, and
 * raises them through internal Do* methods, one per event. Each Do* method does nothing when its
 * event has no subscribers. Otherwise it invokes the handlers inside a try block and passes any
 * exception to AddinModule.DoError, so the exception does not leave the method. The before-action
 * methods wrap the host object and the current cancel flag in an OBDELIXHostBeforeActionEventArgs
 * and let handlers change its Cancel property. They then write that value back through the ref
 * parameter, so the caller sees the decision.
 */
namespace ObroVik.MSO
{
#region usings

using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;

#endregion

/// <summary>
/// Represents the set of Microsoft PowerPoint Application Automation Events. 
/// </summary>
/// <remarks>
/// <para>
/// This component allows you to subscribe to various Microsoft PowerPoint application-level events.
/// Handler exceptions are reported and do not propagate to the host.
/// </para>
/// </remarks>
[ToolboxItem(false)]
[DesignTimeVisible(true)]
[ComVisible(false)]
[ToolboxBitmap(typeof(OBDELIXPowerPointAppEvents), "PowerPoint.bmp")]
public class OBDELIXPowerPointAppEvents : OBDELIXBaseAppEvents
{
#region Designer generated code

    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.Container components = null;

    /// <summary>
    /// Designer constructor: registers the component with the given container, which must not be
    /// null because Add is called on it directly, so disposing that container also disposes this
    /// component; then runs the same initialization as the parameterless constructor.
    /// </summary>
    public OBDELIXPowerPointAppEvents(System.ComponentModel.IContainer container)
    {
        ///
        /// Required for Windows.Forms Class Composition Designer support
        ///
        container.Add(this);
        InitializeComponent();
    }

    /// <summary>
    /// Used when the component is created in code; nothing here registers it with a container for
    /// disposal.
    /// </summary>
    public OBDELIXPowerPointAppEvents()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Only allocates the private components container; no event wiring happens here, so every
    /// event starts with no subscribers.
    /// </summary>
    private void InitializeComponent()
    {
        components = new System.ComponentModel.Container();
    }
#endregion

    /// <summary>
    /// Category groups these events under Application in the designer's property grid;
    /// selection-style events hand subscribers the sender and the raw host object, typed as object.
    /// </summary>
    [Category("Application")]
    public event OBDELIXHostActiveObject_EventHandler WindowSelectionChange;

    /// <summary>
    /// Before-action events receive an args object whose Cancel a handler can set to veto the host
    /// action; see DoWindowBeforeRightClick for the flow.
    /// </summary>
    [Category("Application")]
    public event OBDELIXHostBeforeAction_EventHandler WindowBeforeRightClick;

    [Category("Application")]
    public event OBDELIXHostBeforeAction_EventHandler WindowBeforeDoubleClick;

    [Category("Application")]
    public event OBDELIXHostActiveObject_EventHandler PresentationClose;

    [Category("Application")]
    public event OBDELIXHostActiveObject_EventHandler PresentationSave;

    [Category("Application")]
    public event OBDELIXHostActiveObject_EventHandler PresentationOpen;

    [Category("Application")]
    public event OBDELIXHostActiveObject_EventHandler NewPresentation;

    [Category("Application")]
    public event OBDELIXHostActiveObject_EventHandler PresentationNewSlide;

    /// <summary>
    /// Window events carry two host objects, the presentation and its document window, in that
    /// order.
    /// </summary>
    [Category("Application")]
    public event OBDELIXHostWindow_EventHandler WindowActivate;

    [Category("Application")]
    public event OBDELIXHostWindow_EventHandler WindowDeactivate;

    [Category("Application")]
    public event OBDELIXHostActiveObject_EventHandler SlideShowBegin;

    [Category("Application")]
    public event OBDELIXHostActiveObject_EventHandler SlideShowNextBuild;

    [Category("Application")]
    public event OBDELIXHostActiveObject_EventHandler SlideShowNextSlide;

    [Category("Application")]
    public event OBDELIXHostActiveObject_EventHandler SlideShowEnd;

    [Category("Application")]
    public event OBDELIXHostActiveObject_EventHandler PresentationPrint;

    [Category("Application")]
    public event OBDELIXHostActiveObject_EventHandler SlideSelectionChanged;

    [Category("Application")]
    public event OBDELIXHostActiveObject_EventHandler ColorSchemeChanged;

    [Category("Application")]
    public event OBDELIXHostBeforeAction_EventHandler PresentationBeforeSave;

    /// <summary>
    /// Uses its own delegate type because it passes both the slide show window and the effect
    /// object.
    /// </summary>
    [Category("Application")]
    public event OBDELIXPowerPointSlideShowNextClick_EventHandler SlideShowNextClick;

    [Category("Application")]
    public event OBDELIXHostActiveObject_EventHandler AfterNewPresentation;

    [Category("Application")]
    public event OBDELIXHostActiveObject_EventHandler AfterPresentationOpen;

    /// <summary>
    /// Passes the presentation and a sync event type object, both untyped.
    /// </summary>
    [Category("Application")]
    public event OBDELIXPowerPointPresentationSync_EventHandler PresentationSync;

    /// <summary>
    /// Hidden from the property grid; overrides the base member with a fixed display name for this
    /// event set.
    /// </summary>
    [BrowsableAttribute(false)]
    public override string ClassName
	{
	    get
	    {
		    return "Microsoft PowerPoint Events";
	    }
    }

    /// <summary>
    /// Raises WindowSelectionChange with the host selection object passed through unchanged; with
    /// no subscribers the call is a no-op.
    /// </summary>
    internal void DoWindowSelectionChange(object selection)
    {
        if (this.WindowSelectionChange != null)
            try
            {
                // Handlers run in subscription order; if one throws, the later ones in the
                // invocation list are skipped and the exception goes to AddinModule.DoError
                // instead of back to the caller.
                WindowSelectionChange(this, selection);
            }
            catch (Exception inEx)
            {
                AddinModule.DoError(inEx);
            }
    }

    /// <summary>
    /// Lets handlers veto a right-click. The incoming cancel seeds the args, so a handler sees any
    /// earlier decision, and evargs.Cancel is written back after the handlers run. Example: cancel
    /// arrives false, a handler sets Cancel true, and the caller gets true.
    /// </summary>
    internal void DoWindowBeforeRightClick(object selection, ref bool cancel)
    {
        if (this.WindowBeforeRightClick != null)
            try
            {
                OBDELIXHostBeforeActionEventArgs evargs = new OBDELIXHostBeforeActionEventArgs(selection, cancel);
                // All handlers share one args object, so the last one to set Cancel wins: a
                // handler setting true followed by one setting false leaves cancel false.
                WindowBeforeRightClick(this, evargs);
                // Skipped when a handler throws, so cancel then keeps the value it had on entry
                // rather than any change a handler made.
                cancel = evargs.Cancel;
            }
            catch (Exception inEx)
            {
                AddinModule.DoError(inEx);
            }
    }

    /// <summary>
    /// Same veto flow as DoWindowBeforeRightClick, for double-clicks.
    /// </summary>
    internal void DoWindowBeforeDoubleClick(object selection, ref bool cancel)
    {
        if (this.WindowBeforeDoubleClick != null)
            try
            {
                OBDELIXHostBeforeActionEventArgs evargs = new OBDELIXHostBeforeActionEventArgs(selection, cancel);
                WindowBeforeDoubleClick(this, evargs);
                cancel = evargs.Cancel;
            }
            catch (Exception inEx)
            {
                AddinModule.DoError(inEx);
            }
    }

    /// <summary>
    /// The presentation raisers below forward the presentation object unchanged and differ only in
    /// which event they invoke.
    /// </summary>
    internal void DoPresentationClose(object presentation)
    {
        if (this.PresentationClose != null)
            try
            {
                PresentationClose(this, presentation);
            }
            catch (Exception inEx)
            {
                AddinModule.DoError(inEx);
            }
    }

    internal void DoPresentationSave(object presentation)
    {
        if (this.PresentationSave != null)
            try
            {
                PresentationSave(this, presentation);
            }
            catch (Exception inEx)
            {
                AddinModule.DoError(inEx);
            }
    }

    internal void DoPresentationOpen(object presentation)
    {
        if (this.PresentationOpen != null)
            try
            {
                PresentationOpen(this, presentation);
            }
            catch (Exception inEx)
            {
                AddinModule.DoError(inEx);
            }
    }

    internal void DoNewPresentation(object presentation)
    {
        if (this.NewPresentation != null)
            try
            {
                NewPresentation(this, presentation);
            }
            catch (Exception inEx)
            {
                AddinModule.DoError(inEx);
            }
    }

    internal void DoPresentationNewSlide(object slide)
    {
        if (this.PresentationNewSlide != null)
            try
            {
                PresentationNewSlide(this, slide);
            }
            catch (Exception inEx)
            {
                AddinModule.DoError(inEx);
            }
    }

    /// <summary>
    /// Passes presentation and window as separate arguments, matching the three-parameter window
    /// delegate.
    /// </summary>
    internal void DoWindowActivate(object presentation, object documentWindow)
    {
        if (this.WindowActivate != null)
            try
            {
                WindowActivate(this, presentation, documentWindow);
            }
            catch (Exception inEx)
            {
                AddinModule.DoError(inEx);
            }
    }

    internal void DoWindowDeactivate(object presentation, object documentWindow)
    {
        if (this.WindowDeactivate != null)
            try
            {
                WindowDeactivate(this, presentation, documentWindow);
            }
            catch (Exception inEx)
            {
                AddinModule.DoError(inEx);
            }
    }

    internal void DoSlideShowBegin(object slideShowWindow)
    {
        if (this.SlideShowBegin != null)
            try
            {
                SlideShowBegin(this, slideShowWindow);
            }
            catch (Exception inEx)
            {
                AddinModule.DoError(inEx);
            }
    }

    internal void DoSlideShowNextBuild(object slideShowWindow)
    {
        if (this.SlideShowNextBuild != null)
            try
            {
                SlideShowNextBuild(this, slideShowWindow);
            }
            catch (Exception inEx)
            {
                AddinModule.DoError(inEx);
            }
    }

    internal void DoSlideShowNextSlide(object slideShowWindow)
    {
        if (this.SlideShowNextSlide != null)
            try
            {
                SlideShowNextSlide(this, slideShowWindow);
            }
            catch (Exception inEx)
            {
                AddinModule.DoError(inEx);
            }
    }

    /// <summary>
    /// Unlike the other slide show raisers, this one receives a presentation rather than a slide
    /// show window.
    /// </summary>
    internal void DoSlideShowEnd(object presentation)
    {
        if (this.SlideShowEnd != null)
            try
            {
                SlideShowEnd(this, presentation);
            }
            catch (Exception inEx)
            {
                AddinModule.DoError(inEx);
            }
    }

    internal void DoPresentationPrint(object presentation)
    {
        if (this.PresentationPrint != null)
            try
            {
                PresentationPrint(this, presentation);
            }
            catch (Exception inEx)
            {
                AddinModule.DoError(inEx);
            }
    }

    /// <summary>
    /// Both the slide selection raiser and the color scheme raiser forward a slide range object.
    /// </summary>
    internal void DoSlideSelectionChanged(object slideRange)
    {
        if (this.SlideSelectionChanged != null)
            try
            {
                SlideSelectionChanged(this, slideRange);
            }
            catch (Exception inEx)
            {
                AddinModule.DoError(inEx);
            }
    }

    internal void DoColorSchemeChanged(object slideRange)
    {
        if (this.ColorSchemeChanged != null)
            try
            {
                ColorSchemeChanged(this, slideRange);
            }
            catch (Exception inEx)
            {
                AddinModule.DoError(inEx);
            }
    }

    /// <summary>
    /// Veto flow for saving: a handler setting Cancel true makes the caller receive true; with no
    /// subscribers cancel is left as it came in.
    /// </summary>
    internal void DoPresentationBeforeSave(object presentation, ref bool cancel)
    {
        if (this.PresentationBeforeSave != null)
            try
            {
                OBDELIXHostBeforeActionEventArgs evargs = new OBDELIXHostBeforeActionEventArgs(presentation, cancel);
                PresentationBeforeSave(this, evargs);
                cancel = evargs.Cancel;
            }
            catch (Exception inEx)
            {
                AddinModule.DoError(inEx);
            }
    }

    /// <summary>
    /// Forwards both the window and the effect to the dedicated next-click delegate.
    /// </summary>
    internal void DoSlideShowNextClick(object slideShowWindow, object effect)
    {
        if (this.SlideShowNextClick != null)
            try
            {
                SlideShowNextClick(this, slideShowWindow, effect);
            }
            catch (Exception inEx)
            {
                AddinModule.DoError(inEx);
            }
    }

    internal void DoAfterNewPresentation(object presentation)
    {
        if (this.AfterNewPresentation != null)
            try
            {
                AfterNewPresentation(this, presentation);
            }
            catch (Exception inEx)
            {
                AddinModule.DoError(inEx);
            }
    }

    internal void DoAfterPresentationOpen(object presentation)
    {
        if (this.AfterPresentationOpen != null)
            try
            {
                AfterPresentationOpen(this, presentation);
            }
            catch (Exception inEx)
            {
                AddinModule.DoError(inEx);
            }
    }

    /// <summary>
    /// The sync event type is passed through as an object without conversion.
    /// </summary>
    internal void DoPresentationSync(object presentation, object syncEventType)
    {
        if (this.PresentationSync != null)
            try
            {
                PresentationSync(this, presentation, syncEventType);
            }
            catch (Exception inEx)
            {
                // Errors from sync handlers are reported the same way as all the others and are
                // not rethrown.
                AddinModule.DoError(inEx);
            }
    }
}}
