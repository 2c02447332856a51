using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Pelravel.Responder.Core.Media.Syncing;
using Pelravel.Responder.Records.Services.Model;
using DynamicData;

namespace Pelravel.Responder.Records.Services;

/// <summary>
/// This is a temporary service, until we move to the new ModernV2 database to allow us to sync outside of the server, as it uses the newer gateway library for network calls to avoid uploading the archive,
/// which is a big ask of the server. The archive behavior will then be handled by a separate VIP call.
/// </summary>
public interface IFormsService
{
    /// <summary>
    /// Exposes a state of all local sync statuses for all forms and attachments. It will also track the sync states sent by the server.
    /// </summary>
    ISyncStatusAggregator SyncStatus { get; }
    
    /// <summary>
    /// This is used to monitor new changes to forms as we don't track changes from the server if they're not being saved locally.
    /// All forms subscribing to this service will be subscribed to the server's list of forms and workflows, which will initialize with a snapshot of the current forms and auto update with any new changes/additions.
    /// We use the servers changes to trigger them being downloaded and inserted into the repository and therefore the form service.
    /// As we sync bi-directionally this should show any changes from the offline version downloaded from the server.
    /// </summary>
    IObservable<IChangeSet<IForm, string>> ConnectToFormChanges();

    /// <summary>
    /// Gets a form by its id locally or on the server, otherwise returns null;
    /// </summary>
    IForm? GetForm(string formId);
    
    /// <summary>
    /// Creates a new form on the server with the supplied form category and id.
    /// </summary>
    Task<IForm?> GetTemporaryFormAsync(string category, string id);
    
    /// <summary>
    /// Creates an unsaved form instance with a base workflow.
    /// </summary>
    IForm CreateNewForm(string formName);
    
    /// <summary>
    /// This duplicates a form instance, based on a supplied form, with the specified sections copied over 
    /// </summary>
    IForm? DuplicateForm(IForm form, IReadOnlySet<string> sectionNames);
}
