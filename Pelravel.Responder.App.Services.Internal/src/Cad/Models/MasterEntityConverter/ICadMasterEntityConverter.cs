/*
 * Turns one CAD model (an incident, an involved person or vehicle) into the entity data of its
 * master entity, so that a form or a search can take it.
 */
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.MasterEntityConverter;

public interface ICadMasterEntityConverter : IEntitySource
{
}
