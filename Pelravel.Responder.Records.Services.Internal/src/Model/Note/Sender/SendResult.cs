/*
 * Holds the outcome of a note send: the status, plus the server's ETag and expiry, which only the
 * three-argument constructor sets.
 */
namespace Pelravel.Responder.Records.Services.Internal.Model.Note.Sender;

public class SendResult
{
    public SendResult(SendResultStatus status)
    {
        Status = status;
    }

    public SendResult(SendResultStatus status, string eTag, DateTimeOffset? expiryDate)
    {
        Status = status;
        ETag = eTag;
        ExpiryDate = expiryDate;
    }

    public SendResultStatus Status { get; }

    public string ETag { get; }

    public DateTimeOffset? ExpiryDate { get; }
}
