/*
 * Read-only snapshot of one issued victim receipt, returned by FormEntityMetadata.LastReceipt.
 */
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;

namespace Pelravel.Responder.Records.Services.Internal.Model.Form.MetaData;

public class LastVictimReceiptData : IVictimReceiptMetaData
{
    /// <summary>
    /// PhoneNumber is exposed as Telephone, and the receipt's Timestamp is not carried over.
    /// </summary>
    public LastVictimReceiptData(EntityFormMetaVictimReceipt meta)
    {
        CaseNumber = meta.CaseNumber;
        Telephone = meta.PhoneNumber;
        Email = meta.Email;
        Id = meta.Id;
        UseEmail = meta.UseEmail;
        UseWebPortal = meta.UseWebPortal;
    }

    public string? CaseNumber { get; }
    public string? Telephone { get; }
    public string? Email { get; }
    public string Id { get; }
    public bool UseEmail { get; }
    public bool UseWebPortal { get; }
}
