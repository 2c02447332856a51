/*
 * Wraps one item of a detail bar, finds its first visual child and treats it as the item's button,
 * and can rebuild that button as a MenuItem for an overflow menu. The button is looked up on first
 * access and then cached. That lookup also binds the presenter's overflow behaviour and visibility
 * two-way to the button. ConvertToMenuItem copies the button's flyout settings, mirrors its icon
 * and binds header, command and state one-way from the button; a MenuButton sets up its own menu
 * item instead.
 */
using Pelravel.Responder.Infrastructure.Views.Helpers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace Pelravel.Responder.Infrastructure.Views.Controls
{
    public class DetailBarItemPresenter : ContentPresenter
    {
        #region Private Fields

        private FrameworkElement _button;

        #endregion Private Fields

        #region Properties

        /// <summary>
        /// Searches the visual tree only on first read. A null result isn't stored, so later reads
        /// search again until a child appears.
        /// </summary>
        public FrameworkElement Button => _button != null ? _button : _button = TryInitialiseContent();

        /// <summary>
        /// Falls back to the value set on the presenter itself while no child has been found.
        /// </summary>
        public OverflowBehaviour OverflowBehaviour => Button != null ? DetailBarItemsPanel.GetOverflowBehaviour(Button) : DetailBarItemsPanel.GetOverflowBehaviour(this);

        #endregion Properties

        #region Constructors

        public DetailBarItemPresenter()
        {
            // The presenter stays out of the focus order; focus is given to the child through
            // SetChildFocusable.
            Focusable = false;
        }

        #endregion Constructors

        #region Private Methods

        private FrameworkElement TryInitialiseContent()
        {
            // The first FrameworkElement found below the presenter becomes the button.
            var button = this.FindVisualChild<FrameworkElement>();

            if (button != null)
            {
                //The OverflowBehaviour stays the same, but the buttons original visibility changes... so bind to the original button.
                BindingOperations.SetBinding(this, DetailBarItemsPanel.OverflowBehaviourProperty, new Binding { Source = button, Path = new PropertyPath(DetailBarItemsPanel.OverflowBehaviourProperty), Mode = BindingMode.TwoWay });
                // Two-way, so a visibility change on either the presenter or the button shows up
                // on the other.
                BindingOperations.SetBinding(this, VisibilityProperty, new Binding { Source = button, Path = new PropertyPath(VisibilityProperty), Mode = BindingMode.TwoWay });
            }
            return button;
        }

        #endregion Private Methods

        #region Public Methods

        public void SetChildFocusable(bool focusable)
        {
            // Reads the field, not the property, so nothing happens until Button has been read at
            // least once.
            if (_button != null)
            {
                var menuButton = _button as MenuButton;
                if (menuButton != null)
                {
                    menuButton.SetItemFocusable(focusable);
                }
                else
                {
                    _button.Focusable = focusable;
                }
            }
        }

        public MenuItem ConvertToMenuItem()
        {
            //Setup Icon
            var button = Button;
            var menuItem = new MenuItem();

            // Copied once at conversion time, not bound, so later flyout changes on the button
            // don't reach the menu item.
            FlyoutControl.SetAttachedFlyout(menuItem, FlyoutControl.GetAttachedFlyout(button));
            FlyoutControl.SetAttachedFlyoutOwner(menuItem, FlyoutControl.GetAttachedFlyoutOwner(button));
            FlyoutControl.SetAttachedFlyoutName(menuItem, FlyoutControl.GetAttachedFlyoutName(button));

            // With no icon under the button, the menu item is left without one.
            var icon = button.FindVisualChild<SvgIcon>();
            SetupIconBinding(menuItem, icon);

            //Setup Bindings
            if (button is System.Windows.Controls.Button)
            {
                SetupButtonOverflowBindings(menuItem, (System.Windows.Controls.Button)button);
            }
            else if (button is MenuButton)
            {
                ((MenuButton)button).SetupMenuItem(menuItem);
            }

            return menuItem;
        }

        private void SetupIconBinding(MenuItem item, SvgIcon icon)
        {
            if (icon != null)
            {
                // A new SvgIcon is needed because a WPF element can have only one visual parent;
                // binding its Source keeps it matching the original.
                System.Windows.Data.Binding iconSourceBinding = new System.Windows.Data.Binding("Source")
                {
                    Source = icon,
                    Mode = System.Windows.Data.BindingMode.OneWay
                };

                var menuIcon = new SvgIcon();
                menuIcon.SetBinding(SvgIcon.SourceProperty, iconSourceBinding);

                item.Icon = menuIcon;
            }
        }

        private void SetupButtonOverflowBindings(MenuItem item, ButtonBase button)
        {
            // An SvgButton, or a button with no content, takes its header from ToolTip; a text
            // button with Content "Save" gets the header "Save".
            bool useTooltip = button is SvgButton || button.Content == null;
            string headerPropName = useTooltip ? "ToolTip" : "Content";

            // Every binding is one-way, so the menu item follows the button's state and never
            // writes back to it.
            SetMenuItemBinding(item, button, DataContextProperty, "DataContext");
            SetMenuItemBinding(item, button, VisibilityProperty, "Visibility");
            SetMenuItemBinding(item, button, MenuItem.HeaderProperty, headerPropName);
            SetMenuItemBinding(item, button, MenuItem.CommandProperty, "Command");
            SetMenuItemBinding(item, button, MenuItem.CommandParameterProperty, "CommandParameter");
        }

        private static void SetMenuItemBinding(FrameworkElement menuItem, FrameworkElement source, DependencyProperty depProp, string propName)
        {
            // The property is named by a string, so a misspelt name fails only at runtime, when
            // the binding resolves.
            menuItem.SetBinding(depProp, new Binding(propName)
            {
                Source = source,
                Mode = BindingMode.OneWay
            });
        }

        #endregion Public Methods
    }
}
