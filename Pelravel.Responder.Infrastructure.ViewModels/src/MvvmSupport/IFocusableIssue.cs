/*
 * Focus contracts: an issue exposes its parent error, section and field as objects, and
 * registrants receive focus requests either as a string or as an IFocusableIssue.
 */
using System;

namespace Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

public interface IFocusableIssue
{
    object ParentError { get; }
    object ParentSection { get; }
    object ParentField { get; }
}

public interface IRequestFocus
{
    void RegisterForFocusRequest(Action<string> action);
}

public interface IRequestIssueFocus
{
    void RegisterForFocusRequest(Action<IFocusableIssue> action);
}
