/*
 * A text box for a PIN that can be shown in clear or masked. The real value lives in Credentials,
 * and Text is only a rendering of it. Typed edits are replayed onto Credentials and the text is
 * then re-masked, while changes to Credentials or ShowCredentials re-render the text, and
 * _isUpdating keeps the two directions from feeding each other. Copying places the real characters
 * on the clipboard, and paste is blocked unless AllowPaste is set. A non-null UnlockDateTime
 * disables the box, clears the PIN and shows a countdown updated every second until that time
 * passes and UnlockExpired is raised.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace Pelravel.Responder.Infrastructure.Views.Controls
{
    public class ResponderCredentialBox : ResponderTextBox
    {
        /// <summary>
        /// It bubbles, so a parent element can react to the end of a lockout.
        /// </summary>
        public static readonly RoutedEvent UnlockExpiredEvent = EventManager.RegisterRoutedEvent("UnlockExpired", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ResponderCredentialBox));

        public static readonly DependencyProperty CredentialsProperty = DependencyProperty.Register("Credentials", typeof(string), typeof(ResponderCredentialBox), new PropertyMetadata(string.Empty, new PropertyChangedCallback(OnCredentialsChanged)));

        public static readonly DependencyProperty ShowCredentialsProperty = DependencyProperty.Register("ShowCredentials", typeof(bool), typeof(ResponderCredentialBox), new PropertyMetadata(false, new PropertyChangedCallback(OnShowCredentialsChanged)));

        public static readonly DependencyProperty CredentialsCharProperty = DependencyProperty.Register("CredentialsChar", typeof(char), typeof(ResponderCredentialBox), new PropertyMetadata('•'));

        public static readonly DependencyProperty AllowPasteProperty = DependencyProperty.Register("AllowPaste", typeof(bool), typeof(ResponderCredentialBox), new PropertyMetadata(false));

        /// <summary>
        /// A non-null value starts a lockout, and null ends it at once.
        /// </summary>
        public static readonly DependencyProperty UnlockDateTimeProperty = DependencyProperty.Register("UnlockDateTime", typeof(DateTime?), typeof(ResponderCredentialBox), new FrameworkPropertyMetadata(null, new PropertyChangedCallback(OnUnlockDateTimeChanged)));

        private static readonly TimeSpan s_unlockTimerTick = TimeSpan.FromSeconds(1.0);

        private readonly DispatcherTimer _unlockTimer;

        /// <summary>
        /// Looked up in OnApplyTemplate, and the lockout code writes the countdown text into it.
        /// </summary>
        private TextBlock _countDownTextBlock;

        /// <summary>
        /// True while Text and Credentials are being synced, so the change each causes in the other
        /// is ignored.
        /// </summary>
        private bool _isUpdating;

        public event RoutedEventHandler UnlockExpired
        {
            add => this.AddHandler(ResponderCredentialBox.UnlockExpiredEvent, value);
            remove => this.RemoveHandler(ResponderCredentialBox.UnlockExpiredEvent, value);
        }

        public string Credentials
        {
            get => (string)GetValue(CredentialsProperty);
            set => SetValue(CredentialsProperty, value);
        }

        public bool ShowCredentials
        {
            get => (bool)GetValue(ShowCredentialsProperty);
            set => SetValue(ShowCredentialsProperty, value);
        }

        public char CredentialsChar
        {
            get => (char)GetValue(CredentialsCharProperty);
            set => SetValue(CredentialsCharProperty, value);
        }

        public bool AllowPaste
        {
            get => (bool)GetValue(AllowPasteProperty);
            set => SetValue(AllowPasteProperty, value);
        }

        public DateTime? UnlockDateTime
        {
            get => (DateTime?)GetValue(UnlockDateTimeProperty);
            set => SetValue(UnlockDateTimeProperty, value);
        }

        static ResponderCredentialBox()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(ResponderCredentialBox), new FrameworkPropertyMetadata(typeof(ResponderCredentialBox)));
        }

        public ResponderCredentialBox()
        {
            // Without this handler, copying from a masked box would produce mask characters.
            DataObject.AddSettingDataHandler(this, new DataObjectSettingDataEventHandler(OnSettingData));
            CommandManager.AddPreviewExecutedHandler(this, new ExecutedRoutedEventHandler(PreviewExecutedHandler));
            _unlockTimer = new DispatcherTimer()
            {
                Interval = ResponderCredentialBox.s_unlockTimerTick
            };
            _unlockTimer.Tick += new EventHandler(UnlockTimerOnTick);
        }

        /// <summary>
        /// When a selection is copied, the matching part of Credentials, taken from CaretIndex,
        /// goes into the data object and the clipboard. The default command is then cancelled. With
        /// no selection, the default behaviour is left alone.
        /// </summary>
        private void OnSettingData(
            object sender,
            DataObjectSettingDataEventArgs e)
        {
            int selectionLength = SelectionLength;
            if (selectionLength <= 0)
                return;
            string data = Credentials.Substring(CaretIndex, selectionLength);
            e.DataObject.SetData(data);
            Clipboard.SetText(data);
            e.CancelCommand();
        }

        private void PreviewExecutedHandler(
            object sender,
            ExecutedRoutedEventArgs e)
        {
            // Only Paste is blocked, and only while AllowPaste is false. Every other command
            // passes through.
            if (e.Command != ApplicationCommands.Paste || AllowPaste)
                return;
            e.Handled = true;
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            _countDownTextBlock = Template.FindName("PART_CountDownText", this) as TextBlock;
            // Re-renders once the template is applied, so the text matches a value set earlier.
            UpdateTextFromCredentials(Credentials);
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            // Every edit arrives here, including those the control makes itself, and
            // ApplyChangesToCredentials ignores its own.
            ApplyChangesToCredentials(e.Changes);
        }

        private static void OnUnlockDateTimeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is ResponderCredentialBox credentialBox))
                return;
            credentialBox.OnUnlockDateTimeChanged();
        }

        private static void OnShowCredentialsChanged(
            DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            ((ResponderCredentialBox)d).OnShowCredentialsChanged((bool)e.NewValue);
        }

        protected virtual void OnShowCredentialsChanged(bool newValue)
        {
            UpdateTextFromCredentials(Credentials);
        }

        private static void OnCredentialsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ResponderCredentialBox)d).OnCredentialsChanged((string)e.NewValue);
        }

        protected virtual void OnCredentialsChanged(string newCredentials)
        {
            UpdateTextFromCredentials(newCredentials);
        }

        private void UpdateTextFromCredentials(string credentials)
        {
            if (_isUpdating)
                return;
            _isUpdating = true;
            UpdateTextFromCredentialsWithoutCheck(credentials);
            _isUpdating = false;
        }

        private void UpdateTextFromCredentialsWithoutCheck(string credentials)
        {
            // Assigning Text moves the caret, so its position is saved and restored. Masked text
            // has one CredentialsChar per character, so "1234" shows as "••••", and null shows as
            // empty.
            int caretIndex = CaretIndex;
            Text = credentials == null ? string.Empty : (ShowCredentials ? credentials : new string(CredentialsChar, credentials.Length));
            CaretIndex = caretIndex;
        }

        private void ApplyChangesToCredentials(ICollection<TextChange> changes)
        {
            if (_isUpdating)
                return;
            _isUpdating = true;
            if (ShowCredentials)
            {
                // In clear mode the text is the value itself.
                Credentials = Text;
            }
            else
            {
                // Replays each change at its offset: removed ranges are cut from Credentials, and
                // added characters are read from Text, which still holds what was typed before
                // masking. Example: Credentials "12" with Text "••" and a 3 typed at the end gives
                // Text "••3" and a change at offset 2 adding 1. "3" is inserted to make "123", and
                // the text is re-rendered as "•••".
                string credentials = Credentials ?? string.Empty;
                foreach (TextChange change in changes)
                {
                    if (change.RemovedLength > 0)
                        credentials = credentials.Remove(change.Offset, change.RemovedLength);
                    if (change.AddedLength > 0)
                    {
                        string addedText = Text.Substring(change.Offset, change.AddedLength);
                        credentials = credentials.Insert(change.Offset, addedText);
                    }
                }
                // Setting Credentials runs OnCredentialsChanged, which returns early because
                // _isUpdating is true, so the masking is done explicitly next.
                Credentials = credentials;
                UpdateTextFromCredentialsWithoutCheck(credentials);
            }
            _isUpdating = false;
        }

        private void OnUnlockDateTimeChanged()
        {
            // Entering a lockout disables the box and clears the PIN. The countdown is shown at
            // once rather than after the first tick.
            if (UnlockDateTime.HasValue)
            {
                IsEnabled = false;
                Credentials = string.Empty;
                if (_countDownTextBlock != null)
                    _countDownTextBlock.Text = CalculateCountDown();
                StartTimer();
            }
            else
            {
                // Leaving a lockout this way stops the timer and re-enables the box without
                // raising UnlockExpired.
                StopTimer();
                IsEnabled = true;
            }
        }

        /// <summary>
        /// Once the unlock time has passed, the lockout ends and UnlockExpired is raised.
        /// UnlockDateTime keeps its value, so setting that same time again raises no change
        /// callback.
        /// </summary>
        private void UnlockTimerOnTick(object sender, EventArgs e)
        {
            DateTime? unlockDateTime = UnlockDateTime;
            if (unlockDateTime.HasValue)
            {
                unlockDateTime = UnlockDateTime;
                DateTime now = DateTime.Now;
                if (unlockDateTime < now)
                {
                    StopTimer();
                    IsEnabled = true;
                    RaiseUnlockExpired();
                    return;
                }
            }
            if (_countDownTextBlock != null)
                _countDownTextBlock.Text = CalculateCountDown();
        }

        private void StartTimer()
        {
            // A timer that is already running is left running.
            if (!_unlockTimer.IsEnabled && _unlockTimer.Interval > TimeSpan.Zero)
                _unlockTimer.Start();
        }

        private void StopTimer()
        {
            // The countdown text is cleared only when the timer was running.
            if (!_unlockTimer.IsEnabled)
                return;
            _unlockTimer.Stop();
            if (_countDownTextBlock != null)
                _countDownTextBlock.Text = string.Empty;
        }

        private string CalculateCountDown()
        {
            DateTime now = DateTime.Now;
            // The remaining time is clamped to zero once the unlock time has passed. For example,
            // 95 seconds left formats as "01:35" inside the Infrastructure_PinBlocked resource
            // string.
            TimeSpan timeSpan = !UnlockDateTime.HasValue || !(UnlockDateTime.Value > now) ? TimeSpan.Zero : UnlockDateTime.Value - now;
            return string.Format(ViewModels.Properties.Resources.Infrastructure_PinBlocked, timeSpan.ToString("mm\\:ss"));
        }

        private void RaiseUnlockExpired()
        {
            RoutedEventArgs e = new RoutedEventArgs(ResponderCredentialBox.UnlockExpiredEvent);
            this.RaiseEvent(e);
        }
    }
}
