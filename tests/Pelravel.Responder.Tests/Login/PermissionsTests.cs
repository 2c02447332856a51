/*
 * Drives a full sign-in against a scripted gateway and identity provider, then checks what the
 * services built from the login answer allow. The first test sets the gateway's permission answer
 * before StartAsync, signs in, and then reads the CAD, query, record-path and agency services. The
 * other two tests give the gateway a refusal and follow the login manager's result and states.
 * Every test sets up first, then starts the host, then signs in.
 */
using Pelravel.Responder.Core.Configuration.Models.Permissions;
using Pelravel.Responder.Core.Configuration.Models.Product.SearchableCollections.OneSearch;
using Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Condition;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.Configuration.Services.Permissions.Cad;
using Pelravel.Responder.Core.GatewayClients.Generated.Login;
using Pelravel.Responder.Core.Login.Login;
using Pelravel.Responder.Core.Login.Login.Result;
using Pelravel.Responder.Core.Login.Permissions;
using Pelravel.Responder.Core.Preferences.Models;
using Pelravel.Responder.Infrastructure.Identity.User;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Xunit;

namespace Pelravel.Responder.Tests.Login;

/// <summary>
/// The user's permissions as the gateway's login answer gives them, and the sign-in's answer to a
/// refusal.
/// </summary>
public sealed class PermissionsTests : IDisposable
{
    /// <summary>
    /// xUnit makes a new instance for each test, so every test gets a fresh directory for the
    /// host's saved state, deleted recursively on dispose.
    /// </summary>
    private readonly string _root = Directory.CreateTempSubdirectory("login").FullName;

    public void Dispose() => Directory.Delete(_root, true);

    [Fact]
    public async Task LoginAnswer_DecidesCadOperations_QueriesAndRecordPaths()
    {
        await using var host = new LoginTestHost(_root);
        host.Gateway.Response = LoginTestHost.GatewayStandIn.Permitted(new LoginV2Permissions
        {
            AmsReadPaths = ["/cases/"],
            Queries = [new QueryPermission { Interface = "NCIC", RequestTypes = ["person", "vehicle"], StateAuth = new StateAuth { AuthType = StateAuthAuthType.NameAndPhoneNumber } }],
            Cad = new CADPermissionsV2
            {
                AllowCAD = true,
                LinkQueries = CADPermissionsV2LinkQueries.Always,
                MyAgencyAssigned = new CADIncidentPermissions { AllowEdit = true, AllowSelfAssign = true },
                OtherAgencyNotAssigned = new CADIncidentPermissions { AllowComment = true }
            }
        });
        // The archived agency is expected to be dropped: only "north" is listed as available
        // below.
        host.Gateway.Response.Agencies.Add(new LoginAgency { Id = "old", Name = "Old", Archived = true });
        await host.StartAsync();
        await host.SignInAsync();

        var permissions = host.Get<IPermissionService>();
        var cad = permissions.CadPermissions!;
        // Mine and MyAgency select the MyAgencyAssigned grants, which allow Edit. The next lines
        // expect a closed incident to lose Edit, and expect Comment, which that category does not
        // grant, to be refused.
        Assert.True(cad.IsOperationAvailable(CadIncidentOperation.Edit, new Incident(Mine: true, MyAgency: true)));
        Assert.False(cad.IsOperationAvailable(CadIncidentOperation.Edit, new Incident(Mine: true, MyAgency: true, Closed: true)));
        Assert.False(cad.IsOperationAvailable(CadIncidentOperation.Comment, new Incident(Mine: true, MyAgency: true)));
        // Self-assign is expected to be refused on an incident that is already the user's, even
        // though AllowSelfAssign is set.
        Assert.False(cad.IsOperationAvailable(CadIncidentOperation.SelfAssign, new Incident(Mine: true, MyAgency: true)));
        Assert.False(cad.IsOperationAvailable(CadIncidentOperation.Edit, new Incident(Mine: false, MyAgency: true)));
        // An incident that is neither the user's nor their agency's falls under
        // OtherAgencyNotAssigned, whose AllowComment grants this; a different agency type refuses
        // it.
        Assert.True(cad.IsOperationAvailable(CadIncidentOperation.Comment, new Incident(Mine: false, MyAgency: false)));
        Assert.False(cad.IsOperationAvailable(CadIncidentOperation.Comment, new Incident(Mine: false, MyAgency: false, SameAgencyType: false)));
        // The gateway's Always setting is expected to become Required.
        Assert.Equal(LinkQueriesToCadIncidentsPermission.Required, cad.LinkQueries);

        var queries = permissions.QueryPermissions!;
        // Only request types both asked for and granted for the interface survive: NCIC grants
        // person and vehicle, the destination asks for person and boat, so only person remains. A
        // destination with no grant gets none.
        Assert.Equal(["person"], queries.GetPermittedCqRequestTypes(new CQSearchDestination { Destination = "NCIC", RequestTypes = ["person", "boat"] }));
        Assert.Empty(queries.GetPermittedCqRequestTypes(new CQSearchDestination { Destination = "DMV", RequestTypes = ["person"] }));
        // The NameAndPhoneNumber state authentication is expected to map to PinAndToken.
        Assert.Equal(StateLinkAuthenticationType.PinAndToken, queries.GetStateLinkAuthenticationInfo().Type);

        // One matching path is enough, and the match ignores case: "/Cases/7" falls under
        // "/cases/", while "/casesfile" lacks the slash and is refused.
        Assert.True(permissions.AmsPermissions!.HasReadPermission(["/other", "/Cases/7"]));
        Assert.False(permissions.AmsPermissions.HasReadPermission(["/casesfile"]));

        var agencies = host.Get<IAvailableAgenciesService>();
        Assert.Equal(["north"], agencies.AvailableAgencies.Select(a => a.Id));
        Assert.Equal("North Police", agencies.CurrentAgencyName);
    }

    [Fact]
    public async Task Refusal_WithNoAgencyToSwitchTo_FailsWithTheGatewaysReason_AndSignsOut()
    {
        await using var host = new LoginTestHost(_root);
        host.Gateway.Refusal = new V2LoginErrorResponse { ErrorCode = V2LoginErrorResponseErrorCode.AuthFailed, AllowedAgencies = [] };
        await host.StartAsync();

        // With no allowed agency to switch to, the refusal is expected to end in InvalidAccount, a
        // signed-out state and no authorisation.
        var result = await LoginTestHost.WithinAsync(host.Manager.LoginOnlineAsync(BrowserType.Unspecified));

        Assert.Equal(LoginErrorType.InvalidAccount, result.Error);
        Assert.Equal(LoginState.LoggedOutPinUnavailable, host.Manager.State);
        Assert.False(host.Get<ILoginAccessService>().IsAuthorised);
    }

    [Fact]
    public async Task Refusal_WithAnAllowedAgency_SwitchesTheTokenToIt_AndSignsInAgain()
    {
        await using var host = new LoginTestHost(_root);
        host.Gateway.Refusal = new V2LoginErrorResponse
        {
            ErrorCode = V2LoginErrorResponseErrorCode.AgencyNotAuthorized,
            AllowedAgencies = [new LoginAgency { Id = "south", Name = "South Police" }]
        };
        // When the manager switches agency, the gateway stops refusing and the identity provider
        // issues its next token for that agency, which lets the second sign-in succeed.
        host.Gateway.AgencySet = agency =>
        {
            host.Gateway.Refusal = null;
            host.IdentityProvider.Agency = agency;
        };
        await host.StartAsync();
        // Recording starts after StartAsync, so only the states of this sign-in are captured.
        var states = host.RecordStates();

        Assert.Equal(LoginErrorType.None, (await host.SignInAsync()).Error);

        Assert.Equal("south", host.Get<IIdentitySource>().User.Agency);
        // Two sign-ins are expected: the refused one and the one after the switch, whose full
        // state path follows.
        Assert.Equal(2, host.IdentityProvider.SignIns.Count);
        Assert.Equal(
            [LoginState.LoggingIn, LoginState.LoggingOut, LoginState.LoggedOutPinUnavailable, LoginState.ChangingAgency,
             LoginState.UserProvisioning, LoginState.LoggingIn, LoginState.LoggedIn],
            states);
    }

    /// <summary>
    /// Incident facts for the CAD checks. Closed defaults to false and SameAgencyType to true, so
    /// most cases need only Mine and MyAgency, and logging gets the scope back unchanged.
    /// </summary>
    private sealed record Incident(bool Mine, bool MyAgency, bool Closed = false, bool SameAgencyType = true) : ICadIncidentInfo
    {
        public bool IsMyIncident => Mine;
        public bool IsMyAgency => MyAgency;
        public bool IsSameAgencyType => SameAgencyType;
        public bool IsClosed => Closed;
        public ILogScope AddIncidentInfoProperties(ILogScope scope) => scope;
    }
}
