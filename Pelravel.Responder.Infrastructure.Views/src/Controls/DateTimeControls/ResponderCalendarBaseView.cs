/*
 * Supplies the shared grid logic for the calendar's month, year and decade views. Each subclass
 * gives the grid size, an optional weekday header row, the first cell date, the step between
 * cells, and the rules for labels, enabling and matching; this class builds and refreshes the
 * buttons from those answers. OnApplyTemplate wires the template's header, previous and next
 * buttons and builds the grid once. After that, DisplayDate changes rewrite the dates of the
 * existing buttons in place, and SelectedDate changes only restyle them. Cell clicks and header
 * clicks go up to the enclosing ResponderCalendar, which is found by walking the visual tree.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Input;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.Views.AttachedProperties;
using Pelravel.Responder.Infrastructure.Views.Helpers;

namespace Pelravel.Responder.Infrastructure.Views.Controls.DateTimeControls;

public abstract class ResponderCalendarBaseView : Control
    {
        #region fields
        /// <summary>
        /// Grid taken from PART_ItemContainer. It is null until the template is applied, or for
        /// good if the template has no such part, and every grid operation here returns early while
        /// it is null, so such a template shows no cells.
        /// </summary>
        private Grid _itemContainer;
        #endregion
        
        #region dependency properties
        /// <summary>
        /// The default is computed once, when the type is initialized, from the day that is current
        /// at that moment. Every instance shares it until DisplayDate is set.
        /// </summary>
        public static readonly DependencyProperty DisplayDateProperty = DependencyProperty.Register(
            nameof(DisplayDate), typeof(DateOnly), typeof(ResponderCalendarBaseView), new PropertyMetadata(DateTime.Today.ToDateOnly().FirstDayOfWeek(), OnDisplayDateChanged));

        public static readonly DependencyProperty SelectedDateProperty = DependencyProperty.Register(
            nameof(SelectedDate), typeof(DateOnly?), typeof(ResponderCalendarBaseView), new PropertyMetadata(null, OnSelectedDateChanged));

        /// <summary>
        /// Written by UpdateHeaderDisplay from GetHeaderDisplay whenever the template is applied or
        /// DisplayDate changes, so a value set from outside is overwritten on the next such update.
        /// </summary>
        public static readonly DependencyProperty HeaderDisplayDateProperty = DependencyProperty.Register(
            nameof(HeaderDisplayDate), typeof(string), typeof(ResponderCalendarBaseView), new PropertyMetadata(string.Empty));
        
        public static readonly DependencyProperty IsHeaderDisplayEnabledProperty = DependencyProperty.Register(
            nameof(IsHeaderDisplayEnabled), typeof(bool), typeof(ResponderCalendarBaseView), new PropertyMetadata(true));
        #endregion

        static ResponderCalendarBaseView()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ResponderCalendarBaseView), new FrameworkPropertyMetadata(typeof(ResponderCalendarBaseView)));
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            _itemContainer = Template.FindName("PART_ItemContainer", this) as Grid;

            if (Template.FindName("PART_HeaderButton", this) is Button headerButton)
            {
                headerButton.Click += HeaderButtonOnClick;
            }
            if (Template.FindName("PART_PrevButton", this) is Button prevButton)
            {
                prevButton.Click += PrevButtonOnClick;
            }
            if (Template.FindName("PART_NextButton", this) is Button nextButton)
            {
                nextButton.Click += NextButtonOnClick;
            }

            // The header and grid are built here, after the part lookups, because the
            // property-changed callbacks skip all work while _itemContainer is null. A DisplayDate
            // or SelectedDate set before the template existed takes effect at this point.
            UpdateHeaderDisplay();
            InitializeItems();
        }

        private void HeaderButtonOnClick(object sender, RoutedEventArgs e)
        {
            // Nothing happens when the view is not inside a ResponderCalendar.
            this.FindVisualParent<ResponderCalendar>()?.OnCalendarHeaderClicked();
        }
        private void PrevButtonOnClick(object sender, RoutedEventArgs e)
        {
            // Assigning DisplayDate fires OnDisplayDateChanged, which refreshes the header and the
            // cell dates. The subclass decides the step: a month, a year or ten years.
            DisplayDate = GetPrevDisplayDate();
        }
        private void NextButtonOnClick(object sender, RoutedEventArgs e)
        {
            DisplayDate = GetNextDisplayDate();
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Arrow keys move focus among the cells and are marked handled so they stop there.
            // Other keys pass through untouched, and base.OnKeyDown runs in every case.
            switch (e.Key)
            {
                case Key.Left:
                    this.MoveInternalFocusLeft();
                    e.Handled = true;
                    break;
                case Key.Right:
                    this.MoveInternalFocusRight();
                    e.Handled = true;
                    break;
                case Key.Up:
                    this.MoveInternalFocusUp();
                    e.Handled = true;
                    break;
                case Key.Down:
                    this.MoveInternalFocusDown();
                    e.Handled = true;
                    break;
            }

            base.OnKeyDown(e);
        }

        private static void OnDisplayDateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var instance = (ResponderCalendarBaseView)d;
            
            // Before the template is applied there is nothing to update; OnApplyTemplate catches
            // up later.
            if (instance._itemContainer != null)
            {
                instance.UpdateHeaderDisplay();
                instance.UpdateItems();
            }
        }
        private static void OnSelectedDateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var instance = (ResponderCalendarBaseView)d;

            if (instance._itemContainer != null)
            {
                // A selection change never alters which dates the cells hold, so only the
                // per-button state is recomputed.
                instance.UpdateButtonStates();
            }
        }

        private void ClearContainer()
        {
            if (_itemContainer != null)
            {
                _itemContainer.ColumnDefinitions.Clear();
                _itemContainer.RowDefinitions.Clear();
                _itemContainer.Children.Clear();
            }
        }
        private void InitializeItemContainer()
        {
            if (_itemContainer != null)
            {
                var rows = GetRows();
                var cols = GetColumns();

                // GetRows counts date rows only. Month view example: 6 date rows plus 1 header row
                // gives 7 equal star rows across 7 equal star columns.
                if (HasHeader())
                {
                    rows += 1;
                }

                for (var i = 0; i < rows; i++)
                {
                    _itemContainer.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                }

                for (var i = 0; i < cols; i++)
                {
                    _itemContainer.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                }
            }
        }
        private void InitializeItems()
        {
            if (_itemContainer != null)
            {
                ClearContainer();
                InitializeItemContainer();
                
                // The header loop walks the first GetColumns dates only to read their weekdays, so
                // the labels always match the weekday that starts each column.
                var date = GetFirstButtonDate();
                
                if (HasHeader())
                {
                    for (var j = 0; j < GetColumns(); j++)
                    {
                        var header = new FormCalendarHeader(date.DayOfWeek);
                        Grid.SetRow(header, 0);
                        Grid.SetColumn(header, j);
                        _itemContainer.Children.Add(header);

                        date = GetNextButtonDate(date);
                    }
                }

                // Restarts the sequence, because the header loop has advanced date by one row.
                date = GetFirstButtonDate();

                // Buttons start below the header row when there is one. The month view fills rows
                // 1 to 6; the decade and year views fill rows 0 to 2.
                for (var i = (HasHeader() ? 1 : 0); i < (HasHeader() ? GetRows() + 1 : GetRows()); i++)
                {
                    for (var j = 0; j < GetColumns(); j++)
                    {
                        var item = new ResponderCalendarButton
                        {
                            Date = date
                        };
                        UpdateButtonState(item);
                        
                        Grid.SetRow(item, i);
                        Grid.SetColumn(item, j);
                        item.Click += FormCalendarButtonOnClick;
                        _itemContainer.Children.Add(item);

                        date = GetNextButtonDate(date);
                    }
                }
            }
        }
        private void UpdateHeaderDisplay()
        {
            HeaderDisplayDate = GetHeaderDisplay(DisplayDate);
        }
        private void UpdateItems()
        {
            // Reuses the buttons made by InitializeItems instead of rebuilding them. It relies on
            // the grid still holding the headers followed by GetRows × GetColumns buttons in
            // insertion order, and on the subclass returning the same row and column counts as
            // before.
            if (_itemContainer is { Children.Count: > 0 })
            {
                var date = GetFirstButtonDate();
                
                for (var i = (HasHeader() ? 1 : 0); i < (HasHeader() ? GetRows() + 1 : GetRows()); i++)
                {
                    for (var j = 0; j < GetColumns(); j++)
                    {
                        var button = GetButton(j, i, GetColumns());
                        button.Date = date;
                        UpdateButtonState(button);
                        
                        date = GetNextButtonDate(date);
                    }
                }
            }
        }
        private void FormCalendarButtonOnClick(object sender, RoutedEventArgs e)
        {
            // The button's Date is reported, not its label, so in the year and decade views the
            // parent receives the full date the cell holds.
            var date = ((ResponderCalendarButton) sender).Date;

            this.FindVisualParent<ResponderCalendar>()?.OnCalendarButtonClicked(date);
        }
        
        private void UpdateButtonStates()
        {
            if (_itemContainer != null)
            {
                _itemContainer.Children.OfType<ResponderCalendarButton>().ForEach(UpdateButtonState);
            }
        }
        private void UpdateButtonState(ResponderCalendarButton button)
        {
            button.Content = GetButtonDisplay(button.Date);
            // Cells outside the displayed period, such as spill-over days of neighbouring months,
            // stay visible but disabled.
            button.IsEnabled = IsDateInDisplayRange(button.Date);
            // Both markers use the subclass's AreDatesComparable, so matching is by day, month or
            // year depending on the view. IsToday reads the clock on every update.
            button.IsHighlighted = SelectedDate != null && AreDatesComparable(button.Date, SelectedDate.Value);
            button.IsToday = AreDatesComparable(button.Date, DateTime.Today.ToDateOnly());
        }
        private ResponderCalendarButton GetButton(int column, int row, int totalColumns)
        {
            // Children are in insertion order with the headers first, and the header row fills
            // exactly the slots of row 0, so the flat index is row × columns + column. Month
            // example: row 2, column 3 gives 2 × 7 + 3 = 17. That skips 7 headers and the 7
            // buttons of row 1 and lands on the fourth button of row 2.
            var index = row * totalColumns + column;
            
            return _itemContainer.Children[index] as ResponderCalendarButton;
        }

        /// <summary>
        /// Subclass contract: GetFirstButtonDate and GetNextButtonDate must yield the same sequence
        /// on every call, because InitializeItems and UpdateItems walk it separately and both
        /// expect the same cells.
        /// </summary>
        protected abstract bool HasHeader();
        protected abstract int GetColumns();
        protected abstract int GetRows();
        protected abstract string GetButtonDisplay(DateOnly date);
        protected abstract string GetHeaderDisplay(DateOnly date);
        protected abstract DateOnly GetFirstButtonDate();
        protected abstract DateOnly GetNextButtonDate(DateOnly date);
        protected abstract DateOnly GetNextDisplayDate();
        protected abstract DateOnly GetPrevDisplayDate();
        protected abstract bool AreDatesComparable(DateOnly date1, DateOnly date2);
        protected abstract bool IsDateInDisplayRange(DateOnly date);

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
        public string HeaderDisplayDate
        {
            get => (string)GetValue(HeaderDisplayDateProperty);
            set => SetValue(HeaderDisplayDateProperty, value);
        }
        public bool IsHeaderDisplayEnabled
        {
            get => (bool)GetValue(IsHeaderDisplayEnabledProperty);
            set => SetValue(IsHeaderDisplayEnabledProperty, value);
        }
        
        #region automation
        protected override AutomationPeer OnCreateAutomationPeer()
        {
            // Exposes the view to UI automation as a plain framework element.
            return new FrameworkElementAutomationPeer(this);
        }
        #endregion

        /// <summary>
        /// Only detaches the click handlers. The buttons stay in the grid with their dates.
        /// </summary>
        internal void Cleanup()
        {
            _itemContainer?.Children.OfType<ResponderCalendarButton>().ForEach(x => x.Click -= FormCalendarButtonOnClick);
        }
    }
