/*
 * Shows one of three calendar views (days of a month, months of a year, or years of a decade) and
 * swaps them as DisplayMode changes. Each new view is bound two-way to DisplayDate and
 * SelectedDate, so the view edits this control's values; the previous view's bindings are cleared
 * first. Views call OnCalendarHeaderClicked to zoom out and OnCalendarButtonClicked to drill in or
 * pick a date, with MinimumDisplayMode setting the finest level that can be picked.
 * SelectedDateChanged is raised on every pick, including one that repeats the current date.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;

namespace Pelravel.Responder.Infrastructure.Views.Controls
{
  public class FormCalendar : ContentControl
  {
    private FormCalendarBaseView? _currentView;

    public event EventHandler SelectedDateChanged;

    public static readonly DependencyProperty DisplayModeProperty = DependencyProperty.Register(
      nameof(DisplayMode), typeof(FormCalendarMode), typeof(FormCalendar), new PropertyMetadata(FormCalendarMode.Month, OnDisplayModeChanged));

    public FormCalendarMode DisplayMode
    {
      get => (FormCalendarMode)GetValue(DisplayModeProperty);
      set => SetValue(DisplayModeProperty, value);
    }

    public static readonly DependencyProperty MinimumDisplayModeProperty = DependencyProperty.Register(
      nameof(MinimumDisplayMode), typeof(FormCalendarMode), typeof(FormCalendar), new PropertyMetadata(FormCalendarMode.Month));

    public FormCalendarMode MinimumDisplayMode
    {
      get => (FormCalendarMode)GetValue(MinimumDisplayModeProperty);
      set => SetValue(MinimumDisplayModeProperty, value);
    }

    /// <summary>
    /// The default is computed once when the type initializes and is shared by every instance.
    /// </summary>
    public static readonly DependencyProperty DisplayDateProperty = DependencyProperty.Register(
      nameof(DisplayDate), typeof(DateOnly), typeof(FormCalendar), new PropertyMetadata(DateTime.Today.ToDateOnly()));

    public DateOnly DisplayDate
    {
      get => (DateOnly)GetValue(DisplayDateProperty);
      set => SetValue(DisplayDateProperty, value);
    }

    public static readonly DependencyProperty SelectedDateProperty = DependencyProperty.Register(
      nameof(SelectedDate), typeof(DateOnly?), typeof(FormCalendar), new PropertyMetadata(null, OnSelectedDateChanged));

    public DateOnly? SelectedDate
    {
      get => (DateOnly?)GetValue(SelectedDateProperty);
      set => SetValue(SelectedDateProperty, value);
    }

    static FormCalendar()
    {
      DefaultStyleKeyProperty.OverrideMetadata(typeof(FormCalendar), new FrameworkPropertyMetadata(typeof(FormCalendar)));
    }

    public override void OnApplyTemplate()
    {
      base.OnApplyTemplate();
      UpdateCurrentView();
    }

    private static void OnSelectedDateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      ((FormCalendar)d).RaiseSelectedDateChanged();
    }

    private static void OnDisplayModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      ((FormCalendar)d).UpdateCurrentView();
    }

    private void UpdateCurrentView()
    {
      CleanupCurrentView();

      // Relies on the enum's numeric order. Raising DisplayMode to the minimum re-enters this
      // method through the change callback, which builds the view; this call then only schedules
      // focus.
      if(DisplayMode < MinimumDisplayMode)
      {
        DisplayMode = MinimumDisplayMode;
      }
      else
      {
        // An unlisted mode keeps the existing view and rebinds it.
        _currentView = DisplayMode switch
        {
          FormCalendarMode.Month => new FormCalendarMonthView(),
          FormCalendarMode.Year => new FormCalendarYearView(),
          FormCalendarMode.Decade => new FormCalendarDecadeView(),
          _ => _currentView,
        };

        _currentView!.SetBinding(FormCalendarBaseView.DisplayDateProperty,
          new Binding(nameof(DisplayDate))
          {
            Source = this,
            Mode = BindingMode.TwoWay
          });
        _currentView.SetBinding(FormCalendarBaseView.SelectedDateProperty,
          new Binding(nameof(SelectedDate))
          {
            Source = this,
            Mode = BindingMode.TwoWay
          });

        Content = _currentView;
      }

      // Moving focus at Background priority waits until the new content has been laid out, so a
      // focusable element inside the view can be found.
      Dispatcher?.BeginInvoke(new Action(() =>
      {
        _currentView?.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
      }), DispatcherPriority.Background);
    }

    private void CleanupCurrentView()
    {
      if (_currentView != null)
      {
        _currentView.Cleanup();
        // Clearing the bindings stops a discarded view from writing back into DisplayDate or
        // SelectedDate.
        BindingOperations.ClearAllBindings(_currentView);
      }
    }

    internal void OnCalendarHeaderClicked()
    {
      // Header clicks zoom out one level; in Decade mode they do nothing.
      if (DisplayMode == FormCalendarMode.Month)
      {
        DisplayMode = FormCalendarMode.Year;
      }
      else if (DisplayMode == FormCalendarMode.Year)
      {
        DisplayMode = FormCalendarMode.Decade;
      }
    }

    internal void OnCalendarButtonClicked(DateOnly date)
    {
      // DisplayDate is set first so that a drilled-in view opens on the clicked period. Example:
      // with minimum Month, a click on a month in Year mode shows that month's days; with minimum
      // Year, the same click selects the date.
      DisplayDate = date;

      switch (DisplayMode)
      {
        case FormCalendarMode.Month:
          SetSelectedDateAndRaiseChange(date);
          break;
        case FormCalendarMode.Year:
          if (MinimumDisplayMode == FormCalendarMode.Year)
          {
            SetSelectedDateAndRaiseChange(date);
          }
          else
          {
            DisplayMode = FormCalendarMode.Month;
          }
          break;
        case FormCalendarMode.Decade:
          if (MinimumDisplayMode == FormCalendarMode.Decade)
          {
            SetSelectedDateAndRaiseChange(date);
          }
          else
          {
            DisplayMode = FormCalendarMode.Year;
          }
          break;
      }
    }

    private void SetSelectedDateAndRaiseChange(DateOnly date)
    {
      // The change callback fires only when the value differs, so the event is raised here by hand
      // when the same date is picked again; either way it fires exactly once.
      var raiseEvent = Equals(SelectedDate, date);
      SelectedDate = date;

      if (raiseEvent)
      {
        RaiseSelectedDateChanged();
      }
    }

    private void RaiseSelectedDateChanged()
    {
      SelectedDateChanged?.Invoke(this, EventArgs.Empty);
    }
  }
}
