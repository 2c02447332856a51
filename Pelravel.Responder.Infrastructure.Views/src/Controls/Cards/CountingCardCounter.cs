/*
 * The overflow counter of a counting card: it shows DisplayCount as its text, and IsUpdating tells
 * whether the card is being updated.
 */
using System.Windows.Controls;

namespace Pelravel.Responder.Infrastructure.Views.Controls.Cards
{
    public class CountingCardCounter : TextBlock
    {
        public string DisplayCount
        {
            get => Text;
            set => Text = value;
        }

        public bool IsUpdating { get; set; }
    }
}
