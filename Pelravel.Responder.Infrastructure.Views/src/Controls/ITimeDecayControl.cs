using System;
using System.Windows;

namespace Pelravel.Responder.Infrastructure.Views.Controls
{
    /// <summary>
    /// Represents a control that can update its display based on time passing.
    /// </summary>
    public interface ITimeDecayControl
    {
        /// <summary>
        /// Called when the control has been loaded.
        /// </summary>
        event RoutedEventHandler Loaded;

        /// <summary>
        /// Called when the control has been unloaded.
        /// </summary>
        event RoutedEventHandler Unloaded;

        /// <summary>
        /// Called when the date time offset of this control has changed.
        /// </summary>
        event EventHandler DateTimeOffsetChanged;

        /// <summary>
        /// Gets whether or not this control has been loaded.
        /// </summary>
        bool IsLoaded { get; }

        /// <summary>
        /// Gets whether or not this control is currently visible.
        /// </summary>
        bool IsVisible { get; }

        /// <summary>
        /// Gets or sets the original text of the control.
        /// </summary>
        string Text { get; set; }

        /// <summary>
        /// Gets the <see cref="DateTimeOffset"/> that currently represents this date and decay.
        /// </summary>
        DateTimeOffset? DateTimeOffset { get; }
    }
}
