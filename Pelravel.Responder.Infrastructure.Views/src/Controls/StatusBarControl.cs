/*
 * An items control for a status bar that wraps each item in a StatusBarItemContainer, the only
 * child type StatusBarPanel shrinks. It carries LeftResponsiveMode and RightResponsiveMode with
 * the same defaults as the panel: cascade resizing on the left and removal on the right.
 */
using System.Windows;
using System.Windows.Controls;

namespace Pelravel.Responder.Infrastructure.Views.Controls
{
    public class StatusBarControl : ItemsControl
    {
        public static readonly DependencyProperty LeftResponsiveModeProperty;
        public static readonly DependencyProperty RightResponsiveModeProperty;

        public ResponsiveMode LeftResponsiveMode
        {
            get
            {
                return (ResponsiveMode)GetValue(LeftResponsiveModeProperty);
            }
            set
            {
                SetValue(LeftResponsiveModeProperty, value);
            }
        }

        public ResponsiveMode RightResponsiveMode
        {
            get
            {
                return (ResponsiveMode)GetValue(RightResponsiveModeProperty);
            }
            set
            {
                SetValue(RightResponsiveModeProperty, value);
            }
        }

        static StatusBarControl()
        {
            LeftResponsiveModeProperty = DependencyProperty.Register(nameof(LeftResponsiveMode), typeof(ResponsiveMode), typeof(StatusBarControl), new PropertyMetadata(ResponsiveMode.CascadeResize));
            RightResponsiveModeProperty = DependencyProperty.Register(nameof(RightResponsiveMode), typeof(ResponsiveMode), typeof(StatusBarControl), new PropertyMetadata(ResponsiveMode.Remove));
            DefaultStyleKeyProperty.OverrideMetadata(typeof(StatusBarControl), new FrameworkPropertyMetadata(typeof(StatusBarControl)));
        }

        /// <summary>
        /// Items that already are StatusBarItemContainer instances are placed directly; any other
        /// item is wrapped in a new container.
        /// </summary>
        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is StatusBarItemContainer;
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new StatusBarItemContainer();
        }
    }
}
