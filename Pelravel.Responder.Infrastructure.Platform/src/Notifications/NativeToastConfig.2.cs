/*
 * Value type for a toast with its own generated Id, a title and buttons keyed by their Id. Group
 * key, audio, subtitle and attribution are optional and set through init accessors, so they stay
 * null unless given at creation.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelravel.Responder.Infrastructure.Platform.Notifications;

public struct NativeToastConfig(string title, params NativeToastButton[] buttons)
{
    public readonly string Id
    {
        get;
    } = Guid.NewGuid().ToString();

    public string GroupKey
    {
        readonly get;
        init;
    } = null;

    public readonly string Title
    { 
        get; 
    } = title;

    /// <summary>
    /// ToDictionary throws if two buttons share an Id, for example two built with the same explicit
    /// id. It gives an empty dictionary when no buttons are passed.
    /// </summary>
    public readonly IReadOnlyDictionary<string, NativeToastButton> Buttons 
    { 
        get; 
    } = buttons.ToDictionary(x => x.Id);

    public NativeToastAudio Audio
    {
        readonly get;
        init;
    } = null;

    public string Subtitle
    {
        readonly get;
        init;
    } = null;

    public string Attribution
    {
        readonly get;
        init;
    } = null;
}
