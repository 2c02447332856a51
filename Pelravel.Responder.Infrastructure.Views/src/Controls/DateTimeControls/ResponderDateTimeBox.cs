/*
 * A masked date/time text box with a drop-down popup that holds a calendar and a time picker. Mode
 * selects both the mask pattern and the converter that translates between the text and date or
 * time values. Mode is applied in the constructor, on every Mode change and again once the
 * template loads. Opening the popup parses the current text into the pickers under the
 * _isRefreshingPickers guard. Picking a date writes it back through the converter and closes the
 * popup, while changing the time only rewrites the text.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Pelravel.Responder.Infrastructure.Views.Controls.TextEntryControls;

namespace Pelravel.Responder.Infrastructure.Views.Controls.DateTimeControls;

public class ResponderDateTimeBox : ResponderMaskedTextBox
    {
        private ResponderCalendar _calendar;
        private FormTimePicker _timePicker;
        
        /// <summary>
        /// True only while PopupOnOpened fills the pickers from the text. The change events this
        /// raises are then neither written back into the text nor allowed to close the popup.
        /// </summary>
        private bool _isRefreshingPickers;
        private Popup _popup;
        private FormCalendarMode _defaultMinimumDisplayMode;

        /// <summary>
        /// Replaced by UpdateModes whenever Mode changes. All conversions between text and date or
        /// time go through it.
        /// </summary>
        private BaseDateTimeBoxConverter _converter;
        
        #region dependency properties
        public static readonly DependencyProperty ModeProperty = DependencyProperty.Register(
            nameof(Mode), typeof(DateTimeMode), typeof(ResponderDateTimeBox), new PropertyMetadata(DateTimeMode.Date, OnModeChanged));
        #endregion

        public ResponderDateTimeBox()
        {
            // Sets the converter and mask before any template exists, so the box works in the
            // default Date mode from the start.
            UpdateModes();
        }
        
        public DateTimeMode Mode
        {
            get => (DateTimeMode)GetValue(ModeProperty);
            set => SetValue(ModeProperty, value);
        }

        static ResponderDateTimeBox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ResponderDateTimeBox), new FrameworkPropertyMetadata(typeof(ResponderDateTimeBox)));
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

            _calendar = Template.FindName("PART_Calendar", this) as ResponderCalendar;

            if (_calendar != null)
            {
                // Keeps the template's own minimum display mode, so UpdateModes can restore it
                // when Mode later moves away from YearMonth.
                _defaultMinimumDisplayMode = _calendar.MinimumDisplayMode;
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
            
            UpdateModes();
        }

        public void Refresh()
        {
            UpdateModes();
        }
        
        private void UpdateModes()
        {
            _converter = BaseDateTimeBoxConverter.ConverterForMode(Mode);
            Pattern = DateTimeBoxMask.MaskPatternForMode(Mode);

            if (_calendar != null)
            {
                _calendar.MinimumDisplayMode = Mode == DateTimeMode.YearMonth ? FormCalendarMode.Year : _defaultMinimumDisplayMode;
            }
        }

        /// <summary>
        /// A null pattern gives a plain mask with an empty pattern; any other pattern gets the
        /// date/time mask.
        /// </summary>
        protected override TextBoxMask MaskForPattern(string pattern)
        {
            return pattern == null ? new TextBoxMask(string.Empty) : new DateTimeBoxMask(pattern);
        }
        
        private static void OnModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is ResponderDateTimeBox instance)
            {
                instance.UpdateModes();
            }
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            // Skipped for read-only boxes and for keys already handled. Escape is consumed only
            // when it closes an open popup, and Down only when it opens a closed one; otherwise
            // the key stays unhandled for the base class.
            if (e.Handled == false && IsReadOnly == false)
            {
                switch (e.Key)
                {
                    case Key.Escape:
                        if (_popup.IsOpen)
                        {
                            ClosePopup();
                            e.Handled = true;
                        }
                        break;
                    case Key.Down:
                        if (_popup.IsOpen == false)
                        {
                            OpenPopup();
                            e.Handled = true;
                        }
                        break;       
                }
            }
            
            base.OnPreviewKeyDown(e);
        }
        protected override void HandleEnter(KeyEventArgs e)
        {
            // While keyboard focus is inside the open popup, Enter goes to the pickers instead of
            // triggering the text box's own Enter handling. The same rule guards Backspace, Space
            // and Delete below.
            if (_popup.IsOpen && _popup.IsKeyboardFocusWithin)
            {
                // do nothing.
            }
            else
            {
                base.HandleEnter(e);
            }
        }
        protected override void HandleBackspaceKey(KeyEventArgs e)
        {
            if (_popup.IsOpen && _popup.IsKeyboardFocusWithin)
            {
                // do nothing
            }
            else
            {
                base.HandleBackspaceKey(e);
            }
        }
        protected override void HandleSpaceKey(KeyEventArgs e)
        {
            if (_popup.IsOpen && _popup.IsKeyboardFocusWithin)
            {
                // do nothing
            }
            else
            {
                base.HandleSpaceKey(e);
            }
        }
        protected override void HandleDeleteKey(KeyEventArgs e)
        {
            if (_popup.IsOpen && _popup.IsKeyboardFocusWithin)
            {
                // do nothing
            }
            else
            {
                base.HandleDeleteKey(e);
            }
        }

        private void PopupOnOpened(object sender, EventArgs e)
        {
            // Set before the pickers are filled and cleared after. The SelectedDateChanged and
            // TimeChanged events raised by filling them are ignored; without this, opening the
            // popup would rewrite the text and close the popup again at once.
            _isRefreshingPickers = true;
            var value = Text;
            
            RefreshCalendarFromValue(value);
            RefreshTimePickerFromValue(value);
            
            // Moves keyboard focus into the calendar so the arrow keys navigate its cells straight
            // away.
            _calendar.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));

            _isRefreshingPickers = false;
        }

        private void PopupOnClosed(object sender, EventArgs e)
        {
            // Returns focus to the text and selects all of it, so typing after a pick or Escape
            // replaces the whole value.
            Focus();
            SelectAll();
        }
        
        private void ButtonOnClick(object sender, RoutedEventArgs e)
        {
            OpenPopup();
        }
        private void CalendarOnSelectedDateChanged(object sender, EventArgs e)
        {
            if (_isRefreshingPickers == false)
            {
                // A date pick commits and closes the popup at once. A time change, in contrast,
                // keeps the popup open, so several time changes can be made in a row.
                RefreshValueFromDate(_calendar.SelectedDate);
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
            if (_isRefreshingPickers == false)
            {
                RefreshValueFromTime(_timePicker.Time);
            }
        }
        private void RefreshValueFromTime(TimeSpan? time)
        {
            // The current Text is passed in with the new time, so the converter builds the new
            // display from both.
            Value = _converter.DisplayFromTime(Text, time);
        }
        
        private void RefreshValueFromDate(DateOnly? date)
        {
            Value = _converter.DisplayFromDate(Text, date);
        }
        
        private void RefreshCalendarFromValue(string value)
        {
            var date = _converter.DateFromDisplay(value);

            // Text that does not parse yields null: nothing is selected and the calendar opens on
            // today.
            _calendar.SelectedDate = date;
            _calendar.DisplayDate = date ?? DateTime.Today.ToDateOnly();
        }
        private void RefreshTimePickerFromValue(string value)
        {
            var time = _converter.TimeFromDisplay(value);
            
            // When no time can be parsed, the picker is reset to TimeSpan.Zero.
            _timePicker.Time = time ?? TimeSpan.Zero;
        }

        protected override string GetUnMaskedInput()
        {
            // The mask's raw input goes through the converter, so the base class receives it in
            // the converter's display form for the current Mode.
            return _converter.RefreshDisplay(Mask.UnMaskedInput);
        }
    }
