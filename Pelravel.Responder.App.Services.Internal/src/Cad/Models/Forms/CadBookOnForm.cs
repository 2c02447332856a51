/*
 * Book-on form typed to CadBookedOnWithMonitorAreas. It finds its incident, role and monitor-area
 * fields among its children by the names in CadBookOnFormBindings. It converts the whole form to
 * and from that DTO through the base form's ToValue and LoadFromValue.
 */
using Pelravel.Responder.App.Services.Cad.Models.Forms;
using Pelravel.Responder.App.Services.Cad.Properties;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.App.Services.Cad.Models;
using Pelravel.Responder.App.Services.Internal.Cad.Models.Forms.Modes;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.App.Services.Internal.Cad.Models.Forms.Filters;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;
using Pelravel.Responder.App.Services.Internal.Cad.Models.Forms.Modes.Hidden;
using Pelravel.Responder.App.Services.Internal.Cad.Models.Forms.Calculations;
using Pelravel.Responder.App.Services.Internal.Cad.Models.Forms.Validators;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Forms;

public class CadBookOnForm(
    ILogger<CadBookOnForm> logger,
    ICadFormContextInternal formContext,
    IIdentifiableSpec identifier,
    IReadOnlyCollection<IInternalField> children,
    IFormBehaviours? behaviours = null)
    : BaseCadForm<CadBookedOnWithMonitorAreas>(logger, formContext, identifier, children, behaviours),
      ICadBookOnForm
{
    private IInternalField? _incidentField;

    private IField? _roleField;

    private IMultiselectChoiceField? _monitorAreaField;

    /// <summary>
    /// ??= caches only a match: while no child has the name, each access scans Children again.
    /// Incident needs IInternalField and monitor area needs IMultiselectChoiceField, so a
    /// same-named child of another type reads as null. RoleField accepts any child with the name.
    /// </summary>
    public IInternalField? IncidentFieldInternal => _incidentField ??= Children.OfType<IInternalField>().FirstOrDefault(x => x.Name == CadBookOnFormBindings.IncidentFieldName);

    public IField? RoleField => _roleField ??= Children.FirstOrDefault(x => x.Name == CadBookOnFormBindings.RoleFieldName);

    public IMultiselectChoiceField? MonitorAreaField => _monitorAreaField ??= Children.OfType<IMultiselectChoiceField>().FirstOrDefault(x => x.Name == CadBookOnFormBindings.MonitorAreaFieldName);

    /// <summary>
    /// The DTO type is fixed by the base class type argument, so ToDto and LoadFromDto are thin
    /// wrappers over the generic conversions.
    /// </summary>
    public override CadBookedOnWithMonitorAreas ToDto() => ToValue<CadBookedOnWithMonitorAreas>();

    public override void LoadFromDto(CadBookedOnWithMonitorAreas bookOnParams) => LoadFromValue(bookOnParams);
}
