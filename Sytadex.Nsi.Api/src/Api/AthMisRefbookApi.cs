/*
 * Registers the HTTP endpoints of one reference book under the fixed route prefix "ath": get by
 * id, a grid view, list, short list, create, update and delete. Each handler receives AthService
 * from dependency injection, calls one of its methods and returns the result with status 200,
 * while Produces, Accepts and WithOpenApi attach the OpenAPI description. Create and update do not
 * bind the request body themselves. They take the AthSave stored under "recordSave" in
 * HttpContext.Items, and each registers a save endpoint filter, built for that type, which runs
 * before the handler.
 */
using Sytadex.Nsi.Api.Model.Dto.Ath;
using Sytadex.Nsi.Api.Service;
using Sytadex.Nsi.Application.Service.Mis;
using Sytadex.Nsi.Dto;
using Sytadex.Nsi.Dto.MisRefbook;
using Sytadex.Nsi.Domain.Entities;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.OpenApi.Models;
using IResult = Microsoft.AspNetCore.Http.IResult;
using Results = Microsoft.AspNetCore.Http.Results;

namespace Sytadex.Nsi.Api.Api;

public class AthMisRefbookApi : MisRefbookApi, IMisRefbookApi
{
    /// <summary>
    /// Passes the refbook entity and the type factory straight to MisRefbookApi; this class adds no
    /// fields of its own.
    /// </summary>
    public AthMisRefbookApi(
        RefbookEntity refbook,
        IMisRefbookApiTypeFactory misRefbookApiTypeFactory) : base(refbook, misRefbookApiTypeFactory)
    {
    }

    /// <summary>
    /// Contains no await, so the returned task is already complete when it comes back. Calling it a
    /// second time on the same application would map the same route patterns again.
    /// </summary>
    public async Task InitAsync(WebApplication application)
    {
        // Every route below is built from this prefix, and it is also used as the OpenAPI tag,
        // giving routes such as ath/5 and ath/view.
        const string path = "ath";

        MapGetById(application, path);
        MapListView(application, path);
        // MapList and MapListShort are not overridden in this class, so these two calls run the
        // MisRefbookApi implementations with the same prefix.
        MapList(application, path);
        MapListShort(application, path);
        MapPost(application, path);
        MapPut(application, path);
        MapDelete(application, path);
    }

    protected override void MapGetById(
        WebApplication application,
        string path)
    {
        const string apiTag = "Справочник 'Анатомо-терапевтическо-химическая классификация'";

        // The :int constraint only matches segments that parse as a 32-bit integer, so a request
        // such as ath/abc finds no endpoint and never reaches int.Parse.
        application.MapGet(
                $"{path}/{{id:int}}",
                [ApiExplorerSettings(GroupName = "public,service")]
                async (HttpRequest httpRequest, CancellationToken cancellationToken,
                    AthService athService) =>
                {
                    // The id is read from RouteValues rather than bound as a handler parameter;
                    // the route constraint has already made sure it parses.
                    var result = await athService.GetByIdAsync(
                        int.Parse(httpRequest.RouteValues["id"].ToString()!),
                        cancellationToken);

                    return Results.Ok(result);
                })
            .WithTags(path)
            .Produces(200, typeof(Ath))
            .WithOpenApi(o =>
            {
                o.Summary =
                    $"Получение записи справочника 'Анатомо-терапевтическо-химическая классификация' по идентификатору";

                // The handler declares no id argument, so the generated operation would not list
                // the path parameter; it is added by hand here, and MapPut and MapDelete repeat
                // this.
                o.Parameters.Add(new OpenApiParameter()
                {
                    Name = "id",
                    Required = true,
                    Schema = new OpenApiSchema()
                    {
                        Type = "integer"
                    },
                    In = ParameterLocation.Path,
                    Description = "Идентификатор записи"
                });

                return o;
            });
    }

    /// <summary>
    ///     Отображение записей Ath для гриды
    /// </summary>
    protected override void MapListView(
        WebApplication application,
        string path)
    {
        const string apiTag = "Справочник 'Анатомо-терапевтическо-химическая классификация'";

        application.MapGet(
                $"{path}/view",
                [ApiExplorerSettings(GroupName = "public,service")]
                async (
                        [AsParameters] MisRefbookRequest misRefbookRequest,
                        HttpRequest httpRequest,
                        CancellationToken cancellationToken,
                        AthService athService) =>
                    {
                        // The list endpoint filter added below wraps this handler, so it runs
                        // around this call and sees both its arguments and its result.
                        var result = await athService.ListViewAsync(misRefbookRequest, cancellationToken);
                        return Results.Ok(result);
                    }
                )
            .WithTags(path)
            .Produces(200, typeof(PageListAthView))
            .WithOpenApi(o =>
            {
                o.Summary = $"Получение списка справочника (модель гриды) '{apiTag}'";

                return o;
            })
            .AddEndpointFilter(GetListEndpointFilter());
    }

    protected override void MapPost(
        WebApplication application,
        string path)
    {
        const string apiTag = "Справочник 'Анатомо-терапевтическо-химическая классификация'";


        // The same type feeds both the Accepts metadata and the save filter, so the documented
        // body and the type the filter is built for stay the same.
        var recordSaveType = typeof(AthSave);

        // Write routes carry only the "service" group, while the read routes above carry
        // "public,service".
        application.MapPost(
                path,
                [ApiExplorerSettings(GroupName = "service")]
                async (HttpRequest httpRequest,
                    CancellationToken cancellationToken,
                    AthService athService) =>
                {
                    // The body comes from HttpContext.Items, not from model binding. If nothing is
                    // stored under "recordSave", the cast yields null and null reaches PostAsync;
                    // an item of another type makes the cast throw.
                    var body = (AthSave)httpRequest.HttpContext.Items["recordSave"]!;

                    var result = await athService.PostAsync(body, cancellationToken);
                    return Results.Ok(result);
                }
            ).WithTags(path)
            .Accepts(recordSaveType, "application/json")
            .Produces(200, typeof(SaveResponse))
            .WithOpenApi(o =>
            {
                o.Summary = $"Добавление записи справочника '{apiTag}'";

                return o;
            })
            .AddEndpointFilter(GetSaveEndpointFilter(recordSaveType));
    }

    protected override void MapPut(
        WebApplication application,
        string path)
    {
        const string apiTag = "Справочник 'Анатомо-терапевтическо-химическая классификация'";

        var saveType = typeof(AthSave);

        application.MapPut($"{path}/{{id:int}}",
                [ApiExplorerSettings(GroupName = "service")]
                async (HttpRequest httpRequest,
                    CancellationToken cancellationToken,
                    AthService athService) =>
                {
                    // This uses the same Items hand-off as MapPost, with the id taken from the
                    // route. For example, PUT ath/12 passes 12 together with the stored AthSave.
                    var body = (AthSave)httpRequest.HttpContext.Items["recordSave"]!;

                    var result = await athService.PutAsync(
                        int.Parse(httpRequest.RouteValues["id"].ToString()!),
                        body,
                        cancellationToken);

                    return Results.Ok(result);
                }
            ).WithTags(path)
            .Accepts(saveType, "application/json")
            .Produces(200, typeof(SaveResponse))
            .WithOpenApi(o =>
            {
                o.Summary = $"Обновление записи справочника '{apiTag}'";

                o.Parameters.Add(new OpenApiParameter()
                {
                    Name = "id",
                    Required = true,
                    Schema = new OpenApiSchema()
                    {
                        Type = "integer"
                    },
                    In = ParameterLocation.Path,
                    Description = "Идентификатор записи"
                });

                return o;
            })
            .AddEndpointFilter(GetSaveEndpointFilter(saveType));
    }

    protected override void MapDelete(
        WebApplication application,
        string path)
    {
        const string apiTag = "Справочник 'Анатомо-терапевтическо-химическая классификация'";

        // Unlike post and put, no endpoint filter is attached here, so the request goes straight
        // from routing to the service.
        application.MapDelete($"{path}/{{id:int}}",
                [ApiExplorerSettings(GroupName = "service")]
                async (HttpRequest httpRequest, CancellationToken cancellationToken,
                    AthService athService) =>
                {
                    await athService.DeleteByIdAsync(int.Parse(httpRequest.RouteValues["id"].ToString()!),
                        cancellationToken);

                    // Returns 200 with an empty body; nothing about the deleted record is sent
                    // back.
                    return Results.Ok();
                }
            ).WithTags(path)
            .Produces(200)
            .WithOpenApi(o =>
            {
                o.Summary = $"Удаление записи справочника '{apiTag}' по идентификатору";
                o.Parameters.Add(new OpenApiParameter()
                {
                    Name = "id",
                    Required = true,
                    Schema = new OpenApiSchema()
                    {
                        Type = "integer"
                    },
                    In = ParameterLocation.Path,
                    Description = "Идентификатор записи"
                });

                return o;
            });
    }
}
