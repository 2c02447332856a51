/*
 * Groups a form id with that form's entity infos and a MasterEntity; the list is stored as given,
 * so later changes to it show through.
 */
namespace Pelravel.Responder.Core.Configuration.Models.Shared;

public struct FormWithEntityInfo
{
    public string FormId { get; }
    public List<EntityInfo> EntityInfo { get; }
    public MasterEntity MasterEntity { get; }

    public FormWithEntityInfo(string formId, List<EntityInfo> entityInfo, MasterEntity masterEntity)
    {
        FormId = formId;
        EntityInfo = entityInfo;
        MasterEntity = masterEntity;
    }
}
