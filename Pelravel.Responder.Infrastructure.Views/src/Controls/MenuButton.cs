/*
 * An items control that presents itself through a MenuItem named PART_MenuItem in its template and
 * acts as an ICommandSource. When the template is applied, and whenever SetupMenuItem is called
 * with another MenuItem, MenuHelper binds that item to this control's properties. If items were
 * declared inline rather than through ItemsSource, cloned copies of its MenuItem children are
 * added to that item.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.Views.Helpers;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

public class MenuButton : HeaderedItemsControl, ICommandSource
{
    /// <summary>
    /// The template's menu item. It is null before the template is applied or when the part is
    /// missing, and SetItemFocusable does nothing in those cases.
    /// </summary>
    private MenuItem? _item;

    public static readonly DependencyProperty CommandProperty = DependencyProperty.Register(nameof(Command),
        typeof(ICommand),
        typeof(MenuButton),
        new PropertyMetadata(null));

    public static readonly DependencyProperty CommandParameterProperty = DependencyProperty.Register(nameof(CommandParameter),
        typeof(object),
        typeof(MenuButton),
        new PropertyMetadata(null));

    public static readonly DependencyProperty CommandTargetProperty = DependencyProperty.Register(nameof(CommandTarget),
        typeof(IInputElement),
        typeof(MenuButton),
        new PropertyMetadata(null));

    public static readonly DependencyProperty MenuItemStyleProperty = DependencyProperty.Register(nameof(MenuItemStyle), typeof(Style), typeof(MenuButton), new PropertyMetadata(null));

    public ICommand? Command
    {
        get => (ICommand?)GetValue(CommandProperty);
        set => SetValue(CommandProperty, value);
    }
    public object? CommandParameter
    {
        get => GetValue(CommandParameterProperty);
        set => SetValue(CommandParameterProperty, value);
    }
    public IInputElement? CommandTarget
    {
        get => (IInputElement?)GetValue(CommandTargetProperty);
        set => SetValue(CommandTargetProperty, value);
    }

    public Style MenuItemStyle
    {
        get => (Style)GetValue(MenuItemStyleProperty);
        set => SetValue(MenuItemStyleProperty, value);
    }

    static MenuButton()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(MenuButton), new FrameworkPropertyMetadata(typeof(MenuButton)));
    }
        
    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();

        _item = Template.FindName("PART_MenuItem", this) as MenuItem;
        if (_item != null)
        {
            SetupMenuItem(_item, false);
        }
    }

    public void SetItemFocusable(bool isFocusable)
    {
        if (_item != null)
        {
            _item.Focusable = isFocusable;
        }
    }

    /// <summary>
    /// The public overload is used for MenuItems outside the template and always passes true for
    /// the header-to-tooltip fallback. The template's own item gets false.
    /// </summary>
    public void SetupMenuItem(MenuItem item)
    {
        SetupMenuItem(item, true);
    }

    private void SetupMenuItem(MenuItem item, bool useTooltipIfHeaderNull)
    {
        MenuHelper.SetupCloneBindings(item, this, useTooltipIfHeaderNull);

        // Only inline MenuItem children are copied. Items from ItemsSource and any non-MenuItem
        // children are not. Clones are used because a WPF element can have only one logical
        // parent, and the originals already belong to this control.
        if (HasItems && ItemsSource == null)
        {
            Items.OfType<MenuItem>().ForEach(x => item.Items.Add(MenuHelper.Clone(x)));
        }
    }

    /// <summary>
    /// A MenuItem is used directly as its own container. Any other item is wrapped in a new
    /// MenuItem from GetContainerForItemOverride.
    /// </summary>
    protected override bool IsItemItsOwnContainerOverride(object item)
    {
        return item is MenuItem;
    }

    protected override DependencyObject GetContainerForItemOverride()
    {
        return new MenuItem();
    }
}
