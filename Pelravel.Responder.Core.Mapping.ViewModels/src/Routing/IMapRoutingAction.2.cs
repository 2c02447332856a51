using System;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;

namespace Pelravel.Responder.Core.Mapping.ViewModels.Routing;

/// <summary>
/// Handles user input to display a <see cref="IMapRoutingViewModel"/>.
/// </summary>
public interface IMapRoutingAction
{
    /// <summary>
    /// Gets a value indicating whether this action should be displayed in the UI.
    /// </summary>
    bool IsVisible { get; }

    /// <summary>
    /// Gets an action to execute when the user triggers this action.
    /// </summary>
    /// <remarks>
    /// <see cref="SetRequest"/> must be called to publish a <see cref="NavigationRequest"/> otherwise this will do nothing.
    /// </remarks>
    ActionCommand Command { get; }

    /// <summary>
    /// Sets a function to construct a <see cref="NavigationRequest"/> that is executed when <see cref="Command"/> is executed.
    /// </summary>
    /// <param name="requestFunc">A function to build a <see cref="NavigationRequest"/>, or <see langword="null"/> to cancel a request.</param>
    void SetRequest(Func<NavigationRequest>? requestFunc);
}
