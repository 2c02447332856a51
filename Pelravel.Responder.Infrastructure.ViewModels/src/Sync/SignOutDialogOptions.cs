/*
 * Init-only labels and callbacks that configure the sign-out dialog. As a struct, it is copied
 * whenever it is passed or assigned.
 */
using System;

namespace Pelravel.Responder.Infrastructure.ViewModels.Sync;

public struct SignOutDialogOptions
{
    public string Title { get; init; }

    public string ButtonLabel { get; init; }

    public string SigningOutLabel { get; init; }

    public string SkipSigningOutLabel { get; init; }

    public Action EndOperation { get; init; }

    public string SkipLabel {get; init;}

    public Action SkipOperation {get; init; }
}
