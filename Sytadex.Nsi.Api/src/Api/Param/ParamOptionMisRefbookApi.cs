/*
 * Registers the HTTP endpoints for the paramOption reference book. InitAsync maps the standard set
 * of endpoints under one path. The list-view, POST and PUT mappings are overridden here to call
 * ParamOptionService; the others come from the base MisRefbookApi. An extra GET resolves a value
 * by two GUIDs. The save handlers do not bind the request body themselves: they read a
 * ParamOptionSave from HttpContext.Items under "recordSave", so that entry must be present by the
 * time the handler runs.
 */
using Sytadex.DataModels.Common.Model;
using Sytadex.Nsi.Api.Model.Dto.Prm.ParamOption;
using Sytadex.Nsi.Api.Service.Param;
using Sytadex.Nsi.Application.Service.Mis;
using Sytadex.Nsi.Dto;
using Sytadex.Nsi.Domain.Entities;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Mvc;
using Microsoft.OpenApi.Models;
using SaveResponse = Sytadex.Nsi.Dto.SaveResponse;

namespace Sytadex.Nsi.Api.Api.Param;

public class ParamOptionMisRefbookApi(
        RefbookEntity refbook,
        IMisRefbookApiTypeFactory misRefbookApiTypeFactory) : MisRefbookApi(refbook, misRefbookApiTypeFactory), IMisRefbookApi
{

    /// <summary>
    /// Maps every route once at startup; the path string is the shared prefix, giving for example
    /// paramOption/view for the grid list and paramOption/value/... for the reference lookup.
    /// </summary>
    public async Task InitAsync(WebApplication application)
    {
        string path = "paramOption";
        MapGetById(application, path);
        MapListView(application, path);
        MapList(application, path);
        MapListShort(application, path);
        MapPost(application, path);
        MapPut(application, path);
        MapDelete(application, path);

        // This is not part of the base set of mappings; it is defined below and is specific to
        // this reference book.
        MapGetRefValue(application, path);
    }

    protected override void MapListView(WebApplication application, string path)
    {
        // AsParameters binds the filter's fields from the query string. The service returns one
        // page wrapped in PageList, and GetListEndpointFilter runs around the handler.
        application.MapGet(path + "/view", [ApiExplorerSettings(GroupName = "public,service")] async ([AsParameters] ParamOptionViewFilter filter, HttpRequest httpRequest, CancellationToken cancellationToken, ParamOptionService paramOptionService) =>
        {
            PageList<ParamOptionView> pageList = await paramOptionService.ListAsync(filter, cancellationToken);
            return Results.Ok(pageList);
        }).WithTags(path)
        .Produces<PageList<ParamOptionView>>(200)
        .WithOpenApi(o =>
        {
            o.Summary = "Получение списка справочника (модель гриды) 'Значения показателя здоровья'";
            return o;
        })
        .AddEndpointFilter(GetListEndpointFilter());
    }

    protected override void MapPost(WebApplication application, string path)
    {
        // The same type feeds both the OpenAPI body declaration and the save filter, so the
        // documented body and the filtered type cannot drift apart.
        var dtoSaveType = typeof(ParamOptionSave);
        application.MapPost(path, [ApiExplorerSettings(GroupName = "service")] async (HttpRequest httpRequest, CancellationToken cancellationToken, ParamOptionService paramOptionService) =>
        {
            // The body is not a handler parameter, so the record comes from HttpContext.Items
            // instead; a value of another type stored there makes this cast throw.
            ParamOptionSave paramOptionSave = (ParamOptionSave)httpRequest.HttpContext.Items["recordSave"]!;
            var response = await paramOptionService.PostAsync(paramOptionSave, cancellationToken);
            return Results.Ok(response);
        }).WithTags(path)
        .WithOpenApi(o =>
        {
            o.Summary = "Добавление записи справочника 'Значения показателя здоровья'";
            return o;
        })
        .Accepts(dtoSaveType, "application/json")
        .Produces<SaveResponse>(200)
        .AddEndpointFilter(GetSaveEndpointFilter(dtoSaveType));
    }

    protected override void MapPut(WebApplication application, string path)
    {
        var dtoSaveType = typeof(ParamOptionSave);
        application.MapPut(path + "/{id:int}", [ApiExplorerSettings(GroupName = "service")] async (HttpRequest httpRequest, CancellationToken cancellationToken, ParamOptionService paramOptionService) =>
        {
            ParamOptionSave paramOptionSave = (ParamOptionSave)httpRequest.HttpContext.Items["recordSave"]!;
            // The int route constraint lets only ids that parse as int match this route, so
            // int.Parse does not fail here. For example, paramOption/42 gives 42, while
            // paramOption/abc never reaches the handler.
            var response = await paramOptionService.PutAsync(int.Parse(httpRequest.RouteValues["id"].ToString()), paramOptionSave, cancellationToken);
            return Results.Ok(response);
        }).WithTags(path)
        .WithOpenApi(o =>
        {
            o.Summary = "Обновление записи справочника 'Значения показателя здоровья'";
            // The id is read from RouteValues rather than bound as a parameter, so it is described
            // to OpenAPI by hand.
            o.Parameters.Add(new OpenApiParameter { Name = "id", Required = true, Schema = new OpenApiSchema { Type = "integer" }, In = ParameterLocation.Path, Description = "Идентификатор записи", });
            return o;
        })
        .Accepts(dtoSaveType, "application/json")
        .Produces<SaveResponse>(200)
        .AddEndpointFilter(GetSaveEndpointFilter(dtoSaveType));
    }

    protected void MapGetRefValue(WebApplication application, string path)
    {
        application.MapGet(path + "/value/{docTypeGuid:Guid}/{docEntryGuid:Guid}",
           [ApiExplorerSettings(GroupName = "public,service")] async (HttpRequest httpRequest, CancellationToken cancellationToken, ParamOptionService paramOptionService) =>
          {
              // The Guid route constraints ensure both segments parse, so new Guid does not throw
              // here. A null item is still returned through Results.Ok rather than as a not-found
              // result.
              BaseNameCode? item = await paramOptionService.GetRefValueAsync(new Guid(httpRequest.RouteValues["docTypeGuid"].ToString()), new Guid(httpRequest.RouteValues["docEntryGuid"].ToString()), cancellationToken);
              return Results.Ok(item);
          }).WithTags(path)
          .WithOpenApi(o =>
          {
              o.Summary = "Получение значения справочника по его доктипу и guid записи";
              // Both GUIDs are read from RouteValues, so they are documented by hand as string
              // path parameters.
              o.Parameters.Add(new OpenApiParameter { Name = "docTypeGuid", Required = true, Schema = new OpenApiSchema { Type = "string" }, In = ParameterLocation.Path, Description = "Идентификатор справочника", });
              o.Parameters.Add(new OpenApiParameter { Name = "docEntryGuid", Required = true, Schema = new OpenApiSchema { Type = "string" }, In = ParameterLocation.Path, Description = "Идентификатор записи", });
              return o;
          }).Produces<BaseNameCode>(200);
    }
}
