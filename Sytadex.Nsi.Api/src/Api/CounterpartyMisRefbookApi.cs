/*
 * Registers the HTTP endpoints of the counterparty reference book under the "counterparty" route
 * prefix. Each handler resolves CounterpartyService from dependency injection and wraps its result
 * in Results.Ok. InitAsync calls every Map method once with the shared prefix; five of them are
 * overridden here, while MapList and MapListShort run the MisRefbookApi versions. Read routes go
 * into both the "public" and "service" API groups, write routes only into "service". POST and PUT
 * take the record from HttpContext.Items rather than from a bound body parameter.
 */
using Sytadex.Nsi.Api.Model.Dto.Counterparty;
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

/// <summary>
/// The refbook entity and the type factory are only handed on to MisRefbookApi; this class keeps no
/// state of its own.
/// </summary>
public class CounterpartyMisRefbookApi(RefbookEntity refbook, IMisRefbookApiTypeFactory misRefbookApiTypeFactory)
    : MisRefbookApi(refbook, misRefbookApiTypeFactory), IMisRefbookApi
{
    public async Task InitAsync(WebApplication application)
    {
        const string path = "counterparty";

        // MapList and MapListShort are not overridden in this class, so those two calls register
        // whatever the base class maps under the same prefix.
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
        // The int route constraint keeps a request such as counterparty/abc, or a number too large
        // for int, from reaching this handler, so int.Parse below only sees text that parses.
        application.MapGet($"{path}/{{id:int}}", [ApiExplorerSettings(GroupName = "public,service")]
            async (HttpRequest httpRequest, CancellationToken cancellationToken, CounterpartyService counterpartyService) =>
            {
                var record = await counterpartyService.GetByIdAsync(int.Parse(httpRequest.RouteValues["id"]!.ToString()!), cancellationToken);
                return Results.Ok(record);
            }
        ).WithOpenApi(o =>
        {
            o.Summary = "Получение записи справочника 'Контрагенты' по идентификатору";
            // Because id is read from RouteValues instead of being a lambda parameter, the OpenAPI
            // generator cannot infer it, so the path parameter is added to the operation by hand.
            o.Parameters.Add(new OpenApiParameter { Name = "id", Required = true, Schema = new OpenApiSchema { Type = "integer" }, In = ParameterLocation.Path, Description = "Идентификатор записи" });
            return o;
        }).WithTags(path).Produces<Model.Dto.Counterparty.Counterparty>(StatusCodes.Status200OK);
    }

    protected override void MapListView(WebApplication application, string path)
    {
        // GET counterparty/view does not collide with counterparty/{id:int}, since "view" fails
        // the int constraint.
        application.MapGet($"{path}/view", [ApiExplorerSettings(GroupName = "public,service")]
            async ([AsParameters] CounterpartyRequest counterpartyRequest, HttpRequest httpRequest, CancellationToken cancellationToken,
                CounterpartyService counterpartyService) =>
            {
                // Paging and filter values come from the query string through [AsParameters]
                // binding of CounterpartyRequest, and the shared list endpoint filter is attached
                // to this route.
                var pageList = await counterpartyService.ListAsyncView(counterpartyRequest, cancellationToken);
                return Results.Ok(pageList);
            }
        ).WithOpenApi(o =>
        {
            o.Summary = "Получение списка справочника (модель гриды) 'Контрагенты'";
            return o;
        }).WithTags(path).Produces<PageList<CounterpartyView>>(StatusCodes.Status200OK).AddEndpointFilter(GetListEndpointFilter());
    }

    protected override void MapPost(WebApplication application, string path)
    {
        // One type value feeds both Accepts, which documents the JSON body, and the save endpoint
        // filter, so the documented body and the filtered type stay the same.
        var type = typeof(CounterpartySave);

        application.MapPost(path, [ApiExplorerSettings(GroupName = "service")]
            async (HttpRequest httpRequest, CancellationToken cancellationToken, CounterpartyService counterpartyService) =>
            {
                // The body is not bound as a parameter; the handler expects Items["recordSave"] to
                // hold a CounterpartySave by the time it runs, and the cast throws if the entry
                // holds another type.
                var record = (CounterpartySave)httpRequest.HttpContext.Items["recordSave"]!;
                var result = await counterpartyService.PostAsync(record, cancellationToken);
                return Results.Ok(result);
            }
        ).WithOpenApi(o =>
        {
            o.Summary = "Добавление записи справочника 'Контрагенты'";
            return o;
        }).WithTags(path).Accepts(type, "application/json").Produces<SaveResponse>(StatusCodes.Status200OK).AddEndpointFilter(GetSaveEndpointFilter(type));
    }

    protected override void MapPut(WebApplication application, string path)
    {
        var type = typeof(CounterpartySave);

        application.MapPut($"{path}/{{id:int}}", [ApiExplorerSettings(GroupName = "service")]
            async (HttpRequest httpRequest, CancellationToken cancellationToken, CounterpartyService counterpartyService) =>
            {
                var record = (CounterpartySave)httpRequest.HttpContext.Items["recordSave"]!;
                // The id comes from the route and the new contents from Items, so PUT
                // counterparty/5 with a body passes 5 and that record to PutAsync.
                var result = await counterpartyService.PutAsync(int.Parse(httpRequest.RouteValues["id"]!.ToString()!), record, cancellationToken);
                return Results.Ok(result);
            }
        ).WithOpenApi(o =>
        {
            o.Summary = "Обновление записи справочника 'Контрагенты'";
            o.Parameters.Add(new OpenApiParameter { Name = "id", Required = true, Schema = new OpenApiSchema { Type = "integer" }, In = ParameterLocation.Path, Description = "Идентификатор записи" });
            return o;
        }).WithTags(path).Accepts(type, "application/json").Produces<SaveResponse>(StatusCodes.Status200OK)
        .AddEndpointFilter(GetSaveEndpointFilter(type));
    }

    protected override void MapDelete(WebApplication application, string path)
    {
        // Delete answers with an empty 200 response; anything DeleteByIdAsync throws is not caught
        // here.
        application.MapDelete($"{path}/{{id:int}}", [ApiExplorerSettings(GroupName = "service")]
            async (HttpRequest httpRequest, CancellationToken cancellationToken, CounterpartyService counterpartyService) =>
            {
                await counterpartyService.DeleteByIdAsync(int.Parse(httpRequest.RouteValues["id"]!.ToString()!), cancellationToken);
                return Results.Ok();
            }
        ).WithOpenApi(o =>
        {
            o.Summary = "Удаление записи справочника 'Контрагенты' по идентификатору";
            o.Parameters.Add(new OpenApiParameter { Name = "id", Required = true, Schema = new OpenApiSchema { Type = "integer" }, In = ParameterLocation.Path, Description = "Идентификатор записи" });
            return o;
        }).WithTags(path).Produces(StatusCodes.Status200OK);
    }
}
