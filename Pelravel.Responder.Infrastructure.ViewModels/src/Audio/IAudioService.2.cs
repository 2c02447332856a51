using System;

namespace Pelravel.Responder.Infrastructure.ViewModels.Audio;

public interface IAudioService
{
    void Play(Uri uri);
    Uri BuildMsAppxUri(string fileName);
    Uri BuildPackUri(string fileName);
}
