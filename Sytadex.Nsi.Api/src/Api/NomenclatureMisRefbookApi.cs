/*
 * Maps the "nomenclature" reference book onto HTTP endpoints and forwards each request to
 * NomenclatureService. InitAsync registers the routes under one path prefix: get by id, grid view,
 * the two list routes from the base class, create, update and delete. The read routes are in both
 * the "public" and "service" API groups, while the write routes are only in "service". Create and
 * update take their record from HttpContext.Items and have the base class's save filter attached,
 * built for the NomenclatureSave type.
 */
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Sytadex.Nsi.Api.Model.Dto.Nomenclature;
using Sytadex.Nsi.Api.Model.Request;
using Sytadex.Nsi.Api.Service;
using Sytadex.Nsi.Application.Service.Mis;
using Sytadex.Nsi.Dto;
using Sytadex.Nsi.Domain.Entities;
using Microsoft.OpenApi.Models;

namespace Sytadex.Nsi.Api.Api;

/// <summary>
/// Api для работы со справочником "Номенклатура"
/// </summary>
public class NomenclatureMisRefbookApi : MisRefbookApi, IMisRefbookApi
{
    /// <inheritdoc />
    public NomenclatureMisRefbookApi(RefbookEntity refbook, IMisRefbookApiTypeFactory misRefbookApiTypeFactory)
        : base(refbook, misRefbookApiTypeFactory)
    {
    }

    /// <inheritdoc />
    public async Task InitAsync(WebApplication application)
    {
        // One value serves as the route prefix and the OpenAPI tag, giving routes such as GET
        // nomenclature/5, GET nomenclature/view and PUT nomenclature/5.
        const string path = "nomenclature";
        MapGetById(application, path);
        MapListView(application, path);
        MapList(application, path);
        MapListShort(application, path);
        MapPost(application, path);
        MapPut(application, path);
        MapDelete(application, path);
    }

    /// <inheritdoc cref="MapGetById" />
    protected override void MapGetById(WebApplication application, string path)
    {
        // The {id:int} constraint lets only values that fit in an int match, so nomenclature/abc
        // never reaches the handler and the Parse below gets numeric text only.
        application.MapGet(path + "/{id:int}", [ApiExplorerSettings(GroupName = "public,service")]
            async (HttpRequest httpRequest, CancellationToken cancellationToken, NomenclatureService nomenclatureService) =>
            {
                // The id is read from the route values by hand instead of being bound as a
                // parameter, e.g. nomenclature/42 gives 42.
                int id = Int32.Parse(httpRequest.RouteValues["id"]!.ToString()!);
                var record = await nomenclatureService.GetByIdAsync(id, cancellationToken);
                // Whatever the service returns is wrapped in a 200 response without checking it.
                return Results.Ok(record);
            }).WithTags(path).Produces<Nomenclature>().WithOpenApi(o =>
        {
            o.Summary = "Получение записи справочника 'Номенклатура' по идентификатору";
            // Documents the path id in the OpenAPI description, since the handler has no id
            // parameter that could show it.
            o.Parameters.Add(new OpenApiParameter
            {
                Name = "id", Required = true,
                Schema = new OpenApiSchema { Type = "integer" }, In = ParameterLocation.Path,
                Description = "Идентификатор записи"
            });
            return o;
        });
    }

    /// <inheritdoc cref="MapListView" />
    protected override void MapListView(WebApplication application, string path)
    {
        // The query string is bound to NomenclatureRequest through AsParameters, and the result is
        // described as a PageList of NomenclatureView rows, with the base class's list filter
        // attached.
        application.MapGet(path + "/view", [ApiExplorerSettings(GroupName = "public,service")]
            async ([AsParameters] NomenclatureRequest nomenclatureRequest,
                HttpRequest httpRequest, CancellationToken cancellationToken, NomenclatureService nomenclatureService) =>
            {
                var result = await nomenclatureService.ListAsyncView(nomenclatureRequest, cancellationToken);
                return Results.Ok(result);
            }).WithTags(path).Produces<PageList<NomenclatureView>>().WithOpenApi(o =>
        {
            o.Summary = "Получение списка справочника (модель гриды) 'Номенклатура'";
            return o;
        }).AddEndpointFilter(GetListEndpointFilter());
    }

    /// <inheritdoc cref="MapPost" />
    protected override void MapPost(WebApplication application, string path)
    {
        // The same type is used both for the documented request body and for building the save
        // filter, so the two stay in step.
        var bodyType = typeof(NomenclatureSave);
        application.MapPost(path, [ApiExplorerSettings(GroupName = "service")]
            async (HttpRequest httpRequest, CancellationToken cancellationToken, NomenclatureService nomenclatureService) =>
            {
                // The record comes from HttpContext.Items under the key "recordSave", not from
                // body binding; a missing item is passed on as null, and an object of another type
                // makes the cast throw.
                NomenclatureSave record = (NomenclatureSave)httpRequest.HttpContext.Items["recordSave"]!;
                var result = await nomenclatureService.PostAsync(record, cancellationToken);
                return Results.Ok(result);
            }).WithTags(path)
            .Accepts(bodyType, "application/json").Produces<SaveResponse>(StatusCodes.Status200OK)
            .WithOpenApi(o =>
            {
                o.Summary = "Добавление записи справочника 'Номенклатура'";
                return o;
            }).AddEndpointFilter(GetSaveEndpointFilter(bodyType));
    }

    /// <inheritdoc cref="MapPut" />
    protected override void MapPut(WebApplication application, string path)
    {
        var bodyType = typeof(NomenclatureSave);
        // Update routes take the id from the path and the new values from the same "recordSave"
        // item used by create.
        application.MapPut(path + "/{id:int}", [ApiExplorerSettings(GroupName = "service")]
            async (HttpRequest httpRequest, CancellationToken cancellationToken, NomenclatureService nomenclatureService) =>
            {
                NomenclatureSave record = (NomenclatureSave)httpRequest.HttpContext.Items["recordSave"]!;
                int id = Int32.Parse(httpRequest.RouteValues["id"]!.ToString()!);
                // The id passed to the service comes from the route, not from the record body.
                var result = await nomenclatureService.PutAsync(id, record, cancellationToken);
                return Results.Ok(result);
            }).WithTags(path).Accepts(bodyType, "application/json").Produces<SaveResponse>()
            .WithOpenApi(o =>
            {
                o.Summary = "Обновление записи справочника 'Номенклатура'";
                // Documents the path id by hand, as for get by id.
                o.Parameters.Add(new OpenApiParameter
                {
                    Name = "id", Required = true,
                    Schema = new OpenApiSchema { Type = "integer" }, In = ParameterLocation.Path,
                    Description = "Идентификатор записи"
                });
                return o;
            }).AddEndpointFilter(GetSaveEndpointFilter(bodyType));
    }

    /// <inheritdoc cref="MapDelete" />
    protected override void MapDelete(WebApplication application, string path)
    {
        // Delete is only in the "service" group, like the other write routes.
        application.MapDelete(path + "/{id:int}", [ApiExplorerSettings(GroupName = "service")]
            async (HttpRequest httpRequest, CancellationToken cancellationToken, NomenclatureService nomenclatureService) =>
            {
                int id = Int32.Parse(httpRequest.RouteValues["id"]!.ToString()!);
                await nomenclatureService.DeleteByIdAsync(id, cancellationToken);
                // Answers with an empty 200 once the service call completes; an exception from the
                // service is not caught here.
                return Results.Ok();
            }).WithTags(path).Produces(200).WithOpenApi(o =>
        {
            o.Summary = "Удаление записи справочника 'Номенклатура' по идентификатору";
            o.Parameters.Add(new OpenApiParameter
            {
                Name = "id", Required = true,
                Schema = new OpenApiSchema { Type = "integer" }, In = ParameterLocation.Path,
                Description = "Идентификатор записи"
            });
            return o;
        });
    }
}
