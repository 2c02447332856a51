/*
 * Contract for querying which features the current spec enables, covering feature flags, form
 * categories, experimental items, dev and demo tools, and search destinations. Callers can await
 * WaitForAvailableSpec until a spec exists. FeaturesUpdated notifies subscribers when the feature
 * set changes.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Threading.Tasks;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header;
using Pelravel.Responder.Core.Configuration.Models.Product.SearchableCollections.OneSearch;
using Pelravel.Responder.Core.Configuration.Models.Shared;

namespace Pelravel.Responder.Core.Configuration.Internal.Spec;

public interface ISpecFeatures
{
    event EventHandler FeaturesUpdated;

    Task WaitForAvailableSpec(CancellationToken cancellationToken);

    bool IsFeatureEnabled(FeatureFlag featureFlag);
    /// <summary>
    /// Both form-category checks take params arrays, so callers can pass one or several categories
    /// without building an array.
    /// </summary>
    bool HasFormOfCategory(params FormCategory[] formCategory);
    bool HasAnyFormCategoryExcluding(params FormCategory[] excludingCategories);
    bool IsExperimental(Experimental experimental);
    bool IsDevToolsEnabled();
    bool IsDemoToolsEnabled();
    /// <summary>
    /// NotNullWhen(true) tells the compiler that searchDestination is non-null whenever the method
    /// returns true. After a false result it may be null.
    /// </summary>
    bool TryGetSearchDestination(string destination, [NotNullWhen(true)] out ISearchDestination? searchDestination);
}
