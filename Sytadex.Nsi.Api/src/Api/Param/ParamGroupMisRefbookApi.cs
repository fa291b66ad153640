using System;
using System.Threading;
using System.Threading.Tasks;

using Sytadex.Nsi.Api.Model.Dto.Prm.ParamGroup;
using Sytadex.Nsi.Api.Service.Param;
using Sytadex.Nsi.Application.Service.Mis;
using Sytadex.Nsi.Domain.Entities;
using Sytadex.Nsi.Dto;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.OpenApi.Models;

namespace Sytadex.Nsi.Api.Api.Param;

/// <summary>
/// Справочник - "Группы показателей здоровья".
/// </summary>
/// <param name="refbook">Справочник.</param>
/// <param name="misRefbookApiTypeFactory">
/// Фабрика объектов с методами выполняющими методы контроллера Api для различных справочников.
/// </param>
public class ParamGroupMisRefbookApi(
    RefbookEntity refbook,
    IMisRefbookApiTypeFactory misRefbookApiTypeFactory)
    : MisRefbookApi(refbook, misRefbookApiTypeFactory)
, IMisRefbookApi
{
    /// <summary>
    /// Метод выполняет инициализцию и добавляет роуты доступа к методам контроллера Api для справочника "Группы показателей здоровья".
    /// </summary>
    /// <param name="application">Web-приложение.</param>
    /// <returns>Класс задачи.</returns>
    public async Task InitAsync(WebApplication application)
    {
        // This value is both the route prefix for every endpoint below and their OpenAPI tag, so
        // changing it moves all routes and the tag together.
        var path = "paramGroup";

        // Get-by-id, the full list and the short list use the base class versions. List view,
        // create, update and delete use the overrides in this class. Writing base. on a call keeps
        // the base version even if an override is added later.
        base.MapGetById(application, path);
        MapListView(application, path);
        base.MapList(application, path);
        base.MapListShort(application, path);
        MapPost(application, path);
        MapPut(application, path);
        MapDelete(application, path);
    }

    /// <summary>
    /// Метод выполняет добавление роута, реализующего HTTP запрос Get для получения данных для грида, в список роутов Api.
    ///
    /// Оплучение справочника в модели грида.
    /// </summary>
    /// <param name="application">Web-приложение.</param>
    /// <param name="path">Адрес ресурса.</param>
    protected override void MapListView(WebApplication application, string path)
    {
        // GET paramGroup/view binds ParamGroupViewFilter from the query string through
        // AsParameters. The list filter attached at the end runs before the handler. The route is
        // listed in both the public and the service API groups.
        application
            .MapGet(
                path + "/view",
                [ApiExplorerSettings(GroupName = "public,service")]
                async (
                    [AsParameters] ParamGroupViewFilter filter,
                    HttpRequest httpRequest, CancellationToken cancellationToken,
                    ParamGroupService paramGroupService) =>
                {
                    var result = await paramGroupService.ListAsync(filter, cancellationToken);

                    return Results.Ok(result);
                })
            .WithTags(path)
            .Produces<PageList<ParamGroupView>>()
            .WithOpenApi(o =>
            {
                o.Summary =
                    "Получение списка справочника (модель гриды) 'Группы показателей здоровья'";

                return o;
            })
            .AddEndpointFilter(GetListEndpointFilter());
    }

    /// <summary>
    /// Метод выполняет добавление роута, реализующего HTTP запрос Delete для удаления данных справочника по идентификатору, в список роутов Api.
    ///
    /// Удаление записи справочника.
    /// </summary>
    /// <param name="application">Web-приложение.</param>
    /// <param name="path">Адрес ресурса.</param>
    protected override void MapDelete(WebApplication application, string path)
    {
        // This route is in the service group only, so it stays out of the public API document. The
        // int constraint keeps non-integer ids from matching, which is what int.Parse below relies
        // on. Unlike create and update, no endpoint filter is attached here.
        application.MapDelete(path + "/{id:int}",
            [ApiExplorerSettings(GroupName = "service")]
            async (HttpRequest httpRequest, CancellationToken cancellationToken,
                ParamGroupService paramGroupService) =>
            {
                var id = int.Parse(httpRequest.RouteValues["id"].ToString());
                await paramGroupService.DeleteByIdAsync(id, cancellationToken);

                return Results.Ok();
            })
            .WithTags(path)
            .Produces(200)
            .WithOpenApi(o =>
            {
                o.Summary =
                    "Удаление записи справочника 'Группы показателей здоровья' по идентификатору";
                // The handler reads id from RouteValues instead of taking it as an argument, so
                // the path parameter is described here by hand.
                o.Parameters.Add(new OpenApiParameter
                {
                    Name = "id",
                    Required = true,
                    Schema = new OpenApiSchema { Type = "integer" },
                    In = ParameterLocation.Path,
                    Description = "Идентификатор записи"
                });

                return o;
            });
    }

    /// <summary>
    /// Метод выполняет добавление роута, реализующего HTTP запрос Post для добавление записи в справочник.
    ///
    /// Добавление записи справочника.
    /// </summary>
    /// <param name="application">Web-приложение.</param>
    /// <param name="path">Адрес ресурса.</param>
    protected override void MapPost(WebApplication application, string path)
    {
        application.MapPost(path,
                [ApiExplorerSettings(GroupName = "service")]
                async (HttpRequest httpRequest, CancellationToken cancellationToken,
                    ParamGroupService paramGroupService) =>
                {
                    // The body is never bound as a parameter, and Accepts only documents it.
                    // Items["recordSave"] must hold a ParamGroupSave when the handler runs. A
                    // value of another type makes the cast throw InvalidCastException, and a
                    // missing entry becomes null.
                    var dto = (ParamGroupSave)httpRequest.HttpContext.Items["recordSave"];
                    var result = await paramGroupService.PostAsync(dto, cancellationToken);

                    return Results.Ok(result);
                })
            .WithTags(path)
            .Accepts(typeof(ParamGroupSave), "application/json")
            .Produces<SaveResponse>(200)
            .WithOpenApi(o =>
            {
                o.Summary = "Добавление записи справочника 'Группы показателей здоровья'";

                return o;
            })
            .AddEndpointFilter(GetSaveEndpointFilter(typeof(ParamGroupSave)));
    }

    /// <summary>
    /// Метод выполняет добавление роута, реализующего HTTP запрос Put для обновления записи в справочнике.
    ///
    /// Обновление записи справочника.
    /// </summary>
    /// <param name="application">Web-приложение.</param>
    /// <param name="path">Адрес ресурса.</param>
    protected override void MapPut(WebApplication application, string path)
    {
        application.MapPut(path + "/{id:int}",
                [ApiExplorerSettings(GroupName = "service")]
                async (HttpRequest httpRequest, CancellationToken cancellationToken,
                    ParamGroupService paramGroupService) =>
                {
                    // The id comes from the path, and the record comes from Items, as on POST.
                    var id = int.Parse(httpRequest.RouteValues["id"].ToString());
                    var dto = (ParamGroupSave)httpRequest.HttpContext.Items["recordSave"];
                    var result = await paramGroupService.PutAsync(id, dto, cancellationToken);

                    return Results.Ok(result);
                })
            .WithTags(path)
            .Accepts(typeof(ParamGroupSave), "application/json")
            .Produces<SaveResponse>()
            .WithOpenApi(o =>
            {
                o.Summary = "Обновление записи справочника 'Группы показателей здоровья'";
                o.Parameters.Add(new OpenApiParameter
                {
                    Name = "id",
                    Required = true,
                    Schema = new OpenApiSchema { Type = "integer" },
                    In = ParameterLocation.Path,
                    Description = "Идентификатор записи"
                });

                return o;
            })
            .AddEndpointFilter(GetSaveEndpointFilter(typeof(ParamGroupSave)));
    }
}
