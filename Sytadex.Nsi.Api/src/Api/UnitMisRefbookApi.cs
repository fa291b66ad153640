/*
 * Exposes the 'Ед.измерения' reference book under the "unit" prefix. InitAsync registers seven
 * routes through the base MisRefbookApi and overrides the grid-view and short-list ones. Both
 * overrides bind query parameters into a UnitRequest and call UnitService, and the base list
 * endpoint filter wraps each.
 */
using Sytadex.Nsi.Api.Model.Request;
using Sytadex.Nsi.Api.Service;
using Sytadex.Nsi.Application.Service.Mis;
using Sytadex.Nsi.Domain.Entities;
using Sytadex.Nsi.Dto;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace Sytadex.Nsi.Api.Api;

public class UnitMisRefbookApi(RefbookEntity refbook, IMisRefbookApiTypeFactory misRefbookApiTypeFactory) : MisRefbookApi(refbook, misRefbookApiTypeFactory)
{
    public async Task InitAsync(WebApplication application)
    {
        // The prefix also becomes the OpenAPI tag of each route, so "unit/view" and "unit/short"
        // are grouped under "unit" together with the inherited routes.
        var path = "unit";

        MapGetById(application, path);
        MapListView(application, path);
        MapList(application, path);
        MapListShort(application, path);
        MapPost(application, path);
        MapPut(application, path);
        MapDelete(application, path);
    }

    /// <summary>
    /// Маппинг получения списка модели гриды
    /// </summary>
    /// <param name="application"></param>
    /// <param name="path"></param>
    protected override void MapListView(WebApplication application, string path)
    {
        // The grid-view route calls UnitService.ListAsync, not a separate view method, and
        // documents its 200 response as a PageList of UnitShort items.
        application.MapGet(path + "/view", [ApiExplorerSettings(GroupName = "public,service")] async ([AsParameters] UnitRequest unitRequest, HttpRequest httpRequest,
                         CancellationToken cancellationToken, UnitService unitService) =>
            {
                var response = await unitService.ListAsync(unitRequest, cancellationToken);

                return Results.Ok(response);
            })
            .WithTags(path)
            .Produces(200, typeof(PageList<Sytadex.Nsi.Api.Model.Dto.Unit.UnitShort>))
            .WithOpenApi(o =>
            {
                o.Summary = "Получение списка справочника (модель гриды) 'Ед.измерения'";

                return o;
            })
            .AddEndpointFilter(GetListEndpointFilter());
    }

    /// <summary>
    /// Маппинг получения списка короткой модели
    /// </summary>
    /// <param name="application"></param>
    /// <param name="path"></param>
    protected override void MapListShort(WebApplication application, string path)
    {
        // The short route takes the same UnitRequest but calls ListShortAsync and documents a
        // BaseList of UnitShort. That is the same item type as the view route, in a different
        // container.
        application.MapGet(path + "/short", [ApiExplorerSettings(GroupName = "public,service")] async ([AsParameters] UnitRequest unitRequest, HttpRequest httpRequest,
                         CancellationToken cancellationToken, UnitService unitService) =>
            {
                var response = await unitService.ListShortAsync(unitRequest, cancellationToken);

                return Results.Ok(response);
            })
            .WithTags(path)
            .Produces(200, typeof(BaseList<Sytadex.Nsi.Api.Model.Dto.Unit.UnitShort>))
            .WithOpenApi(o =>
            {
                o.Summary = "Получение списка справочника (короткая модель) 'Ед.измерения'";

                return o;
            })
            .AddEndpointFilter(GetListEndpointFilter());
    }
}
