/*
 * Holds the agency-switch menu label: a fixed localized caption read from resources once at
 * construction, plus a current-agency name stored through the base class's SetProperty helper.
 */
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.App.ViewModels.Properties;

namespace Pelravel.Responder.App.ViewModels.MenuItems
{
    public class AgencySwitchLabelViewModel : ViewModelBase
    {
        private string? _currentAgency;

        public AgencySwitchLabelViewModel()
        {
            Label = Resources.App_SwitchAgency;
        }

        public string Label { get; }
        public string? CurrentAgency
        {
            get => _currentAgency;
            set => SetProperty(ref _currentAgency, value);
        }
    }
}
