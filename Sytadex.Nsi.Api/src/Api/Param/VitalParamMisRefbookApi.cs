/*
 * Registers the vitalParam reference-book endpoints using the same seven mappings as the other
 * reference books. Only the get-by-id endpoint is overridden here, to load a VitalParam through
 * VitalParamService. The list, short list, view, POST, PUT and DELETE mappings come from the base
 * MisRefbookApi.
 */
using Sytadex.Nsi.Api.Model.Dto.Prm.VitalParam;
using Sytadex.Nsi.Api.Service.Param;
using Sytadex.Nsi.Application.Service.Mis;
using Sytadex.Nsi.Dto;
using Sytadex.Nsi.Domain.Entities;
using Microsoft.AspNetCore.Mvc;
using Microsoft.OpenApi.Models;

namespace Sytadex.Nsi.Api.Api.Param;

public class VitalParamMisRefbookApi(
    RefbookEntity refbook,
    IMisRefbookApiTypeFactory misRefbookApiTypeFactory) : MisRefbookApi(refbook, misRefbookApiTypeFactory), IMisRefbookApi
{

    public async Task InitAsync(WebApplication application)
    {
        string path = "vitalParam";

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
        // The int constraint keeps non-numeric ids from matching, so int.Parse below only sees
        // values that fit in an int. A missing record still yields 200 with a null item.
        application.MapGet(path + "/{id:int}", [ApiExplorerSettings(GroupName = "public,service")] async (HttpRequest httpRequest, CancellationToken cancellationToken, VitalParamService vitalParamService) =>
        {
            VitalParam? item = await vitalParamService.GetByIdAsync(int.Parse(httpRequest.RouteValues["id"].ToString()), cancellationToken);
            return Results.Ok(item);
        }).WithTags(path)
        .WithOpenApi(o =>
        {
            o.Summary = "Получение записи справочника 'Витальный параметр (1.2.643.5.1.13.13.99.2.262)' по идентификатору";
            o.Parameters.Add(new OpenApiParameter { Name = "id", Required = true, Schema = new OpenApiSchema { Type = "integer" }, In = ParameterLocation.Path, Description = "Идентификатор записи", });
            return o;
        }).Produces<VitalParam>(200);
    }



}
