/*
 * Wraps an existing create menu item for use inside dialog TDialog: choosing it first closes that
 * dialog, then runs the wrapped item's Create. The wrapper copies label and index once at
 * construction, reads visibility live from the wrapped item and re-raises the wrapped item's
 * property changes. Destroy must run to drop that subscription.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using System.ComponentModel;

namespace Pelravel.Responder.Infrastructure.ViewModels.Menu;

/// <summary>
/// Represents a create dialog menu item
/// </summary>
/// <typeparam name="TDialog">The dialog that is shown after the user selects the create menu item</typeparam>
public class CreateDialogMenuItem<TDialog> : CreateMenuItem
    where TDialog : IDialog
{
    public CreateDialogMenuItem(CreateMenuItem createMenuItem, IUiContext uiContext,
        ILogger<CreateDialogMenuItem<TDialog>> logger)
        : base(logger, createMenuItem.Label, createMenuItem.Index, uiContext)
    {
        CreateMenuItem = createMenuItem;
        CreateMenuItem.PropertyChanged += CreateMenuItemOnPropertyChanged;
    }

    public CreateMenuItem CreateMenuItem { get; }

    private CreateMenuItemGroup _group;

    /// <summary>
    /// The group is read from the wrapped item once and cached, so later changes there are not
    /// picked up.
    /// </summary>
    public override CreateMenuItemGroup Group => _group ??= CreateMenuItem.Group;

    public override bool IsVisible => CreateMenuItem.IsVisible;

    public override void Create()
    {
        UiContext.DialogService.Close<TDialog>();
        CreateMenuItem.Create();
    }

    private void CreateMenuItemOnPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        RaisePropertyChanged(e.PropertyName);
    }

    public override void Destroy()
    {
        base.Destroy();
        CreateMenuItem.PropertyChanged -= CreateMenuItemOnPropertyChanged;
    }
}
