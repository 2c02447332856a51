/*
 * Lays out a grid of date buttons for one calendar view and keeps them in step with DisplayDate
 * and SelectedDate. Subclasses supply the grid size, an optional weekday header row, the first
 * date and how to step to the next one, the text for buttons and header, and the rules for
 * highlighting and enabling. OnApplyTemplate finds the template parts, wires the header, prev and
 * next buttons, and builds the grid. Until then, the property-changed callbacks return early
 * because the container is still null. Later DisplayDate changes reuse the existing buttons and
 * reassign their dates; SelectedDate changes only refresh button states. Clicks are passed up to
 * the nearest FormCalendar ancestor.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.Views.AttachedProperties;
using Pelravel.Responder.Infrastructure.Views.Helpers;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

/// <summary>
/// A base control used by the FormCalendar.
/// </summary>
public abstract class FormCalendarBaseView : Control
{
    /// <summary>
    /// Grid taken from the template part PART_ItemContainer. It is null until OnApplyTemplate runs,
    /// and stays null if the template has no such part or the part is not a Grid. Every method that
    /// touches it therefore checks for null first, despite the null-forgiving initializer.
    /// </summary>
    private Grid _itemContainer = null!;

    /// <summary>
    /// Defines the <see cref="DisplayDateProperty" /> property.
    /// </summary>
    public static readonly DependencyProperty DisplayDateProperty = DependencyProperty.Register(
        nameof(DisplayDate),
        typeof(DateOnly),
        typeof(FormCalendarBaseView),
        new PropertyMetadata(DateTime.Today.ToDateOnly().FirstDayOfWeek(), OnDisplayDateChanged)
    );

    /// <summary>
    /// Gets or sets the active display date for the calendar.
    /// This display date denotes the date, month, and year that the user is
    /// currently viewing in the calendar.
    /// </summary>
    public DateOnly DisplayDate
    {
        // The default value above comes from today's date when the type is initialized and is
        // computed only once, so an instance created later in the same process still starts from
        // that day.
        get => (DateOnly)GetValue(DisplayDateProperty);
        set => SetValue(DisplayDateProperty, value);
    }

    /// <summary>
    /// Defines the <see cref="SelectedDateProperty" /> property.
    /// </summary>
    public static readonly DependencyProperty SelectedDateProperty = DependencyProperty.Register(
        nameof(SelectedDate),
        typeof(DateOnly?),
        typeof(FormCalendarBaseView),
        new PropertyMetadata((DateOnly?) null, OnSelectedDateChanged)
    );

    /// <summary>
    /// Gets or sets the currently selected <see cref="DateOnly" />.
    /// </summary>
    public DateOnly? SelectedDate
    {
        get => (DateOnly?)GetValue(SelectedDateProperty);
        set => SetValue(SelectedDateProperty, value);
    }

    /// <summary>
    /// Defines the <see cref="HeaderDisplayDateProperty" /> property.
    /// </summary>
    public static readonly DependencyProperty HeaderDisplayDateProperty = DependencyProperty.Register(
        nameof(HeaderDisplayDate),
        typeof(string),
        typeof(FormCalendarBaseView),
        new PropertyMetadata(string.Empty)
    );

    /// <summary>
    /// Gets or sets the formatted display date for the header of the calendar.
    /// </summary>
    public string HeaderDisplayDate
    {
        get => (string)GetValue(HeaderDisplayDateProperty);
        set => SetValue(HeaderDisplayDateProperty, value);
    }

    /// <summary>
    /// Defines the <see cref="IsHeaderDisplayEnabledProperty" /> property.
    /// </summary>
    public static readonly DependencyProperty IsHeaderDisplayEnabledProperty = DependencyProperty.Register(
        nameof(IsHeaderDisplayEnabled),
        typeof(bool),
        typeof(FormCalendarBaseView),
        new PropertyMetadata(true)
    );

    /// <summary>
    /// Gets or sets whether or not the header display is enabled.
    /// </summary>
    public bool IsHeaderDisplayEnabled { 
        get => (bool)GetValue(IsHeaderDisplayEnabledProperty);
        set => SetValue(IsHeaderDisplayEnabledProperty, value);
    }

    /// <summary>
    /// Makes WPF look up the default style keyed by this type; each derived view overrides this
    /// again with its own type.
    /// </summary>
    static FormCalendarBaseView()
    {
        DefaultStyleKeyProperty.OverrideMetadata(
            typeof(FormCalendarBaseView), 
            new FrameworkPropertyMetadata(typeof(FormCalendarBaseView))
        );
    }

    /// <inheritdoc />
    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();
        // A missing or non-Grid part leaves the field null, which then turns the grid-building and
        // update methods into no-ops.
        _itemContainer = (Template.FindName("PART_ItemContainer", this) as Grid)!;

        // Each navigation part is optional; if a button is absent, that action is simply
        // unavailable.
        var headerButton = Template.FindName("PART_HeaderButton", this) as Button;
        if (headerButton is not null)
        {
            headerButton.Click += HeaderButtonOnClick;
        }

        var prevButton = Template.FindName("PART_PrevButton", this) as Button;
        if (prevButton is not null)
        {
            prevButton.Click += PrevButtonOnClick;
        }

        var nextButton = Template.FindName("PART_NextButton", this) as Button;
        if (nextButton is not null)
        {
            nextButton.Click += NextButtonOnClick;
        }

        // Header text and items are built from the current property values here, which picks up
        // any DisplayDate or SelectedDate changes the callbacks ignored before the template
        // existed.
        UpdateHeaderDisplay();
        InitializeItems();
    }

    private void HeaderButtonOnClick(object sender, RoutedEventArgs e)
    {
        // Header clicks are not handled here but passed to the nearest FormCalendar ancestor; if
        // there is none, the click does nothing.
        var formCalendar = UIHelper.FindVisualParent<FormCalendar>(this);
        formCalendar?.OnCalendarHeaderClicked();
    }

    private void PrevButtonOnClick(object sender, RoutedEventArgs e)
    {
        // Assigning DisplayDate fires OnDisplayDateChanged, which refreshes the header text and
        // the button dates.
        DisplayDate = GetPrevDisplayDate();
    }

    private void NextButtonOnClick(object sender, RoutedEventArgs e)
    {
        DisplayDate = GetNextDisplayDate();
    }

    /// <inheritdoc />
    protected override void OnKeyDown(KeyEventArgs e)
    {
        // Arrow keys move focus between cells through the MoveInternalFocus extensions and are
        // marked handled; other keys stay unhandled. The base handler still runs for every key.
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
        var formCalendarBaseView = (FormCalendarBaseView)d;

        // Changes arriving before the template is applied are dropped, because OnApplyTemplate
        // rebuilds everything from the current values afterwards.
        if (formCalendarBaseView._itemContainer is null)
        {
            return;
        }

        formCalendarBaseView.UpdateHeaderDisplay();
        formCalendarBaseView.UpdateItems();
    }

    private static void OnSelectedDateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var formCalendarBaseView = (FormCalendarBaseView)d;

        if (formCalendarBaseView._itemContainer is null)
        {
            return;
        }

        // Selection does not change which dates are shown, so only the per-button flags are
        // recomputed.
        formCalendarBaseView.UpdateButtonStates();
    }

    private void ClearContainer()
    {
        if (_itemContainer is null)
        {
            return;
        }

        _itemContainer.ColumnDefinitions.Clear();
        _itemContainer.RowDefinitions.Clear();
        _itemContainer.Children.Clear();
    }

    private void InitializeItemContainer()
    {
        if (_itemContainer is null)
        {
            return;
        }

        var rows = GetRows();
        var columns = GetColumns();

        // The header row sits above the item rows, so the month view's 6 item rows become 7 grid
        // rows.
        if (HasHeader())
        {
            rows++;
        }

        // Star sizing shares the space equally among all rows, and likewise among all columns.
        for (var i = 0; i < rows; i++)
        {
            _itemContainer.RowDefinitions.Add(new RowDefinition
            {
                Height = new GridLength(1.0, GridUnitType.Star)
            });
        }

        for (var i = 0; i < columns; i++)
        {
            _itemContainer.ColumnDefinitions.Add(new ColumnDefinition
            {
                Width = new GridLength(1.0, GridUnitType.Star)
            });
        }
    }

    private void InitializeItems()
    {
        if (_itemContainer is null)
        {
            return;
        }

        // The grid is wiped first, so a repeat call builds a fresh set of cells instead of
        // appending to the old ones.
        ClearContainer();
        InitializeItemContainer();

        var currentDate = GetFirstButtonDate();

        if (HasHeader())
        {
            // Day names come from stepping through the first button dates. With a daily step, the
            // columns show seven consecutive weekdays starting at that date's DayOfWeek, which
            // matches the button columns below.
            for (var i = 0; i < GetColumns(); i++)
            {
                var header = new FormCalendarHeader(currentDate.DayOfWeek);
                Grid.SetRow(header, 0);
                Grid.SetColumn(header, i);
                _itemContainer.Children.Add(header);

                currentDate = GetNextButtonDate(currentDate);
            }
        }

        // Reset so the buttons start from the same date the headers started from.
        currentDate = GetFirstButtonDate();
        // Item rows start at 1 when a header occupies row 0, and the bound is raised by one, so
        // the number of item rows is always GetRows().
        for (var j = HasHeader() ? 1 : 0; j < (HasHeader() ? GetRows() + 1 : GetRows()); j++)
        {
            for (var i = 0; i < GetColumns(); i++)
            {
                var button = new FormCalendarButton
                {
                    Date = currentDate
                };

                UpdateButtonState(button);

                Grid.SetRow(button, j);
                Grid.SetColumn(button, i);
                // Cleanup detaches this handler from every button.
                button.Click += FormCalendarButtonOnClick;

                _itemContainer.Children.Add(button);

                currentDate = GetNextButtonDate(currentDate);
            }
        }
    }

    private void UpdateHeaderDisplay()
    {
        HeaderDisplayDate = GetHeaderDisplay(DisplayDate);
    }

    private void UpdateItems()
    {
         // This will happen at a very early phase of initialization.
        if (_itemContainer is null || _itemContainer.Children.Count <= 0)
        {
            return;
        }

        // Relies on Children still holding the headers first and then the buttons, in the
        // row-major order InitializeItems added them. Only dates and states change here; no
        // controls are created.
        var currentDate = GetFirstButtonDate();

        for (var j = HasHeader() ? 1 : 0; j < (HasHeader() ? GetRows() + 1 : GetRows()); j++)
        {
            for (var i = 0; i < GetColumns(); i++)
            {
                var button = GetButton(i, j, GetColumns());
                button.Date = currentDate;
                UpdateButtonState(button);
                currentDate = GetNextButtonDate(currentDate);
            }
        }
    }

    private void FormCalendarButtonOnClick(object sender, RoutedEventArgs e)
    {
        // Only cell buttons are subscribed to this handler, so the sender is always a
        // FormCalendarButton.
        var button = (FormCalendarButton)sender;
        var formCalendar = UIHelper.FindVisualParent<FormCalendar>(this);
        formCalendar?.OnCalendarButtonClicked(button.Date);
    }

    private void UpdateButtonStates()
    {
        if (_itemContainer is null)
        {
            return;
        }

        // OfType skips the header cells, so only buttons are refreshed.
        _itemContainer.Children.OfType<FormCalendarButton>().ForEach(UpdateButtonState);
    }

    private void UpdateButtonState(FormCalendarButton button)
    {
        button.Content = GetButtonDisplay(button.Date);
        // Dates outside the visible range, such as neighbouring-month days in the month view, stay
        // visible but disabled.
        button.IsEnabled = IsDateInDisplayRange(button.Date);
        // Highlighting goes through AreDatesComparable, so it matches at the view's granularity:
        // the same year in the decade view, the same month in the year view, and the same day in
        // the month view.
        button.IsHighlighted = SelectedDate.HasValue && AreDatesComparable(button.Date, SelectedDate.Value);
        // Today is read on every refresh, so IsToday reflects the date at the time states were
        // last recomputed.
        button.IsToday = AreDatesComparable(button.Date, DateTime.Today.ToDateOnly());
    }

    private FormCalendarButton GetButton(int column, int row, int totalColumns)
    {
        // The row passed in already includes the header offset, so the index skips the header
        // cells. For example, in the month view row 1, column 0 gives 1 * 7 + 0 = 7, the first
        // button after the seven headers. Without a header, row 0, column 0 gives 0.
        var index = (row * totalColumns) + column;
        return _itemContainer.Children[index] as FormCalendarButton;
    }

    internal void Cleanup()
    {
        if (_itemContainer is null)
        {
            return;
        }

        // Header cells have no click handler, so only buttons are visited.
        _itemContainer.Children.OfType<FormCalendarButton>().
            ForEach(x => x.Click -= FormCalendarButtonOnClick);
    }

    /// <summary>
    /// When true, row 0 holds one FormCalendarHeader per column and the item rows shift down by
    /// one.
    /// </summary>
    protected abstract bool HasHeader();

    protected abstract int GetColumns();

    protected abstract int GetRows();

    protected abstract string GetButtonDisplay(DateOnly date);

    protected abstract string GetHeaderDisplay(DateOnly date);

    protected abstract DateOnly GetFirstButtonDate();

    /// <summary>
    /// Used both to step across the header columns and to step across every button in row-major
    /// order.
    /// </summary>
    protected abstract DateOnly GetNextButtonDate(DateOnly date);

    protected abstract DateOnly GetNextDisplayDate();

    protected abstract DateOnly GetPrevDisplayDate();

    /// <summary>
    /// Defines the match used for both IsHighlighted and IsToday.
    /// </summary>
    protected abstract bool AreDatesComparable(DateOnly date1, DateOnly date2);

    /// <summary>
    /// Dates outside this range are still shown but disabled.
    /// </summary>
    protected abstract bool IsDateInDisplayRange(DateOnly date);
}
