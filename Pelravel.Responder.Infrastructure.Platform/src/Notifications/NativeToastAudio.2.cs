/*
 * Immutable pair of an audio source URI and a loop flag, which defaults to no looping.
 */
using System;

namespace Pelravel.Responder.Infrastructure.Platform.Notifications;

public class NativeToastAudio(Uri src, bool loop = false)
{
    public Uri Src
    {
        get;
    } = src;

    public bool Loop
    {
        get; 
    } = loop;
}
