/*
 * Gives access to the shared base evidence item view model through one property.
 */
namespace Pelravel.Responder.App.ViewModels.Records.Notes.Items;

/// <summary>
/// Walk-around to support multiple interfaces inheriting from and INoteItemViewModel.
/// </summary>
public interface IEvidenceItemContainer
{
    BaseEvidenceItemViewModel BaseEvidenceItem { get; }
}
