/*
 * Tracks incident folders in a DynamicData SourceCache keyed by string, plus a separate orphan
 * folder.
 */
using DynamicData;
using Pelravel.Responder.App.Services.Cad.Models.Folder;
using System;
using System.Collections.Generic;

namespace Pelravel.Responder.App.Services.Cad.Services;

public interface IIncidentFolderService
{

    IOrphanFolder OrphanFolder { get; }

    SourceCache<IIncidentFolder, string> Folders { get; }

    IObservable<IIncidentFolder> SubscribeForFolder(string incidentId);

    /// <summary>
    /// Returns a collection, so one association can map to several folders.
    /// </summary>
    IReadOnlyCollection<IIncidentFolder> GetAssociatedFolders(IncidentAssociation association);
}
