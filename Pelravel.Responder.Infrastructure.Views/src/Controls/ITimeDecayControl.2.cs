/*
 * Describes a control whose Text can be set from its DateTimeOffset, exposing load, visibility and
 * change notifications that tell callers when to update it.
 */
using System;
using System.Windows;

namespace Pelravel.Responder.Infrastructure.Views.Controls {
    public interface ITimeDecayControl {
        event RoutedEventHandler Loaded;
        event RoutedEventHandler Unloaded;
        event EventHandler DateTimeOffsetChanged;

        bool IsLoaded { get; }
        bool IsVisible { get; }
        string Text { get; set; }
        DateTimeOffset? DateTimeOffset { get; }
    }
}
