/*
 * Registers the HTTP endpoints of one reference book under the "rznVendor" route prefix. InitAsync
 * maps the get-by-id, grid-view, list, create, update and delete routes through the mappings
 * inherited from MisRefbookApi. Only the short-list route is replaced here, with a handler that
 * passes the query filter to RznVendorService.
 */
using Sytadex.Nsi.Api.Model.Dto.RznVendor;
using Sytadex.Nsi.Api.Service;
using Sytadex.Nsi.Application.Service.Mis;
using Sytadex.Nsi.Domain.Entities;
using Sytadex.Nsi.Dto;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace Sytadex.Nsi.Api.Api;

public class RznVendorMisRefbookApi(RefbookEntity refbook, IMisRefbookApiTypeFactory misRefbookApiTypeFactory) : MisRefbookApi(refbook, misRefbookApiTypeFactory)
{
    public async Task InitAsync(WebApplication application)
    {
        var path = "rznVendor";

        MapGetById(application, path);
        MapListView(application, path);
        MapList(application, path);
        MapListShort(application, path);
        MapPost(application, path);
        MapPut(application, path);
        MapDelete(application, path);
    }

    /// <summary>
    /// Маппинг получения списка короткой модели
    /// </summary>
    /// <param name="application"></param>
    /// <param name="path"></param>
    protected override void MapListShort(WebApplication application, string path)
    {
        // GET rznVendor/short binds the query string into a TermBaseJournalFilter and resolves
        // RznVendorService from dependency injection on each request. It returns the service
        // result with status 200, and the list endpoint filter from the base class runs around the
        // handler.
        application.MapGet(path + "/short", [ApiExplorerSettings(GroupName = "public,service")] async ([AsParameters] TermBaseJournalFilter request, HttpRequest httpRequest, CancellationToken cancellationToken, RznVendorService rznVendorService) =>
        {
            var response = await rznVendorService.ListShortAsync(request, cancellationToken);

            return Results.Ok(response);
        })
            .WithTags(path)
            .Produces(200, typeof(RznVendorShort))
            .WithOpenApi(o =>
            {
                o.Summary = "Получение списка справочника поставщики РЗН(короткая модель)";

                return o;
            })
            .AddEndpointFilter(GetListEndpointFilter());

    }
}
