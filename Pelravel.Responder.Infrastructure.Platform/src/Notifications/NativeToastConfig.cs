/*
 * Describes one toast: an id, a title, buttons keyed by their Id, and an optional group key,
 * audio, subtitle and attribution. The constructors fill the required parts, and the optional
 * parts can be set only through init accessors in an object initializer. Because every backing
 * field is readonly, a value cannot change after creation.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelravel.Responder.Infrastructure.Platform.Notifications;

public struct NativeToastConfig
{
    private readonly string? id = null;
    private readonly string? groupKey = null;
    private readonly string? title = null;
    private readonly IReadOnlyDictionary<string, NativeToastButton>? buttons = null;
    private readonly NativeToastAudio? audio = null;
    private readonly string? subtitle = null;
    private readonly string? attribution = null;
    
    /// <summary>
    /// Makes a GUID string the id, so every toast built through this overload is distinct.
    /// </summary>
    public NativeToastConfig(string title, params NativeToastButton[] buttons) : this(Guid.NewGuid().ToString(), title, buttons) { }

    public NativeToastConfig(string id, string subtitle, NativeToastButton? button = null) { }
    
    public NativeToastConfig(string id, string title, params NativeToastButton[] buttons)
    {
        this.id = id;
        this.title = title;
        // ToDictionary throws ArgumentException if two buttons share an Id, for example two made
        // with the same explicit id; buttons that get GUID ids do not clash.
        this.buttons = buttons.ToDictionary(x => x.Id);
    }

    public readonly string Id => id!;
    /// <summary>
    /// The group key lets INotificationService.CloseAllWithGroupKey close related toasts together.
    /// </summary>
    public string? GroupKey { readonly get => groupKey; init => groupKey = value; }
    public readonly string Title => title!;
    public readonly IReadOnlyDictionary<string, NativeToastButton> Buttons => buttons!;
    public NativeToastAudio? Audio { readonly get => audio; init => audio = value; }
    public string? Subtitle { readonly get => subtitle; init => subtitle = value; }
    public string? Attribution { readonly get => attribution; init => attribution = value; }
}
