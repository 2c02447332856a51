/*
 * Search tab of the address dialog. Editing Street or City sends an asynchronous suggestion
 * request through the GIS search service and wraps each suggestion for display. Picking a
 * suggestion writes it into the shared value. If the value changes while another tab is selected,
 * the tab marks itself stale and rereads Street and City when it is selected again.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.LocationServices.Gis;
using Pelravel.Responder.Core.DataModel.ViewModels.Properties;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field
{
	public class AddressFieldSearchViewModel : AddressFieldInputViewModelBase
	{
		private readonly ILogger<AddressFieldSearchViewModel> _logger;
		private readonly IGisServiceAddressSearch _addressSearch;
		private readonly ISpecService _specService;

		private bool _hasError;
		private bool _isSearching;
		private bool _requiresRefresh;
		private string _street;
		private string _city;
		private IReadOnlyCollection<AddressResultViewModel> _results;
		private AddressResultViewModel _selectedResult;

		public AddressFieldSearchViewModel(ILogger<AddressFieldSearchViewModel> logger, IGisServiceAddressSearch addressSearch, ISpecService specService) : base(Resources.DataModel_Search, "IconSearch", 0)
		{
			_logger = logger;
			_addressSearch = addressSearch;
			_specService = specService;
		}

		public string Street
		{
			get => _street;
			set
			{
				if (SetProperty(ref _street, value))
				{
					FireAndForgetSearchForSuggestions();
				}
			}
		}

		public string City
		{
			get => _city;
			set
			{
				if (SetProperty(ref _city, value))
				{
					FireAndForgetSearchForSuggestions();
				}
			}
		}

		public bool HasError
		{
			get => _hasError;
			private set => SetProperty(ref _hasError, value);
		}

		public bool IsSearching
		{
			get => _isSearching;
			private set => SetProperty(ref _isSearching, value);
		}

		/// <summary>
		/// City is shown only when the spec's GIS data source is the address web service; otherwise
		/// results are built with a null city.
		/// </summary>
		public bool IsCityVisible => _specService.AvailableSpec.Gis is {DataSource: Configuration.Models.Agency.GisData.DataSource.AddressWebService};

		/// <summary>
		/// Gets the proximity associated with the field value.
		/// </summary>
		private Configuration.Models.Shared.FieldTypes.Impl.AddressFieldTypeProximity? Proximity => Value?.Proximity;

		public IReadOnlyCollection<AddressResultViewModel> Results
		{
			get => _results;
			private set
			{
				if (SetProperty(ref _results, value))
				{
					// NoAddresses is derived from Results, so it is raised along with it; it is
					// also true before any search.
					RaisePropertyChanged(nameof(NoAddresses));
				}
			}
		}

		public AddressResultViewModel SelectedResult
		{
			get => _selectedResult;
			set
			{
				if (SetProperty(ref _selectedResult, value))
				{
					OnSelectedResultChanged();
				}
			}
		}

		private void OnSelectedResultChanged()
		{
			// Clearing the selection passes null to the value.
			Value.UpdateFromSuggestResult(SelectedResult?.Result);
		}

		public bool NoAddresses => Results == null || Results.Count == 0;

		public override void InitializeValue(AddressFieldValueViewModel value)
		{
			base.InitializeValue(value);

			// Subscribing here is what lets the tab detect changes made in other tabs.
			Value.AddressChanged += ValueOnAddressChanged;

			UpdateFromValue();
		}

		public override void ValueCleared()
		{
			base.ValueCleared();
			// Any in-flight search is cancelled before Street and City are reread from the cleared
			// value.
			_addressSearch.Cancel();
			UpdateFromValue();
		}

		protected override void OnIsSelectedChanged()
		{
			base.OnIsSelectedChanged();

			if (IsSelected)
			{
				if (_requiresRefresh)
				{
					// Setting SelectedResult to null (when it was set) passes null to
					// Value.UpdateFromSuggestResult before Street and City are reread.
					SelectedResult = null;
					UpdateFromValue();
				}
			}
			else
			{
				// Leaving the tab resets the flag; later address changes set it again while the
				// tab stays unselected.
				_requiresRefresh = false;
			}
		}

		private void UpdateFromValue()
		{
			// These calls bypass the setters but still raise change notifications under the
			// property names. A change to either field then triggers exactly one search; for
			// example, a new street with the same city sends one request, not two.
			bool changedStreet = SetProperty(ref _street, Value.StreetFullText, "Street");
			bool changedCity = SetProperty(ref _city, Value.City, "City");
			if (changedStreet || changedCity)
			{
				FireAndForgetSearchForSuggestions();
			}
		}

		/// <summary>
		/// Fire-and-forget search for address suggestions
		/// </summary>
		private void FireAndForgetSearchForSuggestions()
		{
			// IsSearching is cleared only inside the callback.
			IsSearching = true;

			// The request uses the Street, City and Proximity values current at call time.
			var request = new GisAddressRequest(Street, City, Proximity);

			_addressSearch.GetSuggestedAddressesAsync(request, result =>
				{
					// The callback reads Street, City and IsCityVisible when it runs, not when the
					// request was made.
					Results = result.Suggestions.Select(x => new AddressResultViewModel(x, Street, IsCityVisible ? City : null)).ToList();
					HasError = result.HasError;
					IsSearching = false;
				});
		}

		private void ValueOnAddressChanged(object sender, System.EventArgs e)
		{
			// Only changes made while this tab is unselected mark it stale.
			if (!IsSelected)
			{
				_requiresRefresh = true;
			}
		}

		public override void Destroy()
		{
			// The search service is disposed with the tab.
			_addressSearch?.Dispose();

			if (Value != null)
			{
				Value.AddressChanged -= ValueOnAddressChanged;
			}

			base.Destroy();
		}
	}
}
