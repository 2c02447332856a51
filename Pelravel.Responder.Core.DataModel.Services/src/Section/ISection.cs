/*
 * A form section: a field that may be tied to a master entity, which may be null.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;


namespace Pelravel.Responder.Core.DataModel.Services.Form.Section;

public interface ISection : IField, IHasEffectiveMode
{
	MasterEntity? MasterEntity { get; }
}
