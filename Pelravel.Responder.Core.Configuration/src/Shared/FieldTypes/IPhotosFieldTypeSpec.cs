/*
 * Photos field spec. MaxCount is nullable and may be absent.
 */
namespace Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;

public interface IPhotosFieldTypeSpec : IFieldTypeSpec
{
    int? MaxCount { get; }
}
