/*
 * Answers whether any binding in a set of entity changes refers to a field used by record
 * searches.
 */
using System.Collections.Generic;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Infrastructure.Identity.Session;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Entity;

public interface ISearchableEntityBindings
{
    bool IsSearchableParameter(ISet<IBinding> entityChanges);
}
