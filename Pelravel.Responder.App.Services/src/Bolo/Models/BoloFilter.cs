/*
 * Filters alerts by text and status. HasText and HasStatus are fixed at construction, and an empty
 * string counts as no text. IsEmpty is true only when both are absent.
 */
namespace Pelravel.Responder.App.Services.Bolo.Models
{
    public readonly struct BoloFilter(string? text = null, BoloStatus? status = null)
    {
        public string? Text { get; } = text;
        public BoloStatus? Status { get; } = status;

        public bool IsEmpty => !HasText && !HasStatus;
        public bool HasText { get; } = !string.IsNullOrEmpty(text);
        public bool HasStatus { get; } = status is not null;

        public static BoloFilter Empty { get; } = new();
    }
}
