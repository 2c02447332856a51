/*
 * Wraps a set of built fields as the unit status form and converts it to and from a
 * UnitStatusUpdate. Both directions go through the base form's generic value mapping, so each
 * field's binding path decides where its value lands in the DTO.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Cad.Models.Forms;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Forms;

public class UnitStatusForm : BaseCadForm<UnitStatusUpdate>, ICadUnitStatusForm
{
	public UnitStatusForm(ILogger<UnitStatusForm> logger, ICadFormContextInternal formContext, IIdentifiableSpec identifier, IReadOnlyCollection<IInternalField> children, IFormBehaviours? behaviours = null)
		: base(logger, formContext, identifier, children, behaviours)
	{
	}

	/// <summary>
	/// The field is found by name, not by position, and this returns null when no top-level choice
	/// field is named statusKey.
	/// </summary>
	public IChoiceField? StatusField => Children.OfType<IChoiceField>()
		.FirstOrDefault(x => x.Name == UnitStatusFormBindings.StatusFieldName);

	public override UnitStatusUpdate ToDto()
	{
		return ToValue<UnitStatusUpdate>();
	}

	public override void LoadFromDto(UnitStatusUpdate dto)
	{
		LoadFromValue(dto);
	}
}
