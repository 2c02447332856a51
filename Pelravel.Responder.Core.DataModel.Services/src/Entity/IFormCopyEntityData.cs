using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header;

namespace Pelravel.Responder.Core.DataModel.Services.Form.Entity;

/// <summary>
///     Defines data required to copy an existing entity and all its data
/// </summary>
public interface IFormCopyEntityData : IFormCopyInfo
{
    IReadOnlyList<IEntityData>? EntityData { get; }
}
