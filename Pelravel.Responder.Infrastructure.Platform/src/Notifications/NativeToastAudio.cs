/*
 * Read-only sound setting for a toast: the audio source and whether it repeats, which is off
 * unless asked for.
 */
using System;

namespace Pelravel.Responder.Infrastructure.Platform.Notifications;

public class NativeToastAudio
{
    public NativeToastAudio(Uri src, bool loop = false)
    {
        Src = src;
        Loop = loop;
    }
    
    public Uri Src { get; }
    public bool Loop { get; }
}
