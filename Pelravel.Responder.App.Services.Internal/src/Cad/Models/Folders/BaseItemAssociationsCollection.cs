/*
 * Moves indexed associations between an incident folder and the orphan folder. It looks up the
 * incident folder's key, number and case numbers in the indexes kept by
 * BaseAssociationsCollection. Subclasses supply the actual add and remove operations for their
 * association type.
 */
using Pelravel.Responder.App.Services.Cad.Models.Folder;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Folders
{
    public abstract class BaseItemAssociationsCollection<TAssociation, T> : BaseAssociationsCollection<TAssociation, T>
        where TAssociation : BaseIncidentAssociation<T>
        where T : IAssociateIncident
    {
        /// <summary>
        /// Receives a whole index list at a time and is called once per matching key, so one
        /// association can be passed more than once.
        /// </summary>
        protected abstract void AddToFolder(BaseFolder folder, System.Collections.Generic.IEnumerable<TAssociation> items);

        protected abstract void RemoveFromFolder(BaseFolder folder, System.Collections.Generic.IEnumerable<TAssociation> items);

        /// <summary>
        /// Adopts every association linked to the folder: each match is taken out of the orphan
        /// folder first and then added to the folder. Each key type is checked independently, so an
        /// association indexed under both the incident key and the incident number is moved twice.
        /// </summary>
        public void AddAssociationsToFolder(IncidentFolder folder, OrphanFolder orphanFolder)
        {
            var associations = folder.IncidentAssociation;

            if (associations.IncidentKey != null && RecordsByIncidentKey.TryGetValue(associations.IncidentKey, out var details))
            {
                this.RemoveFromFolder(orphanFolder, details);
                this.AddToFolder(folder, details);
            }

            // Empty numbers are skipped, matching Add, which never indexes them.
            if (!string.IsNullOrEmpty(associations.IncidentNumber) && RecordsByIncidentNumber.TryGetValue(associations.IncidentNumber, out var incidentDetails))
            {
                this.RemoveFromFolder(orphanFolder, incidentDetails);
                this.AddToFolder(folder, incidentDetails);
            }

            if (associations.CaseNumbers != null)
            {
                foreach (var number in associations.CaseNumbers)
                {
                    if (RecordsByCaseNumber.TryGetValue(number, out var caseNumberDetails))
                    {
                        this.RemoveFromFolder(orphanFolder, caseNumberDetails);
                        this.AddToFolder(folder, caseNumberDetails);
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors AddAssociationsToFolder: matches are taken out of the folder and placed in the
        /// orphan folder, using the same key checks in the same order.
        /// </summary>
        public void RemoveAndOrphanAssociations(IncidentFolder folder, OrphanFolder orphanFolder)
        {
            if (folder.IncidentAssociation.IncidentKey != null && RecordsByIncidentKey.TryGetValue(folder.IncidentAssociation.IncidentKey, out var details))
            {
                this.RemoveFromFolder(folder, details);
                this.AddToFolder(orphanFolder, details);
            }

            if (!string.IsNullOrEmpty(folder.IncidentAssociation.IncidentNumber) && RecordsByIncidentNumber.TryGetValue(folder.IncidentAssociation.IncidentNumber, out var incidentDetails))
            {
                this.RemoveFromFolder(folder, incidentDetails);
                this.AddToFolder(orphanFolder, incidentDetails);
            }

            if (folder.IncidentAssociation.CaseNumbers != null)
            {
                foreach (var number in folder.IncidentAssociation.CaseNumbers)
                {
                    if (RecordsByCaseNumber.TryGetValue(number, out var caseNumberDetails))
                    {
                        this.RemoveFromFolder(folder, caseNumberDetails);
                        this.AddToFolder(orphanFolder, caseNumberDetails);
                    }
                }
            }
        }
    }
}
