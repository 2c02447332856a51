/*
 * Display-only form field that tells the user about going on duty. It stays hidden until Show is
 * called, and its description switches to the incident variant when Show receives true.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.ViewModels.Cad.Properties;
using Pelravel.Responder.Core.DataModel.ViewModels.Form;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field.Errors;

namespace Pelravel.Responder.App.ViewModels.Cad.Session;

public class CadBookOnDutyFieldViewModel : BaseFieldViewModel
{
    private bool _hasIncident;

    public CadBookOnDutyFieldViewModel(ICompositeNodeViewModel parentVm, IFormViewModelContext formViewModelContext) : base(formViewModelContext.LoggerFactory.CreateLogger<CadBookOnDutyFieldViewModel>(), parentVm, formViewModelContext)
    {
        IsVisible = false;
    }
    public override string Name => Resources.Cad_OnDutyNotification;
    public override string Label => Resources.Cad_OnDutyNotification;
    /// <summary>
    /// Re-read after Show, which raises the change itself because _hasIncident has no notifying
    /// property of its own.
    /// </summary>
    public string Description => _hasIncident ? Resources.Cad_OnDutyNotificationWithIncidentDescription : Resources.Cad_OnDutyNotificationDescription;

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
    /// <summary>
    /// Writes nothing, since this field carries no model value.
    /// </summary>
    public override void CommitToModel()
    {
    }
}
