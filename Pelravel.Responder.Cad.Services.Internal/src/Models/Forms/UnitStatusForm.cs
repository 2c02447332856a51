/*
 * A form holding a unit status update, built from child fields and converted to and from
 * UnitStatusUpdate by the base class's generic ToValue and LoadFromValue.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Cad.Services.Models.Forms;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Forms;

public class UnitStatusForm : BaseCadForm<UnitStatusUpdate>, ICadUnitStatusForm
{
    public UnitStatusForm(ILogger<UnitStatusForm> logger, ICadFormContextInternal formContext,
        IIdentifiableSpec identifier, IReadOnlyCollection<IInternalField> children, IFormBehaviours? behaviours = null)
        : base(logger, formContext, identifier, children, behaviours)
    {
    }

    /// <summary>
    /// Finds the status choice among the direct children by the "statusKey" name. It is null when
    /// no such choice field exists, and the first match wins if several share the name.
    /// </summary>
    public IChoiceField? StatusField =>
        Children.OfType<IChoiceField>().FirstOrDefault(x => x.Name == UnitStatusFormBindings.StatusFieldName);

    public override UnitStatusUpdate ToDto()
    {
        return ToValue<UnitStatusUpdate>();
    }

    public override void LoadFromDto(UnitStatusUpdate dto)
    {
        LoadFromValue(dto);
    }
}
