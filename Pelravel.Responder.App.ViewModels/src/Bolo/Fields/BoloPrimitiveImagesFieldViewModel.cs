/*
 * View model for a field that shows a list of Bolo photos. It is visible only when that list has
 * at least one entry.
 */
namespace Pelravel.Responder.App.ViewModels.Bolo.Fields;

#region

using System.Collections.Generic;
using Infrastructure.ViewModels.Context;
using Infrastructure.ViewModels.Factories;
using Microsoft.Extensions.Logging;
using Media;

#endregion

public class BoloPrimitiveImagesFieldViewModel(ILogger<BoloPrimitiveImagesFieldViewModel> logger, IUiContext uiContext)
    : BaseBoloPrimitiveFieldViewModel<List<BoloPhotoViewModel>>(logger, uiContext),
      IParameterizedViewModel<BoloFieldInfoImages>
  {
    /// <summary>
    ///   Stored instance of the field info ppassed to this UI
    /// </summary>
    private BoloFieldInfoImages _imageFieldInfo;

    public BoloImagesFieldType FieldType
      {
        get => _imageFieldInfo?.FieldType ?? BoloImagesFieldType.Wrapped;
      }

    public override bool IsVisible
      {
        // A null list and an empty list both hide the field, because a lifted comparison against
        // null Count is false.
        get => Value?.Count > 0;
      }

    public void Initialize(BoloFieldInfoImages fieldInfo)
      {
        base.Initialize(fieldInfo);
        // The description is stored after base initialization. Until then FieldType reports
        // Wrapped.
        _imageFieldInfo = fieldInfo;
      }
  }
