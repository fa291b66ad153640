/*
 * Registers the HTTP endpoints for one refbook under the "ntfr" prefix. Each handler gets an
 * NtfrService as a lambda parameter and returns that service's result as 200 OK. InitAsync fixes
 * the prefix and calls seven Map methods: five are overridden here, and MapList and MapListShort
 * come from MisRefbookApi. Read endpoints carry the group name "public,service" and write
 * endpoints only "service". The create and update handlers never bind the request body; they take
 * an NtfrSave from HttpContext.Items["recordSave"], next to the save endpoint filter attached to
 * their routes.
 */
using Sytadex.Nsi.Api.Model.Dto.Ntfr;
using Sytadex.Nsi.Api.Service;
using Sytadex.Nsi.Application.Service.Mis;
using Sytadex.Nsi.Domain.Entities;
using Sytadex.Nsi.Dto;
using Sytadex.Nsi.Dto.MisRefbook;
using Microsoft.AspNetCore.Mvc;
using Microsoft.OpenApi.Models;

namespace Sytadex.Nsi.Api.Api;

public class NtfrMisRefbookApi(RefbookEntity refbook, IMisRefbookApiTypeFactory misRefbookApiTypeFactory) : MisRefbookApi(refbook, misRefbookApiTypeFactory), IMisRefbookApi
{
    public async Task InitAsync(WebApplication application)
    {
        // The same prefix goes to every registration, and the overrides below turn it into routes
        // such as ntfr/{id:int} and ntfr/view.
        string path = "ntfr";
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
        application.MapGet(path + "/{id:int}", [ApiExplorerSettings(GroupName = "public,service")] async (HttpRequest httpRequest, CancellationToken cancellationToken, NtfrService ntfrService) =>
        {
            // The {id:int} route constraint lets only integer segments reach this handler, so
            // Parse never sees plain text: ntfr/42 yields 42, while ntfr/abc matches no route
            // here.
            int id = int.Parse(httpRequest.RouteValues["id"].ToString());
            var ntfr = await ntfrService.GetByIdAsync(id, cancellationToken);
            return Results.Ok(ntfr);
        }).WithTags(path).Produces(200, typeof(Sytadex.Nsi.Api.Model.Dto.Ntfr.Ntfr)).WithOpenApi(o =>
        {
            o.Summary = "Получение записи справочника 'Классификация товаров аптечного ассортимента (НТФР)' по идентификатору";
            // The handler reads the id from RouteValues instead of binding an int parameter, so
            // the path parameter is described to OpenAPI by hand; the PUT and DELETE routes repeat
            // the same block.
            o.Parameters.Add(new OpenApiParameter() { Name = "id", Required = true, Schema = new OpenApiSchema() { Type = "integer" }, In = ParameterLocation.Path, Description = "Идентификатор записи" });
            return o;
        });
    }
    
    protected override void MapListView(WebApplication application, string path)
    {
        // [AsParameters] binds the query values into a MisRefbookRequest, which goes to
        // ListViewAsync unchanged; the response is documented as PageListNtfrView.
        application.MapGet(path + "/view", [ApiExplorerSettings(GroupName = "public,service")] async ([AsParameters] MisRefbookRequest misRefbookRequest, HttpRequest httpRequest, CancellationToken cancellationToken, NtfrService ntfrService) =>
        {
            var taxFormList = await ntfrService.ListViewAsync(misRefbookRequest, cancellationToken);
            return Results.Ok(taxFormList);
        }).WithTags(path).Produces(200, typeof(PageListNtfrView)).WithOpenApi(o =>
        {
            o.Summary = "Получение списка справочника (модель гриды) 'Классификация товаров аптечного ассортимента (НТФР)'";
            return o;
        }).AddEndpointFilter(GetListEndpointFilter());
    }

    protected override void MapPost(WebApplication application, string path)
    {
        var recordSaveType = typeof(NtfrSave);
        application.MapPost(path, [ApiExplorerSettings(GroupName = "service")] async (HttpRequest httpRequest, CancellationToken cancellationToken, NtfrService ntfrService) =>
        {
            // The body is not bound here: the NtfrSave is read from HttpContext.Items under the
            // key "recordSave", so the handler depends on that entry having been stored earlier in
            // the pipeline, next to the save filter added below.
            NtfrSave recordSave = (NtfrSave)httpRequest.HttpContext.Items["recordSave"];
            var result = await ntfrService.PostAsync(recordSave, cancellationToken);
            return Results.Ok(result);
        }).WithTags(path).Accepts(recordSaveType, "application/json").Produces(200, typeof(SaveResponse)).WithOpenApi(o =>
        {
            o.Summary = "Добавление записи справочника 'Классификация товаров аптечного ассортимента (НТФР)'";
            return o;
        }).AddEndpointFilter(GetSaveEndpointFilter(recordSaveType));
    }

    protected override void MapPut(WebApplication application, string path)
    {
        var recordSaveType = typeof(NtfrSave);
        application.MapPut(path + "/{id:int}", [ApiExplorerSettings(GroupName = "service")] async (HttpRequest httpRequest, CancellationToken cancellationToken, NtfrService ntfrService) =>
        {
            NtfrSave recordSave = (NtfrSave)httpRequest.HttpContext.Items["recordSave"];
            // The update takes the record from Items like the POST handler and the id from the
            // route like GetById, then passes both to PutAsync.
            int id = int.Parse(httpRequest.RouteValues["id"].ToString());
            var result = await ntfrService.PutAsync(id, recordSave, cancellationToken);
            return Results.Ok(result);
        }).WithTags(path).Accepts(recordSaveType, "application/json").Produces(200, typeof(SaveResponse)).WithOpenApi(o =>
        {
            o.Summary = "Обновление записи справочника 'Классификация товаров аптечного ассортимента (НТФР)'";
            o.Parameters.Add(new OpenApiParameter() { Name = "id", Required = true, Schema = new OpenApiSchema() { Type = "integer" }, In = ParameterLocation.Path, Description = "Идентификатор записи" });
            return o;
        }).AddEndpointFilter(GetSaveEndpointFilter(recordSaveType));
    }

    protected override void MapDelete(WebApplication application, string path)
    {
        application.MapDelete(path + "/{id:int}", [ApiExplorerSettings(GroupName = "service")] async (HttpRequest httpRequest, CancellationToken cancellationToken, NtfrService ntfrService) =>
        {
            int id = int.Parse(httpRequest.RouteValues["id"].ToString());
            // Deletion returns an empty 200 rather than the removed record, and the OpenAPI entry
            // declares no response body for it.
            await ntfrService.DeleteByIdAsync(id, cancellationToken);
            return Results.Ok();
        }).WithTags(path).Produces(200).WithOpenApi(o =>
        {
            o.Summary = "Удаление записи справочника 'Классификация товаров аптечного ассортимента (НТФР)' по идентификатору";
            o.Parameters.Add(new OpenApiParameter() { Name = "id", Required = true, Schema = new OpenApiSchema() { Type = "integer" }, In = ParameterLocation.Path, Description = "Идентификатор записи" });
            return o;
        });
    }
}
