/*
 * First page of the address search. It owns an address value that looks up boundaries with high
 * proximity and hands it to the search field view model. When the user picks a result, the search
 * view model's value is updated from that suggestion and the detail page opens with it. Back
 * navigation clears the selection, so the same result can be picked again.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.ViewModels.Cad.Navigation;
using Pelravel.Responder.App.ViewModels.Cad.Properties;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;
using Pelravel.Responder.Core.LocationServices.Gis;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;

namespace Pelravel.Responder.App.ViewModels.Cad.Mapping.Searching
{
    public class AddressSearchViewModel : BaseAddressSearchViewModel
    {
        private readonly AddressFieldValueViewModel _addressValue;
        private AddressResultViewModel _selectedResult;

        public AddressSearchViewModel(ILogger<AddressSearchViewModel> logger, AddressFieldSearchViewModel addressFieldSearchViewModel, IGisServiceAddressVerification gisServiceAddressVerification, IUiContext uiContext) : base(logger, uiContext)
        {
            // This instance is owned here and destroyed in Destroy.
            _addressValue = new AddressFieldValueViewModel(gisServiceAddressVerification, uiContext.DispatchService)
            {
                LookupBoundaries = true,
                Proximity = AddressFieldTypeProximity.Near
            };

            AddressFieldSearchViewModel = addressFieldSearchViewModel;

            // Binds the search field to _addressValue. OnSelectedResultChanged later reads the
            // search view model's Value instead of this field.
            AddressFieldSearchViewModel.Initialize(_addressValue);
        }

        public override string Title => Resources.Cad_AddressSearch;

        public AddressFieldSearchViewModel AddressFieldSearchViewModel { get; }

        public AddressResultViewModel SelectedResult
        {
            get => _selectedResult;
            set
            {
                // The detail page opens only on a real change, so assigning the same result twice
                // navigates once.
                if (SetProperty(ref _selectedResult, value))
                {
                    OnSelectedResultChanged();
                }
            }
        }

        private void OnSelectedResultChanged()
        {
            // Null, which OnNavigatedBack sets, only clears the selection and does not navigate.
            if (SelectedResult != null)
            {
                var addressValue = AddressFieldSearchViewModel.Value;
                var suggestResult = SelectedResult.Result;
                addressValue.UpdateFromSuggestResult(suggestResult);
                // The updated value object itself goes to the detail page, which subscribes to its
                // LocationChanged event.
                ShowDetail(addressValue);
            }
        }

        /// <inheritdoc/>
        public override void OnNavigatedBack(IRegion region)
        {
            base.OnNavigatedBack(region);
            // Without this reset, picking the same result again would not change SelectedResult,
            // and no navigation would happen.
            SelectedResult = null;
        }

        private void ShowDetail(AddressFieldValueViewModel value)
        {
            _uiContext.NavigationService.NavigateAddressSearchDetail(MapContext, value);
        }

        /// <inheritdoc/>
        public override void Destroy()
        {
            base.Destroy();
            // The owned address value is destroyed before the search field view model that was
            // initialized with it.
            _addressValue.Destroy();
            AddressFieldSearchViewModel.Destroy();
        }
    }
}
