/*
 * Presents a victim field in a list with its title, an icon key chosen from the master entity, and
 * the current receipt state. When the receipt workflow raises StateChanged, the handler queues
 * UpdateState through the dispatch service to re-announce State. The constructor subscribes, and
 * Destroy must be called to unsubscribe.
 */
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using System;

namespace Pelravel.Responder.App.ViewModels.Records.Forms.Entity
{
    public class VictimViewModel : BaseViewModel, IDestructible
    {
        private readonly IUiContext _context;
        private readonly IVictimReceiptWorkflow _victimReceiptWorkflow;

        public VictimViewModel(IUiContext context, ICompositeField field)
        {
            _context = context;
            Field = field;
            // The constructor dereferences EntityWorkflow and VictimReceipt without checks, so the
            // field must carry both.
            _victimReceiptWorkflow = field.EntityWorkflow.VictimReceipt;
            _victimReceiptWorkflow.StateChanged += VictimReceiptWorkflowOnStateChanged;
        }

        private void VictimReceiptWorkflowOnStateChanged(object sender, EventArgs e)
        {
            _context.DispatchService.InvokeAsync(UpdateState);
        }

        public ICompositeField Field { get; }

        public string Title => Field.GetItemTitle();
        /// <summary>
        /// Person and Organization map to icon resource keys, and any other master entity yields an
        /// empty string.
        /// </summary>
        public string Icon => Field.GetMasterEntity() switch
        {
            Core.Configuration.Models.Shared.MasterEntity.Person => "IconContactsPeople",
            Core.Configuration.Models.Shared.MasterEntity.Organization => "IconAgencyBuilding",
            _ => string.Empty

        };

        /// <summary>
        /// Read live from the workflow rather than cached, so UpdateState only needs to raise the
        /// change notification.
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
}
