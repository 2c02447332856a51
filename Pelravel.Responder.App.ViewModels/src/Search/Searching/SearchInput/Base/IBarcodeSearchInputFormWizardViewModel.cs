/*
 * Marks the search input wizards whose form is filled from a scanned barcode, which the search
 * input picks for a barcode search.
 */
namespace Pelravel.Responder.App.ViewModels.Search.Searching.SearchInput.Base;

public interface IBarcodeSearchInputFormWizardViewModel : ISearchInputFormWizardViewModel
{
}
