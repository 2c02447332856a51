/*
 * Offers copying this form's content elsewhere only when the form's entities, looked up by form
 * name, include an incident record. The answer is computed once in Initialize and returned
 * unchanged by CanExecute.
 */
using Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.Actions.Complete;
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.App.Services.Records.Model.FormAction;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using System.Linq;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.Actions.StandardForm;

public class CopyToFormAction : UIFormAction
{
	/// <summary>
	/// Supplies the map from form name to the entities that form contains.
	/// </summary>
	private readonly IEntitiesProvider _entitiesProvider;

	private bool _canExecute;

	public CopyToFormAction(IEntitiesProvider entitiesProvider)
		: base(UIActionType.CopyTo)
	{
		_entitiesProvider = entitiesProvider;
	}

	public override void Initialize(IFormInternal form, IFormUpdateContext context)
	{
		base.Initialize(form, context);
		// A form name missing from the map leaves the action unavailable instead of throwing.
		if (_entitiesProvider.FormNameToEntityMap.TryGetValue(form.Name, out var value))
		{
			// One incident-record entity among several is enough; an empty entity list gives
			// false.
			_canExecute = value.Any((EntityInfo x) => x.MasterEntity == MasterEntity.Incident);
		}
		else
		{
			_canExecute = false;
		}
	}

	public override bool CanExecute()
	{
		return _canExecute;
	}
}
