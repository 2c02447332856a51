/*
 * Reads feature settings from the agency spec: flags, experimental options, form checks and search
 * destinations looked up by name with an out value. Callers await WaitForAvailableSpec before
 * reading. FeaturesUpdated signals that the answers may have changed.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms;
using Pelravel.Responder.Core.Configuration.Models.Product.SearchableCollections.OneSearch;
using Pelravel.Responder.Core.Configuration.Models.Shared;

namespace Pelravel.Responder.Core.Configuration.Services;

public interface ISpecFeatures
{
    event EventHandler? FeaturesUpdated;

    Experimental? Experimental { get; }

    Task WaitForAvailableSpec(CancellationToken cancellationToken);

    bool IsFeatureEnabled(FeatureFlag featureFlag);

    bool HasForm(Predicate<FormSpec> formPredicate);

    bool IsExperimental(Experimental experimental);

    bool IsDevToolsEnabled();

    bool IsDemoToolsEnabled();

    bool TryGetSearchDestination(string destination, out ISearchDestination? searchDestination);
}
