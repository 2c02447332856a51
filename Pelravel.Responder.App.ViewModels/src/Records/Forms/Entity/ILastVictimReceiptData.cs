/*
 * Marks receipt data read back from a victim's last issued receipt rather than a new issue, which
 * the receipt view shows as already synced.
 */
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;

namespace Pelravel.Responder.App.ViewModels.Records.Forms.Entity;

internal interface ILastVictimReceiptData : IVictimReceiptData
{
}
