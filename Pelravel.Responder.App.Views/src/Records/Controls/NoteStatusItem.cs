/*
 * A content control that carries two extra values for its template to show: an icon of any type
 * and an integer count. Icon starts as null and ItemCount as 0.
 */
using System.Windows;
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Records.Controls
{
    public class NoteStatusItem : ContentControl
    {
        /// <summary>
        /// Typed as object, so the icon can be an element, an image source or any other value the
        /// template knows how to present.
        /// </summary>
        public static readonly DependencyProperty IconProperty =
            DependencyProperty.Register(nameof(Icon),
                                        typeof(object),
                                        typeof(NoteStatusItem),
                                        new PropertyMetadata(null));


        /// <summary>
        /// Starts at 0, so a template bound to it shows zero until a count is supplied.
        /// </summary>
        public static readonly DependencyProperty ItemCountProperty =
            DependencyProperty.Register(nameof(ItemCount),
                                        typeof(int),
                                        typeof(NoteStatusItem),
                                        new PropertyMetadata(0));

        public object Icon
        {
            get => GetValue(IconProperty);
            set => SetValue(IconProperty, value);
        }

        public int ItemCount
        {
            get => (int)GetValue(ItemCountProperty);
            set => SetValue(ItemCountProperty, value);
        }
    }
}
