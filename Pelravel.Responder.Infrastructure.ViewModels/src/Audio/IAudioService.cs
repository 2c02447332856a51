/*
 * Contract for playing sounds by URI, with a mute flag and builders that turn a file name into an
 * ms-appx or pack URI.
 */
using System;

namespace Pelravel.Responder.Infrastructure.ViewModels.Audio;

public interface IAudioService
{
    bool IsMuted { get; set; }
    void Play(Uri uri);
    Uri BuildMsAppxUri(string fileName);
    Uri BuildPackUri(string fileName);
}
