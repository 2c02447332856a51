/*
 * Exposes the details of the last receipt issued to a victim through the receipt-data interface.
 * Each detail property reads through to the last-receipt metadata taken from the field's entity
 * metadata at construction. VictimFields is always empty.
 */
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;

namespace Pelravel.Responder.App.ViewModels.Records.Forms.Entity;

internal class LastReceiptVictimReceiptData : ILastVictimReceiptData
{
    private readonly IVictimReceiptMetaData _lastReceipt;

    public LastReceiptVictimReceiptData(ICompositeField field)
    {
        Victim = field;
        var entityMetadata = field.GetEntityMetadata();
        _lastReceipt = entityMetadata.LastReceipt;
    }

    public ICompositeField Victim { get; }

    public IReadOnlyList<IPrimitiveField> VictimFields => [];

    public string CaseNumber => _lastReceipt.CaseNumber;
    public string Telephone => _lastReceipt.Telephone;
    public string Email => _lastReceipt.Email;
    public string Id => _lastReceipt.Id;
    public bool UseEmail => _lastReceipt.UseEmail;
    public bool UseWebPortal => _lastReceipt.UseWebPortal;
}
