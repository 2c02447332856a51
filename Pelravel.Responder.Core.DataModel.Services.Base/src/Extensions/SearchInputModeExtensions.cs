/*
 * Turns a search input mode into a field mode through its form mode, passing null as the second
 * FieldMode argument.
 */
using Pelravel.Responder.Core.Configuration.Models.Product.SearchInputs;
using Pelravel.Responder.Core.DataModel.Services.Form.Mode;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Extensions;

public static class SearchInputModeExtensions
{
    public static FieldMode ToFieldMode(this SearchInputMode mode)
    {
        return new FieldMode(mode.ToFormMode(), null);
    }
}
