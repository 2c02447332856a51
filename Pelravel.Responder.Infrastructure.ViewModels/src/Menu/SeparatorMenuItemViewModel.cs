/*
 * A menu separator whose visibility is set from outside. It starts visible and reports itself as a
 * separator. SetVisible changes IsVisible through SetProperty under the IsVisible name and is
 * driven by MenuItemCollection's separator layout.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Context;

namespace Pelravel.Responder.Infrastructure.ViewModels.Menu;

public class SeparatorMenuItemViewModel : MenuItemViewModel, ISeparatorMenuItemViewModel
{
    private bool _isVisible = true;

    /// <inheritdoc />
    public SeparatorMenuItemViewModel(ILogger<SeparatorMenuItemViewModel> logger, IUiContext uiContext)
        : base(logger, uiContext, null)
    {
    }

    /// <inheritdoc />
    public override bool IsSeparator => true;

    /// <inheritdoc />
    public override bool IsVisible => _isVisible;

    public void SetVisible(bool isVisible)
    {
        SetProperty(ref _isVisible, isVisible, nameof(IsVisible));
    }
}
