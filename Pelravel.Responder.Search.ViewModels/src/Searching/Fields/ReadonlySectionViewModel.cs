/*
 * A section node in the read-only field tree. It keeps child fields in insertion order, packs
 * consecutive primitive fields into shared collection blocks, and exposes its labeled child
 * sections separately.
 */
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.Infrastructure.Util.Text;
using Pelravel.Responder.Infrastructure.ViewModels.Context;

namespace Pelravel.Responder.Search.ViewModels.Searching.Fields;

public class ReadonlySectionViewModel : BaseReadonlyFieldViewModel
{
    private readonly List<BaseReadonlyFieldViewModel> _fields;

    public ReadonlySectionViewModel(IUiContext uiContext,
                                    BaseReadonlyFieldViewModel parent,
                                    IDynamicLabel label = null,
                                    ReadonlyFieldBackgroundLevel backgroundLevel = ReadonlyFieldBackgroundLevel.Level0)
        : base(uiContext, parent, label, backgroundLevel)
    {
        _fields = new List<BaseReadonlyFieldViewModel>();
    }

    public IReadOnlyCollection<BaseReadonlyFieldViewModel> Fields
    {
        get => _fields;
    }

    public IEnumerable<ReadonlySectionViewModel> SubSections
    {
        // Unlabeled children, such as list items, are left out.
        get => _fields.OfType<ReadonlySectionViewModel>().Where(x => !string.IsNullOrWhiteSpace(x.Label));
    }

    public void AddField(BaseReadonlyFieldViewModel vm)
    {
        if (vm is ReadonlyPrimitiveFieldViewModel primitiveFieldViewModel)
        {
            // Example: adding primitives A and B, then section S, then primitive C gives
            // [collection {A, B}, S, collection {C}], because only a trailing collection is
            // reused.
            var collection = Fields.LastOrDefault() as ReadonlyPrimitiveFieldCollectionViewModel;

            if (collection == null)
            {
                // The collection's parent is this section, while the primitive keeps the parent it
                // was built with.
                collection = new ReadonlyPrimitiveFieldCollectionViewModel(UiContext, this);
                _fields.Add(collection);
            }

            collection.AddField(primitiveFieldViewModel);
        }
        else
        {
            _fields.Add(vm);
        }
    }
}
