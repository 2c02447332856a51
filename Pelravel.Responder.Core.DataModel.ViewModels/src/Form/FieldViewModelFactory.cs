/*
 * Turns form field data objects into their editor view models, and creates the item view models
 * for rows of list fields and list sections. CreateViewModel picks an editor by the runtime
 * interface of the field and hands record and list fields to small helpers.
 * CreateListFieldItemViewModel picks an item model by the kind of parent and the master entity of
 * the section. Every created view model gets its own typed logger from the injected service
 * provider, plus the parent view model and the shared form context. Some also get an extra service
 * resolved from the same provider.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Section;
using Pelravel.Responder.Core.DataModel.ViewModels.Entity;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;
using Pelravel.Responder.Infrastructure.ViewModels.Signature;
using System;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form;

/// <inheritdoc />
public class FieldViewModelFactory : IFieldViewModelFactory
{
    private readonly ILogger<FieldViewModelFactory> _logger;
    /// <summary>
    /// Source of the loggers and of the extra services some editors take; they are resolved again
    /// on every creation rather than cached here.
    /// </summary>
    private readonly IServiceProvider _services;

    public FieldViewModelFactory(ILogger<FieldViewModelFactory> logger, IServiceProvider services)
    {
        _logger = logger;
        _services = services;
    }

    /// <inheritdoc />
    public IBaseFieldViewModel CreateViewModel(IField param, ICompositeNodeViewModel parentViewModel, IFormViewModelContext formViewModelContext)
    {
        // Arms are tried from top to bottom and the first matching type wins, so a field that
        // implements more than one of these interfaces gets the editor of the earliest arm.
        // Reordering the arms can change which editor a field receives. Text fields split on
        // IsCredential into a plain text editor and a credentials editor. The signature and
        // address editors also receive a service from GetService, which gives null when nothing of
        // that type is registered. Any other field type ends in an ArgumentException that names
        // its runtime type.
        return param switch
        {
            IBooleanField booleanField => new BooleanFieldViewModel(booleanField, CreateLogger<BooleanFieldViewModel>(), parentViewModel, formViewModelContext),
            IDependentMultiselectChoiceField dependentMultiselectChoiceField => new DependentMultiselectChoiceFieldViewModel(dependentMultiselectChoiceField, CreateLogger<DependentMultiselectChoiceFieldViewModel>(), parentViewModel, formViewModelContext),
            IDependentChoiceField dependentChoiceField => new DependentChoiceFieldViewModel(dependentChoiceField, CreateLogger<DependentChoiceFieldViewModel>(), parentViewModel, formViewModelContext),
            IChoiceField choiceField => new ChoiceFieldViewModel(choiceField, CreateLogger<ChoiceFieldViewModel>(), parentViewModel, formViewModelContext),
            IDateField dateField => new DateFieldViewModel(dateField, CreateLogger<DateFieldViewModel>(), parentViewModel, formViewModelContext),
            IIntegerField integerField => new IntegerFieldViewModel(integerField, CreateLogger<IntegerFieldViewModel>(), parentViewModel, formViewModelContext),
            ILocationField locationField => new LocationFieldViewModel(locationField, CreateLogger<LocationFieldViewModel>(), parentViewModel, formViewModelContext),
            IMultiselectChoiceField multiselectField => new MultiselectChoiceFieldViewModel(multiselectField, CreateLogger<MultiselectChoiceFieldViewModel>(), parentViewModel, formViewModelContext),
            IRealField realField => new RealFieldViewModel(realField, CreateLogger<RealFieldViewModel>(), parentViewModel, formViewModelContext),
            ITextField { IsCredential: false } textField => new TextFieldViewModel(textField, CreateLogger<TextFieldViewModel>(), parentViewModel, formViewModelContext),
            ITextField { IsCredential: true } textField => new CredentialsFieldViewModel(textField, CreateLogger<CredentialsFieldViewModel>(), parentViewModel, formViewModelContext),
            ICommentField commentField => new CommentFieldViewModel(commentField, CreateLogger<CommentFieldViewModel>(), parentViewModel, formViewModelContext),
            ITimeField timeField => new TimeFieldViewModel(timeField, CreateLogger<TimeFieldViewModel>(), parentViewModel, formViewModelContext),
            ITimestampField timestampField => new TimestampFieldViewModel(timestampField, CreateLogger<TimestampFieldViewModel>(), parentViewModel, formViewModelContext),
            IRecordField recordField => CreateRecordViewModel(recordField, parentViewModel, formViewModelContext),
            IListField listField => CreateListViewModel(listField, parentViewModel, formViewModelContext),
            ISignatureField signatureField => new SignatureFieldViewModel(signatureField, CreateLogger<SignatureFieldViewModel>(), _services.GetService<IBindableSignatureValue>(), parentViewModel, formViewModelContext),
            IPhotosField photosField => new PhotosFieldViewModel(photosField, CreateLogger<PhotosFieldViewModel>(), parentViewModel, formViewModelContext),
            IAddressField addressField => new AddressFieldViewModel(addressField, CreateLogger<AddressFieldViewModel>(), parentViewModel, formViewModelContext, _services.GetService<Mapping.ViewModels.MapContext.IMapContext>()),
            IYearMonthField yearMonthField => new YearMonthFieldViewModel(yearMonthField, CreateLogger<YearMonthFieldViewModel>(), parentViewModel, formViewModelContext),
            IDependentMultiselectSuggestingTextField multiselectSuggestingTextField => new DependentMultiselectSuggestingTextFieldViewModel(multiselectSuggestingTextField, CreateLogger<DependentMultiselectSuggestingTextFieldViewModel>(), parentViewModel, formViewModelContext),
            IMultiselectSuggestingTextField multiselectSuggestingTextField => new MultiselectSuggestingTextFieldViewModel(multiselectSuggestingTextField, CreateLogger<MultiselectSuggestingTextFieldViewModel>(), parentViewModel, formViewModelContext),
            IMultiselectTextField multiselectTextField => new MultiselectTextFieldViewModel(multiselectTextField, CreateLogger<MultiselectTextFieldViewModel>(), parentViewModel, formViewModelContext),
            IDependentSuggestingTextField dependentSuggestingTextField => new DependentSuggestingTextFieldViewModel(dependentSuggestingTextField, CreateLogger<DependentSuggestingTextFieldViewModel>(), parentViewModel, formViewModelContext),
            ISuggestingTextField suggestingTextField => new SuggestingTextFieldViewModel(suggestingTextField, CreateLogger<SuggestingTextFieldViewModel>(), parentViewModel, formViewModelContext),
            IListItemChoiceField listItemChoiceField => new ListItemChoiceFieldViewModel(listItemChoiceField, CreateLogger<ListItemChoiceFieldViewModel>(), parentViewModel, formViewModelContext),
            IMultiselectListItemChoiceField multiselectListItemChoiceField => new MultiselectListItemChoiceFieldViewModel(multiselectListItemChoiceField, CreateLogger<MultiselectListItemChoiceFieldViewModel>(), parentViewModel, formViewModelContext),
            IAgeField ageField => new AgeFieldViewModel(ageField, CreateLogger<AgeFieldViewModel>(), parentViewModel, formViewModelContext),
            IWeightMeasurementField weightMeasurementField => new WeightMeasurementFieldViewModel(weightMeasurementField, CreateLogger<WeightMeasurementFieldViewModel>(), parentViewModel, formViewModelContext),
            IHeightMeasurementField heightMeasurementField => new HeightMeasurementFieldViewModel(heightMeasurementField, CreateLogger<HeightMeasurementFieldViewModel>(), parentViewModel, formViewModelContext),
            IRichTextField richTextField => new RichTextFieldViewModel(richTextField, CreateLogger<RichTextFieldViewModel>(), parentViewModel, formViewModelContext),
            _ => throw new ArgumentException($"Unsupported type of IField found, type={param.GetType()}"),
        };
    }

    private IBaseFieldViewModel CreateListViewModel(IListField listField, ICompositeNodeViewModel parentViewModel, IFormViewModelContext formViewModelContext)
    {
        // List fields built here always allow child fields.
        return new ListFieldViewModel(listField, CreateLogger<ListFieldViewModel>(), parentViewModel, formViewModelContext, createChildFields: true);
    }

    private RecordFieldViewModel CreateRecordViewModel(IRecordField recordField, ICompositeNodeViewModel parentViewModel, IFormViewModelContext formViewModelContext)
    {
        // Record fields get a record editor with the same parent and form context as every other
        // field.
        return new RecordFieldViewModel(recordField, CreateLogger<RecordFieldViewModel>(), parentViewModel, formViewModelContext);
    }

    /// <inheritdoc />
    public ListFieldItemViewModel CreateListFieldItemViewModel(IListFieldItem field, ListFieldViewModel parent, IFormViewModelContext formViewModelContext)
    {
        // The section path is taken only when the parent's field is a list section and the parent
        // is a ListSectionViewModel. Any other parent falls through to the plain list item at the
        // end, including a list-section field held by a different view model type.
        if (parent.Field is IListSection listSection)
        {
            if (parent is ListSectionViewModel listSectionViewModel)
            {
                // This logger is shared by the victim branch and the default section item branch
                // below.
                ILogger<ListSectionItemViewModel> logger2 = CreateLogger<ListSectionItemViewModel>();
                // The entity checks run in the order RMS, victim, rich text, so an entity that
                // matches more than one takes the first branch. RMS rows get an entity search
                // model and a victim receipt workflow, both from the provider.
                if (listSection.MasterEntity.IsRmsEntity())
                {
                    EntitySearchViewModel entityInfo = _services.GetService<EntitySearchViewModel>();
                    var victimReceiptWorkflow = _services.GetService<Entity.IVictimReceiptWorkflowViewModel>();

                    return new EntityListFieldItemViewModel(field, CreateLogger<EntityListFieldItemViewModel>(), listSectionViewModel, formViewModelContext, entityInfo, victimReceiptWorkflow);
                }

                if (listSection.MasterEntity.IsVictimEntity())
                {
                    // Victim rows keep the ordinary section item but add a receipt workflow, which
                    // the item initialises with the row.
                    var victimReceiptWorkflow = _services.GetService<Entity.IVictimReceiptWorkflowViewModel>();

                    return new ListSectionItemViewModel(field, logger2, listSectionViewModel, formViewModelContext, victimReceiptWorkflow);
                }

                if (listSection.MasterEntity.IsRichTextEntity())
                {
                    // Rich text rows get no receipt workflow.
                    return new RichTextEntitySectionItemViewModel(field, CreateLogger<RichTextEntitySectionItemViewModel>(), listSectionViewModel, formViewModelContext, null);
                }

                // Any other master entity gets a plain section item without a workflow.
                return new ListSectionItemViewModel(field, logger2, listSectionViewModel, formViewModelContext, null);
            }
        }

        ILogger<ListFieldItemViewModel> logger = CreateLogger<ListFieldItemViewModel>();

        // When Children is null, the comparison is false. For example, an item with exactly one
        // child gets the single-field model, and one with zero or two children gets the general
        // item model.
        return (field.Children?.Count == 1)
            ? new ListFieldItemSingleFieldViewModel(field, CreateLogger<ListFieldItemSingleFieldViewModel>(), parent, formViewModelContext)
            : new ListFieldItemViewModel(field, logger, parent, formViewModelContext);
    }

    /// <summary>
    /// Each caller gets a logger typed to its own view model class, taken from the provider.
    /// GetService returns null if no logger of that type is registered.
    /// </summary>
    private ILogger<T> CreateLogger<T>()
    {
        return _services.GetService<ILogger<T>>();
    }
}
