/*
 * Declares a lookless control that holds the parts of one timeline entry: an icon, a header with a
 * badge, a body, and a footer with its own template and badge. It draws nothing itself. The static
 * constructor points its default style key at its own type, so WPF takes its look from a style
 * keyed by TimelineItemDisplay in the theme resources, and that style's template is expected to
 * bind to these properties.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Records.Controls
{
    /// <summary>
    /// A specialized data display control for timeline items that support a visual header and footer.
    /// </summary>
    public class TimelineItemDisplay : Control
    {
        /// <summary>
        /// Each property here defaults to null, since default for a reference-type argument is
        /// null, so a template bound to an unset property receives null.
        /// </summary>
        public static readonly DependencyProperty HeaderIconProperty = DependencyProperty.Register("HeaderIcon", typeof(Uri), typeof(TimelineItemDisplay), new PropertyMetadata(default));
        public Uri HeaderIcon
        {
            get { return (Uri)GetValue(HeaderIconProperty); }
            set { SetValue(HeaderIconProperty, value); }
        }

        public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register("Header", typeof(object), typeof(TimelineItemDisplay), new PropertyMetadata(default));
        public object Header
        {
            get { return GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }

        public static readonly DependencyProperty HeaderBadgeProperty = DependencyProperty.Register("HeaderBadge", typeof(object), typeof(TimelineItemDisplay), new PropertyMetadata(default));
        public object HeaderBadge
        {
            get { return GetValue(HeaderBadgeProperty); }
            set { SetValue(HeaderBadgeProperty, value); }
        }

        /// <summary>
        /// This Content is a new property owned by this control, not
        /// ContentControl.ContentProperty, because the base class is Control; templates must bind
        /// to it through this type.
        /// </summary>
        public static readonly DependencyProperty ContentProperty = DependencyProperty.Register("Content", typeof(object), typeof(TimelineItemDisplay), new PropertyMetadata(default));
        public object Content
        {
            get { return GetValue(ContentProperty); }
            set { SetValue(ContentProperty, value); }
        }

        public static readonly DependencyProperty FooterProperty = DependencyProperty.Register("Footer", typeof(object), typeof(TimelineItemDisplay), new PropertyMetadata(default));
        public object Footer
        {
            get { return GetValue(FooterProperty); }
            set { SetValue(FooterProperty, value); }
        }

        /// <summary>
        /// Only the footer gets a DataTemplate property; the other slots carry plain objects, and
        /// how they are displayed is left to the control template.
        /// </summary>
        public static readonly DependencyProperty FooterTemplateProperty = DependencyProperty.Register("FooterTemplate", typeof(DataTemplate), typeof(TimelineItemDisplay), new PropertyMetadata(default));
        public DataTemplate FooterTemplate
        {
            get { return (DataTemplate)GetValue(FooterTemplateProperty); }
            set { SetValue(FooterTemplateProperty, value); }
        }

        public static readonly DependencyProperty FooterBadgeProperty = DependencyProperty.Register("FooterBadge", typeof(object), typeof(TimelineItemDisplay), new PropertyMetadata(default));
        public object FooterBadge
        {
            get { return GetValue(FooterBadgeProperty); }
            set { SetValue(FooterBadgeProperty, value); }
        }

        static TimelineItemDisplay()
        {
            // Without this override the control would keep the base Control style key and show
            // none of these properties.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TimelineItemDisplay), new FrameworkPropertyMetadata(typeof(TimelineItemDisplay)));
        }
    }
}
