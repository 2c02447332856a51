/*
 * Book-on form that converts between its field values and the book-on parameter DTO through the
 * base form's value mapping. It also exposes the incident and role fields, found by name among its
 * children.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Cad.Services.Models;
using Pelravel.Responder.Cad.Services.Models.Forms;
using Pelravel.Responder.Core.Configuration.Models.Agency.Book;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Impl;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form;
using AutoMapper;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Forms;

public class CadBookOnForm : BaseCadForm<CadBookOnUserParams>, ICadBookOnForm
{
    private IInternalField? _incidentField;
    private IField? _roleField;

    public CadBookOnForm(
        ILogger<CadBookOnForm> logger,
        ICadFormContextInternal formContext,
        IIdentifiableSpec identifier,
        IReadOnlyCollection<IInternalField> children,
        IFormBehaviours? behaviours = null
    ) : base(logger, formContext, identifier, children, behaviours)
    {
    }

    /// <summary>
    /// Found by name on first read and cached. A null result is not cached, so a missing field is
    /// searched for again on each read.
    /// </summary>
    public IInternalField? IncidentFieldInternal => _incidentField ??= Children.OfType<IInternalField>()
        .FirstOrDefault(x => x.Name == CadBookOnFormBindings.IncidentFieldName);

    public IField? RoleField => _roleField ??= Children.FirstOrDefault(x => x.Name == CadBookOnFormBindings.RoleFieldName);


    /// <summary>
    /// The DTO is produced from the field values by the base value conversion, which relies on the
    /// field bindings' JSON paths.
    /// </summary>
    public override CadBookOnUserParams ToDto()
    {
        return ToValue<CadBookOnUserParams>();
    }

    public override void LoadFromDto(CadBookOnUserParams bookOnParams)
    {
        LoadFromValue(bookOnParams);
    }
}
