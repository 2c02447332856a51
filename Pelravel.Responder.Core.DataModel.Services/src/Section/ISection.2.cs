/*
 * Treats a section as a field that also has an effective mode. Its MasterEntity is nullable, so a
 * section may have none.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Field.Behaviour.Source;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;

namespace Pelravel.Responder.Core.DataModel.Services.Form.Section;

public interface ISection : IField, IHasEffectiveMode
{
	MasterEntity? MasterEntity { get; }
}
