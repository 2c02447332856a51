using Pelravel.Responder.Core.GatewayClients.Generated.Evidence;
using Pelravel.Responder.Core.Media.Internal.Evidence.Models.Base;
using Pelravel.Responder.Core.Media.Internal.Upload.LocationService;
using Pelravel.Responder.Core.Media.Syncing;
using Pelravel.Responder.Core.Media.Upload;
using Pelravel.Responder.Infrastructure.LocationServices.Location;
using Xunit;

namespace Pelravel.Responder.Tests.Media;

/// <summary>
/// The rules that evidence uploads rest on: how an upload's progress shows in the sync status, and
/// where the positions sent with a file came from.
/// </summary>
public class EvidenceRulesTests
{
    /// <summary>
    /// A running upload is syncing whatever its stage; a stopped one is pending until it is complete.
    /// </summary>
    [Theory]
    [InlineData(EvidenceUploadStage.New, CurrentStatus.Active, SyncStatus.Syncing)]
    [InlineData(EvidenceUploadStage.New, CurrentStatus.Inactive, SyncStatus.Pending)]
    [InlineData(EvidenceUploadStage.Uploading, CurrentStatus.Error, SyncStatus.Pending)]
    [InlineData(EvidenceUploadStage.AwaitingValidation, CurrentStatus.Inactive, SyncStatus.Pending)]
    [InlineData(EvidenceUploadStage.Complete, CurrentStatus.Inactive, SyncStatus.Synced)]
    public void AnUploadsSyncStatus_FollowsItsMonitor(EvidenceUploadStage stage, CurrentStatus status, SyncStatus expected)
    {
        Assert.Equal(expected, EvidenceItemSyncSummary.CalculateUploadSyncStatus(stage, status));
    }

    /// <summary>
    /// Every kind of position the Windows and NMEA location sources report is the device's own;
    /// hand-placed ones are manual, and other kinds are not said.
    /// </summary>
    [Theory]
    [InlineData(PositionSource.Satellite, FileLocationDtoSource.Device)]
    [InlineData(PositionSource.Unknown, FileLocationDtoSource.Device)]
    [InlineData(PositionSource.NmeaParser, FileLocationDtoSource.Device)]
    [InlineData(PositionSource.MapPin, FileLocationDtoSource.Manual)]
    [InlineData(PositionSource.Cached, null)]
    public void APositionsSource_IsSentAsWhereItCameFrom(PositionSource source, FileLocationDtoSource? expected)
    {
        var dto = new Position(source).ConvertLocationToDto();

        Assert.Equal((expected, 51.5, -0.12), (dto.Source, dto.Latitude, dto.Longitude));
    }

    private sealed class Position(PositionSource source) : ILocation
    {
        public DateTimeOffset CaptureTime => DateTimeOffset.UnixEpoch;
        public GeoCoordinate GeoCoordinate => new(51.5, -0.12);
        public PositionSource Source => source;
        public float? Speed => null;
        public float? Altitude => 12;
        public float? Direction => null;
        public float? HorizontalAccuracy => 5;
        public float? HorizontalConfidence => null;
        public bool IsLastKnown => false;
    }
}
