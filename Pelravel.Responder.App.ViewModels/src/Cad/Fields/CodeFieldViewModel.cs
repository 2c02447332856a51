/*
 * Wraps a code-table entry for display. Its display string is computed once at construction, so
 * later changes to the code are not reflected. ToString returns that same cached text.
 */
using Pelravel.Responder.App.ViewModels.Cad.Extensions;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.App.ViewModels.Cad.Fields;

public class CodeFieldViewModel : ViewModelBase
{
    public CodeFieldViewModel(Code code)
    {
        Code = code;
        DisplayValue = code.ToDisplayString();
    }

    public Code Code { get; }
    public string DisplayValue { get; }

    public override string ToString()
    {
        return DisplayValue;
    }
}
