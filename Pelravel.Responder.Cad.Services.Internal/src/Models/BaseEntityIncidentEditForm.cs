/*
 * Incident edit form tied to a master entity that can supply the data for a search to run after
 * the incident is created. Subclasses give the master entity and the name of the text field
 * holding the entity id. Data is returned only when the user asked for the search. It is then
 * built from the id field's value and the form's values saved with the Search binding.
 */
using Pelravel.Responder.Cad.Services.Internal.Models.Forms;
using Pelravel.Responder.Cad.Services.Internal.Models.Forms.Shared;
using Pelravel.Responder.Cad.Services.Models;
using Pelravel.Responder.Cad.Services.Models.Forms;
using Pelravel.Responder.Cad.Services.Models.Forms.Shared.RunIdFields;
using Pelravel.Responder.Cad.Services.Properties;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Linq;

namespace Pelravel.Responder.Cad.Services.Internal.Models
{
public abstract class BaseEntityIncidentEditForm<T>
    : BaseIncidentEditForm<T>,
    ICadEntityForm<T>
{
    protected BaseEntityIncidentEditForm(
        ILogger<BaseIncidentEditForm<T>> logger,
        ICadFormContextInternal formContext,
        IFormIRFBehaviourInternal formIrfBehaviour,
        IIdentifiableSpec identifier,
        IReadOnlyCollection<IInternalField> children,
        IFormBehaviours? behaviours = default)
        : base(logger, formContext, formIrfBehaviour, identifier, children, behaviours)
    {
    }

    protected abstract MasterEntity MasterEntity { get; }
    protected abstract string IdFieldName { get; }

    public IEntityData? GetEntityDataForPostCreationSearch()
    {
        // Null is returned when the run-search child is missing, is not a boolean field, or is not
        // true.
        if (Children.FirstOrDefault(x => x.Name == Resources.CAD_RunSearch) is IBooleanField { Value: true })
        {
            // The id is null when no text field has IdFieldName or that field has no value; a null
            // id is still passed to EntityData.
            var entityId = Children.OfType<ITextField>().FirstOrDefault(x => x.Name == IdFieldName)?.Value?.ToString();

            var responseJson = new JObject();
            // Only fields with a Search binding write into this JSON.
            SaveValue(responseJson, BindingType.Search);

            return new EntityData(entityId, MasterEntity, false, responseJson, false);
        }

        return null;
    }
}
}
