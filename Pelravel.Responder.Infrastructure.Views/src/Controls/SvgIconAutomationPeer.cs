/*
 * Presents SvgIcon to UI Automation as an image whose class name and name are both the fixed text
 * SvgIcon. A request for the Value pattern returns the owning SvgIcon, which implements
 * IValueProvider and reports its Source string; every other pattern is answered by the base peer.
 */
using System.Security.RightsManagement;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using Pelravel.Responder.Infrastructure.Views.Helpers;

namespace Pelravel.Responder.Infrastructure.Views.Controls
{
    public class SvgIconAutomationPeer : FrameworkElementAutomationPeer
    {
        public SvgIconAutomationPeer(SvgIcon owner)
    : base(owner)
        {
        }

        protected override string GetClassNameCore()
        {
            return "SvgIcon";
        }

        protected override string GetNameCore()
        {
            return "SvgIcon";
        }

        protected override AutomationControlType GetAutomationControlTypeCore()
        {
            return AutomationControlType.Image;
        }

        public override object GetPattern(PatternInterface patternInterface)
        {
            if (patternInterface == PatternInterface.Value)
            {
                return Owner;
            }
            return base.GetPattern(patternInterface);
        }
    }
}
