/*
 * Defines an in-memory form, the unit the records code works on. It joins workflow binding, to-do
 * tracking and incident association from its base interfaces. A form exposes three ids, its
 * workflow and server workflow state, metadata, a sync manager, and optional online validation and
 * recall managers. It raises events when server state, id, editing state or content change.
 * Callers read sections and evidence ids, query text and path editability, find entity source
 * nodes, import workflow data, build review workflows and produce printouts.
 */
using Pelravel.Responder.App.Services.Cad.Models.Folder;
using Pelravel.Responder.App.Services.Records.Model.Workflow;
using Pelravel.Responder.App.Services.Records.Model.Workflow.Submission;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Info;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Import;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Section;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using Pelravel.Responder.Core.Media.Syncing;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Pelravel.Responder.Infrastructure.Platform.Printing.Content;
using Pelravel.Responder.App.Services.Records.Events;

namespace Pelravel.Responder.App.Services.Records.Model;

/// <summary>
/// An in-memory form representation
/// </summary>
public interface IForm : IWorkflowBoundForm, IToDoItem, IAssociateIncident
{
    /// <summary>
    /// Event raised when the workflow state of the form in the server changes
    /// </summary>
    event EventHandler ServerWorkflowStateChanged;

    /// <summary>
    /// Event raised after the form has been re-keyed
    /// </summary>
    event EventHandler<IdEventArgs> IdUpdated;

    /// <summary>
    /// Event raised when the form re-enters edit mode
    /// </summary>
    event EventHandler EditingComplete;

    /// <summary>
    /// Even raised when the state form changes from Deleted or Archived to Checked-Out
    /// </summary>
    event EventHandler FormStateChanged;

    /// <summary>
    /// Event raised when the form is updated from server
    /// </summary>
    event EventHandler FormUpdated;

    /// <summary>
    /// The server id of the form. Null if the form does not yet exist on the server.
    /// </summary>
    string Id { get; }

    /// <summary>
    /// The client id of the form.
    /// </summary>
    string ClientId { get; }

    /// <summary>
    /// The historic id of the form.
    /// </summary>
    string HistoricId { get; }

    /// <summary>
    /// The <see cref="IWorkflow"/> of the form. May be null when the form is not loaded.
    /// </summary>
     IWorkflow Workflow { get; }

    /// <summary>
    /// The workflow state of the form in the server, if is available
    /// </summary>
    WorkflowState ServerWorkflowState { get; }

    /// <summary>
    /// The <see cref="IFormInfo"/> of the form. Null if the form is unknown on the server.
    /// </summary>
    IFormInfo FormInfo { get; }

    /// <summary>
    /// The <see cref="IFormMetaData"/> of the form.
    /// </summary>
    IFormMetaData MetaData { get; }

    /// <summary>
    /// The <see cref="IOnlineValidationManager"/> pertaining to the form, or null.
    /// </summary>
    IOnlineValidationManager OnlineValidationManager { get; }

    /// <summary>
    /// The manager for managing recalling submitted forms back for edit, or null.
    /// </summary>
    IRecallManager RecallManager { get; }

    /// <summary>
    /// The metadata regarding the synchronization of the form.
    /// </summary>
    IFormSyncManager SyncManager { get; }

    /// <summary>
    /// A snapshot view of the form's syncing status to the server.
    /// </summary>
    ISyncStatusSummary SyncStatusSummary { get; }

    /// <summary>
    /// The sections of the form
    /// </summary>
    IReadOnlyCollection<ISection> Sections { get; }

    /// <summary>
    /// Evidence ids referencing any attachments in these forms
    /// </summary>
    IEnumerable<string> AttachmentEvidenceIds { get; }

    /// <summary>
    /// Options associated with tracking workflow and entity status of this form
    /// </summary>
    IFormEntityWorkflowMonitor FormEntityWorkflowMonitor { get; }

    /// <summary>
    /// Checks if the form contains any text from the set of specified paths
    /// </summary>
    /// <param name="textFilter">The text to search for</param>
    /// <returns>True if one of the specified paths contains text</returns>
    bool ContainsText(string textFilter);

    /// <summary>
    /// Checks if the form's <see cref="WorkflowState"/> indicates that the form has already been
    /// submitted and cannot be modified.
    /// </summary>
    bool IsReadOnly();

    /// <summary>
    /// Determines if any of the specified paths are editable in this form
    /// </summary>
    /// <param name="paths">The paths to check</param>
    /// <returns>True if any of the paths are editable</returns>
    bool IsAnyPathEditable(params string[] paths);

    /// <summary>
    /// Retrieves a read only list of all entity source nodes
    /// </summary>
    IReadOnlyList<ICompositeField> FindAllEntitySourceNodes(ISet<MasterEntity> entityRestrictions = null);

    /// <summary>
    /// The entity descriptions configured for this form
    /// </summary>
    IReadOnlyList<EntityInfo> GetEntityInfo();

    /// <summary>
    /// Checks if the form contains the specified entity pattern
    /// </summary>
    bool DoesFormContainEntity(MasterEntity masterEntity);

    /// <summary>
    /// Activates the form's inspect mode while the action is doing something
    /// </summary>
    /// <typeparam name="T">The return type of the action</typeparam>
    /// <param name="action">The action to execute</param>
    T InspectWhileActivate<T>(Func<IForm, T> action);

    /// <summary>
    /// Generates a transitional workflow for this form to allow showing validation messages appropriate
    /// to moving to review state
    /// </summary>
    IWorkflow GenerateReviewWorkflow();

    /// <summary>
    /// Imports the specified workflow data to the form
    /// </summary>
    /// <param name="workflowData">The workflow data to populate the workflow state from</param>
    /// <param name="formSourceData">The data to populate the form from</param>
    void ImportData(IWorkflowDataCollection workflowData, IFormSourceData formSourceData = null);
    /// <summary>
    /// Returns void, so the caller cannot await the print or see its failures through a return
    /// value.
    /// </summary>
    void FireAndForgetPrint();
    /// <summary>
    /// Awaitable counterpart that yields the output as web content for preview instead of printing
    /// it.
    /// </summary>
    Task<IWebContent> GeneratePrintPreviewAsync();
}
