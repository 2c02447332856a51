/*
 * Extends Label with an icon Uri plus an icon width and height, each 18 unless set, held as
 * dependency properties so styles and bindings can set them. The class itself never reads these
 * values. It overrides the default style key so that a style keyed by SvgLabel, not Label,
 * supplies its template and can bind to them.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Pelravel.Responder.Infrastructure.Views.Controls
{
    public class SvgLabel : Label
    {
        public static readonly DependencyProperty SvgSourceProperty =
       DependencyProperty.Register(
           "SvgSource",
           typeof(Uri),
           typeof(SvgLabel),
           new PropertyMetadata(null));

        /// <summary>
        /// Width and height are separate properties, so a non-square icon size can be given.
        /// </summary>
        public static readonly DependencyProperty SvgWidthProperty =
            DependencyProperty.Register(
                "SvgWidth",
                typeof(double),
                typeof(SvgLabel),
                new PropertyMetadata(18.0));

        public static readonly DependencyProperty SvgHeightProperty =
            DependencyProperty.Register(
                "SvgHeight",
                typeof(double),
                typeof(SvgLabel),
                new PropertyMetadata(18.0));

        static SvgLabel()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(
                typeof(SvgLabel),
                new FrameworkPropertyMetadata(typeof(SvgLabel)));
        }

        public Uri SvgSource
        {
            get { return (Uri)GetValue(SvgSourceProperty); }
            set { SetValue(SvgSourceProperty, value); }
        }

        public double SvgWidth
        {
            get { return (double)GetValue(SvgWidthProperty); }
            set { SetValue(SvgWidthProperty, value); }
        }

        public double SvgHeight
        {
            get { return (double)GetValue(SvgHeightProperty); }
            set { SetValue(SvgHeightProperty, value); }
        }
    }
}
