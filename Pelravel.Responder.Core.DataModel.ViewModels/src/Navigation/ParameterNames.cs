/*
 * Shared keys for navigation parameters, so the navigating code and the receiving view model match
 * on the same constant string.
 */
namespace Pelravel.Responder.Core.DataModel.ViewModels.Navigation;

public static class ParameterNames
{
    public const string Field = "Field";
    public const string AddressFieldParameters = "AddressFieldParameters";
    public const string AddressValue = "AddressValue";
    public const string SelectedTab = "SelectedTab";
    public const string Callback = "Callback";
    public const string Form = "Form";
    public const string DisallowEmptySignature = "DisallowEmptySignature";
}
