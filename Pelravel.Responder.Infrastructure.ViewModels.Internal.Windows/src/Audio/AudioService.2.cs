/*
 * Plays a sound from a local file or an application pack resource, and logs any failure instead of
 * throwing it. Play gets a stream for the URI from GetAudioStream and hands it to a SoundPlayer;
 * both are disposed when Play leaves the using block. The two Build methods only format URIs from
 * a file name and open nothing.
 */
using System.Media;
using System.Windows;
using System.Windows.Resources;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Audio;

namespace Pelravel.Responder.Infrastructure.ViewModels.Internal.Windows.Audio;

public class AudioService(ILogger<AudioService> logger) : IAudioService
{
    /// <inheritdoc/>
    public void Play(Uri uri)
    {
        try
        {
            using Stream stream = GetAudioStream(uri);
            using SoundPlayer player = new(stream);

            player.Play();
        }
        catch (Exception ex)
        {
            logger.LogError(ex, "Unable to play audio");
        }
    }

    /// <inheritdoc/>
    public Uri BuildMsAppxUri(string fileName) => new($"ms-appx:///Sounds/{fileName}");

    /// <inheritdoc/>
    public Uri BuildPackUri(string fileName) => new(
        $"pack://application:,,,/Pelravel.Responder.Infrastructure.Views;component/Resources/Sounds/{fileName}");

    private Stream GetAudioStream(Uri uri)
    {
        if (uri.IsFile)
        {
            return File.Open(uri.LocalPath, FileMode.Open, FileAccess.Read, FileShare.Read);
        }

        // A file URI is handled first; a missing pack resource becomes an exception, which Play
        // logs.
        if (uri.IsPackUri())
        {
            StreamResourceInfo? resourceInfo = Application.GetResourceStream(uri);
            if (resourceInfo is null)
            {
                throw new Exception($"Unable to find resource: {uri}");
            }

            return resourceInfo.Stream;
        }

        throw new NotSupportedException($"Unsupported URI scheme: {uri.Scheme}");
    }
}
