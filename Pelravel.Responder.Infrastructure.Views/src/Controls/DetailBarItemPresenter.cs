/*
 * Hosts one DetailBar action item and exposes its overflow settings and visibility to the panel.
 * The first visual child becomes the item's button once it exists, and at that point the
 * presenter's overflow behaviour, icon flag and visibility are bound two-way to it.
 * ConvertToMenuItem builds an overflow menu item that mirrors the button through bindings.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using Pelravel.Responder.Infrastructure.Views.Helpers;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

public class DetailBarItemPresenter : ContentPresenter
{
    private FrameworkElement? _button;
    
    /// <summary>
    /// Resolved lazily; while the template has produced no child, the result is null and the lookup
    /// repeats on the next access.
    /// </summary>
    public FrameworkElement Button => _button ??= TryInitialiseContent();

    /// <summary>
    /// Before the button is found, the attached values are read from the presenter itself.
    /// </summary>
    public OverflowBehaviour OverflowBehaviour => Button == null
        ? DetailBarItemsPanel.GetOverflowBehaviour(this)
        : DetailBarItemsPanel.GetOverflowBehaviour(Button!);

    public bool IsIconButton => Button == null
        ? DetailBarItemsPanel.GetIsIconButton(this)
        : DetailBarItemsPanel.GetIsIconButton(Button!);
    
    public DetailBarItemPresenter()
    {
        Focusable = false;
    }

    private FrameworkElement? TryInitialiseContent()
    {
        var template = this.FindVisualChild<FrameworkElement>();
        if (template != null)
        {
            var binding = new Binding
            {
                Source = template,
                Path = new(DetailBarItemsPanel.OverflowBehaviourProperty),
                Mode = BindingMode.TwoWay
            };
            BindingOperations.SetBinding(this, DetailBarItemsPanel.OverflowBehaviourProperty, binding);
            binding = new()
            {
                Source = template,
                Path = new(DetailBarItemsPanel.IsIconButtonProperty),
                Mode = BindingMode.TwoWay
            };
            BindingOperations.SetBinding(this, DetailBarItemsPanel.IsIconButtonProperty, binding);
            binding = new()
            {
                Source = template,
                Path = new(VisibilityProperty),
                Mode = BindingMode.TwoWay
            };
            // Hiding the button collapses its container too.
            BindingOperations.SetBinding(this, VisibilityProperty, binding);
            IsVisibleChanged += OnIsVisibleChanged;
        }

        return template;
    }

    private void OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        // A visibility change forces a relayout only when the presenter is loaded and its
        // DetailBarPanel reports it through ContainsOverflowButton.
        if (IsInitialized && IsLoaded && this.FindVisualParent<DetailBarPanel>() is { } panel &&
            panel.ContainsOverflowButton(this))
            panel.InvalidateFrameworkLayout();
    }
    
    public void SetChildFocusable(bool focusable)
    {
        // Does nothing until the button has been resolved; a MenuButton passes the setting to
        // SetItemFocusable instead of changing its own Focusable.
        if (_button != null)
        {
            if (_button is MenuButton menuButton)
                menuButton.SetItemFocusable(focusable);
            else
                _button.Focusable = focusable;
        }
    }
    
    public MenuItem ConvertToMenuItem()
    {
        var item = new MenuItem();
        var button = Button;
        FlyoutControl.SetAttachedFlyout(item, FlyoutControl.GetAttachedFlyout(button));
        FlyoutControl.SetAttachedFlyoutOwner(item, FlyoutControl.GetAttachedFlyoutOwner(button));
        FlyoutControl.SetAttachedFlyoutName(item, FlyoutControl.GetAttachedFlyoutName(button));
        var icon = button.FindVisualChild<SvgIcon>();
        SetupIconBinding(item, icon);
        switch (button)
        {
            // Plain buttons get property bindings, a MenuButton configures the item itself, and
            // any other element gets only the flyout settings and the icon.
            case Button b:
                SetupButtonOverflowBindings(item, b);
                break;
            case MenuButton menuButton:
                menuButton.SetupMenuItem(item);
                break;
        }
        return item;
    }
    
    private void SetupIconBinding(MenuItem item, SvgIcon? icon)
    {
        if (icon != null)
        {
            // A new SvgIcon is created because the button's icon already has a visual parent; only
            // its Source is mirrored.
            var newIcon = new SvgIcon();
            newIcon.SetBinding(SvgIcon.SourceProperty, new Binding(nameof(SvgIcon.Source))
            {
                Source=icon,
                Mode = BindingMode.OneWay,
            });
            item.Icon = newIcon;
        }
    }

    private void SetupButtonOverflowBindings(MenuItem item, ButtonBase button)
    {
        // The header uses the tooltip for an SvgButton or a button with no content, so an
        // icon-only button with ToolTip "Delete" becomes a menu item headed "Delete".
        var contentOrPath = button is SvgButton || button.Content == null ? "ToolTip" : "Content";
        
        SetMenuItemBinding(item, button, DataContextProperty, "DataContext");
        SetMenuItemBinding(item, button, VisibilityProperty, "Visibility");
        SetMenuItemBinding(item, button, HeaderedItemsControl.HeaderProperty, contentOrPath);
        SetMenuItemBinding(item, button, MenuItem.CommandProperty, "Command");
        SetMenuItemBinding(item, button, MenuItem.CommandParameterProperty, "CommandParameter");
    }

    private static void SetMenuItemBinding(FrameworkElement menuItem, FrameworkElement source, DependencyProperty depProp, string propName)
    {
        // With the button as the source, later changes to its command or visibility reach the menu
        // item.
        menuItem.SetBinding(depProp, new Binding
        {
            Source=source,
            Path = new PropertyPath(propName),
            Mode = BindingMode.OneWay,
        });
    }
}
