namespace Pelravel.Responder.Infrastructure.Views.Controls;

/// <summary>
/// Interface for providing minimum width information.
/// </summary>
public interface ICalculateMinWidth
{
    /// <summary>
    /// Determines the minimum width that this element can occupy.
    /// </summary>
    /// <returns>A double representing the minimum width.</returns>
    double CalculateMinWidth();
}
