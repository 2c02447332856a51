/*
 * Supplies a culture-dependent code binding by pairing BaseLocalisedData's default value and
 * culture map with the IDynamicCodeBinding contract.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;
using Pelravel.Responder.Core.DataModel.Services.Form.Codes;
using Pelravel.Responder.Infrastructure.System.Culture;
namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Codes;
public class DynamicCodeBinding<T>(T defaultValue, IDictionary<string, T> cultureMap, ICultureService cultureService) :
    BaseLocalisedData<T>(defaultValue, cultureMap, cultureService), IDynamicCodeBinding<T>
        where T : ISharedCodeFieldTypeBinding {
    /// <summary>
    /// Static object.Equals returns true for two nulls or the same reference, and otherwise defers
    /// to T's own Equals.
    /// </summary>
    protected override bool IsEqual(T oldData, T newData) {
        return Equals(oldData, newData);
    }
}
