using System;
using System.Threading;
using System.Threading.Tasks;

using Sytadex.Nsi.Api.Model.Dto.Prm.Param;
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
/// Справочник - "Показатели здоровья".
/// </summary>
/// <param name="refbook">Справочник.</param>
/// <param name="misRefbookApiTypeFactory">
/// Фабрика объектов с методами выполняющими методы контроллера Api для различных справочников.
/// </param>
public class ParamMisRefbookApi(
    RefbookEntity refbook,
    IMisRefbookApiTypeFactory misRefbookApiTypeFactory)
    : MisRefbookApi(refbook, misRefbookApiTypeFactory)
, IMisRefbookApi
{
    /// <summary>
    /// Метод выполняет инициализцию и добавляет роуты доступа к методам контроллера Api для справочника "Показатели здоровья".
    /// </summary>
    /// <param name="application">Web-приложение.</param>
    /// <returns>Класс задачи.</returns>
    public async Task InitAsync(WebApplication application)
    {
        // This value is both the route prefix for every endpoint below and their OpenAPI tag.
        var path = "param";

        // Here get-by-id, list view, create and update are overridden. Delete, the full list and
        // the short list use the base class versions through base.
        MapGetById(application, path);
        MapListView(application, path);
        base.MapList(application, path);
        base.MapListShort(application, path);
        MapPost(application, path);
        MapPut(application, path);
        base.MapDelete(application, path);
    }

    /// <summary>
    /// Метод выполняет добавление роута, реализующего HTTP запрос Get для получения данных по идентификатору, в список роутов Api.
    ///
    /// Получение записи справочника по идентификатору.
    /// </summary>
    /// <param name="application">Web-приложение.</param>
    /// <param name="path">Адрес ресурса.</param>
    protected override void MapGetById(WebApplication application, string path)
    {
        // GET param/{id} is listed in both the public and the service API groups. The int
        // constraint keeps non-integer ids from matching, so int.Parse below gets an integer
        // string.
        application
            .MapGet(path + "/{id:int}",
                [ApiExplorerSettings(GroupName = "public,service")]
                async (HttpRequest httpRequest, CancellationToken cancellationToken, ParamService paramService) =>
                {
                    var id = int.Parse(httpRequest.RouteValues["id"].ToString());
                    var result = await paramService.GetByIdAsync(id, cancellationToken);

                    // The response type is written as Model.Dto.Prm.Param.Param because, inside
                    // this namespace, a bare Param resolves to the enclosing Param namespace.
                    return Results.Ok(result);
                })
            .WithTags(path)
            .Produces<Model.Dto.Prm.Param.Param>()
            .WithOpenApi(o =>
            {
                o.Summary =
                    "Получение записи справочника 'Показатели здоровья' по идентификатору";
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
    /// Метод выполняет добавление роута, реализующего HTTP запрос Get для получения данных для грида, в список роутов Api.
    ///
    /// Оплучение справочника в модели грида.
    /// </summary>
    /// <param name="application">Web-приложение.</param>
    /// <param name="path">Адрес ресурса.</param>
    protected override void MapListView(WebApplication application, string path)
    {
        // GET param/view binds ParamViewFilter from the query string through AsParameters. The
        // list filter attached at the end runs before the handler.
        application
            .MapGet(
                path + "/view",
                [ApiExplorerSettings(GroupName = "public,service")]
                async (
                    [AsParameters] ParamViewFilter filter,
                    HttpRequest httpRequest, CancellationToken cancellationToken,
                    ParamService paramService) =>
                {
                    var result = await paramService.ListAsync(filter, cancellationToken);

                    return Results.Ok(result);
                })
            .WithTags(path)
            .Produces<PageList<ParamView>>()
            .WithOpenApi(o =>
            {
                o.Summary =
                    "Получение списка справочника (модель гриды) 'Показатели здоровья'";

                return o;
            })
            .AddEndpointFilter(GetListEndpointFilter());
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
                    ParamService paramService) =>
                {
                    // The body is never bound as a parameter. Items["recordSave"] must hold a
                    // ParamSave when the handler runs. A value of another type makes the cast
                    // throw InvalidCastException, and a missing entry becomes null.
                    var dto = (ParamSave)httpRequest.HttpContext.Items["recordSave"];
                    var result = await paramService.PostAsync(dto, cancellationToken);

                    return Results.Ok(result);
                })
            .WithTags(path)
            .Accepts(typeof(ParamSave), "application/json")
            .Produces<SaveResponse>(200)
            .WithOpenApi(o =>
            {
                o.Summary = "Добавление записи справочника 'Показатели здоровья'";

                return o;
            })
            .AddEndpointFilter(GetSaveEndpointFilter(typeof(ParamSave)));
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
                    ParamService paramService) =>
                {
                    // The id comes from the path, and the record comes from Items, as on POST. The
                    // save filter built for ParamSave is the only step attached ahead of the
                    // handler.
                    var id = int.Parse(httpRequest.RouteValues["id"].ToString());
                    var dto = (ParamSave)httpRequest.HttpContext.Items["recordSave"];
                    var result = await paramService.PutAsync(id, dto, cancellationToken);

                    return Results.Ok(result);
                })
            .WithTags(path)
            .Accepts(typeof(ParamSave), "application/json")
            .Produces<SaveResponse>()
            .WithOpenApi(o =>
            {
                o.Summary = "Обновление записи справочника 'Показатели здоровья'";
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
            .AddEndpointFilter(GetSaveEndpointFilter(typeof(ParamSave)));
    }
}
