/*
 * CAD form that can also supply entity data for a search after creation.
 */
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;

namespace Pelravel.Responder.Cad.Services.Models.Forms;

public interface ICadEntityForm<T> : ICadForm<T>
{
    IEntityData GetEntityDataForPostCreationSearch();
}
