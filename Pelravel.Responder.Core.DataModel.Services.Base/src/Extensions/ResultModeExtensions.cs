/*
 * Turns a search result mode into a field mode through its form mode, passing null as the second
 * FieldMode argument.
 */
using Pelravel.Responder.Core.Configuration.Models.Product.SearchResults;
using Pelravel.Responder.Core.DataModel.Services.Form.Mode;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Extensions;

public static class ResultModeExtensions
{
    public static FieldMode ToFieldMode(this ResultMode mode)
    {
        return new FieldMode(mode.ToFormMode(), null);
    }
}
