/*
 * Presents the text editor to UI Automation as a Document control. The Value pattern is served by
 * the editor itself and the Scroll pattern by its scroll viewer's peer. Every text edit and item
 * collection change reported by the item manager is relayed as a TextPatternOnTextChanged event.
 */
using System.Windows.Automation.Peers;

using Pelravel.Responder.App.Views.Records.TextEditing.Models;

namespace Pelravel.Responder.App.Views.Records.TextEditing;

public class TextEditorAutomationPeer : FrameworkElementAutomationPeer
{
    private readonly TextEditor _textEditor;

    public TextEditorAutomationPeer(TextEditor textEditor, TextEditorItemManager itemManager) : base(textEditor)
    {
        _textEditor = textEditor;

        // Both handlers are anonymous and never removed, so the item manager keeps this peer
        // reachable for as long as it lives.
        itemManager.TextChanged += (sender, change) => { RaiseTextChange(); };
        itemManager.CollectionChanged += (sender, change) => { RaiseTextChange(); };
    }

    protected override string GetClassNameCore()
    {
        return "TextEditor";
    }

    protected override AutomationControlType GetAutomationControlTypeCore()
    {
        return AutomationControlType.Document;
    }

    public override object GetPattern(PatternInterface patternInterface)
    {
        if (patternInterface == PatternInterface.Value)
            return _textEditor;

        if (patternInterface == PatternInterface.Scroll)
        {
            var scrollViewer = _textEditor.ScrollViewer;
            // With no scroll viewer yet, this falls through to the base lookup instead of
            // returning null.
            if (scrollViewer != null)
            {
                return UIElementAutomationPeer.CreatePeerForElement(scrollViewer);
            }
        }

        return base.GetPattern(patternInterface);
    }

    private void RaiseTextChange()
    {
        // The listener check skips building the event when no automation client has subscribed.
        if (ListenerExists(AutomationEvents.TextPatternOnTextChanged))
        {
            RaiseAutomationEvent(AutomationEvents.TextPatternOnTextChanged);
        }
    }
}
