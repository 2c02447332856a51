/*
 * Adds to the public sync status summary a way to recompute the status inside a form update.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.Media.Syncing;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form
{
    public interface IFormSyncStatusSummaryInternal : ISyncStatusSummary
    {
        void CalculateAndUpdateSyncStatus(IFormUpdateContext context);
    }
}
