/*
 * Live-stream contracts: a connection state enum, a parsed SDP offer, and a service that selects a
 * camera, starts and stops streaming and exchanges SDP text. LiveStreamInfo.Create splits a raw
 * offer into the remaining SDP body, the first media id and the extracted ICE candidate lines.
 */
namespace Pelravel.Responder.Core.Camera.Services;

public enum LivestreamState
{
    Idle,

    Starting,
    Started,

    Livestreaming
}

public struct LiveStreamInfo
{
    public string SdpOffer { get; init; }
    public string? MediaId { get; init; }
    public IReadOnlyList<string> Candidates { get; init; }

    public static LiveStreamInfo Create(string sdpOffer)
    {
        // Every occurrence of one profile-level-id value is rewritten to another before the offer
        // is split on '\n'. A trailing '\r' stays on each line; Trim only affects the prefix
        // checks.
        var lines = sdpOffer
            .Replace("profile-level-id=4d0c32", "profile-level-id=42e01f")
            .Split('\n');

        var candidateLines = new List<string>();

        string? mediaId = null;
        List<string> remainingLines = [];

        foreach (var line in lines)
        {
            // Only the first a=mid line sets MediaId, for example "a=mid:0" gives "0". That line
            // and any later a=mid lines stay in the offer.
            if (mediaId == null && line.Trim().StartsWith("a=mid:"))
            {
                mediaId = line.Split(":")[1].Trim();

                remainingLines.Add(line);
                continue;
            }

            // Candidate lines are removed from the offer and stored without their prefix, so
            // "a=candidate:abc" becomes "candidate:abc".
            if (line.Trim().StartsWith("a=candidate:"))
            {
                candidateLines.Add(line.Split("a=")[1]);
                continue;
            }

            remainingLines.Add(line);
        }


        // With no a=mid line MediaId is null, and with no candidates the list is empty.
        return new LiveStreamInfo()
        {
            SdpOffer = string.Join("\n", remainingLines),
            MediaId = mediaId,
            Candidates = candidateLines
        };
    }
}

public interface ICameraLiveStreamService
{
    event EventHandler LiveStreamStateChanged;

    LivestreamState LivestreamState { get; }

    ICamera? ActiveCamera { get; set; }

    Task StartLivestreamAsync(CancellationToken cancellationToken);

    Task<LiveStreamInfo> GetLiveStreamInfoAsync(CancellationToken cancellationToken);

    Task PutLivestreamInfoAsync(string sdpAnswer, CancellationToken cancellationToken);

    Task StopLivestreamAsync(CancellationToken cancellationToken);

}
