/*
 * Declares DialogType, an enum of three layout values a dialog can be given; with no explicit
 * numbers, FullHeight, FullSize and AutoHeight take 0, 1 and 2.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;

namespace Pelravel.Responder.Infrastructure.ViewModels.Dialogs;

public enum DialogType
{
    FullHeight,
    FullSize,
    AutoHeight,
}
