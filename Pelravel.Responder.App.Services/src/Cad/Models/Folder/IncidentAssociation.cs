/*
 * Ties a folder to an incident by key, number and case numbers. Two associations compare by value,
 * so equal values count as the same association.
 */
using Pelravel.Responder.Core.DataModel.Services.Cad;

namespace Pelravel.Responder.App.Services.Cad.Models.Folder
{
    public readonly struct IncidentAssociation(
        ICadIncidentKey? incidentKey = null,
        string? incidentNumber = null,
        IReadOnlySet<string>? caseNumbers = null) : IEquatable<IncidentAssociation>
    {
        public ICadIncidentKey? IncidentKey { get; } = incidentKey;
        public string? IncidentNumber { get; } = incidentNumber;
        /// <summary>
        /// A missing set becomes an empty one here, so an instance built through the constructor
        /// never holds null.
        /// </summary>
        public IReadOnlySet<string> CaseNumbers { get; } = caseNumbers ?? new HashSet<string>();

        public static IncidentAssociation Empty => new();

        public override bool Equals(object? obj) =>
            obj is IncidentAssociation other && Equals(other);

        public bool Equals(IncidentAssociation other)
        {
            return Equals(IncidentKey, other.IncidentKey)
                   && IncidentNumber == other.IncidentNumber
                   && CaseNumbersEqual(other.CaseNumbers);
        }

        /// <summary>
        /// A default struct skips the initialisers and leaves CaseNumbers null, so null is handled
        /// here. Otherwise both sets must hold the same strings, in any order.
        /// </summary>
        private bool CaseNumbersEqual(IReadOnlySet<string>? other)
        {
            if (CaseNumbers == null)
            {
                return other == null;
            }

            return other != null && CaseNumbers.SetEquals(other);
        }

        public override int GetHashCode() => HashCode.Combine(IncidentKey, IncidentNumber);
    }
}
