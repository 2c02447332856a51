/*
 * View model for a single Bolo text value. The field is hidden when the value is null, empty or
 * whitespace, so blank details take no space.
 */
namespace Pelravel.Responder.App.ViewModels.Bolo.Fields;

#region

using Infrastructure.ViewModels.Context;
using Infrastructure.ViewModels.Factories;
using Microsoft.Extensions.Logging;

#endregion

public class BoloPrimitiveTextFieldViewModel(ILogger<BoloPrimitiveTextFieldViewModel> logger, IUiContext uiContext)
    : BaseBoloPrimitiveFieldViewModel<string?>(logger, uiContext), IParameterizedViewModel<BoloFieldInfoText>
  {
    public override bool IsVisible => !string.IsNullOrWhiteSpace(Value);

    public void Initialize(BoloFieldInfoText fieldInfo)
      {
        base.Initialize(fieldInfo);
      }
  }
