/*
 * Shows a date picker that switches between month, year and decade views, never going below
 * MinimumDisplayMode. The control builds the view for the current DisplayMode and binds its
 * display date and selected date two-way to its own properties. Views report clicks back through
 * OnCalendarHeaderClicked and OnCalendarButtonClicked. A header click zooms out; a cell click
 * zooms in until the minimum mode is reached, where it selects the date. SelectedDateChanged is
 * raised on every selection, including a repeated click on the date already selected.
 */
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Threading;

namespace Pelravel.Responder.Infrastructure.Views.Controls.DateTimeControls;

public class ResponderCalendar
    : ContentControl
{
    public static readonly DependencyProperty DisplayModeProperty = DependencyProperty.Register(
        nameof(DisplayMode),
        typeof(FormCalendarMode),
        typeof(ResponderCalendar),
        new PropertyMetadata(
            FormCalendarMode.Month,
            OnDisplayModeChanged));

    public static readonly DependencyProperty MinimumDisplayModeProperty = DependencyProperty.Register(
        nameof(MinimumDisplayMode),
        typeof(FormCalendarMode),
        typeof(ResponderCalendar),
        new PropertyMetadata(
            FormCalendarMode.Month));

    /// <summary>
    /// The default is computed once, when the static field initializes, so every instance uses the
    /// day the type was first loaded.
    /// </summary>
    public static readonly DependencyProperty DisplayDateProperty = DependencyProperty.Register(
        nameof(DisplayDate),
        typeof(DateOnly),
        typeof(ResponderCalendar),
        new PropertyMetadata(DateExtensions.ToDateOnly(DateTime.Today)));

    public static readonly DependencyProperty SelectedDateProperty = DependencyProperty.Register(
        nameof(SelectedDate),
        typeof(DateOnly?),
        typeof(ResponderCalendar),
        new PropertyMetadata(null, OnSelectedDateChanged));

    /// <summary>
    /// The view now shown as Content; it is replaced on every mode change and cleaned up first.
    /// </summary>
    private ResponderCalendarBaseView? _currentView;

    static ResponderCalendar()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(ResponderCalendar), new FrameworkPropertyMetadata(typeof(ResponderCalendar)));
    }

    /// <summary>
    /// Raised from the SelectedDate change callback, and directly when a click selects the date
    /// that is already selected.
    /// </summary>
    public event EventHandler SelectedDateChanged;

    public FormCalendarMode DisplayMode
    {
        get => (FormCalendarMode)GetValue(DisplayModeProperty);
        set => SetValue(DisplayModeProperty, value);
    }

    public FormCalendarMode MinimumDisplayMode
    {
        get => (FormCalendarMode)GetValue(MinimumDisplayModeProperty);
        set => SetValue(MinimumDisplayModeProperty, value);
    }

    public DateOnly DisplayDate
    {
        get => (DateOnly)GetValue(DisplayDateProperty);
        set => SetValue(DisplayDateProperty, value);
    }

    public DateOnly? SelectedDate
    {
        get => (DateOnly?)GetValue(SelectedDateProperty);
        set => SetValue(SelectedDateProperty, value);
    }

    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();
        // The first view is built once the template is applied.
        UpdateCurrentView();
    }

    private static void OnSelectedDateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        ((ResponderCalendar)d).RaiseSelectedDateChanged();
    }

    private static void OnDisplayModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        ((ResponderCalendar)d).UpdateCurrentView();
    }

    /// <summary>
    /// Builds and shows the view for DisplayMode after cleaning up the old one. A mode below the
    /// minimum is raised to the minimum instead; that assignment re-enters this method through the
    /// change callback, which builds the view. The comparison relies on the numeric order of
    /// FormCalendarMode values.
    /// </summary>
    private void UpdateCurrentView()
    {
        CleanupCurrentView();

        if (DisplayMode < MinimumDisplayMode)
        {
            DisplayMode = MinimumDisplayMode;
        }
        else
        {
            // Mode values other than the three handled here keep the previous view.
            _currentView = DisplayMode switch
            {
                FormCalendarMode.Month => new ResponderCalendarMonthView(),
                FormCalendarMode.Year => new ResponderCalendarYearView(),
                FormCalendarMode.Decade => new ResponderCalendarDecadeView(),
                _ => _currentView
            };

            // Two-way bindings let the view move the display date and set the selected date on
            // this control.
            _currentView!.SetBinding(ResponderCalendarBaseView.DisplayDateProperty, new Binding(nameof(DisplayDate)) { Source = this, Mode = BindingMode.TwoWay });
            _currentView.SetBinding(ResponderCalendarBaseView.SelectedDateProperty, new Binding(nameof(SelectedDate)) { Source = this, Mode = BindingMode.TwoWay });

            Content = _currentView;
        }

        // Focus is moved into the new view at background priority, after it has been loaded and
        // laid out.
        Dispatcher?.BeginInvoke(() => _currentView?.MoveFocus(new System.Windows.Input.TraversalRequest(System.Windows.Input.FocusNavigationDirection.Next)), DispatcherPriority.Background);
    }

    private void CleanupCurrentView()
    {
        if (_currentView is not null)
        {
            _currentView.Cleanup();
            // Clearing the bindings stops the discarded view from writing into DisplayDate or
            // SelectedDate.
            BindingOperations.ClearAllBindings(_currentView);
        }
    }

    /// <summary>
    /// Zooms out one level per header click; in the decade view nothing changes.
    /// </summary>
    internal void OnCalendarHeaderClicked()
    {
        switch (DisplayMode)
        {
            case FormCalendarMode.Month:
                DisplayMode = FormCalendarMode.Year;
                break;
            case FormCalendarMode.Year:
                DisplayMode = FormCalendarMode.Decade;
                break;
        }
    }

    /// <summary>
    /// DisplayDate is set first, so a view opened by zooming in starts at the clicked period.
    /// Example: with minimum mode Month, clicking a year in the decade view opens the year view on
    /// that year, and clicking a month there opens the month view on that month.
    /// </summary>
    internal void OnCalendarButtonClicked(DateOnly date)
    {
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

    /// <summary>
    /// Setting a dependency property to its current value does not run its change callback, so the
    /// event is raised here by hand only in that case; otherwise the callback raises it once.
    /// </summary>
    private void SetSelectedDateAndRaiseChange(DateOnly date)
    {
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

    /// <summary>
    /// Gives the control its own automation peer so UI Automation sees it as a calendar.
    /// </summary>
    protected override AutomationPeer OnCreateAutomationPeer() => new FormCalendarAutomationPeer(this);
}

public class FormCalendarAutomationPeer : FrameworkElementAutomationPeer
{
    public FormCalendarAutomationPeer(ResponderCalendar owner) : base(owner) { }

    /// <summary>
    /// Class name reported to UI Automation clients.
    /// </summary>
    protected override string GetClassNameCore() => "FormCalendar";

    protected override AutomationControlType GetAutomationControlTypeCore() => AutomationControlType.Calendar;
}
