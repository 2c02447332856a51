/*
 * UI action of type CopyTo that can execute only when the form's name maps to entity info that
 * includes an Incident entity.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Records.Services.Model;
using Pelravel.Responder.Records.Services.Model.FormAction;

namespace Pelravel.Responder.Records.Services.Internal.Model.Form.Workflow.Actions;

public class CopyToFormAction : UIFormAction
{
    private readonly IEntitiesProvider _entitiesProvider;
    private bool _canExecute;

    public CopyToFormAction(IEntitiesProvider entitiesProvider) : base(UIActionType.CopyTo)
        => _entitiesProvider = entitiesProvider;

    public override void Initialize(IFormInternal form, IFormUpdateContext context)
    {
        base.Initialize(form, context);
        // The result is fixed at initialization. An unknown form name, or a mapping with no
        // Incident entity, gives false.
        _canExecute = _entitiesProvider.FormNameToEntityMap.TryGetValue(form.Name, out var entityInfos)
            ? entityInfos.Any(x => x.MasterEntity == MasterEntity.Incident)
            : false;
    }

    protected override bool CanExecute(IFormUpdateContext context)
    {
        return _canExecute;
    }
}
