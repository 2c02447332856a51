/*
 * Presents an avatar to UI Automation with its Text as name and as the read-only value of the
 * Value pattern, so that a change of Text can be announced as a value change.
 */
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

public class AvatarBaseAutomationPeer : FrameworkElementAutomationPeer, IValueProvider
{
    public AvatarBaseAutomationPeer(AvatarBase owner) : base(owner)
    {
    }

    public bool IsReadOnly => true;

    public string Value => ((AvatarBase)Owner).Text;

    public void SetValue(string value)
    {
    }

    protected override string GetClassNameCore() => Owner.GetType().Name;

    protected override string GetNameCore() => Value ?? GetClassNameCore();

    protected override AutomationControlType GetAutomationControlTypeCore() => AutomationControlType.Image;

    public override object GetPattern(PatternInterface patternInterface)
        => patternInterface == PatternInterface.Value ? this : base.GetPattern(patternInterface);
}
