/*
 * Declares the handler types for the thirteen events BusinessRelation raises: a Before and an
 * After type for each of add, edit and delete on master and on detail, plus one for internal
 * exceptions. Before types take BeforeConfirmedEventArgs so subscribers can cancel a change; After
 * types take AfterConfirmedEventArgs with the model's result; the exception type takes
 * BusinessRelationExceptionEventArgs.
 */
namespace App.BusinessController
{
using System;
using Framework.Lib.Entity;
using Framework.baInterfaces;
    
//Master......................................................
    public delegate void MasterBeforeAddConfirmedEventHandler(object sender, BeforeConfirmedEventArgs e);
    public delegate void MasterBeforeEditConfirmedEventHandler(object sender, BeforeConfirmedEventArgs e);
    public delegate void MasterBeforeDeleteConfirmedEventHandler(object sender, BeforeConfirmedEventArgs e);

    /// <summary>
    /// Master and detail handlers of the same kind share one signature, so a single method can
    /// subscribe to both.
    /// </summary>
    public delegate void MasterAfterAddConfirmedEventHandler(object sender, AfterConfirmedEventArgs e);
    public delegate void MasterAfterEditConfirmedEventHandler(object sender, AfterConfirmedEventArgs e);
    public delegate void MasterAfterDeleteConfirmedEventHandler(object sender, AfterConfirmedEventArgs e);

//Detail......................................................
    public delegate void DetailBeforeAddConfirmedEventHandler(object sender, BeforeConfirmedEventArgs e);
    public delegate void DetailBeforeEditConfirmedEventHandler(object sender, BeforeConfirmedEventArgs e);
    public delegate void DetailBeforeDeleteConfirmedEventHandler(object sender, BeforeConfirmedEventArgs e);

    public delegate void DetailAfterAddConfirmedEventHandler(object sender, AfterConfirmedEventArgs e);
    public delegate void DetailAfterEditConfirmedEventHandler(object sender, AfterConfirmedEventArgs e);
    public delegate void DetailAfterDeleteConfirmedEventHandler(object sender, AfterConfirmedEventArgs e);

//Internal Exception..........................................
    public delegate void BusinessRelationExceptionEventHandler(object sender, BusinessRelationExceptionEventArgs e);
}
