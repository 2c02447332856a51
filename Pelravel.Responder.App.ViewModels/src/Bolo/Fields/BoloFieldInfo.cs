/*
 * Describes a Bolo field without referring to any view: an id, a label, and a function that
 * returns the current value. Section view models turn these descriptions into text or image field
 * view models. Image fields also carry a layout type.
 */
namespace Pelravel.Responder.App.ViewModels.Bolo.Fields;

#region

using System;
using System.Collections.Generic;
using Media;

#endregion

/// <summary>
///   Bolo type of image fields
/// </summary>
public enum BoloImagesFieldType
  {
    // Show the images wrapping into as many rows as is needed, should not be limited to a single row
    Wrapped,

    // Show the images inside a single row that is scrollable, should not wrap into extra rows.
    Overflow
  }

/// <summary>
///   Simple info class to detail a Bolo Field UI, no view referenced
/// </summary>
public class BoloFieldInfoText(string id, string label, Func<string> valueFunc) :
    BaseBoloFieldInfo<string>(id, label, valueFunc);

/// <summary>
/// FieldType is fixed when the object is built. The image field view model reads it and falls back
/// to Wrapped when it has no description.
/// </summary>
public class BoloFieldInfoImages : BaseBoloFieldInfo<List<BoloPhotoViewModel>>
  {
    public BoloFieldInfoImages(string id, string label, Func<List<BoloPhotoViewModel>> valueFunc,
                               BoloImagesFieldType fieldType) : base(id, label, valueFunc)
      {
        FieldType = fieldType;
      }

    public BoloImagesFieldType FieldType { get; }
  }
