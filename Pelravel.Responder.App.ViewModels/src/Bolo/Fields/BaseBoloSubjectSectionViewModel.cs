/*
 * Subject sections take their Label from the subject model, which is null until Initialize sets
 * Model.
 */
namespace Pelravel.Responder.App.ViewModels.Bolo.Fields;

#region

using Infrastructure.ViewModels.Context;
using Microsoft.Extensions.Logging;
using Services.Bolo.Models;

#endregion

public abstract class BaseBoloSubjectSectionViewModel<TSubject>(
    ILogger<BaseBoloSubjectSectionViewModel<TSubject>> logger,
    IUiContext uiContext) : BaseBoloSectionViewModel<TSubject>(logger, uiContext) where TSubject : IBoloSubject
  {
    public override string Label => Model?.Label;
  }
