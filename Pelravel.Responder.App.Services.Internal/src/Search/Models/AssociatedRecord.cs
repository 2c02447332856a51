/*
 * Holds one associated record: its document id, record type, CcRmsName, form spec, relationships,
 * label, description and the time it was associated. Every value is set in the constructor, and no
 * property has a setter.
 */
using Pelravel.Responder.App.Services.Search.Models;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms;

namespace Pelravel.Responder.App.Services.Internal.Search.Models;

public class AssociatedRecord : IAssociatedRecord
{
    public AssociatedRecord(string documentId, RecordType type, string ccRmsName, FormSpec formSpec, ICollection<string>? relationships, string? label, string? description,
        DateTimeOffset? whenAssociated)
    {
        DocumentId = documentId;
        Type = type;
        CcRmsName = ccRmsName;
        FormSpec = formSpec;
        // The relationships are copied into a new list, so later changes to the caller's
        // collection do not appear here. A null argument stays null.
        Relationships = relationships?.ToList(); //Clone
        Label = label;
        Description = description;
        WhenAssociated = whenAssociated;
    }

    public string DocumentId { get; }
    public RecordType Type { get; }
    public string CcRmsName { get; }
    public FormSpec FormSpec { get; }
    public IReadOnlyCollection<string>? Relationships { get; }
    public string? Label { get; }
    public string? Description { get; }
    public DateTimeOffset? WhenAssociated { get; }
}
