/*
 * Base action contract: CanExecute, and StateChanged to prompt re-checking. A wrapper variant
 * exposes the action it wraps.
 */
using System;

namespace Pelravel.Responder.App.Services.Records.Model.FormAction
{
    public interface IFormAction
    {
        event EventHandler StateChanged;
        bool CanExecute();
    }

    public interface IFormActionWrapper : IFormAction
    {
        IFormAction WrappedAction { get; }
    }
}
