/*
 * Turns the spec currently available from ISpecService into feature queries, treating a missing
 * spec as everything off. The spec is re-read from the service on every access, so answers follow
 * spec replacements. SpecUpdated is re-raised as FeaturesUpdated. Dispose detaches from the
 * service.
 */
using Pelravel.Responder.Core.Configuration.Models;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header;
using Pelravel.Responder.Core.Configuration.Models.Product.SearchableCollections.OneSearch;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Services;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.Core.Configuration.Internal.Spec
{
	public class SpecFeatures : ISpecFeatures, IDisposable
	{
		private readonly ISpecService _specService;

		public SpecFeatures(ISpecService specService)
		{
			_specService = specService;
			_specService.SpecUpdated += OnSpecUpdated;
		}

		private void OnSpecUpdated(object sender, EventArgs args)
		{
			FeaturesUpdated?.Invoke(this, EventArgs.Empty);
		}

		public event EventHandler FeaturesUpdated;

		/// <summary>
		/// Null until the service has a spec; every query below guards against that.
		/// </summary>
		private ISpecRoot Spec => _specService.AvailableSpec;

		public Task WaitForAvailableSpec(CancellationToken cancellationToken)
		{
			return _specService.WaitForAvailableSpecAsync(cancellationToken);
		}

		public bool IsFeatureEnabled(FeatureFlag featureFlag)
		{
			// Comparing with true maps a null spec to false.
			return Spec?.IsFeatureEnabled(featureFlag) == true;
		}

		public bool HasFormOfCategory(params FormCategory[] formCategory)
		{
			// True when any form's category is among those given; passing no categories always
			// gives false.
			return Spec != null && Spec.Forms.Values.Any(f => formCategory.Contains(f.Category));
		}

		public bool HasAnyFormCategoryExcluding(params FormCategory[] excludingCategories)
		{
			// True when some form falls outside the excluded categories; with no arguments, it is
			// true whenever the spec has any form at all.
			return Spec != null && Spec.Forms.Values.Any(f => !excludingCategories.Contains(f.Category));
		}

		public virtual bool IsExperimental(Experimental experimental)
		{
			return Spec?.IsExperimental(experimental) == true;
		}

		public virtual bool IsDevToolsEnabled()
		{
			return Spec?.IsDevToolsEnabled() == true;
		}
		
		public virtual bool IsDemoToolsEnabled()
		{
			return Spec?.IsDemoToolsEnabled() == true;
		}

		public bool TryGetSearchDestination(string destination, out ISearchDestination searchDestination)
		{
			if (Spec == null)
			{
				// The out value is set to null here so callers get no destination when there is no
				// spec.
				searchDestination = null;
				return false;
			}
			return Spec.SearchDestinations.TryGetValue(destination, out searchDestination);
		}

		public void Dispose()
		{
			_specService.SpecUpdated -= OnSpecUpdated;
		}
	}
}
