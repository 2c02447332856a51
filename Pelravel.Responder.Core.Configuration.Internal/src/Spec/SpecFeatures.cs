/*
 * Reads feature flags, forms, experimental level, tool switches and search destinations from
 * whichever configuration package ISpecService currently has available, giving false, null or no
 * match when there is none. Package updates are re-raised as FeaturesUpdated.
 */
using Pelravel.Responder.Core.Configuration.Models;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms;
using Pelravel.Responder.Core.Configuration.Models.Product.SearchableCollections.OneSearch;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Services;

namespace Pelravel.Responder.Core.Configuration.Internal.Spec
{
    public class SpecFeatures : ISpecFeatures, IDisposable
    {
        private readonly ISpecService _specService;
        public event EventHandler? FeaturesUpdated;

        public SpecFeatures(ISpecService specService)
        {
            _specService = specService;

            _specService.SpecUpdated += OnSpecUpdated;
        }

        private void OnSpecUpdated(object? sender, EventArgs args)
        {
            FeaturesUpdated?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Read afresh on every access, so each query uses the package current at that moment.
        /// </summary>
        private ISpecRoot? Spec => _specService.AvailableSpec;

        public virtual Experimental? Experimental => Spec?.PackageInfo?.Experimental;

        public Task WaitForAvailableSpec(CancellationToken cancellationToken)
            => _specService.WaitForAvailableSpecAsync(cancellationToken);

        public bool IsFeatureEnabled(FeatureFlag featureFlag)
            => Spec?.IsFeatureEnabled(featureFlag) ?? false;

        public bool HasForm(Predicate<FormSpec> formPredicate)
            => Spec?.Forms.Values.Any(f => formPredicate(f)) ?? false;

        /// <summary>
        /// Lifted comparison on a nullable enum: with no package or no experimental level the
        /// result is always false; otherwise it holds when the package's level compares at or below
        /// the requested one.
        /// </summary>
        public bool IsExperimental(Experimental experimental)
            => Experimental <= experimental;

        public virtual bool IsDevToolsEnabled()
            => Spec?.IsDevToolsEnabled() ?? false;

        public virtual bool IsDemoToolsEnabled()
            => Spec?.IsDemoToolsEnabled() ?? false;

        /// <summary>
        /// With no package, the out value is set to null and the whole expression is false, since
        /// the trailing '&amp;&amp; false' fixes the result.
        /// </summary>
        public bool TryGetSearchDestination(string destination, out ISearchDestination? searchDestination)
            => Spec is not null
            ? Spec.SearchDestinations.TryGetValue(destination, out searchDestination)
            : (searchDestination = null) is not null && false;
        
        public void Dispose()
        {
            _specService.SpecUpdated -= OnSpecUpdated;
        }
    }
}
