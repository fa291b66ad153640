/*
 * Maps the HTTP endpoints of the 'paramGroupContent' reference book onto a WebApplication.
 * InitAsync registers seven routes through inherited mapping methods, and this class overrides
 * three of them: the grid view list, create and update. Each overridden handler takes
 * ParamGroupContentService from the request services and wraps its result in 200 OK. Create and
 * update do not bind the request body themselves. They read the model from HttpContext.Items, so
 * they depend on the save endpoint filter attached to their route.
 */
using System.Net.Mime;
using Sytadex.Nsi.Api.Model.Dto.Prm.ParamGroupContent;
using Sytadex.Nsi.Api.Service.Param;
using Sytadex.Nsi.Application.Service.Mis;
using Sytadex.Nsi.Domain.Entities;
using Sytadex.Nsi.Dto;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.OpenApi.Models;

namespace Sytadex.Nsi.Api.Api.Param;

public class ParamGroupContentMisRefbookApi(
    RefbookEntity refbook,
    IMisRefbookApiTypeFactory misRefbookApiTypeFactory)
    : MisRefbookApi(refbook, misRefbookApiTypeFactory)
{
    /// <summary>
    /// Nothing here is awaited, so all routes are registered before the returned task completes.
    /// Each call maps every route again, so it runs once per application.
    /// </summary>
    public async Task InitAsync(WebApplication application)
    {
        var path = "paramGroupContent";
        MapGetById(application, path);
        MapListView(application, path);
        MapList(application, path);
        MapListShort(application, path);
        MapPost(application, path);
        MapPut(application, path);
        MapDelete(application, path);
    }


    /// <summary>
    /// Serves GET paramGroupContent/view. The AsParameters attribute binds query string values into
    /// ParamGroupContentViewFilter, and the list endpoint filter runs before Handler.
    /// </summary>
    protected override void MapListView(WebApplication application, string path)
    {
        application.MapGet($"{path}/view", Handler)
            .WithTags(path)
            .Produces<PageList<ParamGroupContentView>>()
            .WithOpenApi(o =>
            {
                o.Summary = "Получение списка справочника (модель гриды) 'Содержимое групп показателей здоровья'";
                return o;
            }).AddEndpointFilter(GetListEndpointFilter());
        return;

        // This endpoint is listed in both the public and service API groups, while create and
        // update are in the service group only.
        [ApiExplorerSettings(GroupName = "public,service")]
        async Task<IResult> Handler(
            [AsParameters] ParamGroupContentViewFilter filter,
            HttpRequest httpRequest,
            CancellationToken cancellationToken,
            ParamGroupContentService paramGroupContentService)
        {
            var result = await paramGroupContentService.ListAsync(filter, cancellationToken);
            return Results.Ok(result);
        }
    }

    /// <summary>
    /// Serves POST paramGroupContent. Accepts only documents the JSON body as
    /// ParamGroupContentSave, because the handler takes no body parameter.
    /// </summary>
    protected override void MapPost(WebApplication application, string path)
    {
        Type modelType = typeof(ParamGroupContentSave);
        application.MapPost(path, Handler)
            .WithTags(path)
            .Accepts(modelType, MediaTypeNames.Application.Json)
            .Produces<SaveResponse>(StatusCodes.Status200OK)
            .WithOpenApi(o =>
            {
                o.Summary = "Добавление записи справочника 'Содержимое групп показателей здоровья'";
                return o;
            }).AddEndpointFilter(GetSaveEndpointFilter(modelType));
        return;

        [ApiExplorerSettings(GroupName = "service")]
        async Task<IResult> Handler(HttpRequest httpRequest, CancellationToken cancellationToken,
            ParamGroupContentService paramGroupContentService)
        {
            // The payload is read from the 'recordSave' item of the request context, not from the
            // body. If nothing stored that item, the cast yields null and PostAsync receives null.
            var model = (ParamGroupContentSave)httpRequest.HttpContext.Items["recordSave"];
            var saveResponse = await paramGroupContentService.PostAsync(model, cancellationToken);
            return Results.Ok(saveResponse);
        }
    }

    protected override void MapPut(WebApplication application, string path)
    {
        Type modelType = typeof(ParamGroupContentSave);
        // The int route constraint lets only numeric ids reach Handler, for example PUT
        // paramGroupContent/42. Other segments do not match this route.
        application.MapPut($"{path}/{{id:int}}", Handler)
            .WithTags(path)
            .Accepts(modelType, MediaTypeNames.Application.Json)
            .Produces<SaveResponse>()
            .WithOpenApi(o =>
            {
                o.Summary = "Обновление записи справочника 'Содержимое групп показателей здоровья'";
                // Handler has no id argument, so the path parameter is declared here by hand to
                // appear in the OpenAPI description.
                o.Parameters.Add(new OpenApiParameter
                {
                    Name = "id",
                    Required = true,
                    Schema = new OpenApiSchema { Type = "integer" },
                    In = ParameterLocation.Path,
                    Description = "Идентификатор записи"
                });
                return o;
            }).AddEndpointFilter(GetSaveEndpointFilter(modelType));
        return;

        [ApiExplorerSettings(GroupName = "service")]
        async Task<IResult> Handler(HttpRequest httpRequest, CancellationToken cancellationToken,
            ParamGroupContentService paramGroupContentService)
        {
            var model = (ParamGroupContentSave)httpRequest.HttpContext.Items["recordSave"];
            // The id is parsed from the route value string, so '42' becomes 42, and the route
            // constraint keeps int.Parse from failing. The model again comes from the 'recordSave'
            // item.
            var saveResponse = await paramGroupContentService.PutAsync(int.Parse(httpRequest.RouteValues["id"].ToString()), model, cancellationToken);
            return Results.Ok(saveResponse);
        }
    }
}
