/*
 * A calendar cell button that carries a date and two state flags. The calendar views set Date,
 * IsToday and IsHighlighted from code on every refresh, and the flags hold no logic of their own.
 * How they look therefore depends wholly on the default style, which the static constructor
 * selects by type.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Pelravel.Responder.Infrastructure.Views.Controls.DateTimeControls;

public class ResponderCalendarButton : Button
    {
        #region dependency properties
        /// <summary>
        /// This default is fixed once, at type initialization. The views always assign Date before
        /// adding a button to the grid.
        /// </summary>
        public static readonly DependencyProperty DateProperty = DependencyProperty.Register(
            nameof(Date), typeof(DateOnly), typeof(ResponderCalendarButton), new PropertyMetadata(DateTime.Today.ToDateOnly()));

        public static readonly DependencyProperty IsTodayProperty = DependencyProperty.Register(
            nameof(IsToday), typeof(bool), typeof(ResponderCalendarButton), new PropertyMetadata(false));
        
        public static readonly DependencyProperty IsHighlightedProperty = DependencyProperty.Register(
            nameof(IsHighlighted), typeof(bool), typeof(ResponderCalendarButton), new PropertyMetadata(false));
        #endregion

        static ResponderCalendarButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ResponderCalendarButton), new FrameworkPropertyMetadata(typeof(ResponderCalendarButton)));
        }
        
        public DateOnly Date
        {
            get => (DateOnly)GetValue(DateProperty);
            set => SetValue(DateProperty, value);
        }
        public bool IsToday
        {
            get => (bool)GetValue(IsTodayProperty);
            set => SetValue(IsTodayProperty, value);
        }
        public bool IsHighlighted
        {
            get => (bool)GetValue(IsHighlightedProperty);
            set => SetValue(IsHighlightedProperty, value);
        }
    }
