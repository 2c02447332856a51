/*
 * Holds a run of consecutive primitive fields inside a section so they can be shown as one block.
 * Its background level is derived from the owning section. Sections create these and keep
 * appending to the last one.
 */
using System.Collections.Generic;
using Pelravel.Responder.Infrastructure.ViewModels.Context;

namespace Pelravel.Responder.Search.ViewModels.Searching.Fields;

public class ReadonlyPrimitiveFieldCollectionViewModel : BaseReadonlyFieldViewModel
{
    private readonly List<ReadonlyPrimitiveFieldViewModel> _fields;

    public ReadonlyPrimitiveFieldCollectionViewModel(IUiContext uiContext, BaseReadonlyFieldViewModel parent)
        : base(uiContext, parent, null, ReverseBackgroundLevel(parent))
    {
        _fields = new List<ReadonlyPrimitiveFieldViewModel>();
    }

    public IReadOnlyCollection<ReadonlyPrimitiveFieldViewModel> Fields
    {
        get => _fields;
    }

    public void AddField(ReadonlyPrimitiveFieldViewModel field)
    {
        _fields.Add(field);
    }
}
