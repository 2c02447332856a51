/*
 * Incident status categories with their serialized names. Arrived serializes as At Scene, and None
 * has a null member value.
 */
namespace Pelravel.Responder.App.ViewModels.Cad.Extensions;

#region

using System.Runtime.Serialization;

#endregion

public enum StatusCategoryCode
  {
    [EnumMember(Value = null)] None,

    [EnumMember(Value = @"Enroute")] Enroute,

    [EnumMember(Value = @"At Scene")] Arrived,

    [EnumMember(Value = @"Clear")] Clear
  }
