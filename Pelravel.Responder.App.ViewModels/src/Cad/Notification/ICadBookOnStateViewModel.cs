/*
 * Describes the book-on state a screen shows, with busy and can-book-on flags, the book-on command
 * and a change event. A second interface exposes it on other view models.
 */
using System;
using System.Windows.Input;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.App.ViewModels.Cad.Notification;

public interface ICadBookOnStateViewModel
{
    event EventHandler StateChanged;
    string Title { get; }
    bool IsBusy { get; }
    bool IsBookedOn { get; }
    bool CanBookOn { get; }
    ICommand BookOnCommand { get; }
}

public interface IContainBookOnState
{
    ICadBookOnStateViewModel BookOnState { get; }
}
