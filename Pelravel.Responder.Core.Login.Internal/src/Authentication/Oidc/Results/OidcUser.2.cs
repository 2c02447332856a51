/*
 * Builds an application user from OIDC token claims. The claims constructor matches each claim
 * type by exact, case-sensitive comparison and takes the first match. The claims sub, agency,
 * last_name and first_name are required and throw ArgumentException when absent, while the other
 * properties stay null when their claim is missing. The parameterless constructor leaves every
 * value empty, for callers that set the properties themselves.
 */
using System.Security.Claims;

using Pelravel.Responder.Infrastructure.Identity.User;
using Pelravel.Responder.Infrastructure.Util.Extensions;

namespace Pelravel.Responder.Core.Login.Internal.Authentication.Oidc.Results;

public class OidcUser : IUser
{
    private string? _id;

    public OidcUser(ClaimsPrincipal? principal)
    : this(principal?.Claims)
    {
    }

    public OidcUser(IEnumerable<Claim>? claims)
    {
        var claimsList = claims.ToNonNull().ToList();

        Username = GetRequiredClaimValue(claimsList, "sub");
        // When oid is absent this stores the Username value of that moment, so a later change to
        // Username does not change Id.
        Id = GetClaimValue(claimsList, "oid") ?? Username;
        Role = GetClaimValue(claimsList, "role");
        Agency = GetRequiredClaimValue(claimsList, "agency");
        LastName = GetRequiredClaimValue(claimsList, "last_name");
        FirstName = GetRequiredClaimValue(claimsList, "first_name");
        Email = GetClaimValue(claimsList, "email");
        Customer = GetClaimValue(claimsList, "customer");
        MiddleName = GetClaimValue(claimsList, "middle_name");
        Title = GetClaimValue(claimsList, "prefix");
        Suffix = GetClaimValue(claimsList, "suffix");
    }
    
    public OidcUser()
    {
    }

    /// <summary>
    /// The fallback to Username applies only while _id was never set, as with the parameterless
    /// constructor, where both stay null.
    /// </summary>
    public string Id
    {
        get => _id ?? Username;
        private init => _id = value;
    }

    public string? Username { get; set; }

    public string? Role { get; set; }

    public string? Agency { get; set; }

    public string? LastName { get; set; }

    public string? FirstName { get; set; }

    public string? Email { get; set; }

    public string? Customer { get; set; }

    public string? MiddleName { get; set; }

    public string? Title { get; set; }

    public string? Suffix { get; set; }

    private string? GetClaimValue(IEnumerable<Claim> claims, string claimType)
        => claims.FirstOrDefault(claim => claim.Type.Equals(claimType))?.Value;

    private string GetRequiredClaimValue(IEnumerable<Claim> claims, string claimType)
        => GetClaimValue(claims, claimType)
           ?? throw new ArgumentException("Missing required claim in token", claimType);
}
