using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Search.ViewModels.Searching.Entity;

/// <summary>
/// View model for a barcode detail row
/// </summary>
public class BarcodeResultDetail : ViewModelBase
{
	public BarcodeResultDetail(string label, string value, int span = 1)
	{
		Label = label;
		Value = value;
		Span = span;
	}

	public string Label { get; }

	public string Value { get; }

	public int Span { get; }
}
