/*
 * Presents one victim entry of a composite field: its title, an icon chosen by master entity, and
 * the victim receipt state from the field's workflow. The constructor subscribes to the workflow's
 * StateChanged. Each change is dispatched to UpdateState, which re-raises State, and Destroy
 * unsubscribes.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Form.Extensions;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.ViewModels.Entity;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Records.ViewModels.Forms.Entity;

public class VictimViewModel : ViewModelBase, IDestructible
{
    private readonly IUiContext _context;
    private readonly IVictimReceiptWorkflow _victimReceiptWorkflow;

    public VictimViewModel(IUiContext context, ICompositeField field)
    {
        _context = context;
        Field = field;
        _victimReceiptWorkflow = field.EntityWorkflow.VictimReceipt;
        _victimReceiptWorkflow.StateChanged += VictimReceiptWorkflowOnStateChanged;
    }

    private void VictimReceiptWorkflowOnStateChanged(object? sender, EventArgs e)
    {
        _context.DispatchService.InvokeAsync(UpdateState);
    }

    public ICompositeField Field { get; }

    public string Title => Field.GetItemTitle();

    /// <summary>
    /// Person and Business map to icon keys; any other master entity gives an empty string, so no
    /// icon is named.
    /// </summary>
    public string Icon =>
        Field.GetMasterEntity() switch
        {
            MasterEntity.Person => "IconContactsPeople",
            MasterEntity.Business => "IconAgencyBuilding",
            _ => string.Empty
        };

    /// <summary>
    /// Read live from the workflow each time, so UpdateState only has to raise the notification.
    /// </summary>
    public VictimReceiptState State => _victimReceiptWorkflow.VictimReceiptState;

    public void UpdateState()
    {
        RaisePropertyChanged(nameof(State));
    }

    public void Destroy()
    {
        _victimReceiptWorkflow.StateChanged -= VictimReceiptWorkflowOnStateChanged;
    }
}
