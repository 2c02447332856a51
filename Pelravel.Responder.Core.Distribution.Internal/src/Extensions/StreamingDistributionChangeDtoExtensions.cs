/*
 * Converts streaming gateway change records into the distribution layer's change details.
 * ToChangeDetails is the entry point, and the private enum mappers and ToResourceVersion fill its
 * derived members. Any enum value without a mapping throws ArgumentOutOfRangeException, so one
 * unrecognised operation or category fails the whole conversion.
 */
using Pelravel.Responder.Core.Distribution.Change;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using ChangeDetails = Pelravel.Responder.Core.Distribution.Change.ChangeDetails;
using AudienceCategory = Pelravel.Responder.Core.Distribution.Change.AudienceCategory;
using ChangeOperation = Pelravel.Responder.Core.Distribution.Change.ChangeOperation;
using Version = Pelravel.Responder.Core.GatewayClients.Generated.Streaming.Version;

namespace Pelravel.Responder.Core.Distribution.Internal.Extensions;

public static class StreamingDistributionChangeDtoExtensions
{
    /// <summary>
    /// Scalar fields are copied as they are, while Operation, Category and ResourceVersion go
    /// through the mappers below, so the record is converted only if every mapper succeeds.
    /// </summary>
    public static ChangeDetails ToChangeDetails(this DistributionChange dto) => new()
    {
        Index = dto.Index,
        Url = dto.Url,
        Operation = ToChangeOperation(dto.Operation),
        TypeString = dto.Type,
        Category = ToAudienceCategory(dto.Category),
        ResourceVersion = ToResourceVersion(dto.Version),
        ExpiryDate = dto.ExpiryDate,
        Alert = dto.Alert,
        AdditionalData = dto.AdditionalData
    };

    private static ChangeOperation ToChangeOperation(this DistributionChangeOperation operation) => operation switch
    {
        DistributionChangeOperation.Upsert => ChangeOperation.CREATE,
        DistributionChangeOperation.Update => ChangeOperation.UPDATE,
        DistributionChangeOperation.Delete => ChangeOperation.DELETE,
        _ => throw new ArgumentOutOfRangeException(nameof(operation), operation, null)
    };

    private static AudienceCategory ToAudienceCategory(this DistributionChangeCategory category) => category switch
    {
        DistributionChangeCategory.Public => AudienceCategory.Public,
        DistributionChangeCategory.Agency => AudienceCategory.Tenant,
        DistributionChangeCategory.User => AudienceCategory.User,
        _ => throw new ArgumentOutOfRangeException(nameof(category), category, null)
    };

    /// <summary>
    /// Public, so a version can be converted without a full change, and copies the timestamp, etag,
    /// sequence number and enqueued time one to one.
    /// </summary>
    public static Change.ResourceVersion ToResourceVersion(this Version version) => new()
    {
        Timestamp = version.Timestamp,
        Etag = version.Etag,
        SequenceNumber = version.SequenceNumber,
        EnqueuedTimeUTC = version.EnqueuedTimeUTC,
    };
}
