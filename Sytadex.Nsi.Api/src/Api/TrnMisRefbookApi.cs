/*
 * Exposes the Trn reference book over HTTP under the "trn" prefix. InitAsync registers seven
 * routes: MapList and MapListShort come from the base MisRefbookApi, while get-by-id, grid view,
 * create, update and delete are overridden here to call TrnService directly. Read routes carry the
 * "public,service" group name and write routes carry only "service". Create and update do not bind
 * the request body themselves; they take a TrnSave from HttpContext.Items, and each attaches a
 * save endpoint filter built for TrnSave.
 */
using Sytadex.Nsi.Api.Model.Dto.Trn;
using Sytadex.Nsi.Api.Service;
using Sytadex.Nsi.Application.Service.Mis;
using Sytadex.Nsi.Domain.Entities;
using Sytadex.Nsi.Dto;
using Sytadex.Nsi.Dto.MisRefbook;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.OpenApi.Models;

namespace Sytadex.Nsi.Api.Api;

public class TrnMisRefbookApi(RefbookEntity refbook, IMisRefbookApiTypeFactory misRefbookApiTypeFactory) : MisRefbookApi(refbook, misRefbookApiTypeFactory)
{
    public async Task InitAsync(WebApplication application)
    {
        // The prefix is passed to every mapping and also becomes the OpenAPI tag, so all seven
        // endpoints are grouped under "trn".
        var path = "trn";

        MapGetById(application, path);
        MapListView(application, path);
        MapList(application, path);
        MapListShort(application, path);
        MapPost(application, path);
        MapPut(application, path);
        MapDelete(application, path);
    }

    /// <summary>
    /// Маппинг получения модели по идентификатору
    /// </summary>
    /// <param name="application"></param>
    /// <param name="path"></param>
    protected override void MapGetById(WebApplication application, string path)
    {
        application.MapGet(path + "/{id:int}", [ApiExplorerSettings(GroupName = "public,service")] async (HttpRequest httpRequest,
                     CancellationToken cancellationToken, TrnService trnService) =>
            {
                // The {id:int} constraint means only integer segments reach this handler, so
                // int.Parse on the route value does not fail. GET trn/42 reads "42" and asks
                // TrnService for record 42, while trn/abc does not match this route at all.
                var response = await trnService.GetByIdAsync(int.Parse(httpRequest.RouteValues["id"]!.ToString()!), cancellationToken);

                return Results.Ok(response);
            })
            .WithTags(path)
            .Produces(200, typeof(Trn))
            .WithOpenApi(o =>
            {
                o.Summary = "Получение записи справочника 'Торговое наименование' по идентификатору";

                // The handler reads id from RouteValues rather than binding it, so the required
                // integer path parameter is added to the operation description here by hand. The
                // update and delete routes repeat the same block.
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
    /// Маппинг получения списка модели гриды
    /// </summary>
    /// <param name="application"></param>
    /// <param name="path"></param>
    protected override void MapListView(WebApplication application, string path)
    {
        // The query string is bound into a MisRefbookRequest and passed to
        // TrnService.ListViewAsync. The response is documented as PageListTrnView, and the base
        // list endpoint filter wraps the call.
        application.MapGet(path + "/view", [ApiExplorerSettings(GroupName = "public,service")] async ([AsParameters] MisRefbookRequest misRefbookRequest, HttpRequest httpRequest,
                         CancellationToken cancellationToken, TrnService trnService) =>
            {
                var response = await trnService.ListViewAsync(misRefbookRequest, cancellationToken);

                return Results.Ok(response);
            })
            .WithTags(path)
            .Produces(200, typeof(PageListTrnView))
            .WithOpenApi(o =>
            {
                o.Summary = "Получение списка справочника (модель гриды) 'Торговое наименование'";

                return o;
            })
            .AddEndpointFilter(GetListEndpointFilter());
    }

    /// <summary>
    /// Маппинг добавления
    /// </summary>
    /// <param name="application"></param>
    /// <param name="path"></param>
    protected override void MapPost(WebApplication application, string path)
    {
        // The same type drives both the documented request body (Accepts) and the save filter, so
        // changing the save model here changes both.
        Type type = typeof(TrnSave);

        application.MapPost(path, [ApiExplorerSettings(GroupName = "service")] async (HttpRequest httpRequest,
                    CancellationToken cancellationToken, TrnService trnService) =>
            {

                // The body is not bound as a handler parameter. Instead, the handler expects a
                // TrnSave to be stored under the "recordSave" key of HttpContext.Items by the time
                // it runs, and the save filter built from the same type is attached to this route.
                // An object of another type under that key makes this cast throw
                // InvalidCastException.
                var recordSave = (TrnSave)httpRequest.HttpContext.Items["recordSave"]!;
                var response = await trnService.PostAsync(recordSave, cancellationToken);

                return Results.Ok(response);
            })
            .WithTags(path)
            .Accepts(type, "application/json")
            .Produces(200, typeof(SaveResponse))
            .WithOpenApi(o =>
            {
                o.Summary = "Добавление записи справочника 'Торговое наименование'";

                return o;
            })
            .AddEndpointFilter(GetSaveEndpointFilter(type));
    }

    /// <summary>
    /// Маппинг обновления
    /// </summary>
    /// <param name="application"></param>
    /// <param name="path"></param>
    protected override void MapPut(WebApplication application, string path)
    {
        Type type = typeof(TrnSave);

        application.MapPut(path + "/{id:int}", [ApiExplorerSettings(GroupName = "service")] async (HttpRequest httpRequest,
                    CancellationToken cancellationToken, TrnService trnService) =>
            {
                var recordSave = (TrnSave)httpRequest.HttpContext.Items["recordSave"]!;
                // Update combines the record id from the constrained route segment with the
                // TrnSave taken from HttpContext.Items, as in the create route. For example, PUT
                // trn/7 updates record 7 with that model.
                var response = await trnService.PutAsync(int.Parse(httpRequest.RouteValues["id"]!.ToString()!), recordSave, cancellationToken);

                return Results.Ok(response);
            })
            .WithTags(path)
            .Accepts(type, "application/json")
            .Produces(200, typeof(SaveResponse))
            .WithOpenApi(o =>
            {
                o.Summary = "Обновление записи справочника 'Торговое наименование'";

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
            .AddEndpointFilter(GetSaveEndpointFilter(type));
    }

    /// <summary>
    /// Маппинг удаления
    /// </summary>
    /// <param name="application"></param>
    /// <param name="path"></param>
    protected override void MapDelete(WebApplication application, string path)
    {
        // Delete returns an empty 200 once TrnService.DeleteByIdAsync completes. Unlike the create
        // and update routes, it attaches no endpoint filter.
        application.MapDelete(path + "/{id:int}", [ApiExplorerSettings(GroupName = "service")] async (HttpRequest httpRequest,
                    CancellationToken cancellationToken, TrnService trnService) =>
            {
                await trnService.DeleteByIdAsync(int.Parse(httpRequest.RouteValues["id"]!.ToString()!), cancellationToken);

                return Results.Ok();
            })
            .WithTags(path)
            .Produces(200)
            .WithOpenApi(o =>
            {
                o.Summary = "Удаление записи справочника 'Торговое наименование' по идентификатору";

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
