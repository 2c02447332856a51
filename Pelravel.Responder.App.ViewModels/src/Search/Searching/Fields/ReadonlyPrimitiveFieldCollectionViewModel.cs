/*
 * Holds a run of consecutive primitive fields that ReadonlySectionViewModel.AddField merges into
 * one unlabelled block. Its background level is derived from the parent through
 * ReverseBackgroundLevel.
 */
using System.Collections.Generic;
using Pelravel.Responder.Infrastructure.Util.Text;
using Pelravel.Responder.Infrastructure.ViewModels.Context;

namespace Pelravel.Responder.App.ViewModels.Search.Searching.Fields
{
    public class ReadonlyPrimitiveFieldCollectionViewModel : BaseReadonlyFieldViewModel
    {
        private readonly List<ReadonlyPrimitiveFieldViewModel> _fields;

        public ReadonlyPrimitiveFieldCollectionViewModel(
            IUiContext uiContext,
            BaseReadonlyFieldViewModel? parent)
            : base(uiContext, parent, null, ReverseBackgroundLevel(parent))
        {
            _fields = new List<ReadonlyPrimitiveFieldViewModel>();
        }

        public IReadOnlyCollection<ReadonlyPrimitiveFieldViewModel> Fields => _fields;

        /// <summary>
        /// Fields keep the order in which they were added, with no duplicate check.
        /// </summary>
        public void AddField(ReadonlyPrimitiveFieldViewModel field)
        {
            _fields.Add(field);
        }
    }
}
