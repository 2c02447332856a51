/*
 * An immutable description of a media location: its type, a flag for ignoring certificate errors,
 * and an optional auth token. All four take part in equality and hashing.
 */
using System;

namespace Pelravel.Responder.Infrastructure.ViewModels.Media;

public readonly struct MediaSource(
    Uri uri,
    MediaSourceType mediaType = MediaSourceType.Unknown,
    bool ignoreCertificateErrors = false,
    string authToken = null)
    : IEquatable<MediaSource>
{
    /// <summary>
    /// Kept private and read only through GetAuthToken. ToString leaves it out.
    /// </summary>
    private readonly string _authToken = authToken;

    public Uri Uri { get; } = uri;
    public MediaSourceType MediaType { get; } = mediaType;
    public bool IgnoreCertificateErrors { get; } = ignoreCertificateErrors;

    public string GetAuthToken() => _authToken;

    /// <summary>
    /// Empty has a null Uri. Equals uses the static object.Equals, so two null Uris compare as
    /// equal.
    /// </summary>
    public static MediaSource Empty => new MediaSource(null);

    public bool Equals(MediaSource other)
    {
        return Equals(Uri, other.Uri) && MediaType == other.MediaType && IgnoreCertificateErrors == other.IgnoreCertificateErrors && _authToken == other._authToken;
    }

    public override bool Equals(object obj)
    {
        return obj is MediaSource other && Equals(other);
    }

    public override int GetHashCode()
    {
        return HashCode.Combine(Uri, MediaType, IgnoreCertificateErrors, _authToken);
    }

    public override string ToString()
    {
        return $"Uri: {Uri}\nMediaType: {MediaType}, IgnoreCertificateErrors: {IgnoreCertificateErrors}";
    }
}
