/*
 * One label and value row in a result card's detail group, set once in the constructor and never
 * changed.
 */
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.App.ViewModels.Search.Searching.Entity;

public class BarcodeResultDetail : BaseViewModel
{
    /// <summary>
    /// Span is exposed as given; callers that leave it out get 1.
    /// </summary>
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
