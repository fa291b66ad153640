/*
 * Exposes HTTP endpoints for the 'mnn' reference book (international nonproprietary names): fetch
 * by id, grid-view list, create, update and delete. InitAsync registers every route under the same
 * relative prefix, and each handler resolves MnnService from the request services and wraps that
 * service's result in a 200 response. The create and update handlers do not bind the body
 * themselves. They read an MnnSave that the endpoint filter from GetSaveEndpointFilter has placed
 * in HttpContext.Items["recordSave"], so that filter must run before the handler.
 */
using System;
using Sytadex.Nsi.Api.Model.Dto.Mnn;
using Sytadex.Nsi.Api.Service;
using Sytadex.Nsi.Application.Service.Mis;
using Sytadex.Nsi.Domain.Entities;
using Sytadex.Nsi.Dto;
using Sytadex.Nsi.Dto.MisRefbook;
using JetBrains.Annotations;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Routing;
using Microsoft.OpenApi.Models;

namespace Sytadex.Nsi.Api.Api;

/// <summary>
/// МНН для МИС
/// </summary>
public class MnnMisRefbookApi : MisRefbookApi, IMisRefbookApi
{
/// <summary>
/// Passes the refbook entity and the type factory to the base class unchanged; this class adds no
/// state of its own.
/// </summary>
public MnnMisRefbookApi(RefbookEntity refbook, IMisRefbookApiTypeFactory misRefbookApiTypeFactory) : base(refbook, misRefbookApiTypeFactory)
    {
    }

    [UsedImplicitly]
    public async Task InitAsync(WebApplication application)
    {
        // Used as the route prefix and also as the OpenAPI tag, so every endpoint below is grouped
        // under "mnn".
        const string path = "mnn";

        MapGetById(application, path);

        MapListView(application, path);

        MapList(application, path);

        MapListShort(application, path);

        MapPost(application, path);

        MapPut(application, path);

        MapDelete(application, path);
    }

    /// <inheritdoc />
    protected override void MapGetById(WebApplication application, string path)
    {
        application.MapGet(path + "/{id:int}", [ApiExplorerSettings(GroupName = "public,service")] async (HttpRequest httpRequest, CancellationToken cancellationToken,
                MnnService mnnService) =>
        {
            // The id comes from RouteValues rather than from a handler parameter. The {id:int}
            // constraint only lets integer values reach this handler, so int.Parse receives a
            // value it can parse.
            var mnn = await mnnService.GetByIdAsync(int.Parse(httpRequest.RouteValues["id"]!.ToString()!),
                cancellationToken);

            return Results.Ok(mnn);
        }).WithTags(path).Produces(200, typeof(Model.Dto.Mnn.Mnn)).WithOpenApi(o =>
        {
            o.Summary = "Получение записи справочника 'Международные непатентованные наименования' по идентификатору";
            // The handler declares no id parameter, so the path parameter is added to the OpenAPI
            // operation by hand to keep the generated document complete.
            o.Parameters.Add(new OpenApiParameter
            {
                Name = "id", Required = true, Schema = new OpenApiSchema {Type = "integer"},
                In = ParameterLocation.Path, Description = "Идентификатор записи"
            });
            return o;
        });
    }

    /// <inheritdoc />
    protected override void MapListView(WebApplication application, string path)
    {
        // [AsParameters] binds the properties of MisRefbookRequest individually from the request,
        // for example paging or filter values in the query string.
        application.MapGet(path + "/view", [ApiExplorerSettings(GroupName = "public,service")] async ([AsParameters] MisRefbookRequest misRefbookRequest,
            HttpRequest httpRequest, CancellationToken cancellationToken, MnnService mnnService) =>
        {
            // The filter from GetListEndpointFilter runs around this handler, so it can inspect or
            // reject the request before the service call.
            var mnnList = await mnnService.ListAsync(misRefbookRequest, cancellationToken);

            return Results.Ok(mnnList);
        }).WithTags(path).Produces(200, typeof(PageListMnn)).WithOpenApi(o =>
        {
            o.Summary = "Получение списка справочника (модель гриды) 'Международные непатентованные наименования'";

            return o;
        }).AddEndpointFilter(GetListEndpointFilter());
    }

    /// <inheritdoc />
    protected override void MapPost(WebApplication application, string path)
    {
        // One type value feeds both the Accepts metadata and the save filter, so the documented
        // body and the object the filter stores match the cast in the handler.
        var saveDtoType = typeof(MnnSave);

        application.MapPost(path,
                [ApiExplorerSettings(GroupName = "service")] async (HttpRequest httpRequest, CancellationToken cancellationToken, MnnService mnnService) =>
                {
                    // The model is taken from the shared Items dictionary, where the save filter
                    // put it under the "recordSave" key.
                    var model = (MnnSave) httpRequest.HttpContext.Items["recordSave"]!;

                    var saveResponse = await mnnService.PostAsync(model, cancellationToken);

                    return Results.Ok(saveResponse);
                }).WithTags(path).Accepts(saveDtoType, "application/json").Produces(200, typeof(SaveResponse))
            .WithOpenApi(o =>
            {
                o.Summary = "Добавление записи справочника 'Международные непатентованные наименования'";

                return o;
            }).AddEndpointFilter(GetSaveEndpointFilter(saveDtoType));
    }

    /// <inheritdoc />
    protected override void MapPut(WebApplication application, string path)
    {
        var saveDtoType = typeof(MnnSave);

        application.MapPut(path + "/{id:int}",
                [ApiExplorerSettings(GroupName = "service")] async (HttpRequest httpRequest, CancellationToken cancellationToken, MnnService mnnService) =>
                {
                    // Reads the model from the same "recordSave" key as the create handler and
                    // relies on the same save filter.
                    var model = (MnnSave) httpRequest.HttpContext.Items["recordSave"]!;

                    var saveResponse =
                        await mnnService.PutAsync(int.Parse(httpRequest.RouteValues["id"]!.ToString()!), model,
                            cancellationToken);

                    return Results.Ok(saveResponse);
                }).WithTags(path).Accepts(saveDtoType, "application/json").Produces(200, typeof(SaveResponse))
            .WithOpenApi(o =>
            {
                o.Summary = "Обновление записи справочника 'Международные непатентованные наименования'";
                o.Parameters.Add(new OpenApiParameter
                {
                    Name = "id", Required = true, Schema = new OpenApiSchema {Type = "integer"},
                    In = ParameterLocation.Path, Description = "Идентификатор записи"
                });
                return o;
            }).AddEndpointFilter(GetSaveEndpointFilter(saveDtoType));
    }

    /// <inheritdoc />
    protected override void MapDelete(WebApplication application, string path)
    {
        application.MapDelete(path + "/{id:int}", [ApiExplorerSettings(GroupName = "service")] async (HttpRequest httpRequest,
            CancellationToken cancellationToken, MnnService mnnService) =>
        {
            // Nothing from the service is returned, so the endpoint answers with an empty 200 once
            // the deletion completes.
            await mnnService.DeleteByIdAsync(int.Parse(httpRequest.RouteValues["id"]!.ToString()!), cancellationToken);

            return Results.Ok();
        }).WithTags(path).Produces(200).WithOpenApi(o =>
        {
            o.Summary = "Удаление записи справочника 'Международные непатентованные наименования' по идентификатору";
            o.Parameters.Add(new OpenApiParameter
            {
                Name = "id", Required = true, Schema = new OpenApiSchema {Type = "integer"},
                In = ParameterLocation.Path, Description = "Идентификатор записи"
            });
            return o;
        });
    }
}
