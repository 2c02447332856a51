/*
 * Turns a form field model into a tree of read-only view models by recursion. The public entry
 * point creates the root with no parent. Each nested call creates a child, fills it with its own
 * visible children, and then has the parent section add it through AddField, which groups
 * primitive fields together. Records and lists become labeled sections, list items become
 * unlabeled list-item sections, and primitives become value rows.
 */
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Search.ViewModels.Searching.Fields;

public class ReadonlyFieldViewModelFactory : IViewModelFactory<BaseReadonlyFieldViewModel, IField>
{
    private readonly IUiContext _uiContext;
        
    public ReadonlyFieldViewModelFactory(IUiContext uiContext)
    {
        _uiContext = uiContext;
    }

    public BaseReadonlyFieldViewModel CreateViewModel(IField model)
    {
        return CreateViewModel(null, model);
    }

    private BaseReadonlyFieldViewModel CreateViewModel(ReadonlySectionViewModel parent, IField model)
    {
        BaseReadonlyFieldViewModel viewModel = null;

        // Cases are tested in order, so a model matching several interfaces takes the first match;
        // any other model type gives null.
        switch (model)
        {
            case IRecordField recordField:
                viewModel = CreateSectionViewModel(parent, recordField, recordField.Children);
                break;

            case IListField listField:
                viewModel = CreateSectionViewModel(parent, listField, listField.Contents);
                break;

            case IListFieldItem listItemField:
                viewModel = CreateListItemViewModel(parent, listItemField, listItemField.Children);
                break;

            case IPrimitiveField primitiveField:
                viewModel = CreatePrimitiveFieldViewModel(parent, primitiveField);
                break;
        }

        // The root has no parent and is only returned. A child is added after its own children,
        // since the section builders recurse before returning.
        if (viewModel != null && parent != null)
        {
            parent.AddField(viewModel);
        }

        return viewModel;
    }

    private ReadonlySectionViewModel CreateSectionViewModel(ReadonlySectionViewModel parent, IField field, IReadOnlyCollection<IField> fields)
    {
        // An invisible container returns null and so is never added to its parent.
        if (!field.IsVisible)
        {
            return null;
        }

        var vm = new ReadonlySectionViewModel(_uiContext, parent, field.Label);

        // Visibility of every child, primitives included, is filtered here; a null child
        // collection leaves the section empty.
        fields?.Where(x => x.IsVisible)
               .ForEach(x => CreateViewModel(vm, x));

        return vm;
    }

    private ReadonlySectionViewModel CreateListItemViewModel(ReadonlySectionViewModel parent, IListFieldItem field, IReadOnlyCollection<IField> fields)
    {
        if (!field.IsVisible)
        {
            return null;
        }

        var vm = new ReadonlyListItemFieldViewModel(_uiContext, parent);

        fields?.Where(x => x.IsVisible)
               .ForEach(x => CreateViewModel(vm, x));

        return vm;
    }

    private ReadonlyPrimitiveFieldViewModel CreatePrimitiveFieldViewModel(ReadonlySectionViewModel parent, IPrimitiveField field)
    {
        // Does not check IsVisible itself; the parent's filter does that.
        return new ReadonlyPrimitiveFieldViewModel(_uiContext, parent, field);
    }
}
