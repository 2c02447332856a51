/*
 * Carries the outcome of sending a note: a status, plus an ETag and optional expiry date when the
 * send produced them.
 */
namespace Pelravel.Responder.App.Services.Internal.Records.Model.Note.Sender;


public class SendResult
{
    public SendResult(SendResultStatus status)
    {
        Status = status;
    }

    public SendResult(SendResultStatus status, String eTag, DateTimeOffset? expiryDate)
    {
        Status = status;
        ETag = eTag;
        ExpiryDate = expiryDate;
    }

    public SendResultStatus Status { get; }
    public String? ETag { get; }
    public DateTimeOffset? ExpiryDate { get; }
}
