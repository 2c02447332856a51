/*
 * Wraps a SpecDto in BaseSavedConfig, storing it and reading it back under one literal version
 * string; isUpToDate defaults to true.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency;

namespace Pelravel.Responder.Core.Configuration.Internal.Spec.Repository;

public class SavedSpec : BaseSavedConfig<SpecDto>
{
    public SavedSpec()
    {
    }

    public SavedSpec(SpecDto spec, bool isUpToDate = true)
        : base(spec, "8.13.0", isUpToDate)
    {
    }

    public SpecDto? GetSpec()
    {
        return GetConfig("8.13.0");
    }
}
