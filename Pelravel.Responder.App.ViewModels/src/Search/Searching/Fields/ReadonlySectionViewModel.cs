/*
 * Container of child field view models kept in the order they were added. Consecutive primitive
 * fields are merged into one ReadonlyPrimitiveFieldCollectionViewModel. SubSections lists only the
 * child sections that have a label.
 */
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.Infrastructure.Util.Text;
using Pelravel.Responder.Infrastructure.ViewModels.Context;

namespace Pelravel.Responder.App.ViewModels.Search.Searching.Fields
{
    public class ReadonlySectionViewModel : BaseReadonlyFieldViewModel
    {
        private readonly List<BaseReadonlyFieldViewModel> _fields;

        public ReadonlySectionViewModel(
            IUiContext uiContext, BaseReadonlyFieldViewModel? parent,
            IDynamicLabel? label = null,
            ReadonlyFieldBackgroundLevel backgroundLevel = ReadonlyFieldBackgroundLevel.Level0)
            : base(uiContext, parent, label, backgroundLevel)
        {
            _fields = new List<BaseReadonlyFieldViewModel>();
        }

        public IReadOnlyCollection<BaseReadonlyFieldViewModel> Fields => _fields;

        /// <summary>
        /// This excludes unlabelled list entries and primitive collections, because those
        /// collections are not sections.
        /// </summary>
        public IEnumerable<ReadonlySectionViewModel> SubSections => _fields.OfType<ReadonlySectionViewModel>().Where(x => !string.IsNullOrWhiteSpace(x.Label));

        public void AddField(BaseReadonlyFieldViewModel vm)
        {
            if (vm is ReadonlyPrimitiveFieldViewModel primitiveField)
            {
                // For example, adding primitive A, primitive B, section S and then primitive C
                // gives the list [collection(A, B), S, collection(C)].
                var lastAddedField = Fields.LastOrDefault();

                if (lastAddedField is not ReadonlyPrimitiveFieldCollectionViewModel primitiveFieldCollection)
                {
                    primitiveFieldCollection = new ReadonlyPrimitiveFieldCollectionViewModel(UiContext, this);
                    _fields.Add(primitiveFieldCollection);
                }

                primitiveFieldCollection.AddField(primitiveField);
            }
            else
            {
                _fields.Add(vm);
            }
        }
    }
}
