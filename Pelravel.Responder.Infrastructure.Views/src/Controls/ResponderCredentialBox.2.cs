/*
 * A text box that keeps the real secret in Credentials and, unless ShowCredentials is true, shows
 * one CredentialsChar per character in Text. Typing edits Text, and OnTextChanged replays each
 * TextChange onto Credentials using the real characters at the same offsets, then redraws the
 * mask; setting Credentials or toggling ShowCredentials redraws Text. The _isUpdating flag keeps
 * these two paths from triggering each other. Copying hands out the real selected characters, and
 * paste is blocked unless AllowPaste is set.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Input;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

public class ResponderCredentialBox : TextBox
{
    public static readonly DependencyProperty CredentialsProperty =
        DependencyProperty.Register("Credentials", typeof(string), typeof(ResponderCredentialBox),
            new PropertyMetadata(string.Empty, OnCredentialsChanged));

    public static readonly DependencyProperty ShowCredentialsProperty =
        DependencyProperty.Register("ShowCredentials", typeof(bool), typeof(ResponderCredentialBox),
            new PropertyMetadata(false, OnShowCredentialsChanged));

    public static readonly DependencyProperty CredentialsCharProperty =
        DependencyProperty.Register("CredentialsChar", typeof(char), typeof(ResponderCredentialBox),
            new PropertyMetadata('•'));

    public static readonly DependencyProperty AllowPasteProperty =
        DependencyProperty.Register("AllowPaste", typeof(bool), typeof(ResponderCredentialBox),
            new PropertyMetadata(false));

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

    static ResponderCredentialBox()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(ResponderCredentialBox),
            new FrameworkPropertyMetadata(typeof(ResponderCredentialBox)));
    }

    public ResponderCredentialBox()
    {
        // Registered per instance: the setting-data handler rewrites what a copy puts on the
        // clipboard, and the preview handler can stop commands before the text box runs them.
        DataObject.AddSettingDataHandler(this, OnSettingData);
        CommandManager.AddPreviewExecutedHandler(this, PreviewExecutedHandler);
    }

    private void OnSettingData(object sender, DataObjectSettingDataEventArgs e)
    {
        if (SelectionLength > 0)
        {
            // Text holds mask characters, so the selected range is read from Credentials, starting
            // at CaretIndex. Example: Credentials "abcd", caret 1, selection length 2 gives "bc".
            var selectedText = Credentials.Substring(CaretIndex, SelectionLength);
            e.DataObject.SetData(selectedText);
            Clipboard.SetText(selectedText);
            // The real text has already been placed on the clipboard, so the original copy is
            // cancelled to keep the masked text from replacing it.
            e.CancelCommand();
        }
    }

    private void PreviewExecutedHandler(object sender, ExecutedRoutedEventArgs e)
    {
        // Disable paste
        if (e.Command == ApplicationCommands.Paste && !AllowPaste)
        {
            // Marking the command handled stops the text box from executing the paste.
            e.Handled = true;
        }
    }

    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();
        // Rebuilds Text from Credentials once the template is in place.
        UpdateTextFromCredentials(Credentials);
    }

    protected override void OnTextChanged(TextChangedEventArgs e)
    {
        base.OnTextChanged(e);
        ApplyChangesToCredentials(e.Changes);
    }

    private static void OnShowCredentialsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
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

    private bool _isUpdating;

    /// <summary>
    /// Skipped while a change is already being applied, so the Credentials assignment inside
    /// ApplyChangesToCredentials does not redraw through this path as well.
    /// </summary>
    private void UpdateTextFromCredentials(string credentials)
    {
        if (!_isUpdating)
        {
            _isUpdating = true;
            UpdateTextFromCredentialsWithoutCheck(credentials);
            _isUpdating = false;
        }

    }

    private void UpdateTextFromCredentialsWithoutCheck(string credentials)
    {
        // Assigning Text can reset the caret, so its position is saved and put back; the shown
        // text always has the same length as the credentials, so the index stays in range.
        var position = CaretIndex;
        if (credentials != null)
        {
            // Example: Credentials "abc" with ShowCredentials false and the default char gives
            // "•••".
            Text = ShowCredentials ? credentials : new string(CredentialsChar, credentials.Length);
        }
        else
        {
            Text = String.Empty;
        }
        CaretIndex = position;
    }

    private void ApplyChangesToCredentials(ICollection<TextChange> changes)
    {
        if (!_isUpdating)
        {
            _isUpdating = true;

            if (ShowCredentials)
            {
                // When shown, Text is the real value, so it is copied straight across.
                Credentials = Text;
            }
            else
            {
                var newCredentials = Credentials ?? string.Empty;

                // Changes are replayed in order on the real value. Example: Credentials "abc",
                // Text "•••"; typing "x" at offset 1 gives Text "•x••" and a change with offset 1
                // and added length 1, so "x" is read from Text and Credentials becomes "axbc".
                foreach (var change in changes)
                {
                    // If Text has been added then removed, both the removedLength and addedLength will be 0
                    // so no changes should be applied
                    if (change.RemovedLength > 0)
                    {
                        // A replaced selection shows up as a removal and an addition at the same
                        // offset, so removing first leaves the insert position correct.
                        newCredentials = newCredentials.Remove(change.Offset, change.RemovedLength);
                    }

                    if (change.AddedLength > 0)
                    {
                        var addedText = Text.Substring(change.Offset, change.AddedLength);
                        newCredentials = newCredentials.Insert(change.Offset, addedText);
                    }
                }

                Credentials = newCredentials;
                // Called directly because the flag blocks the usual redraw; it turns the freshly
                // typed real characters in Text back into mask characters.
                UpdateTextFromCredentialsWithoutCheck(newCredentials);
            }

            _isUpdating = false;
        }
    }
}
