/*
 * What the panels of a counting card need to know about it: how many rows they may show now, the
 * most rows it allows, and whether it is updating.
 */
namespace Pelravel.Responder.Infrastructure.Views.Controls.Cards
{
    public readonly record struct CardInfo(int DisplayRows, int MaxRows, bool IsUpdating);
}
