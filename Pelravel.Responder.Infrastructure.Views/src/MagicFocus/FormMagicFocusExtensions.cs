/*
 * Moves focus to the form element bound to an issue and flashes it. An element opts in by carrying
 * the MagicFocusConfigStyle attached property. TryMagicFocus on a parent scans its visual
 * descendants for the first opted-in element whose DataContext is the issue or its parent field.
 * It then builds a config from that style and either lets the element handle it via IMagicFocus or
 * focuses, scrolls and flashes it. Focusing waits for Loaded when needed and is posted to the
 * dispatcher at Background priority.
 */
namespace Pelravel.Responder.Infrastructure.Views.MagicFocus
{
    using System.Linq;
    using System.Windows;
    using System.Windows.Threading;
    using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
    using Pelravel.Responder.Infrastructure.Views.AttachedProperties;
    using Pelravel.Responder.Infrastructure.Views.Helpers;

    public static class FormMagicFocusExtensions
    {
        public static readonly DependencyProperty MagicFocusConfigStyleProperty =
            DependencyProperty.RegisterAttached("MagicFocusConfigStyle", typeof(Style), typeof(FormMagicFocusExtensions), new FrameworkPropertyMetadata(null));

        public static void SetMagicFocusConfigStyle(UIElement element, Style value)
        {
            element.SetValue(MagicFocusConfigStyleProperty, value);
        }

        public static Style GetMagicFocusConfigStyle(UIElement element)
        {
            return (Style)element.GetValue(MagicFocusConfigStyleProperty);
        }

        public static void TryMagicFocus(this FrameworkElement parent, IFocusableIssue issue)
        {
            // No match means the request is silently dropped.
            FrameworkElement magicFocusElement = parent.FindMagicFocusElement(issue);

            if (magicFocusElement == null)
            {
                return;
            }

            magicFocusElement.TryMagicFocus();
        }

        public static void TryMagicFocus(this FrameworkElement magicFocusElement)
        {
            FormMagicFocusConfig config = magicFocusElement.GetMagicFocusConfig();
            if (config == null)
                return;

            if (config.SelfFocus)
            {
                // With SelfFocus set but no IMagicFocus implementation, nothing happens at all.
                if (magicFocusElement is IMagicFocus selfFocus)
                    selfFocus.MagicFocus(config);
            }
            else
            {
                magicFocusElement.TryFocusElement(config);
                // The flash starts at once, while the focus itself may still be waiting for Loaded
                // or the dispatcher.
                FormMagicFocusAdorner.Flash(magicFocusElement, config);
            }
        }

        public static void TryFocusElement(this FrameworkElement magicFocusElement, FormMagicFocusConfig config)
        {
            if (magicFocusElement.IsLoaded)
            {
                TryDispatchFocusAndView(magicFocusElement, config);
            }
            else
            {
                // FocusOnLoaded removes itself on its first run, so focus is tried once per
                // subscription.
                magicFocusElement.Loaded += FocusOnLoaded;
            }
        }

        private static void FocusOnLoaded(object sender, RoutedEventArgs e)
        {
            if (sender is FrameworkElement element)
            {
                element.Loaded -= FocusOnLoaded;
                // The config is rebuilt from the attached style, since the Loaded handler receives
                // only the element.
                FormMagicFocusConfig config = element.GetMagicFocusConfig();
                TryDispatchFocusAndView(element, config);
            }
        }

        private static void TryDispatchFocusAndView(this FrameworkElement magicFocusElement, FormMagicFocusConfig config)
        {
            // Background priority lets the dispatcher run higher-priority work such as layout and
            // rendering first, so the element is ready for focus and scrolling.
            magicFocusElement?.Dispatcher?.BeginInvoke(new System.Action(() =>
            {
                if (config.SetsFocus)
                    TryFocus(magicFocusElement);

                magicFocusElement.BringIntoView();

            }), DispatcherPriority.Background);
        }

        private static void TryFocus(this FrameworkElement parent)
        {
            if (parent.Focusable)
            {
                FocusExtensions.SetMainFocusElement(parent);
            }
            else
            {
               // A non-focusable element, such as a container, hands focus to its first focusable
               // element by keyboard traversal.
               parent.MoveFocus(new System.Windows.Input.TraversalRequest(System.Windows.Input.FocusNavigationDirection.First));
            }
        }

        private static FrameworkElement FindMagicFocusElement(this FrameworkElement parent, IFocusableIssue issue)
        {
            return parent.FindVisualChildren<FrameworkElement>()
                         .FirstOrDefault(x => IsValidMagicModeTarget(x, issue));
        }

        private static bool IsValidMagicModeTarget(FrameworkElement target, IFocusableIssue issue)
        {
            // Matching uses Equals on the DataContext, so an element bound to the field or to the
            // issue itself qualifies.
            return target.GetMagicFocusConfig() != null
                    && (Equals(target.DataContext, issue.ParentField) || Equals(target.DataContext, issue));
        }

        private static FormMagicFocusConfig GetMagicFocusConfig(this FrameworkElement magicFocusElement)
        {
            Style configStyle = GetMagicFocusConfigStyle(magicFocusElement);
            if (configStyle == null)
                return null;

            // Applying the style fills the config's properties; a style whose TargetType doesn't
            // fit FormMagicFocusConfig throws when assigned.
            return new FormMagicFocusConfig()
            {
                Style = configStyle
            };
        }
    }
}
