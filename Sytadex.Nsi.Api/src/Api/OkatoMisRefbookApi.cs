/*
 * Maps the OKATO refbook's routes under the "okato" prefix and overrides only the grid view; the
 * other six registrations are inherited from MisRefbookApi. The view binds its query values into
 * an OkatoRequest and returns the result of OkatoService.ListAsync as 200 OK.
 */
using Sytadex.Nsi.Api.Model.Dto.Okato;
using Sytadex.Nsi.Api.Model.Request;
using Sytadex.Nsi.Api.Service;
using Sytadex.Nsi.Application.Service.Mis;
using Sytadex.Nsi.Domain.Entities;
using Sytadex.Nsi.Dto;
using Microsoft.AspNetCore.Mvc;

namespace Sytadex.Nsi.Api.Api;

public class OkatoMisRefbookApi(RefbookEntity refbook, IMisRefbookApiTypeFactory misRefbookApiTypeFactory) : MisRefbookApi(refbook, misRefbookApiTypeFactory), IMisRefbookApi
{
    public async Task InitAsync(WebApplication application)
    {
        // Only MapListView is overridden below, so this prefix also goes to the inherited
        // registrations.
        string path = "okato";
        MapGetById(application, path);
        MapListView(application, path);
        MapList(application, path);
        MapListShort(application, path);
        MapPost(application, path);
        MapPut(application, path);
        MapDelete(application, path);
    }

    protected override void MapListView(WebApplication application, string path)
    {
        // Unlike the NTFR view, this one binds an OkatoRequest and calls the service's ListAsync
        // rather than ListViewAsync; the base class's list filter is still attached.
        application.MapGet(path + "/view", [ApiExplorerSettings(GroupName = "public,service")] async ([AsParameters] OkatoRequest request, HttpRequest httpRequest, CancellationToken cancellationToken, OkatoService okatoService) =>
        {
            var list = await okatoService.ListAsync(request, cancellationToken);
            return Results.Ok(list);
        }).WithTags(path).Produces(200, typeof(Sytadex.Nsi.Api.Model.Dto.Okato.Okato)).WithOpenApi(o =>
        {
            o.Summary = "Получение списка справочника (модель гриды) 'Общероссийский классификатор объектов административно-территориального деления (O002)'";
            return o;
        }).AddEndpointFilter(GetListEndpointFilter());
    }
}
