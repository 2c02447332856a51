using Pelravel.Responder.Infrastructure.Util;
using Pelravel.Responder.Infrastructure.Util.Extensions;

namespace Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header;

public static class FormCategoryExtensions
{
  /// <summary>
  /// An example of a form that has a "defined end state" would be an arrest form. An example of a form that does not
  /// have a "defined end state would be a use of force form, since no arrest may have taken place.
  /// </summary>
  /// <param name="category">The form's category</param>
  /// <returns>true if the form's category is of that type which indicates that this form has a defined end state (e.g. an
  /// arrest form). Returns false otherwise (e.g. use of force forms)</returns>
  public static bool HasDefinedEndState(this FormCategory category) => category switch
  {
    FormCategory.Citation => true,
    FormCategory.FieldInterview => true,
    FormCategory.LawIncident => true,
    FormCategory.IncidentRecord => true,
    FormCategory.Arrest => true,
    FormCategory.Profiling => true,
    FormCategory.CaseReport => true,
    FormCategory.StopDemographics => true,
    _ => false
  };

  /// <summary>
  /// Given a category in the form of a string, this will return one of the
  /// <see cref="FormCategory"/> values. This is the primary
  /// method through which to determine just what kind of form this is.
  /// </summary>
  /// <param name="category">The category as originally provided in the form's spec.json file</param>
  /// <returns>The matching <see cref="FormCategory"/>, or <see cref="FormCategory.Unknown"/> if there is none</returns>
  public static FormCategory ToUnderstoodCategory(string category) =>
    EnumExtensions.GetOptionalEnumMemberFromValue<FormCategory>(category) ?? FormCategory.Unknown;
}
