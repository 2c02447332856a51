/*
 * Builds the user profile from identity token claims, taking the first claim whose type matches
 * exactly and case-sensitively. Subject, agency, last name and first name are required, and a
 * missing one throws ArgumentException with that claim type as the parameter name; the other
 * fields stay null when their claim is absent. The parameterless constructor sets nothing.
 */
using Pelravel.Responder.Infrastructure.Identity.User;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;

namespace Pelravel.Responder.Core.Login.Internal.Authentication.Oidc.Results
{
    public class OidcUser : User
    {
        public OidcUser(ClaimsPrincipal principal)
            : this(principal?.Claims)
        { }

        public OidcUser(IEnumerable<Claim> claims)
        {
            // Materialized once, so each of the lookups below scans a list rather than enumerating
            // the source again.
            var claimsList = claims.ToNonNull().ToList();

            Username = GetRequiredClaimValue(claimsList, "sub");
            // With sub "jdoe" and no oid, Id becomes "jdoe".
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
        { }

        private string GetClaimValue(IEnumerable<Claim> claims, string claimType)
        {
            Claim claim = claims.FirstOrDefault(claim => claim.Type.Equals(claimType));
            return claim?.Value;
        }

        private string GetRequiredClaimValue(IEnumerable<Claim> claims, string claimType)
        {
            return GetClaimValue(claims, claimType)
                ?? throw new ArgumentException($"Missing required claim in token", claimType);
        }
    }
}
