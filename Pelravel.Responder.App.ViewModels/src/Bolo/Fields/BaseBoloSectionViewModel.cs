/*
 * Builds one section of a Bolo screen out of a list of child field view models. Initialize stores
 * the model, asks the subclass for field descriptions, turns each one into a field view model,
 * subscribes to ContentsChanged and then refreshes. When the model's contents change, a refresh is
 * queued through the UI dispatch service. The non-generic base holds the child list and passes
 * Refresh and Destroy down to it. Destroy unsubscribes from Model, so it expects Initialize to
 * have run first.
 */
namespace Pelravel.Responder.App.ViewModels.Bolo.Fields;

#region

using System.Collections.Generic;
using System.Linq;
using Infrastructure.Util.Extensions;
using Infrastructure.ViewModels.Context;
using Infrastructure.ViewModels.Factories;
using Microsoft.Extensions.Logging;
using Services.Bolo.Models;

#endregion

public abstract class BaseBoloSectionViewModel<TModel>(ILogger<BaseBoloSectionViewModel<TModel>> logger, IUiContext uiContext) :
    BaseBoloSectionViewModel(logger, uiContext), IParameterizedViewModel<TModel> where TModel : IBoloContent
  {
    public TModel Model { get; private set; }

    /// <summary>
    /// Subclasses yield one description per field. Fields keeps the yielded order, and this is
    /// called once for each Initialize.
    /// </summary>
    protected abstract IEnumerable<BaseBoloFieldInfo> GetBoloFieldInfo(TModel model);

    public void Initialize(TModel model)
      {
        Model = model;
        // Fields is set through SetProperty, so the view is told about the new list. Any
        // description that is not text or images throws NotSupportedException here.
        Fields = GetBoloFieldInfo(model).Select(CreateBoloField).ToList();
        // Fields is built before subscribing, so a change event that arrives early still finds the
        // children in place.
        Model.ContentsChanged += ModelOnContentsChanged;
        Refresh();
      }

    private void ModelOnContentsChanged(object? sender, System.EventArgs e) {
        // The refresh goes through the dispatch service instead of running inline, so
        // notifications are raised through the UI context. The returned task is not awaited.
        _uiContext.DispatchService.InvokeAsync(Refresh);
    }

    /// <summary>
    /// Label is notified here first, then the base class refreshes the children and Subtitle.
    /// </summary>
    public override void Refresh()
      {
        RaisePropertyChanged(nameof(Label));
        base.Refresh();
      }

    private BaseBoloFieldViewModel CreateBoloField(BaseBoloFieldInfo fieldInfo)
      {
        // The factory gets the description as its parameter, so BoloFieldInfoText becomes a
        // BoloPrimitiveTextFieldViewModel and BoloFieldInfoImages becomes a
        // BoloPrimitiveImagesFieldViewModel.
        return fieldInfo switch
               {
                   BoloFieldInfoText textFieldInfo => _uiContext.ParameterizedViewModelFactory
                                                                .CreateViewModel<BoloPrimitiveTextFieldViewModel,
                                                                     BoloFieldInfoText>(textFieldInfo),
                   BoloFieldInfoImages imagesFieldInfo => _uiContext.ParameterizedViewModelFactory
                                                                    .CreateViewModel<BoloPrimitiveImagesFieldViewModel,
                                                                         BoloFieldInfoImages>(imagesFieldInfo),
                   _ => throw new System.NotSupportedException()
               };
      }

    public override void Destroy() {
        // The handler is removed before the base teardown, so the model no longer refers to this
        // view model.
        Model.ContentsChanged -= ModelOnContentsChanged;
        base.Destroy();
      }
  }

public abstract class BaseBoloSectionViewModel(ILogger<BaseBoloFieldViewModel> logger, IUiContext uiContext) :
    BaseBoloFieldViewModel(logger, uiContext)
  {
    /// <summary>
    /// Stays null until a generic subclass runs Initialize, which is why Refresh and Destroy use
    /// null-conditional access.
    /// </summary>
    private IList<BaseBoloFieldViewModel> fields;

    public IList<BaseBoloFieldViewModel> Fields
      {
        get => fields;
        protected set => SetProperty(ref fields, value);
      }

    /// <summary>
    /// Both default to null and are overridden by the sections that show an icon or a subtitle.
    /// </summary>
    public virtual string Icon => null;
    public virtual string Subtitle => null;

    /// <summary>
    ///   Simple helper function to get a string value and, if it's empty, return the empty field location name.
    /// </summary>
    protected static string ValueOrEmpty(string value) => string.IsNullOrEmpty(value)
                                                              ? Properties.Resources.Bolo_EmptyField
                                                              : value;

    /// <summary>
    /// Puts the double-quote resource on both sides of the moniker, so Ace becomes quote, Ace,
    /// quote. Null or empty gives an empty string with no quotes.
    /// </summary>
    protected static string GetFormattedMoniker(string moniker) => string.IsNullOrEmpty(moniker) ?
                                                                     string.Empty :
                                                                     Properties.Resources.Bolo_DoubleQuote + moniker +
                                                                     Properties.Resources.Bolo_DoubleQuote;

    public override void Refresh()
      {
        // Children refresh before Subtitle is notified and before the base refresh runs.
        Fields?.ForEach(x => x.Refresh());
        RaisePropertyChanged(nameof(Subtitle));
        base.Refresh();
      }

    private void DestroyFields()
      {
        // Each child is destroyed and then the list is cleared, so a later Refresh finds no
        // destroyed children.
        Fields?.ForEach(x => x.Destroy());
        Fields?.Clear();
      }

    public override void Destroy()
      {
        DestroyFields();
        base.Destroy();
      }
  }
