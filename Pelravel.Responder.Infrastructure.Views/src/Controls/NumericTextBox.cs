/*
 * Text box that accepts only digits, one decimal point and a leading minus sign, whether typed or
 * pasted. Template parts give a spinner toggle and increment and decrement buttons. While the
 * spinner is open, the Up and Down keys also step the value. Stepping changes only the
 * whole-number part and keeps any fraction.
 */
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

public class NumericTextBox : ResponderTextBox
{
    public static readonly DependencyProperty UnitPrefixProperty
        = DependencyProperty.Register(
            "UnitPrefix",
            typeof(string),
            typeof(NumericTextBox),
            new PropertyMetadata(null));

    public static readonly DependencyProperty UnitSuffixProperty
        = DependencyProperty.Register(
            "UnitSuffix",
            typeof(string),
            typeof(NumericTextBox),
            new PropertyMetadata(null));

    public static readonly DependencyProperty IsSpinnerOpenProperty
        = DependencyProperty.Register(
            "IsSpinnerOpen",
            typeof(bool),
            typeof(NumericTextBox),
            new PropertyMetadata(false));

    public string UnitPrefix
    {
        get => (string)GetValue(UnitPrefixProperty);
        set => SetValue(UnitPrefixProperty, value);
    }

    public string UnitSuffix
    {
        get => (string)GetValue(UnitSuffixProperty);
        set => SetValue(UnitSuffixProperty, value);
    }

    public bool IsSpinnerOpen
    {
        get => (bool)GetValue(IsSpinnerOpenProperty);
        set => SetValue(IsSpinnerOpenProperty, value);
    }

    /// <summary>
    /// Template parts are optional; any missing button is simply not wired.
    /// </summary>
    private ButtonBase _spinnerButton;
    private ButtonBase _incrementButton;
    private ButtonBase _decrementButton;

    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();

        _spinnerButton = Template.FindName("PART_Spinner", this) as ButtonBase;
        _incrementButton = Template.FindName("PART_IncrementNumber", this) as ButtonBase;
        _decrementButton = Template.FindName("PART_DecrementNumber", this) as ButtonBase;

        if (_spinnerButton != null)
        {
            _spinnerButton.Click += SpinnerClicked;
        }

        if (_incrementButton != null)
        {
            _incrementButton.Click += IncrementClicked;
        }

        if (_decrementButton != null)
        {
            _decrementButton.Click += DecrementClicked;
        }


        // Pasted text goes through the same filter as typed text.
        DataObject.AddPastingHandler(this, PasteHandler);
    }

    private void SpinnerClicked(object sender, RoutedEventArgs e) => IsSpinnerOpen = !IsSpinnerOpen;

    protected override void OnPreviewKeyDown(KeyEventArgs e)
    {
        switch (e.Key)
        {
            // Space never enters the text.
            case Key.Space:
                e.Handled = true;
                break;
            // Escape is always consumed, even when the spinner is already closed.
            case Key.Escape:
                IsSpinnerOpen = false;
                e.Handled = true;
                break;
            // With the spinner closed, arrow keys fall through to normal caret movement.
            case Key.Up when IsSpinnerOpen:
                Increment();
                e.Handled = true;
                break;
            case Key.Down when IsSpinnerOpen:
                Decrement();
                e.Handled = true;
                break;
        }

        base.OnPreviewKeyDown(e);
    }

    protected override void OnPreviewTextInput(TextCompositionEventArgs e)
    {
        // Rejected text is marked handled, so the base text box never inserts it.
        if (!IsTextAllowed(e.Text))
        {
            e.Handled = true;
        }

        base.OnPreviewTextInput(e);
    }

    private void PasteHandler(object sender, DataObjectPastingEventArgs e)
    {
        if (e.DataObject.GetDataPresent(typeof(string)))
        {
            var text = (string)e.DataObject.GetData(typeof(string));
            if (!IsTextAllowed(text))
            {
                e.CancelCommand();
            }
        }
        else
        {
            // Non-text clipboard data is always refused.
            e.CancelCommand();
        }

    }

    private bool IsTextAllowed(string text)
    {
        bool AttemptingDuplicateDecimalChar() => NumericTextBoxHelpers.IsAttemptingDuplicateDecimalChar(text, Text, SelectedText);
        bool AttemptingIllegalNegativeChar() => NumericTextBoxHelpers.IsAttemptingIllegalNegativeChar(text, Text, SelectedText, CaretIndex);
        bool IsNotNumber() => !NumericTextBoxHelpers.IsNumber(text);

        // Text is accepted only if it adds no second decimal point, puts no minus anywhere but the
        // front, and uses only digits, '.' and '-'.
        return !AttemptingDuplicateDecimalChar() && !AttemptingIllegalNegativeChar() && !IsNotNumber();
    }

    private void IncrementClicked(object sender, RoutedEventArgs e) => Increment();

    private void DecrementClicked(object sender, RoutedEventArgs e) => Decrement();

    private void Increment()
    {
        // Empty text steps to 1, or to -1 when decrementing.
        if (string.IsNullOrEmpty(Text))
        {
            Text = "1";
            return;
        }

        // Decimal text goes through HandleDoubleString so the fraction digits are kept unchanged.
        if (Text.Contains('.'))
        {
            HandleDoubleString(x => x + 1);
            return;
        }

        // Text that doesn't parse as an int, such as a value too large or a lone "-", is left as
        // is.
        if (int.TryParse(Text, out var valueI))
        {
            Text = (valueI + 1).ToString(CultureInfo.CurrentCulture);
        }
    }

    private void Decrement()
    {
        if (string.IsNullOrEmpty(Text))
        {
            Text = "-1";
            return;
        }

        if (Text.Contains('.'))
        {
            HandleDoubleString(x => x - 1);
            return;
        }

        if (int.TryParse(Text, out var valueI))
        {
            Text = (valueI - 1).ToString(CultureInfo.CurrentCulture);
        }
    }

    private void HandleDoubleString(Func<int, int> modify)
    {
        // Example: "12.5" splits into "12" and "5". Incrementing gives 13, and the text becomes
        // "13.5".
        var textParts = Text.Split('.');
        var beforeComma = textParts[0];
        var afterComma = string.Join('.', textParts.Skip(1));

        // A lone minus before the point becomes "-0", so the parse succeeds.
        if (beforeComma.Equals("-"))
        {
            beforeComma = "-0";
        }

        // The step is added to the whole value, so "-1.5" steps up to "-0.5".
        if (decimal.TryParse(beforeComma + "." + afterComma, NumberStyles.Float, CultureInfo.InvariantCulture, out var value))
        {
            Text = (value + modify(0)).ToString(CultureInfo.InvariantCulture);
        }
    }
}

public static class NumericTextBoxHelpers
{
    private const char NegativeChar = '-';
    private const char DecimalChar = '.';
    
    /// <summary>
    /// Matches any run of characters other than digits, '.' and '-'.
    /// </summary>
    static readonly System.Text.RegularExpressions.Regex s_nonNumericRegex = new ("[^0-9.-]+");

    public static bool IsAttemptingIllegalNegativeChar(string newText, string currentText, string selectedText, int caretIndex)
    {
        bool IsNegativeCharFirst()
        {
            // Example: typing "-" at caret 0 into "12" counts as first. Typing "5" at caret 0 into
            // "-12" does not, because that would place the digit before the minus.
            return (newText.StartsWith(NegativeChar) && (caretIndex == 0 || selectedText.Length == caretIndex)) ||
                   (!String.IsNullOrEmpty(currentText) && currentText.StartsWith(NegativeChar) && (caretIndex > 0 || selectedText.Contains(NegativeChar)));
        }

        bool HasNegativeChar()
        {
            return newText.Contains(NegativeChar) || (!String.IsNullOrEmpty(currentText) && currentText.Contains(NegativeChar));
        }
      
        bool HasDuplicateNegativeChar()
        {
            // Example: typing "-" into "-12" with nothing selected is a duplicate, as is any new
            // text with a minus after its first character.
            return (newText.StartsWith(NegativeChar) && currentText.Contains(NegativeChar) && !selectedText.Contains(NegativeChar)) ||
                   newText.Length > 1 && newText.Substring(1).Contains(NegativeChar);
        }

        // New text without any minus, into text without one, is never flagged.
        return HasNegativeChar() && (!IsNegativeCharFirst() || HasDuplicateNegativeChar());
    }

    public static bool IsAttemptingDuplicateDecimalChar(string newText, string currentText, string selectedText)
    {
        // Example: "." into "1.5" is rejected unless the selection being replaced contains the
        // existing point.
        return newText.Contains(DecimalChar) && currentText != null && currentText.Contains(DecimalChar) && !selectedText.Contains(DecimalChar);
    }

    public static bool IsNumber(string text)
    {
        // Empty text has no disallowed characters, so it counts as a number.
        return !s_nonNumericRegex.IsMatch(text);
    }
}
