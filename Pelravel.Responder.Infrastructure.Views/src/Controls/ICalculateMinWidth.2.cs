/*
 * Contract for controls that can report the smallest width they need.
 */
namespace Pelravel.Responder.Infrastructure.Views.Controls {
    public interface ICalculateMinWidth {
        double CalculateMinWidth();
    }
}
