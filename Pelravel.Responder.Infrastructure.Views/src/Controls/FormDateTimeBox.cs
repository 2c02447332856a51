/*
 * Edits a date, date-time or year-month as text and offers a popup with a calendar and a time
 * picker. Mode selects a FormDateTimeBoxConverter that converts between the display text and date
 * and time values. When the popup opens, both pickers are loaded from the current text while
 * _isRefreshingPickers is set, so their change events do not write back. Later picks rewrite the
 * text through the converter, and picking a date also closes the popup. When the box loses focus,
 * its text is rewritten into the converter's display form.
 */
namespace Pelravel.Responder.Infrastructure.Views.Controls;

using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

public class FormDateTimeBox : ResponderTextBox
{
    static FormDateTimeBox()
    {
        ModeProperty = DependencyProperty.Register(
            nameof(Mode),
            typeof(DateTimeMode),
            typeof(FormDateTimeBox),
            new PropertyMetadata(DateTimeMode.Date, OnModeChanged));

        DefaultStyleKeyProperty.OverrideMetadata(
            typeof(FormDateTimeBox),
            new FrameworkPropertyMetadata(typeof(FormDateTimeBox)));
    }

    private FormCalendar              _calendar;
    private FormTimePicker            _timePicker;
    /// <summary>
    /// Starts with the Date converter to match the property default, so a converter exists before
    /// the template is applied.
    /// </summary>
    private FormDateTimeBoxConverter  _converter        = FormDateTimeBoxConverter.ConverterForMode(DateTimeMode.Date);
    /// <summary>
    /// The picker change handlers check this flag and ignore changes made by PopupOnOpened.
    /// </summary>
    private bool                      _isRefreshingPickers;
    private Popup                     _popup;

    public static readonly DependencyProperty ModeProperty;
    
    public DateTimeMode Mode
    {
        get => (DateTimeMode)GetValue(ModeProperty);
        set => SetValue(ModeProperty, value);
    }

    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();

        _popup = Template.FindName("PART_Popup", this) as Popup;

        if (_popup != null)
        {
            _popup.Opened += PopupOnOpened;
            _popup.Closed += PopupOnClosed;
        }

        if (Template.FindName("PART_Button", this) is Button button)
        {
            button.Click += ButtonOnClick;
        }

        _calendar = Template.FindName("PART_Calendar", this) as FormCalendar;

        if (_calendar != null)
        {
            // Mode is read here only when the template is applied.
            if (Mode == DateTimeMode.YearMonth)
            {
                _calendar.MinimumDisplayMode = FormCalendarMode.Year;
            }

            _calendar.SelectedDateChanged += CalendarOnSelectedDateChanged;
        }

        _timePicker = Template.FindName("PART_TimePicker", this) as FormTimePicker;

        if (_timePicker != null)
        {
            _timePicker.TimeChanged += TimePickerOnTimeChanged;
        }

        // Re-reads Mode after the template parts are found, in case it was set earlier.
        OnModeChanged();
    }

    private static void OnModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is FormDateTimeBox control)
        {
            control.OnModeChanged();
        }
    }

    private void OnModeChanged()
    {
        _converter = FormDateTimeBoxConverter.ConverterForMode(Mode);
    }

    protected override void OnPreviewKeyDown(KeyEventArgs e)
    {
        // Read-only boxes ignore both keys. Escape closes the popup only when it is open, and Down
        // opens it only when it is closed; each key is marked handled so the text box does not
        // also act on it.
        if (!e.Handled && !IsReadOnly)
        {
            if (e.Key == Key.Escape && _popup.IsOpen)
            {
                ClosePopup();
                e.Handled = true;
            }
            else if (e.Key == Key.Down && !_popup.IsOpen)
            {
                OpenPopup();
                e.Handled = true;
            }
        }

        base.OnPreviewKeyDown(e);
    }

    private void PopupOnOpened(object sender, EventArgs e)
    {
        _isRefreshingPickers = true;

        // The text is read once so both pickers start from the same value.
        string text = base.Text;
        RefreshCalendarFromText(text);
        RefreshTimePickerFromText(text);
        // Moves keyboard focus into the calendar so the popup can be used from the keyboard.
        _calendar.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));

        _isRefreshingPickers = false;
    }

    private void PopupOnClosed(object sender, EventArgs e)
    {
        // Returns focus to the box and selects its text, so typing replaces the whole value.
        Focus();
        SelectAll();
    }

    private void ButtonOnClick(object sender, RoutedEventArgs e)
    {
        OpenPopup();
    }

    private void CalendarOnSelectedDateChanged(object sender, EventArgs e)
    {
        if (!_isRefreshingPickers)
        {
            RefreshDisplayFromDate(_calendar.SelectedDate);
            // Only a date pick closes the popup; a time change leaves it open.
            ClosePopup();
        }
    }

    private void ClosePopup()
    {
        if (_popup != null)
        {
            _popup.IsOpen = false;
        }
    }

    private void OpenPopup()
    {
        if (_popup != null)
        {
            _popup.IsOpen = true;
        }
    }

    private void TimePickerOnTimeChanged(object sender, EventArgs e)
    {
        if (!_isRefreshingPickers)
        {
            RefreshDisplayFromTime(_timePicker.Time);
        }
    }

    protected override void OnLostFocus(RoutedEventArgs e)
    {
        base.OnLostFocus(e);

        RefreshDisplayFromText(base.Text);
    }

    private void RefreshDisplayFromTime(TimeSpan? time)
    {
        // The current text is passed along with the new time, so the result can depend on both.
        base.Text = _converter.DisplayFromTime(base.Text, time);
    }

    private void RefreshDisplayFromDate(DateOnly? date)
    {
        base.Text = _converter.DisplayFromDate(base.Text, date);
    }

    private void RefreshCalendarFromText(string text)
    {
        DateOnly? date = _converter.DateFromDisplay(text);
        _calendar.SelectedDate = date;
        // Text with no parsable date leaves nothing selected and shows today's month; for example,
        // empty text gives SelectedDate null and DisplayDate today.
        _calendar.DisplayDate = date ?? DateExtensions.ToDateOnly(DateTime.Today);
    }

    private void RefreshTimePickerFromText(string text)
    {
        TimeSpan? time = _converter.TimeFromDisplay(text);
        // A missing time shows as TimeSpan.Zero, which is midnight.
        _timePicker.Time = time ?? TimeSpan.Zero;
    }

    private void RefreshDisplayFromText(string text)
    {
        base.Text = _converter.RefreshDisplay(text);
    }
}
