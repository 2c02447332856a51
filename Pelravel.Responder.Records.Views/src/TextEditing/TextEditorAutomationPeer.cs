/*
 * Exposes the text editor to UI Automation as a Document control named "TextEditor". Value pattern
 * requests are answered by the editor itself, and Scroll requests by the peer of its ScrollViewer.
 * Every text edit or item collection change that the item manager reports is forwarded as a
 * text-changed automation event.
 */
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using Pelravel.Responder.Records.Views.TextEditing.Models;

namespace Pelravel.Responder.Records.Views.TextEditing;

public class TextEditorAutomationPeer : FrameworkElementAutomationPeer
{
    private readonly TextEditor _textEditor;

    public TextEditorAutomationPeer(TextEditor textEditor, TextEditorItemManager itemManager) :
        base(textEditor)
    {
        _textEditor = textEditor;
        // Both kinds of change raise the same event with no details attached. The handlers are
        // lambdas, so nothing here detaches them.
        itemManager.TextChanged += (sender, change) => { RaiseTextChange(); };
        itemManager.CollectionChanged += (sender, change) => { RaiseTextChange(); };
    }

    protected override string GetClassNameCore() { return "TextEditor"; }

    protected override AutomationControlType GetAutomationControlTypeCore()
    {
        return AutomationControlType.Document;
    }

    public override object GetPattern(PatternInterface patternInterface)
    {
        switch (patternInterface)
        {
            case PatternInterface.Value:
                return _textEditor;
            case PatternInterface.Scroll:
                ScrollViewer scrollViewer = _textEditor.ScrollViewer;
                if (scrollViewer != null)
                {
                    return CreatePeerForElement(scrollViewer);
                }

                // Without a scroll viewer, the request falls through to the base peer's pattern
                // lookup.
                break;
        }

        return base.GetPattern(patternInterface);
    }

    private void RaiseTextChange()
    {
        // The event is raised only when some automation client has subscribed to it.
        if (ListenerExists(AutomationEvents.TextPatternOnTextChanged))
        {
            RaiseAutomationEvent(AutomationEvents.TextPatternOnTextChanged);
        }
    }
}
