// Stand-in for the backend's endpoints that save the credentials of an e-service (ACC, EFKA, Ika) for the taxpayer;
// the office of that e-service checks the login before it is saved.
using System.Security.Claims;
using Common.Libs.Extensions;
using QuateNor.Server.Store;
using QuateNor.Shared.Models.Account;
using QuateNor.Shared.Resources;

namespace QuateNor.Server.Endpoints;

/// <summary>
/// Maps two POST routes that add or replace the signed-in taxpayer's saved login for an e-service,
/// each inside one store write, and only after ActivationEndpoints.OfficeAccepts finds that login
/// for the taxpayer's TIN.
/// </summary>
public static class CredentialsEndpoints
{
    public static void MapCredentialsEndpoints(this IEndpointRouteBuilder app, IEndpointRouteBuilder api)
    {
        // One login per e-service.
        api.MapPost("/account/credentials/create", (ClaimsPrincipal user, DataStore store, ServiceCredentialsDto dto) => store.Write(d =>
        {
            var taxpayer = d.Taxpayer(user.Claims.GetTaxpayerGuidId());
            if (dto.Source is not { } source)
                return Results.Text(LocalResources.sIsRequired, statusCode: StatusCodes.Status400BadRequest);
            if (d.Credentials.Any(c => c.TaxpayerId == taxpayer.Id && c.Source == source))
                return Results.Text(string.Format(LocalResources.sCredentialsAlreadyExistFor, source, taxpayer.TIN), statusCode: StatusCodes.Status409Conflict);
            if (!ActivationEndpoints.OfficeAccepts(d, taxpayer.TIN, source, dto.Username, dto.Password))
                return Results.Text(LocalResources.sWrongCredentials, statusCode: StatusCodes.Status400BadRequest);
            d.Credentials.Add(new ServiceCredential { Id = Guid.NewGuid(), TaxpayerId = taxpayer.Id, Source = source, Username = dto.Username, Password = dto.Password });
            return Results.Ok();
        }));

        // The saved login of that Id, or else of that e-service.
        api.MapPost("/account/credentials/update", (ClaimsPrincipal user, DataStore store, ServiceCredentialsDto dto) => store.Write(d =>
        {
            var taxpayer = d.Taxpayer(user.Claims.GetTaxpayerGuidId());
            var saved = d.Credentials.FirstOrDefault(c => c.TaxpayerId == taxpayer.Id && (dto.Id is { } id ? c.Id == id : c.Source == dto.Source));
            if (saved is null)
                return Results.NotFound();
            if (!ActivationEndpoints.OfficeAccepts(d, taxpayer.TIN, saved.Source, dto.Username, dto.Password))
                return Results.Text(LocalResources.sWrongCredentials, statusCode: StatusCodes.Status400BadRequest);
            saved.Username = dto.Username;
            saved.Password = dto.Password;
            return Results.Ok();
        }));
    }
}
