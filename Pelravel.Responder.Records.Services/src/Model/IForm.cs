using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Section;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using Pelravel.Responder.Core.Media.Syncing;
using Pelravel.Responder.Records.Services.Events;
using Pelravel.Responder.Records.Services.Model.Workflow;
using Form = Pelravel.Responder.Core.DataModel.Services.Form.Form;

namespace Pelravel.Responder.Records.Services.Model;

public interface IForm : IWorkflowBoundForm, IEditableForm, IRootNode, INode, INodeCompleteStatus, IDisposable, IEntityInfoSource, IToDoItem
{
    /// <summary>
    /// Use RECORDS ID
    /// </summary>
    string Id { get; }

    /// <summary>
    /// Use RECORDS CLIENT_ID
    /// </summary>
    string? ClientId { get; }

    /// <summary>
    /// If true, the server will take care of distributing this form to its appropriate destination.
    /// No user action is requried.
    /// </summary>
    bool IsManagedByDistribution { get; }

    /// <summary>
    /// The workflow associated with this form.
    /// Can be null for locally created, unsaved forms
    /// </summary>
    IWorkflow? Workflow { get; }

    /// <summary>
    /// The forms meta data
    /// Can be null for locally created, unsaved forms
    /// </summary>
    IFormMetaData? MetaData { get; }

    /// <summary>
    /// SaveStatus indicates the saving status of the form on the local device
    /// </summary>
    SaveStatus SaveStatus { get; }

    /// <summary>
    /// SendStatus indicates the sending status of the form on the user's account on RMSMobile -> RMWeb
    /// </summary>
    SendStatus SendStatus { get; }

    ReceiveStatus ReceiveStatus { get; }
    DeleteStatus DeleteStatus { get; }

    /// <summary>
    /// Contains information about the local status of this form and it's attachments.
    /// </summary>
    ISyncStatusSummary SyncStatusSummary { get; }
    
    /// <summary>
    /// Attachments Ids which are embedded in evidence components of this form. Should not contain Ids of evidence components.
    /// </summary>
    IEnumerable<string> AttachmentEvidenceIds { get; }

    /// <summary>
    /// Used to monitor the workflow of this form for any entity workflow that has changed.
    /// This is extremely useful for updating the form depending on when an entity is updated, such as the victim receipt.
    /// </summary>
    IFormEntityWorkflowMonitor FormEntityWorkflowMonitor { get; }

    /// <summary>
    /// Contains a list of the current sections to present to the UI.
    /// </summary>
    IReadOnlyCollection<ISection> Sections { get; }

    bool ContainsText(string textFilter);
    bool IsReadOnly();
    bool IsAnyPathEditable(params string[] paths);
    IReadOnlyList<INode> FindAllEntitySourceNodes(ISet<MasterEntity>? entityRestrictions = null);

    /// <summary>
    /// Used to check if a form contains a masterEntity field.
    /// Useful such as is used to check if a TimeClock has at least one person field to use with migrating a Person to Workflow
    /// </summary>
    /// <param name="masterEntity">masterEntity to check for</param>
    bool DoesFormContainEntity(MasterEntity masterEntity);

    /// <summary>
    /// SaveStatusChanged is used to determine if the form has been saved or if any pending changes have been made
    /// </summary>
    event EventHandler? SaveStatusChanged;

    /// <summary>
    /// SendStatusChanged is used to determine if the SendStatus has changed after a save occurs
    /// </summary>
    event EventHandler? SendStatusChanged;

    /// <summary>
    /// ReceiveStatusChanged is used to determine if the ReceiveStatus has changed after a saved occurs.
    /// </summary>
    event EventHandler? ReceiveStatusChanged;

    /// <summary>
    /// DeleteStatusChanged is used to monitor an forms deletion status for hidden deletion.
    /// </summary>
    event EventHandler? DeleteStatusChanged;

    /// <summary>
    /// EditingComplete is used to determine if the editing of the from has been completed
    /// </summary>
    event EventHandler? EditingComplete;

    /// <summary>
    /// Event is used for when the complete state, or valid state of the form has changed.
    /// </summary>
    event EventHandler? FormStateChanged;

    /// <summary>
    /// Used to listen to changes with the form ID, used for Case Numbers and FormClientIds
    /// </summary>
    event EventHandler<IdEventArgs> IdUpdated;

    /// <summary>
    /// Provides a wrapper for dealing with running action with the form being activated.
    /// This will come into play when running certain verification reports.
    /// </summary>
    T InspectWhileActivate<T>(Func<IForm, T> action);

    /// <summary>
    /// Generates a review workflow, which is only used to determine the RMS Review issues.
    /// This doesn't store the workflow of this form, and only for compile-time verification.
    /// </summary>
    IWorkflow GenerateReviewWorkflow();

    void CopyFromForm(IFormCopyInfo formCopyInfo);
    void FireAndForgetPrint();
    Task<Stream> PrintToPdfStreamAsync();

    /// <summary>
    /// Generates/Gets a base64 encoded PDF of the iFrame print report, to be sent over to the server to handle with the victim receipt.
    /// Note that we do not locally store this print report. It could be locally generated, or generated by the server via a pull from the network.
    /// </summary>
    /// <returns>A base64 string containing a PDF</returns>
    Task<string> PrintToEmbeddedPdfAsync();
}
