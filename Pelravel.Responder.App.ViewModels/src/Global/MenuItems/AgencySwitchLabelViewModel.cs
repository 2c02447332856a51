/*
 * Label model for the agency-switch entry: a fixed resource caption plus the current agency name,
 * which raises a change notification whenever it is set.
 */
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.App.ViewModels.Global.MenuItems
{
    public class AgencySwitchLabelViewModel : BaseViewModel
    {
        private string _currentAgency;

        public AgencySwitchLabelViewModel()
        {
            Label = Pelravel.Responder.App.ViewModels.Global.Properties.Resources.App_SwitchAgency;
        }

        public string Label { get; }

        public string CurrentAgency
        {
            get => _currentAgency;
            set => SetProperty(ref _currentAgency, value);
        }
    }
}
