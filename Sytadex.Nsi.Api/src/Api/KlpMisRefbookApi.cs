/*
 * Registers the endpoints of the KLP reference book under the "klp" prefix. InitAsync requests all
 * seven route kinds, but only the by-id lookup and the view list are overridden here, each
 * resolving KlpService from dependency injection. The list, short list, POST, PUT and DELETE
 * routes are those MisRefbookApi maps.
 */
using Sytadex.Nsi.Api.Model.Dto.Klp;
using Sytadex.Nsi.Api.Model.Request;
using Sytadex.Nsi.Api.Service;
using Sytadex.Nsi.Application.Service.Mis;
using Sytadex.Nsi.Domain.Entities;
using Sytadex.Nsi.Dto;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Mvc;
using Microsoft.OpenApi.Models;
using ParameterLocation = Microsoft.OpenApi.Models.ParameterLocation;

namespace Sytadex.Nsi.Api.Api;

public class KlpMisRefbookApi(RefbookEntity refbook, IMisRefbookApiTypeFactory misRefbookApiTypeFactory)
    : MisRefbookApi(refbook, misRefbookApiTypeFactory), IMisRefbookApi
{
    public async Task InitAsync(WebApplication application)
    {
        // The prefix yields routes such as klp/7 for lookup and klp/view for the grid list; "view"
        // fails the int constraint, so the two never overlap.
        const string path = "klp";

        MapGetById(application, path);
        MapListView(application, path);
        MapList(application, path);
        MapListShort(application, path);
        MapPost(application, path);
        MapPut(application, path);
        MapDelete(application, path);
    }

    protected override void MapGetById(WebApplication application, string path)
    {
        // The id is read from RouteValues, so its OpenAPI parameter is added by hand below, and
        // the int constraint means int.Parse only receives integer text.
        application.MapGet($"{path}/{{id:int}}", [ApiExplorerSettings(GroupName = "public,service")]
            async (HttpRequest httpRequest, CancellationToken cancellationToken, KlpService klpService) =>
            {
                var record = await klpService.GetByIdAsync(int.Parse(httpRequest.RouteValues["id"]!.ToString()!), cancellationToken);
                return Results.Ok(record);
            }
        ).WithOpenApi(o =>
        {
            o.Summary = "Получение записи справочника 'КЛП' по идентификатору";
            o.Parameters.Add(new OpenApiParameter { Name = "id", Required = true, Schema = new OpenApiSchema { Type = "integer" }, In = ParameterLocation.Path, Description = "Идентификатор записи" });
            return o;
        }).WithTags(path).Produces<Model.Dto.Klp.Klp>(StatusCodes.Status200OK);
    }

    protected override void MapListView(WebApplication application, string path)
    {
        application.MapGet($"{path}/view", [ApiExplorerSettings(GroupName = "public,service")]
            async ([AsParameters] KlpRequest klpRequest, HttpRequest httpRequest, CancellationToken cancellationToken,
                KlpService klpService) =>
            {
                // This route passes the query-bound KlpRequest to ListAsync, and the operation is
                // documented as returning a PageList of KlpShort, with the shared list endpoint
                // filter attached.
                var pageList = await klpService.ListAsync(klpRequest, cancellationToken);
                return Results.Ok(pageList);
            }
        ).WithOpenApi(o =>
        {
            o.Summary = "Получение списка справочника (модель гриды) 'КЛП'";
            return o;
        }).WithTags(path).Produces<PageList<KlpShort>>(StatusCodes.Status200OK).AddEndpointFilter(GetListEndpointFilter());
    }
}
