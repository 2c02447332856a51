/*
 * Immutable IFormCopyEntityData built with a primary constructor: each property captures its
 * matching parameter once, describing the source form and the entity data to copy from it.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header;

namespace Pelravel.Responder.Core.DataModel.Services.Form.Entity;

public class
    FormCopyEntityData
    (
        string documentId,
        FormCategory formCategory,
        bool isLocal,
        string caseNumber,
        IReadOnlyList<IEntityData> entityData
    ) : IFormCopyEntityData
{
    public string DocumentId { get; } = documentId;
    public FormCategory FormCategory { get; } = formCategory;
    public bool IsLocal { get; } = isLocal;
    public string CaseNumber { get; } = caseNumber;
    /// <summary>
    /// The list reference is stored as passed, and this class adds no null check even though the
    /// interface allows null.
    /// </summary>
    public IReadOnlyList<IEntityData> EntityData { get; } = entityData;
}
