/*
 * Plays short sounds for view models from local files or application pack resources, with a mute
 * flag that any thread can change. Play checks the flag, opens a stream for the URI through
 * GetAudioStream, and hands that stream to a SoundPlayer. Failures, including unsupported schemes
 * and missing resources, are logged rather than thrown to the caller. The two Build methods only
 * format URIs from a file name.
 */
using System.IO;
using System.Media;
using System.Windows;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Audio;
using Pelravel.Responder.Infrastructure.Util.Extensions;

namespace Pelravel.Responder.Infrastructure.ViewModels.Internal.Windows.Audio;

/// <summary>
/// Provides functionality for playing audio for WPF.
/// </summary>
public class AudioService : IAudioService
{
    #region Fields

    private readonly ILogger<AudioService> _logger;

    /// <summary>
    /// Guarded by _lock in both the getter and the setter so that reads and writes from different
    /// threads are serialized.
    /// </summary>
    private bool _isMuted;
    private readonly object _lock = new();

    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="AudioService"/> class.
    /// </summary>
    /// <param name="logger">The logger instance for this class.</param>
    public AudioService(ILogger<AudioService> logger)
    {
        _logger = logger;
    }

    #endregion

    #region Properties

    /// <inheritdoc />
    public bool IsMuted
    {
        get
        {
            lock (_lock)
                return _isMuted;
        }
        set
        {
            lock (_lock)
                _isMuted = value;
        }
    }

    #endregion

    #region Public Methods

    /// <inheritdoc />
    public void Play(Uri uri)
    {
        // The flag is checked only at the start, so muting afterwards has no effect on a sound
        // that has already started.
        if (IsMuted) return;

        try
        {
            // A missing file, a missing resource or an unsupported scheme all throw here and end
            // in the log below.
            using var stream = GetAudioStream(uri);
            using var soundPlayer = new SoundPlayer(stream);
            soundPlayer.Play();
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Unable to play audio");
        }
    }

    /// <inheritdoc />
    public Uri BuildMsAppxUri(string fileName)
    {
        return new Uri($"ms-appx:///Sounds/{fileName}");
    }

    /// <inheritdoc />
    public Uri BuildPackUri(string fileName)
    {
        return new Uri($@"pack://application:,,,/Pelravel.Responder.Infrastructure.Views;component/Resources/Sounds/{fileName}");
    }

    #endregion

    #region Private Methods

    private Stream GetAudioStream(Uri uri)
    {
        // A file URI is opened from its local path in FileMode.Open, so a file that does not exist
        // throws.
        if (uri.IsFile)
            return File.Open(uri.LocalPath, FileMode.Open, FileAccess.Read, FileShare.Read);

        if (uri.IsPackUri())
        {
            var streamResource = Application.GetResourceStream(uri);
            // A null result is turned into an exception, which Play then catches and logs.
            if (streamResource == null)
                throw new Exception($"Unable to find resource: {uri}");

            return streamResource.Stream;
        }

        // Any URI that is neither a file nor a pack URI ends here.
        throw new NotSupportedException($"Unsupported URI scheme: {uri.Scheme}");
    }

    #endregion
}
