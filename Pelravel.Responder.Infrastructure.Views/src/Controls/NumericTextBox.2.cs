/*
 * Extends ResponderTextBox with unit prefix and suffix properties, a spinner flag, and buttons
 * that step the number up or down. OnApplyTemplate hooks up the template parts it finds and a
 * paste handler. Typed and pasted text both go through IsTextAllowed, which checks them with
 * NumericTextBoxHelpers against the current text, selection and caret. Increment and Decrement
 * treat empty text, whole numbers and text with a dot as three separate cases. Up and Down change
 * the value only while IsSpinnerOpen is true.
 */
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Controls.Primitives;

namespace Pelravel.Responder.Infrastructure.Views.Controls
{
    public class NumericTextBox : ResponderTextBox
    {
        private ButtonBase _spinnerButton;
        private ButtonBase _incrementButton;
        private ButtonBase _decrementButton;

        public static readonly DependencyProperty UnitPrefixProperty =
            DependencyProperty.Register(
                nameof(UnitPrefix),
                typeof(string),
                typeof(NumericTextBox),
                new PropertyMetadata(null));

        public static readonly DependencyProperty UnitSuffixProperty =
            DependencyProperty.Register(
                nameof(UnitSuffix),
                typeof(string),
                typeof(NumericTextBox),
                new PropertyMetadata(null));

        /// <summary>
        /// The spinner button toggles this flag and Escape clears it. While it is false, Up and
        /// Down are not used for stepping.
        /// </summary>
        public static readonly DependencyProperty IsSpinnerOpenProperty =
            DependencyProperty.Register(
                nameof(IsSpinnerOpen),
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

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Each part is optional, and a part missing from the template simply gets no Click
            // handler.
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

            // The paste handler runs pasted text through the same IsTextAllowed check that typed
            // text gets.
            DataObject.AddPastingHandler(this, PasteHandler);
        }

        private void SpinnerClicked(object sender, RoutedEventArgs e)
        {
            IsSpinnerOpen = !IsSpinnerOpen;
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Space:
                    // Space is swallowed here at key-down, so it never reaches the text.
                    e.Handled = true;
                    break;
                
                case Key.Escape:
                    // Escape is always marked handled, even when the spinner is already closed.
                    IsSpinnerOpen = false;
                    e.Handled = true;
                    break;

                case Key.Up:
                    // When the spinner is closed, the key is left unhandled and the base text box
                    // handles it.
                    if (IsSpinnerOpen)
                    {
                        Increment();
                        e.Handled = true;
                    }
                    break;

                case Key.Down:
                    if (IsSpinnerOpen)
                    {
                        Decrement();
                        e.Handled = true;
                    }
                    break;

                default:
                    break;
            }

            base.OnPreviewKeyDown(e);
        }

        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            if (!IsTextAllowed(e.Text))
            {
                // Marking the composition handled keeps the rejected characters out of Text.
                e.Handled = true;
            }
            base.OnPreviewTextInput(e);
        }

        private void PasteHandler(object sender, DataObjectPastingEventArgs e)
        {
            if (e.DataObject.GetDataPresent(typeof(string)))
            {
                // Non-string paste data is always cancelled. String data is cancelled only when
                // IsTextAllowed rejects it.
                string text = (string)e.DataObject.GetData(typeof(string));
                if (!IsTextAllowed(text))
                {
                    e.CancelCommand();
                }
            }
            else
            {
                e.CancelCommand();
            }
        }

        private bool IsTextAllowed(string text)
        {
            bool AttemptingDuplicateDecimalChar()
            {
                return NumericTextBoxHelpers.IsAttemptingDuplicateDecimalChar(text, Text, SelectedText);
            }

            bool AttemptingIllegalNegativeChar()
            {
                return NumericTextBoxHelpers.IsAttemptingIllegalNegativeChar(text, Text, SelectedText, CaretIndex);
            }

            bool IsNotNumber()
            {
                return !NumericTextBoxHelpers.IsNumber(text);
            }

            // The checks are joined with &&, so they stop at the first failure. The incoming text
            // is judged together with the current Text, SelectedText and CaretIndex, not on its
            // own.
            return !AttemptingDuplicateDecimalChar()
                && !AttemptingIllegalNegativeChar()
                && !IsNotNumber();
        }

        private void IncrementClicked(object sender, RoutedEventArgs e)
        {
            Increment();
        }

        private void DecrementClicked(object sender, RoutedEventArgs e)
        {
            Decrement();
        }

        private void Increment()
        {
            // Empty text steps as if from zero, giving "1" here and "-1" in Decrement.
            if (string.IsNullOrEmpty(Text))
            {
                Text = "1";
            }
            else if (Text.Contains('.'))
            {
                // The lambda turns the 0 passed to it into the step, which is 1 here and -1 in
                // Decrement.
                HandleDoubleString((int x) => x += 1);
            }
            else if (int.TryParse(Text, out int value))
            {
                // Whole numbers use current-culture formatting, so "41" becomes "42". Text that
                // int.TryParse rejects is left unchanged.
                Text = (value + 1).ToString(CultureInfo.CurrentCulture);
            }
        }

        private void Decrement()
        {
            if (string.IsNullOrEmpty(Text))
            {
                Text = "-1";
            }
            else if (Text.Contains('.'))
            {
                HandleDoubleString((int x) => x -= 1);
            }
            else if (int.TryParse(Text, out int value))
            {
                Text = (value - 1).ToString(CultureInfo.CurrentCulture);
            }
        }

        private void HandleDoubleString(System.Func<int, int> modify)
        {
            string[] halves = Text.Split('.');
            string intSide = halves[0];
            // Anything after a second dot is joined back on. For example, "1.2.3" is rebuilt as
            // "1.2.3", fails to parse, and leaves Text unchanged.
            string decimalSide = string.Join(".", halves.Skip(1));

            // A bare minus before the dot, as in "-.5", is rebuilt as "-0.5" so that it parses.
            if(intSide.Equals("-"))
            {
                intSide = "-0";
            }

            if (decimal.TryParse(intSide + "." + decimalSide, NumberStyles.Float, CultureInfo.InvariantCulture, out decimal value))
            {
                // The step is added to the parsed decimal and written back with invariant
                // formatting. Decimal keeps its scale, so "2.50" becomes "3.50".
                Text = (value + modify(0)).ToString(CultureInfo.InvariantCulture);
            }
        }
    }
}
