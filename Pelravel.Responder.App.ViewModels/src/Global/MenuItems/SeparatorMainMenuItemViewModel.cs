/*
 * Provides a main-menu separator that has an empty label, reports itself as a separator, does
 * nothing when executed and stays hidden until SetVisible(true) is called.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;

namespace Pelravel.Responder.App.ViewModels.Global.MenuItems;

public class SeparatorMainMenuItemViewModel : MainMenuItemViewModel, ISeparatorMenuItemViewModel
{
    /// <summary>
    /// Starts false, so a new separator is hidden.
    /// </summary>
    private bool _isVisible;
    public SeparatorMainMenuItemViewModel(ILogger<SeparatorMainMenuItemViewModel> logger, IUiContext uiContext)
        : base(logger,
            uiContext,
            string.Empty)
    {
    }

    public override bool IsSeparator => true;

    /// <summary>
    /// Sealed, so no subclass can give a separator an action.
    /// </summary>
    public sealed override void ExecuteCommand()
    {
        // no nothing.
    }
    
    public override bool IsVisible => _isVisible;

    public void SetVisible(bool isVisible)
    {
        SetProperty(ref _isVisible, isVisible, nameof(IsVisible));
    }
}
