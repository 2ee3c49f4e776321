/*
 * Exposes Project application-level notifications as .NET events on a designer component, raised
 * by internal Do* methods that skip all work when their event has no subscribers. Every raiser
 * calls its handlers inside a try block and hands any exception to AddinModule.DoError, so handler
 * failures do not reach the caller. Before-action raisers pack the host object and the current
 * cancel flag into an args object, run the handlers, and copy the args' Cancel back through the
 * ref parameter. The change raisers use args that also carry the field and the new value, and the
 * save raiser's args also carry the saveAsUi flag.
 */
namespace ObroVik.MSO
{
#region usings

using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Runtime.InteropServices;

#endregion

/// <summary>
/// Represents the set of Microsoft Project Application Automation Events. 
/// </summary>
/// <remarks>
/// <para>
/// This component allows you to subscribe to various Microsoft Project application-level events.
/// Handler exceptions are reported and do not propagate to the host.
/// </para>
/// </remarks>
[ToolboxItem(false)]
[DesignTimeVisible(true)]
[ComVisible(false)]
[ToolboxBitmap(typeof(OBDELIXProjectAppEvents), "Project.bmp")]
public class OBDELIXProjectAppEvents : OBDELIXBaseAppEvents
{
    /// <summary>
    /// Category places these events under Application in the designer property grid.
    /// </summary>
    [Category("Application")]
    public event OBDELIXHostActiveObject_EventHandler NewProject;

    /// <summary>
    /// Delete, new, close and print vetoes use the generic before-action args; a handler sets
    /// Cancel to request that the host action be stopped.
    /// </summary>
    [Category("Application")]
    public event OBDELIXHostBeforeAction_EventHandler ProjectBeforeTaskDelete;

    [Category("Application")]
    public event OBDELIXHostBeforeAction_EventHandler ProjectBeforeResourceDelete;

    [Category("Application")]
    public event OBDELIXHostBeforeAction_EventHandler ProjectBeforeAssignmentDelete;

    /// <summary>
    /// Change vetoes use a separate args type that also carries the field being changed and the
    /// proposed value.
    /// </summary>
    [Category("Application")]
    public event OBDELIXProjectBeforeChange_EventHandler ProjectBeforeTaskChange;

    [Category("Application")]
    public event OBDELIXProjectBeforeChange_EventHandler ProjectBeforeResourceChange;

    [Category("Application")]
    public event OBDELIXProjectBeforeChange_EventHandler ProjectBeforeAssignmentChange;

    [Category("Application")]
    public event OBDELIXHostBeforeAction_EventHandler ProjectBeforeTaskNew;

    [Category("Application")]
    public event OBDELIXHostBeforeAction_EventHandler ProjectBeforeResourceNew;

    [Category("Application")]
    public event OBDELIXHostBeforeAction_EventHandler ProjectBeforeAssignmentNew;

    [Category("Application")]
    public event OBDELIXHostBeforeAction_EventHandler ProjectBeforeClose;

    [Category("Application")]
    public event OBDELIXHostBeforeAction_EventHandler ProjectBeforePrint;

    /// <summary>
    /// Save has its own args type so handlers also receive the saveAsUi flag passed to the raiser.
    /// </summary>
    [Category("Application")]
    public event OBDELIXHostBeforeSave_EventHandler ProjectBeforeSave;

    [Category("Application")]
    public event OBDELIXHostActiveObject_EventHandler ProjectCalculate;


    /// <summary>
    /// Designer constructor: adds the component to the container, which must not be null, so the
    /// container disposes it; then initializes.
    /// </summary>
    public OBDELIXProjectAppEvents(System.ComponentModel.IContainer container)
    {
        ///
        /// Required for Windows.Forms Class Composition Designer support
        ///
        container.Add(this);
        InitializeComponent();
    }

    /// <summary>
    /// Parameterless constructor for creation in code; nothing here registers the component with a
    /// container.
    /// </summary>
    public OBDELIXProjectAppEvents()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.Container components = null;

    #region Designer generated code

    /// <summary>
    /// Only allocates the components container; events start with no subscribers.
    /// </summary>
    private void InitializeComponent()
    {
        components = new System.ComponentModel.Container();
    }
    #endregion

    /// <summary>
    /// Hidden from the property grid; overrides the base member with a fixed display name.
    /// </summary>
    [BrowsableAttribute(false)]
    public override string ClassName
	{
	    get
	    {
		    return "Microsoft Project Events";
	    }
    }

    /// <summary>
    /// Forwards the new project object to NewProject subscribers; a no-op when there are none.
    /// </summary>
    internal void DoNewProject(object project)
    {
        if (this.NewProject != null)
            try
            {
                NewProject(this, project);
            }
            catch (Exception inEx)
            {
                AddinModule.DoError(inEx);
            }
    }

    /// <summary>
    /// Veto flow: cancel seeds evargs.Cancel, handlers may change it, and the final value is
    /// written back. Example: cancel arrives true, a handler sets Cancel false, and the caller gets
    /// false.
    /// </summary>
    internal void DoProjectBeforeTaskDelete(object task, ref bool cancel)
    {
        if (this.ProjectBeforeTaskDelete != null)
            try
            {
                OBDELIXHostBeforeActionEventArgs evargs = new OBDELIXHostBeforeActionEventArgs(task, cancel);
                ProjectBeforeTaskDelete(this, evargs);
                // Not reached if a handler throws, leaving cancel as it was on entry.
                cancel = evargs.Cancel;
            }
            catch (Exception inEx)
            {
                AddinModule.DoError(inEx);
            }
    }

    internal void DoProjectBeforeResourceDelete(object resource, ref bool cancel)
    {
        if (this.ProjectBeforeResourceDelete != null)
            try
            {
                OBDELIXHostBeforeActionEventArgs evargs = new OBDELIXHostBeforeActionEventArgs(resource, cancel);
                ProjectBeforeResourceDelete(this, evargs);
                cancel = evargs.Cancel;
            }
            catch (Exception inEx)
            {
                AddinModule.DoError(inEx);
            }
    }

    internal void DoProjectBeforeAssignmentDelete(object assignment, ref bool cancel)
    {
        if (this.ProjectBeforeAssignmentDelete != null)
            try
            {
                OBDELIXHostBeforeActionEventArgs evargs = new OBDELIXHostBeforeActionEventArgs(assignment, cancel);
                ProjectBeforeAssignmentDelete(this, evargs);
                cancel = evargs.Cancel;
            }
            catch (Exception inEx)
            {
                AddinModule.DoError(inEx);
            }
    }

    /// <summary>
    /// Builds the change args from the task, the field identifier, the proposed new value and
    /// cancel, in that order; all are passed through as untyped objects.
    /// </summary>
    internal void DoProjectBeforeTaskChange(object task, object pjField, object newVal, ref bool cancel)
    {
        if (this.ProjectBeforeTaskChange != null)
            try
            {
                OBDELIXProjectBeforeChangeEventArgs evargs = new OBDELIXProjectBeforeChangeEventArgs(task, pjField, newVal, cancel);
                ProjectBeforeTaskChange(this, evargs);
                // The args object is shared across handlers, so the last handler to set Cancel
                // decides the result.
                cancel = evargs.Cancel;
            }
            catch (Exception inEx)
            {
                AddinModule.DoError(inEx);
            }
    }

    internal void DoProjectBeforeResourceChange(object resource, object pjField, object newVal, ref bool cancel)
    {
        if (this.ProjectBeforeResourceChange != null)
            try
            {
                OBDELIXProjectBeforeChangeEventArgs evargs = new OBDELIXProjectBeforeChangeEventArgs(resource, pjField, newVal, cancel);
                ProjectBeforeResourceChange(this, evargs);
                cancel = evargs.Cancel;
            }
            catch (Exception inEx)
            {
                AddinModule.DoError(inEx);
            }
    }

    /// <summary>
    /// Assignment changes pass a pjAssignmentField instead of pjField, but into the same args type.
    /// </summary>
    internal void DoProjectBeforeAssignmentChange(object assignment, object pjAssignmentField, object newVal, ref bool cancel)
    {
        if (this.ProjectBeforeAssignmentChange != null)
            try
            {
                OBDELIXProjectBeforeChangeEventArgs evargs = new OBDELIXProjectBeforeChangeEventArgs(assignment, pjAssignmentField, newVal, cancel);
                ProjectBeforeAssignmentChange(this, evargs);
                cancel = evargs.Cancel;
            }
            catch (Exception inEx)
            {
                AddinModule.DoError(inEx);
            }
    }

    /// <summary>
    /// The task, resource and assignment creation vetoes hand the project, not the new item, to the
    /// args.
    /// </summary>
    internal void DoProjectBeforeTaskNew(object project, ref bool cancel)
    {
        if (this.ProjectBeforeTaskNew != null)
            try
            {
                OBDELIXHostBeforeActionEventArgs evargs = new OBDELIXHostBeforeActionEventArgs(project, cancel);
                ProjectBeforeTaskNew(this, evargs);
                cancel = evargs.Cancel;
            }
            catch (Exception inEx)
            {
                AddinModule.DoError(inEx);
            }
    }

    internal void DoProjectBeforeResourceNew(object project, ref bool cancel)
    {
        if (this.ProjectBeforeResourceNew != null)
            try
            {
                OBDELIXHostBeforeActionEventArgs evargs = new OBDELIXHostBeforeActionEventArgs(project, cancel);
                ProjectBeforeResourceNew(this, evargs);
                cancel = evargs.Cancel;
            }
            catch (Exception inEx)
            {
                AddinModule.DoError(inEx);
            }
    }

    internal void DoProjectBeforeAssignmentNew(object project, ref bool cancel)
    {
        if (this.ProjectBeforeAssignmentNew != null)
            try
            {
                OBDELIXHostBeforeActionEventArgs evargs = new OBDELIXHostBeforeActionEventArgs(project, cancel);
                ProjectBeforeAssignmentNew(this, evargs);
                cancel = evargs.Cancel;
            }
            catch (Exception inEx)
            {
                AddinModule.DoError(inEx);
            }
    }

    /// <summary>
    /// Close veto: with no subscribers the ref cancel is untouched.
    /// </summary>
    internal void DoProjectBeforeClose(object project, ref bool cancel)
    {
        if (this.ProjectBeforeClose != null)
            try
            {
                OBDELIXHostBeforeActionEventArgs evargs = new OBDELIXHostBeforeActionEventArgs(project, cancel);
                ProjectBeforeClose(this, evargs);
                cancel = evargs.Cancel;
            }
            catch (Exception inEx)
            {
                AddinModule.DoError(inEx);
            }
    }

    internal void DoProjectBeforePrint(object project, ref bool cancel)
    {
        if (this.ProjectBeforePrint != null)
            try
            {
                OBDELIXHostBeforeActionEventArgs evargs = new OBDELIXHostBeforeActionEventArgs(project, cancel);
                ProjectBeforePrint(this, evargs);
                cancel = evargs.Cancel;
            }
            catch (Exception inEx)
            {
                AddinModule.DoError(inEx);
            }
    }

    /// <summary>
    /// saveAsUi goes into the args by value; only Cancel flows back to the caller.
    /// </summary>
    internal void DoProjectBeforeSave(object project, bool saveAsUi, ref bool cancel)
    {
        if (this.ProjectBeforeSave != null)
            try
            {
                OBDELIXHostBeforeSaveEventArgs evargs = new OBDELIXHostBeforeSaveEventArgs(project, saveAsUi, cancel);
                ProjectBeforeSave(this, evargs);
                cancel = evargs.Cancel;
            }
            catch (Exception inEx)
            {
                AddinModule.DoError(inEx);
            }
    }

    /// <summary>
    /// Forwards the project to ProjectCalculate subscribers; handler errors are reported and not
    /// rethrown.
    /// </summary>
    internal void DoProjectCalculate(object project)
    {
        if (this.ProjectCalculate != null)
            try
            {
                ProjectCalculate(this, project);
            }
            catch (Exception inEx)
            {
                AddinModule.DoError(inEx);
            }
    }
}}
