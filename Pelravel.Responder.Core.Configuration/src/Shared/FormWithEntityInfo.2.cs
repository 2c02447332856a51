namespace Pelravel.Responder.Core.Configuration.Models.Shared;

/// <summary>
/// Provides a lookup from the ID of a form to the entity information about that form.
/// </summary>
public struct FormWithEntityInfo(string formId, List<EntityInfo> entityInfo, MasterEntity masterEntity)
{
    public string FormId { get; } = formId;
    public List<EntityInfo> EntityInfo { get; } = entityInfo;
    public MasterEntity MasterEntity { get; } = masterEntity;
}
