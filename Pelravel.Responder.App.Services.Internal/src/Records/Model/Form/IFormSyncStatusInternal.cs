/*
 * Lets form internals trigger a sync status recalculation within a form update context.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.Media.Syncing;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form
{
    public interface IFormSyncStatusInternal : ISyncStatusSummary
    {
        void CalculateAndUpdateSyncStatus(IFormUpdateContext context);
    }
}
