/*
 * A person described by an alert: role, name parts and moniker, and birth date. It also holds
 * traits such as age, sex, race, height, weight, hair and eye colour and build, plus extra details
 * and a last known location. Age, height and weight are free text.
 */
namespace Pelravel.Responder.App.Services.Bolo.Models
{
    /// <remarks>
    /// Zero or more per BOL.
    /// </remarks>
    public interface IBoloPersonSubject : IBoloSubject
    {
        string? Role { get; }
        string? FullNameAndMoniker { get; }
        string? LastName { get; }
        string? FirstName { get; }
        string? MiddleName { get; }
        string? Moniker { get; }
        DateTimeOffset? BirthDate { get; }
        string? Age { get; }
        string? Sex { get; }
        string? Race { get; }
        string? Height { get; }
        string? Weight { get; }
        string? HairColor { get; }
        string? EyeColor { get; }
        string? PhysicalBuild { get; }
        string? AdditionalDetails { get; }
        string? LastKnownLocation { get; }
    }
}
