/*
 * Describes a record linked to a search result. Each record is typed as a document or one of the
 * entity kinds and carries the form spec used to show it, its relationship names and an optional
 * time of association.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms;

namespace Pelravel.Responder.App.Services.Search.Models;

public enum RecordType
{
    Document,
    Person,
    Vehicle,
    Organization,
    Property,
    None,
}

public interface IAssociatedRecord
{
    string DocumentId { get; }
    RecordType Type { get; }
    string CcRmsName { get; }
    FormSpec FormSpec { get; }
    IReadOnlyCollection<string> Relationships { get; }
    string Label { get; }
    string Description { get; }
    DateTimeOffset? WhenAssociated { get; }
}
