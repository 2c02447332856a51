/*
 * Rich text box whose document is kept in step with the two-way bindable Xaml string property.
 * Edits raise TextChanged, which serialises the document into Xaml through XamlRichTextConverter.
 * A new Xaml value, the end of initialisation or a theme change parses the string back into the
 * document for the current light or dark mode. The shared _isUpdating flag stops each direction
 * from triggering the other. Pasted XAML is canonicalised before insertion, and indentation and
 * font size commands are forwarded to the toolbar found in the control template.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Views.AttachedProperties;
using Pelravel.Responder.Infrastructure.Views.Controls.RichText.Converters;
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Navigation;
using DataFormats = System.Windows.DataFormats;
using Hyperlink = System.Windows.Documents.Hyperlink;
using Image = System.Windows.Controls.Image;
using RichTextBox = System.Windows.Controls.RichTextBox;
using TextBox = System.Windows.Controls.TextBox;
using TextChangedEventArgs = System.Windows.Controls.TextChangedEventArgs;

namespace Pelravel.Responder.Infrastructure.Views.Controls.RichText;

public class RichTextEditor : RichTextBox
{
    static RichTextEditor()
    {
        // Points the default style key at this type so the theme style for RichTextEditor, whose
        // template supplies the toolbar part, is applied instead of the RichTextBox style.
        FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(forType: typeof(RichTextEditor), typeMetadata: new FrameworkPropertyMetadata(typeof(RichTextEditor)));
    }


    public RichTextEditor()
    {
        _converter = new XamlRichTextConverter();

        // ------------------------------------------
        // Setup the rich text features to initialise 
        // ------------------------------------------.
        IsDocumentEnabled = true;
        // Tab is typed into the document instead of moving keyboard focus.
        AcceptsTab = true;
        RefreshLanguages();


        // --------------------
        // Setup event handlers
        // --------------------
        AddHandler(Hyperlink.RequestNavigateEvent, new RoutedEventHandler(HyperlinkRequestNavigate));
        DataObject.AddPastingHandler(this, OnPaste);

        // --------------------
        // Setup key bindings
        // --------------------
        AddCommandBinding(EditingCommands.ToggleSuperscript, CancelSuperscript);
        AddCommandBinding(EditingCommands.ToggleSubscript, CancelSubscript);

        AddCommandBinding(EditingCommands.IncreaseFontSize, IncreaseFontSize);
        AddCommandBinding(EditingCommands.DecreaseFontSize, DecreaseFontSize);

        // Indentation commands are enabled only when the toolbar reports it can change
        // indentation, and stay disabled while no toolbar is present.
        AddCommandBinding(EditingCommands.IncreaseIndentation, IncreaseIndentation, CanAffectIndentation);
        AddCommandBinding(EditingCommands.DecreaseIndentation, DecreaseIndentation, CanAffectIndentation);
    }

    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();
        // The toolbar is optional: without this template part the font size commands are still
        // marked handled but change nothing.
        _toolbar = GetTemplateChild("PART_RichTextToolbar") as RichTextToolbar;
        _toolbar?.InitializeEditor(this);
    }

    // -----------------------
    // Xaml dependency handling
    // -----------------------
    public static readonly DependencyProperty XamlProperty = DependencyProperty
        .Register("Xaml", typeof(string), typeof(RichTextEditor), new FrameworkPropertyMetadata(string.Empty,
            FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
            new PropertyChangedCallback(OnXamlChanged),
            new CoerceValueCallback(CoerceXamlProperty),
            true, UpdateSourceTrigger.PropertyChanged));

    /// <summary>
    /// Registered to bind two-way by default and to update the source on every property change, so
    /// the bound value follows each edit; coercion turns null into an empty string, so the getter
    /// never returns null.
    /// </summary>
    public string Xaml
    {
        get => (string)GetValue(XamlProperty)!;
        set => SetValue(XamlProperty, value);
    }

    public static readonly DependencyProperty IsLightModeProperty = DependencyProperty
        .Register("IsLightMode", typeof(bool), typeof(RichTextEditor), new PropertyMetadata(defaultValue: true, propertyChangedCallback: OnIsLightModeChanged));

    public bool IsLightMode
    {
        get => (bool)GetValue(IsLightModeProperty)!;
        set => SetValue(IsLightModeProperty, value);
    }

    public static readonly DependencyProperty LoggerProperty = DependencyProperty
        .Register("Logger", typeof(ILogger), typeof(RichTextEditor), new PropertyMetadata(null));

    public ILogger? Logger
    {
        get => (ILogger?)GetValue(LoggerProperty)!;
        set => SetValue(LoggerProperty, value);
    }

    /// <summary>
    /// Reset on each sync and set only when the Xaml string could not be loaded into the document.
    /// </summary>
    public static readonly DependencyProperty HasErrorProperty = DependencyProperty
        .Register("HasError", typeof(bool), typeof(RichTextEditor), new PropertyMetadata(false));

    public bool HasError
    {
        get => (bool)GetValue(HasErrorProperty)!;
        set => SetValue(HasErrorProperty, value);
    }

    // --------------------
    // Dependency Overrides
    // --------------------
    public override void BeginInit()
    {
        base.BeginInit();
        // Raising the guard during initialisation makes OnXamlChanged skip parsing while other
        // properties such as IsLightMode may still be unset; EndInit then loads the final Xaml
        // once.
        _isUpdating = true;
    }

    public override void EndInit()
    {
        base.EndInit();

        _isUpdating = false;
        if (!string.IsNullOrEmpty(Xaml))
        {
            UpdateDocumentFromXaml();
        }
    }

    /// <summary>
    /// Wraps the given edits in one change block so the document reports a single TextChanged at
    /// the end, which means one Xaml serialisation and one undo unit instead of one per edit.
    /// </summary>
    public void RunMultiChange(Action changes)
    {
        // https://stackoverflow.com/questions/3204629/wpf-richtextbox-suspendlayout-equivalent#7828579
        using (DeclareChangeBlock())
        {
            BeginChange();
            changes?.Invoke();
            EndChange();
        }
    }

    public void RefreshLanguages()
    {
        CultureInfo currentUiCulture = InputLanguageManager.Current.CurrentInputLanguage;
        CultureInfo machineCulture = Thread.CurrentThread.CurrentUICulture;
        // A neutral input language falls back to the thread's UI culture; the chosen culture is
        // then applied to both the control and its document, for language and for input.
        CultureInfo cultureInfo = currentUiCulture.IsNeutralCulture ? machineCulture : currentUiCulture;
        Language = XmlLanguage.GetLanguage(cultureInfo.IetfLanguageTag);
        Document.Language = XmlLanguage.GetLanguage(cultureInfo.IetfLanguageTag);
        InputLanguageManager.SetInputLanguage(this, cultureInfo);
        InputLanguageManager.SetInputLanguage(Document, cultureInfo);
    }

    private void HyperlinkRequestNavigate(object sender, RoutedEventArgs e)
    {
        // Navigation is handed to the Uri's NavigateUri helper and marked handled so the request
        // goes no further up the tree.
        if (e is RequestNavigateEventArgs arg)
        {
            arg.Uri.NavigateUri();
            e.Handled = true;
        }
    }

    private void OnPaste(object sender, DataObjectPastingEventArgs e)
    {
        // Is another handler pasting a string?
        if (e.Handled)
        {
            return;
        }

        // Cancel if they're not pasting plain text
        if ((e.FormatToApply != DataFormats.Text) && (e.FormatToApply != DataFormats.UnicodeText))
        {
            // Cancelling stops WPF's own paste for every non-text format, including XAML, RTF and
            // images; only XAML is then inserted by this control.
            e.CancelCommand();
        }

        if (e.FormatToApply == DataFormats.Xaml)
        {
            // Stop WPF pasting as single paragraph unformatted bit 
            e.Handled = true;

            // Get the pasted text but have to clean it up to form a valid document
            // https://docs.microsoft.com/en-us/dotnet/api/system.windows.dataformats.xaml?redirectedfrom=MSDN&view=netframework-4.8#System_Windows_DataFormats_Xaml
            string xamlToPaste = e.DataObject.GetDataPresent(DataFormats.Xaml) ? e.DataObject.GetData(DataFormats.Xaml) as string : null;
            // PasteXaml loads the content itself, so formatted clipboard content arrives
            // canonicalised for the current theme rather than as raw clipboard XAML.
            PasteXaml(xamlToPaste);
        }
    }

    private void PasteXaml(string? xaml)
    {
        try
        {
            if (string.IsNullOrEmpty(xaml))
            {
                return;
            }
            xaml = RichTextXamlProcessor.Canonicalize(xaml, IsLightMode);

            using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(xaml)))
            {
                // Loading into Selection replaces any selected text, and moving the caret to the
                // selection end places it after the pasted content; any failure is only logged and
                // the paste is dropped.
                Selection.Load(stream, DataFormats.Xaml);
                CaretPosition = Selection.End;
            }
        }
        catch (Exception exception)
        {
            Logger?.LogError(exception, "Error pasting xaml into the RichTextEditor");
        }
    }

    private void AddCommandBinding(RoutedUICommand command, ExecutedRoutedEventHandler handler, CanExecuteRoutedEventHandler? canExecuteHandler = null)
    {
        CommandBinding commandBinding = canExecuteHandler is null ?
            new CommandBinding(command, handler) :
            new CommandBinding(command, handler, canExecuteHandler);
        CommandBindings.Add(commandBinding);
    }

    private void CanAffectIndentation(object sender, CanExecuteRoutedEventArgs e)
    {
        e.CanExecute = _toolbar?.CanAffectIndentation() ?? false;
    }

    private void DecreaseIndentation(object sender, ExecutedRoutedEventArgs e)
    {
        _toolbar?.DecreaseIndentation();
        e.Handled = true;
    }

    private void IncreaseIndentation(object sender, ExecutedRoutedEventArgs e)
    {
        _toolbar?.IncreaseIndentation();
        e.Handled = true;
    }

    public void DecreaseFontSize(object sender, ExecutedRoutedEventArgs e)
    {
        _toolbar?.DecreaseFontSize();
        e.Handled = true;
    }

    public void IncreaseFontSize(object sender, ExecutedRoutedEventArgs e)
    {
        _toolbar?.IncreaseFontSize();
        e.Handled = true;
    }

    private void CancelSubscript(object sender, ExecutedRoutedEventArgs e)
    {
        CancelCommand(e);
    }

    private void CancelSuperscript(object sender, ExecutedRoutedEventArgs e)
    {
        // Cancel Ctrl+Shift+"+" command as we don't support superscript, and then simulate a Ctrl+"+" as that will do what
        // we're expecting
        CancelCommand(e);
        ExecuteShortcutCommand("Ctrl+OemPlus");
    }

    private void CancelCommand(ExecutedRoutedEventArgs e)
    {
        e.Handled = true;
    }

    private void ExecuteShortcutCommand(string gesture)
    {
        // MainWindow can be null, in which case the shortcut is skipped.
        Window window = Application.Current?.MainWindow!;
        if (window is null)
        {
            return;
        }
        window.ExecuteShortcutCommand(gesture);
    }

    //-----------------------
    // Private Helpers
    //-----------------------
    private static object? CoerceXamlProperty(DependencyObject d, object? baseValue)
    {
        return baseValue ?? "";
    }

    private static void OnIsLightModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is RichTextEditor editor)
        {
            // A theme switch rebuilds the whole document from the current Xaml so theme-dependent
            // colours are regenerated.
            editor.Canonicalize();
        }
    }

    private static void OnXamlChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is RichTextEditor editor)
        {
            editor.UpdateDocumentFromXaml();
        }
    }

    protected override void OnTextChanged(TextChangedEventArgs e)
    {
        // Xaml is refreshed before base raises TextChanged, so subscribers already see the
        // serialised document.
        UpdateXamlFromDocument();
        base.OnTextChanged(e);
    }

    private void UpdateXamlFromDocument()
    {
        // Skipped while a document load is in progress, because loading changes the text and would
        // otherwise write a half-built document back into Xaml.
        if (!_isUpdating)
        {
            _isUpdating = true;
            UpdateXamlFromDocumentUnsafe();
            _isUpdating = false;
        }
    }

    private void UpdateXamlFromDocumentUnsafe()
    {
        HasError = false;
        string? xaml = _converter.GetText(this);
        // SetCurrentValue keeps any binding on Xaml in place, whereas SetValue would replace it
        // with a local value.
        SetCurrentValue(XamlProperty, xaml);
    }

    private void UpdateDocumentFromXaml()
    {
        if (!_isUpdating)
        {
            _isUpdating = true;
            UpdateDocumentFromXamlUnsafe();
            _isUpdating = false;
        }
    }

    private void UpdateDocumentFromXamlUnsafe()
    {
        try
        {
            HasError = false;
            _converter.SetAndCanonicalizeText(this, Xaml, IsLightMode!);
        }
        catch (Exception exception)
        {
            Logger?.LogError(exception, "Error updating document from XAML");
            HasError = true;
            // On a parse failure the document is cleared; the guard is still set here, so the
            // cleared document is not written back and the bound Xaml keeps the string that
            // failed.
            _converter.SetText(this, string.Empty);
        }
    }

    private void Canonicalize()
    {
        if (!_isUpdating)
        {
            _isUpdating = true;

            // The caret is kept as a symbol offset from the start; if the rebuilt document is
            // shorter and the offset lies past its end, GetPositionAtOffset returns null and the
            // caret goes to the start.
            int caretOffset = Document.ContentStart.GetOffsetToPosition(CaretPosition);
            UpdateDocumentFromXamlUnsafe();
            TextPointer newCaretPosition = Document.ContentStart.GetPositionAtOffset(caretOffset);
            CaretPosition = newCaretPosition ?? Document.ContentStart;

            // The undo history is cleared because the whole content was just replaced outside the
            // user's own edits.
            ResetUndoStack();

            _isUpdating = false;
            Debug.WriteLine("Richtext canonicalized");
        }
    }

    private void ResetUndoStack()
    {
        // Turning undo off discards the stored undo and redo history, and turning it back on
        // starts an empty one.
        IsUndoEnabled = false;
        IsUndoEnabled = true;
    }

    // Fields
    // --------------------
    private RichTextToolbar? _toolbar;
    private readonly XamlRichTextConverter _converter;
    /// <summary>
    /// Shared re-entrancy guard for both sync directions, initialisation and theme
    /// canonicalisation; while true, further syncs are skipped.
    /// </summary>
    private bool _isUpdating;
}
