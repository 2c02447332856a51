using Pelravel.Responder.Cad.ViewModels.Properties;
using Pelravel.Responder.Core.DataModel.ViewModels.Form;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;

namespace Pelravel.Responder.Cad.ViewModels;

/// <summary>
/// A form field that describes what happens when a user books on using their current unit state.
/// </summary>
/// <remarks>
/// The description differs when the unit has an assigned incident.
/// </remarks>
public class CadBookOnDutyFieldViewModel : BaseFieldViewModel
{
    private bool _hasIncident;

    public CadBookOnDutyFieldViewModel(ICompositeNodeViewModel parentVm, IFormViewModelContext formViewModelContext) 
        : base(parentVm, formViewModelContext)
    {
        IsVisible = false;
    }

    public override string Name => Resources.Cad_OnDutyNotification;

    public override string Label => Resources.Cad_OnDutyNotification;

    public string Description => _hasIncident
        ? Resources.Cad_OnDutyNotificationWithIncidentDescription
        : Resources.Cad_OnDutyNotificationDescription;

    public void Show(bool hasIncident)
    {
        _hasIncident = hasIncident;
        IsVisible = true;
        RaisePropertyChanged(nameof(Description));
    }

    public void Hide()
    {
        IsVisible = false;
    }

    public override void CommitToModel()
    {
    }
}
