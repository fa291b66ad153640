/*
 * Maps the HTTP endpoints of the 'srcDocType' reference book onto a WebApplication, using the
 * inherited mapping methods plus an extra lookup by GUID. InitAsync registers eight routes. This
 * class overrides the short list and adds MapGetByGuid, whose route has no endpoint filter
 * attached. Both handlers take SrcDocTypeService from the request services and wrap its result in
 * 200 OK.
 */
using System.Net.Mime;
using AutoMapper;
using Sytadex.Nsi.Api.Model.Dto.RefDocType;
using Sytadex.Nsi.Api.Service.RefDocType;
using Sytadex.Nsi.Application.Service.Mis;
using Sytadex.Nsi.Domain.Entities;
using Sytadex.Nsi.Dto;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.OpenApi.Models;

namespace Sytadex.Nsi.Api.Api.RefDocType;

public class SrcDocTypeMisRefbookApi(
    RefbookEntity refbook,
    IMisRefbookApiTypeFactory misRefbookApiTypeFactory)
    : MisRefbookApi(refbook, misRefbookApiTypeFactory), IMisRefbookApi
{
    /// <summary>
    /// Nothing is awaited, so all routes are mapped before the task completes. Calling it twice
    /// would map them twice.
    /// </summary>
    public async Task InitAsync(WebApplication application)
    {
        var path = "srcDocType";
        MapGetById(application, path);
        MapListView(application, path);
        MapList(application, path);

        MapListShort(application, path);

        MapPost(application, path);
        MapPut(application, path);
        MapDelete(application, path);

        MapGetByGuid(application, path);
    }

    protected void MapGetByGuid(WebApplication application, string path)
    {
        // The Guid constraint lets only GUID-shaped segments such as
        // srcDocType/3f2504e0-4f89-11d3-9a0c-0305e82c3301 reach this handler. The path parameter
        // is declared below by hand because Handler has no guid argument.
        application.MapGet($"{path}/{{guid:Guid}}", Handler)
            .WithTags(path)
            .Produces<SrcDocType>()
            .WithOpenApi(o =>
            {
                o.Summary = "Получение записи справочника 'Тип документа-основания' по идентификатору";
                o.Parameters.Add(new OpenApiParameter
                {
                    Name = "guid",
                    Required = true,
                    Schema = new OpenApiSchema { Type = "string" },
                    In = ParameterLocation.Path,
                    Description = "Идентификатор записи"
                });
                return o;
            });
        return;

        [ApiExplorerSettings(GroupName = "public,service")]
        async Task<IResult> Handler(
            HttpRequest httpRequest,
            CancellationToken cancellationToken,
            SrcDocTypeService SrcDocTypeService)
        {
            // The route constraint has already checked the segment, so the Guid constructor
            // receives a string it can parse.
            var result = await SrcDocTypeService.GetByGuidAsync(new Guid(httpRequest.RouteValues["guid"].ToString()),
                cancellationToken);
            return Results.Ok(result);
        }
    }

    protected override void MapListShort(WebApplication application, string path)
    {
        // Serves GET srcDocType/short. It binds query values into SrcDocTypeFilter and passes them
        // to ListShortAsync, and the list endpoint filter runs before Handler.
        application.MapGet($"{path}/short", Handler)
            .WithTags(path)
            .Produces<BaseList<SrcDocTypeShort>>()
            .WithOpenApi(o =>
            {
                o.Summary = "Получение списка справочника (короткая модель) 'Тип документа-основания'";
                return o;
            }).AddEndpointFilter(GetListEndpointFilter());
        return;

        [ApiExplorerSettings(GroupName = "public,service")]
        async Task<IResult> Handler(
            [AsParameters] SrcDocTypeFilter filter,
            HttpRequest httpRequest,
            CancellationToken cancellationToken,
            SrcDocTypeService srcDocTypeService)
        {
            var result = await srcDocTypeService.ListShortAsync(filter, cancellationToken);
            return Results.Ok(result);
        }
    }
}
