/*
 * Stores associations by id together with three secondary indexes, by incident key, incident
 * number and case number, each mapping a key to the list of associations that carry it.
 * AddOrUpdate and Remove keep all four dictionaries in step. BaseItemAssociationsCollection reads
 * the indexes to move associations between folders.
 */
using Pelravel.Responder.App.Services.Cad.Models.Folder;
using Pelravel.Responder.Core.DataModel.Services.Cad;
using System.Collections.Generic;
using System.Linq;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Folders
{
    public abstract class BaseAssociationsCollection<TAssociation, T> where TAssociation : BaseIncidentAssociation<T>
        where T : Responder.App.Services.Cad.Models.Folder.IAssociateIncident
    {
        protected BaseAssociationsCollection()
        {
            // Primary store keyed by association Id; each entry is also listed in every index its
            // IncidentAssociation matches.
            Associations = new Dictionary<string, TAssociation>();
            // ICadIncidentKey is used as a dictionary key here, so lookups depend on its equality
            // and hash code.
            RecordsByIncidentKey = new Dictionary<ICadIncidentKey, List<TAssociation>>();
            RecordsByIncidentNumber = new Dictionary<string, List<TAssociation>>();
            RecordsByCaseNumber = new Dictionary<string, List<TAssociation>>();
        }

        public Dictionary<string, TAssociation> Associations { get; set; }

        public Dictionary<ICadIncidentKey, List<TAssociation>> RecordsByIncidentKey { get; }

        public Dictionary<string, List<TAssociation>> RecordsByIncidentNumber { get; }

        public Dictionary<string, List<TAssociation>> RecordsByCaseNumber { get; }

        /// <summary>
        /// Removes the association from the indexes using the IncidentAssociation it was stored
        /// with, applying the same null and empty checks as Add, so every list it was put in is
        /// found. An unknown id does nothing.
        /// </summary>
        public void Remove(string id)
        {
            if (Associations.Remove(id, out var association))
            {
                IncidentAssociation associations = association.IncidentAssociation;
                if (associations.IncidentKey != null)
                {
                    RemoveRecord(RecordsByIncidentKey, associations.IncidentKey, association);
                }

                if (!string.IsNullOrEmpty(associations.IncidentNumber))
                {
                    RemoveRecord(RecordsByIncidentNumber, associations.IncidentNumber, association);
                }

                if (associations.CaseNumbers != null)
                {
                    foreach (var number in associations.CaseNumbers.Where(x => !string.IsNullOrEmpty(x)))
                    {
                        RemoveRecord(RecordsByCaseNumber, number, association);
                    }
                }
            }
        }

        /// <summary>
        /// Drops the key once its list becomes empty, so the indexes never keep empty lists and a
        /// missing key is the only form of no match.
        /// </summary>
        private static void RemoveRecord<TKey>(Dictionary<TKey, List<TAssociation>> records, TKey key, TAssociation association)
        {
            if (records.TryGetValue(key, out var list) && list.Remove(association) && list.Count == 0)
            {
                records.Remove(key);
            }
        }

        /// <summary>
        /// Replacing an association removes the stored one first, so index entries under its old
        /// keys disappear. For example, an update whose incident number changed from A to B leaves
        /// it listed only under B.
        /// </summary>
        public void AddOrUpdate(TAssociation association)
        {
            if (Associations.ContainsKey(association.Id))
            {
                Remove(association.Id);
            }

            Add(association);
        }

        /// <summary>
        /// Expects the Id not to be stored already; AddOrUpdate ensures this by removing the old
        /// entry first.
        /// </summary>
        private void Add(TAssociation association)
        {
            Associations[association.Id] = association;
            IncidentAssociation associations = association.IncidentAssociation;

            if (associations.IncidentKey != null)
            {
                if (!RecordsByIncidentKey.ContainsKey(associations.IncidentKey))
                {
                    RecordsByIncidentKey[associations.IncidentKey] = new List<TAssociation>();
                }

                RecordsByIncidentKey[associations.IncidentKey].Add(association);
            }

            if (!string.IsNullOrEmpty(associations.IncidentNumber))
            {
                if (!RecordsByIncidentNumber.ContainsKey(associations.IncidentNumber))
                {
                    RecordsByIncidentNumber[associations.IncidentNumber] = new List<TAssociation>();
                }

                RecordsByIncidentNumber[associations.IncidentNumber].Add(association);
            }

            if (associations.CaseNumbers != null)
            {
                // Null or empty case numbers are not indexed.
                foreach (var number in associations.CaseNumbers.Where(x => !string.IsNullOrEmpty(x)))
                {
                    if (!RecordsByCaseNumber.ContainsKey(number))
                    {
                        RecordsByCaseNumber[number] = new List<TAssociation>();
                    }

                    RecordsByCaseNumber[number].Add(association);
                }
            }
        }

        /// <summary>
        /// Empties the primary store and all three indexes together so that they stay consistent.
        /// </summary>
        public void Clear()
        {
            Associations.Clear();
            RecordsByIncidentKey.Clear();
            RecordsByIncidentNumber.Clear();
            RecordsByCaseNumber.Clear();
        }
    }
}
