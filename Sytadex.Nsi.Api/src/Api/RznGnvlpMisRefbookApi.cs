/*
 * Maps the RznGnvlp refbook under the "rznGnvlp" prefix. As with OKATO, only the grid view is
 * overridden, and the remaining registrations are inherited from MisRefbookApi.
 */
using Sytadex.Nsi.Api.Model.Dto.RznGnvlp;
using Sytadex.Nsi.Api.Service;
using Sytadex.Nsi.Application.Service.Mis;
using Sytadex.Nsi.Domain.Entities;
using Sytadex.Nsi.Dto;
using Microsoft.AspNetCore.Mvc;

namespace Sytadex.Nsi.Api.Api;

public class RznGnvlpMisRefbookApi(RefbookEntity refbook, IMisRefbookApiTypeFactory misRefbookApiTypeFactory) : MisRefbookApi(refbook, misRefbookApiTypeFactory), IMisRefbookApi
{
    public async Task InitAsync(WebApplication application)
    {
        // The view below also passes this prefix to WithTags, so it doubles as that endpoint's
        // OpenAPI tag.
        string path = "rznGnvlp";
        MapGetById(application, path);
        MapListView(application, path);
        MapList(application, path);
        MapListShort(application, path);
        MapPost(application, path);
        MapPut(application, path);
        MapDelete(application, path);
    }

    protected override void MapListView(WebApplication application, string path)
    {
        // The view binds its query into a TermBaseJournalFilter rather than the common
        // MisRefbookRequest and returns the result of RznGnvlpService.ListAsync as 200 OK through
        // the base class's list filter.
        application.MapGet(path + "/view", [ApiExplorerSettings(GroupName = "public,service")] async ([AsParameters] TermBaseJournalFilter request, HttpRequest httpRequest, CancellationToken cancellationToken, RznGnvlpService rznGnvlpService) =>
        {
            var list = await rznGnvlpService.ListAsync(request, cancellationToken);
            return Results.Ok(list);
        }).WithTags(path).Produces(200, typeof(RznGnvlpShort)).WithOpenApi(o =>
        {
            o.Summary = "Получение списка справочника (модель гриды) 'ЖНВЛП'";
            return o;
        }).AddEndpointFilter(GetListEndpointFilter());
    }
}
