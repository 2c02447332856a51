/*
 * Routes forms, searches and notes to every incident folder whose incident key, incident number or
 * any case number matches the item's association, falling back to the orphan folder when none
 * matches. The six public methods only choose which cache of a folder to touch. AddToFolders and
 * RemoveFromFolders do the matching against the three lookups kept by the base collection, and
 * GetFolders runs the same matching to return the folders themselves.
 */
using DynamicData;
using Pelravel.Responder.App.Services.Internal.Records.Model.Form;
using Pelravel.Responder.App.Services.Cad.Models.Folder;
using Pelravel.Responder.App.Services.Internal.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Search.Models;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Folders;

public class IncidentFolders : BaseAssociationsCollection<IncidentFolder, ICadIncidentInternal>
{
    public void AddFormToFolders(BaseIncidentAssociation<IFormInternal> association, OrphanFolder orphanFolder)
    {
        AddToFolders(association, (folder, form) => folder.Forms.AddOrUpdate(form), form => orphanFolder.Forms.AddOrUpdate(form));
    }

    public void AddSearchToFolders(BaseIncidentAssociation<ISearch> association, OrphanFolder orphanFolder)
    {
        AddToFolders(association, (folder, search) => folder.Searches.AddOrUpdate(search), search => orphanFolder.Searches.AddOrUpdate(search));
    }

    public void AddNoteToFolders(NoteAssociation association, OrphanFolder orphanFolder)
    {
        AddToFolders(association, (folder, note) => folder.Notes.AddOrUpdate(note), note => orphanFolder.Notes.AddOrUpdate(note));
    }

    public void RemoveFormFromFolders(BaseIncidentAssociation<IFormInternal> association, OrphanFolder orphanFolder)
    {
        RemoveFromFolders(association, (folder, id) => folder.Forms.Remove(id), id => orphanFolder.Forms.Remove(id));
    }

    public void RemoveSearchFromFolders(BaseIncidentAssociation<ISearch> association, OrphanFolder orphanFolder)
    {
        RemoveFromFolders(association, (folder, id) => folder.Searches.Remove(id), id => orphanFolder.Searches.Remove(id));
    }

    public void RemoveNoteFromFolders(NoteAssociation association, OrphanFolder orphanFolder)
    {
        RemoveFromFolders(association, (folder, id) => folder.Notes.Remove(id), id => orphanFolder.Notes.Remove(id));
    }

    private void AddToFolders<T>(
        BaseIncidentAssociation<T> association,
        Action<IncidentFolder, T> addAction,
        Action<T> orphanAction)
        where T : IAssociateIncident
        
    {
        // Any match sets this to false, so the item reaches the orphan folder only when no lookup
        // found a folder. Example: number "N1" matches nothing but case "C1" matches one folder,
        // so the item goes to that folder and not to the orphan folder.
        var noFolder = true;

        var incidentAssociation = association.IncidentAssociation;
        {
            // A folder that matches on more than one key gets the item once per match; AddOrUpdate
            // on the same key leaves a single entry.
            if (incidentAssociation.IncidentKey is not null && RecordsByIncidentKey.TryGetValue(incidentAssociation.IncidentKey, out var incidentFolders))
            {
                incidentFolders.ForEach(folder => addAction(folder, association.AssociatedObject));
                noFolder = false;
            }

            // Null and empty incident numbers are skipped, unlike the key, which is skipped only
            // when null.
            if (!string.IsNullOrEmpty(incidentAssociation.IncidentNumber) && RecordsByIncidentNumber.TryGetValue(incidentAssociation.IncidentNumber, out var incidentNumberFolders))
            {
                incidentNumberFolders.ForEach(folder => addAction(folder, association.AssociatedObject));
                noFolder = false;
            }

            if (incidentAssociation.CaseNumbers is not null)
            {
                // Empty case numbers are skipped, and each remaining one is looked up on its own.
                foreach (var caseNumber in incidentAssociation.CaseNumbers.Where(x => !string.IsNullOrEmpty(x)))
                {
                    if (RecordsByCaseNumber.TryGetValue(caseNumber, out var caseNumberFolders))
                    {
                        caseNumberFolders.ForEach(folder => addAction(folder, association.AssociatedObject));
                        noFolder = false;
                    }
                }
            }
        }

        if (noFolder)
        {
            orphanAction(association.AssociatedObject);
        }
    }

    /// <summary>
    /// Removes by the association's Id from every folder matched by the association's current keys.
    /// </summary>
    private void RemoveFromFolders<T>(BaseIncidentAssociation<T> association,
        Action<IncidentFolder, string> removeAction,
        Action<string> orphanAction)
        where T : IAssociateIncident
    {
        var incidentAssociation = association.IncidentAssociation;
        {
            if (incidentAssociation.IncidentKey is not null && RecordsByIncidentKey.TryGetValue(incidentAssociation.IncidentKey, out var incidentFolders))
            {
                incidentFolders.ForEach(folder => removeAction(folder, association.Id));
            }

            if (!string.IsNullOrEmpty(incidentAssociation.IncidentNumber) && RecordsByIncidentNumber.TryGetValue(incidentAssociation.IncidentNumber, out var incidentNumberFolders))
            {
                incidentNumberFolders.ForEach(folder => removeAction(folder, association.Id));
            }

            if (incidentAssociation.CaseNumbers is not null)
            {
                foreach (var caseNumber in incidentAssociation.CaseNumbers.Where(x => !string.IsNullOrEmpty(x)))
                {
                    if (RecordsByCaseNumber.TryGetValue(caseNumber, out var caseNumberFolders))
                    {
                        caseNumberFolders.ForEach(folder => removeAction(folder, association.Id));
                    }
                }
            }
        }

        // Runs whether or not a folder matched, since the item may have been filed as an orphan;
        // removing an absent key from a SourceCache does nothing.
        orphanAction(association.Id);
    }

    /// <summary>
    /// Same matching as AddToFolders, but returns the folders instead of filing into them; returns
    /// an empty collection when nothing matches.
    /// </summary>
    public IReadOnlyCollection<IIncidentFolder> GetFolders(IncidentAssociation association)
    {
        // Keyed by folder Id and filled with TryAdd, so a folder found through several keys
        // appears only once.
        var folders = new Dictionary<string, IIncidentFolder>();

        if (association.IncidentKey is not null && RecordsByIncidentKey.TryGetValue(association.IncidentKey, out var incidentFolders))
        {
            incidentFolders.ForEach(folder => folders.TryAdd(folder.Id, folder));
        }

        if (!string.IsNullOrEmpty(association.IncidentNumber) && RecordsByIncidentNumber.TryGetValue(association.IncidentNumber, out var incidentNumberFolders))
        {
            incidentNumberFolders.ForEach(folder => folders.TryAdd(folder.Id, folder));
        }

        if (association.CaseNumbers is not null)
        {
            foreach (var caseNumber in association.CaseNumbers.Where(x => !string.IsNullOrEmpty(x)))
            {
                if (RecordsByCaseNumber.TryGetValue(caseNumber, out var caseNumberFolders))
                {
                    caseNumberFolders.ForEach(folder => folders.TryAdd(folder.Id, folder));
                }
            }
        }

        return folders.Values;
    }
}
