namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Entity;

public interface IEntityMetadataProvider
{
    IEntityMetadataCollection EntityMetadataCollection { get; }
}
