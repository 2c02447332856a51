/*
 * Turns form field models into matching view models by their runtime type, and builds the view
 * models for the items of list fields. CreateViewModel tests the field against a fixed sequence of
 * interface patterns. Most view models are built directly from the field, its parent and the
 * shared form context, while signature and address fields also get a collaborator from the
 * injected service provider. Record and list fields go through small private helpers.
 * CreateListFieldItemViewModel picks an item view model from the kind of list the parent wraps,
 * and resolves entity search and victim receipt workflow objects only when the list section's
 * master entity calls for them.
 */
using System;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;
using Pelravel.Responder.Infrastructure.ViewModels.Signature;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Section;
using Pelravel.Responder.Core.DataModel.ViewModels.Entity;
using Pelravel.Responder.Core.Mapping.ViewModels.MapContext;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form
{
  public class FieldViewModelFactory : IFieldViewModelFactory
  {
    private readonly ILogger<FieldViewModelFactory> _logger;

    /// <summary>
    /// Resolves the collaborators that callers do not pass in: the signature value binder, the map
    /// context, entity search and the victim receipt workflow. It is asked again for each view
    /// model it creates, so the lifetimes registered in the container decide whether these
    /// instances are shared between view models.
    /// </summary>
    private readonly IServiceProvider _services;

    public FieldViewModelFactory(ILogger<FieldViewModelFactory> logger, IServiceProvider services)
    {
      _logger   = logger;
      _services = services;
    }

    /// <summary>
    /// Returns a new view model for the given field and throws ArgumentException, naming the
    /// runtime type, for any field type that no case below matches.
    /// </summary>
    public IBaseFieldViewModel CreateViewModel(IField param,
        ICompositeNodeViewModel parentViewModel,
        IFormViewModelContext formViewModelContext)
    {
      IBaseFieldViewModel fieldViewModel;

      // Cases are tested from top to bottom and the first match wins. A field that implements
      // several of these interfaces therefore gets the view model of the earliest matching case.
      // Moving a case, for example placing IChoiceField above IDependentChoiceField, changes what
      // is built for such a field.
      switch (param)
      {
        case IBooleanField field:
          fieldViewModel = new BooleanFieldViewModel(field, parentViewModel, formViewModelContext);
          break;
        case IDependentMultiselectChoiceField field:
          fieldViewModel = new DependentMultiselectChoiceFieldViewModel(field, parentViewModel, formViewModelContext);
          break;
        case IDependentChoiceField field:
          fieldViewModel = new DependentChoiceFieldViewModel(field, parentViewModel, formViewModelContext);
          break;
        case IChoiceField field:
          fieldViewModel = new ChoiceFieldViewModel(field, parentViewModel, formViewModelContext);
          break;
        case IDateField field:
          fieldViewModel = new DateFieldViewModel(field, parentViewModel, formViewModelContext);
          break;
        case IIntegerField field:
          fieldViewModel = new IntegerFieldViewModel(field, parentViewModel, formViewModelContext);
          break;
        case ILocationField field:
          fieldViewModel = new LocationFieldViewModel(field, parentViewModel, formViewModelContext);
          break;
        case IMultiselectChoiceField field:
          fieldViewModel = new MultiselectChoiceFieldViewModel(field, parentViewModel, formViewModelContext);
          break;
        case IRealField field:
          fieldViewModel = new RealFieldViewModel(field, parentViewModel, formViewModelContext);
          break;
        // Text fields are split on IsCredential. False gives an ordinary text view model and true
        // gives a credentials view model, so the two patterns together cover every ITextField.
        case ITextField {IsCredential: false} field:
          fieldViewModel = new TextFieldViewModel(field, parentViewModel, formViewModelContext);
          break;
        case ITextField {IsCredential: true} field:
          fieldViewModel = new CredentialsFieldViewModel(field, parentViewModel, formViewModelContext);
          break;
        case ICommentField field:
          fieldViewModel = new CommentFieldViewModel(field, parentViewModel, formViewModelContext);
          break;
        case ITimeField field:
          fieldViewModel = new TimeFieldViewModel(field, parentViewModel, formViewModelContext);
          break;
        case ITimestampField field:
          fieldViewModel = new TimestampFieldViewModel(field, parentViewModel, formViewModelContext);
          break;
        case IRecordField recordField:
          fieldViewModel = CreateRecordViewModel(recordField,
              parentViewModel,
              formViewModelContext);
          break;
        case IListField listField:
          fieldViewModel = CreateListViewModel(listField,
              parentViewModel,
              formViewModelContext);
          break;
        case ISignatureField field:
          // GetService<T> returns null when the type is not registered, and the view model then
          // receives null for that argument. The address case below resolves IMapContext in the
          // same way.
          fieldViewModel = new SignatureFieldViewModel(field,
              _services.GetService<IBindableSignatureValue>(),
              parentViewModel,
              formViewModelContext);
          break;
        case IPhotosField field:
          fieldViewModel = new PhotosFieldViewModel(field, parentViewModel, formViewModelContext);
          break;
        case IAddressField field:
          fieldViewModel = new AddressFieldViewModel(field,
              parentViewModel,
              formViewModelContext,
              _services.GetService<IMapContext>());
          break;
        case IYearMonthField field:
          fieldViewModel = new YearMonthFieldViewModel(field, parentViewModel, formViewModelContext);
          break;
        // The suggesting-text variants follow the same first-match rule. Their order here decides
        // the result for a field that implements more than one of these interfaces.
        case IDependentMultiselectSuggestingTextField field:
          fieldViewModel = new DependentMultiselectSuggestingTextFieldViewModel(field,
              parentViewModel,
              formViewModelContext);
          break;
        case IMultiselectSuggestingTextField field:
          fieldViewModel = new MultiselectSuggestingTextFieldViewModel(field, parentViewModel, formViewModelContext);
          break;
        case IMultiselectTextField field:
          fieldViewModel = new MultiselectTextFieldViewModel(field, parentViewModel, formViewModelContext);
          break;
        case IDependentSuggestingTextField field:
          fieldViewModel = new DependentSuggestingTextFieldViewModel(field, parentViewModel, formViewModelContext);
          break;

        case ISuggestingTextField field:
          fieldViewModel = new SuggestingTextFieldViewModel(field, parentViewModel, formViewModelContext);
          break;
        case IListItemChoiceField field:
          fieldViewModel = new ListItemChoiceFieldViewModel(field, parentViewModel, formViewModelContext);
          break;
        case IMultiselectListItemChoiceField field:
          fieldViewModel = new MultiselectListItemChoiceFieldViewModel(field, parentViewModel, formViewModelContext);
          break;
        case IAgeField field:
          fieldViewModel = new AgeFieldViewModel(field, parentViewModel, formViewModelContext);
          break;
        case IWeightMeasurementField field:
          fieldViewModel = new WeightMeasurementFieldViewModel(field, parentViewModel, formViewModelContext);
          break;
        case IHeightMeasurementField field:
          fieldViewModel = new HeightMeasurementFieldViewModel(field, parentViewModel, formViewModelContext);
          break;
        // Reached by any field type not matched above. The message includes the runtime type so
        // the missing case can be identified.
        default:
          throw new ArgumentException($"Unsupported type of {nameof(IField)} found, type={param.GetType()}");
      }

      return fieldViewModel;
    }

    /// <summary>
    /// Returns the list view model typed as the base interface, whereas CreateRecordViewModel
    /// returns the concrete RecordFieldViewModel.
    /// </summary>
    private IBaseFieldViewModel CreateListViewModel(IListField listField,
        ICompositeNodeViewModel parentViewModel,
        IFormViewModelContext formViewModelContext)
    {
      return new ListFieldViewModel(listField, parentViewModel, formViewModelContext);
    }

    private RecordFieldViewModel CreateRecordViewModel(IRecordField recordField,
        ICompositeNodeViewModel parentViewModel,
        IFormViewModelContext formViewModelContext)
    {
      return new RecordFieldViewModel(recordField, parentViewModel, formViewModelContext);
    }

    /// <summary>
    /// Chooses the item view model in three tiers. Items of list sections are chosen by master
    /// entity, items with exactly one child get the single-field view model, and all other items
    /// get the general one.
    /// </summary>
    public ListFieldItemViewModel CreateListFieldItemViewModel(IListFieldItem field,
        ListFieldViewModel parent,
        IFormViewModelContext formViewModelContext)
    {
      if (parent.Field is IListSection listSection)
      {
        // The RMS check runs before the victim check, so a master entity that passes both gets the
        // entity item view model, with entity search and the workflow.
        if (listSection.MasterEntity.IsRmsEntity())
        {
          var search  = _services.GetService<EntitySearchViewModel>()!;
          var victimReceiptWorkflow = _services.GetService<IVictimReceiptWorkflowViewModel>()!;

          return new EntityListFieldItemViewModel(field, parent, formViewModelContext, search, victimReceiptWorkflow);
        }

        if (listSection.MasterEntity.IsVictimEntity())
        {
          var victimReceiptWorkflow = _services.GetService<IVictimReceiptWorkflowViewModel>()!;

          return new ListSectionItemViewModel(field, parent, formViewModelContext, victimReceiptWorkflow);
        }

        // A list section whose master entity is neither kind gets an item with no victim receipt
        // workflow, which relies on that parameter defaulting to null.
        return new ListSectionItemViewModel(field, parent, formViewModelContext);
      }

      // A null Children makes this comparison false. One child gives the single-field view model,
      // while null, 0 or 3 children fall through to the general item view model.
      if (field.Children?.Count == 1)
      {
        return new ListFieldItemSingleFieldViewModel(field, parent, formViewModelContext);
      }

      return new ListFieldItemViewModel(field, parent, formViewModelContext);
    }
  }
}
