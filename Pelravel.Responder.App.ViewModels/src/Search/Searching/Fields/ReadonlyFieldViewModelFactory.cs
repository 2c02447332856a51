/*
 * Turns an IField tree into the read-only view model tree. The public CreateViewModel starts at
 * the root with no parent. The private overload picks a builder by field type, and the section
 * builders recurse into their visible children with the new section as the parent. Every created
 * child is handed to its parent's AddField, which groups consecutive primitive fields. Invisible
 * fields and their whole subtrees are skipped, and unknown field types produce null.
 */
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.App.ViewModels.Search.Searching.Fields
{
    public class ReadonlyFieldViewModelFactory : IViewModelFactory<BaseReadonlyFieldViewModel, IField>
    {
        private readonly IUiContext _uiContext;

        public ReadonlyFieldViewModelFactory(IUiContext uiContext)
        {
            _uiContext = uiContext;
        }

        public BaseReadonlyFieldViewModel? CreateViewModel(IField model)
        {
            return CreateViewModel(null, model);
        }

        private BaseReadonlyFieldViewModel? CreateViewModel(ReadonlySectionViewModel? parent, IField model)
        {
            BaseReadonlyFieldViewModel? viewModel = null;

            // process record field as it if it were a section
            if (model is IRecordField recordField)
            {
                viewModel = CreateSectionViewModel(parent, recordField, recordField.Children);
            }
            else if (model is IListField listField)
            {
                viewModel = CreateSectionViewModel(parent, listField, listField.Contents);
            }
            else if (model is IListFieldItem listFieldItem)
            {
                viewModel = CreateListItemViewModel(parent, listFieldItem, listFieldItem.Children);
            }
            else if (model is IPrimitiveField primitiveField)
            {
                viewModel = CreatePrimitiveFieldViewModel(parent, primitiveField);
            }

            // A null result, from an invisible section or an unmatched type, is never added to the
            // parent.
            if (viewModel is not null)
            {
                // The root has no parent, so it is only returned and never added anywhere.
                parent?.AddField(viewModel);
            }

            return viewModel;
        }

        private ReadonlySectionViewModel? CreateSectionViewModel(ReadonlySectionViewModel? parent, IField field, IEnumerable<IField>? fields)
        {
            ReadonlySectionViewModel? vm = null;

            if (field.IsVisible)
            {
                vm = new ReadonlySectionViewModel(_uiContext, parent, field.Label);

                // This filter is the only visibility check that primitive children get, because
                // CreatePrimitiveFieldViewModel doesn't check IsVisible. Each child attaches
                // itself to vm inside CreateViewModel, so the return values are not needed here.
                fields?.Where(x => x.IsVisible)
                    .ForEach(x => CreateViewModel(vm, x));
            }

            return vm;
        }

        /// <summary>
        /// A list entry becomes an unlabelled section whose background is derived from its parent.
        /// </summary>
        private ReadonlySectionViewModel? CreateListItemViewModel(ReadonlySectionViewModel? parent, IListFieldItem field, IEnumerable<IField>? fields)
        {
            ReadonlyListItemFieldViewModel? vm = null;

            if (field.IsVisible)
            {
                vm = new ReadonlyListItemFieldViewModel(_uiContext, parent);

                fields?.Where(x => x.IsVisible)
                    .ForEach(x => CreateViewModel(vm, x));
            }

            return vm;
        }

        /// <summary>
        /// When the root model is itself a primitive, parent is null and the field is returned on
        /// its own.
        /// </summary>
        private ReadonlyPrimitiveFieldViewModel CreatePrimitiveFieldViewModel(ReadonlySectionViewModel? parent, IPrimitiveField field)
        {
            return new ReadonlyPrimitiveFieldViewModel(_uiContext, parent, field);
        }
    }
}
