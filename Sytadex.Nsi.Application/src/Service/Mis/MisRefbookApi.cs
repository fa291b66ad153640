/*
 * Registers minimal-API HTTP endpoints for one refbook: read one record by integer id, three list
 * variants driven by the query string, and create, update and delete. InitAsync builds a route
 * prefix from the refbook code and passes it to each virtual Map method. Each Map method binds a
 * route to a private handler and attaches a tag, response types from the inherited type factory,
 * an OpenAPI summary and, for lists and saves, an endpoint filter. Every handler passes this
 * instance's refbook to MisEntityService and returns the result as a 200 response. Save handlers
 * read their model from HttpContext.Items rather than the request body.
 */
using Sytadex.Nsi.Application.Extensions;
using Sytadex.Nsi.Domain.Entities;
using Sytadex.Nsi.Dto;
using Sytadex.Nsi.Dto.Refbook;
using Sytadex.Nsi.DAL;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.OpenApi.Models;

namespace Sytadex.Nsi.Application.Service.Mis
{
    /// <summary>
    /// One instance serves exactly one refbook; _refbook and _misRefbookApiTypeFactory are
    /// inherited from the base class and shared by every mapping and handler below.
    /// </summary>
    public class MisRefbookApi : MisRefbookBaseApi, IMisRefbookApi
    {
        public MisRefbookApi(RefbookEntity refbook, IMisRefbookApiTypeFactory misRefbookApiTypeFactory)
            : base(refbook, misRefbookApiTypeFactory)
        {

        }

        public async Task InitAsync(WebApplication application)
        {
            // The camel-cased code is both the route prefix and the OpenAPI tag, so all of one
            // refbook's operations are grouped under a single tag.
            string path = _refbook.Code.ToCamelCase();

            MapGetById(application, path);

            MapListView(application, path);

            MapList(application, path);

            MapListShort(application, path);

            MapPost(application, path);

            MapPut(application, path);

            MapDelete(application, path);
        }

        /// <summary>
        /// Virtual so a derived class can replace or drop this one endpoint. The {id:int}
        /// constraint makes the route match only integer segments.
        /// </summary>
        protected virtual void MapGetById(WebApplication application, string path)
        {
            application.MapGet($"{path}/{{id:int}}", PublicGetByIdAsync)
                .WithTags(path)
                .Produces(StatusCodes.Status200OK, _misRefbookApiTypeFactory.GetRecordProduceResponseType(_refbook))
                .WithOpenApi(GetByIdOpenApi);
        }

        /// <summary>
        /// HttpRequest and CancellationToken come from the current request, and NsiDbContext and
        /// MisEntityService are resolved from the request's services. Read endpoints are listed in
        /// both the public and the service groups.
        /// </summary>
        [ApiExplorerSettings(GroupName = "public,service")]
        private async Task<IResult> PublicGetByIdAsync(
            HttpRequest httpRequest,
            CancellationToken cancellationToken,
            NsiDbContext nsiDbContext,
            MisEntityService misEntityService)
        {
            // The route constraint has already accepted the segment as an integer before the
            // handler runs, so for a request to {path}/42 this parses 42.
            var record = await misEntityService.GetByIdAsync(
                _refbook,
                int.Parse(httpRequest.RouteValues["id"]!.ToString()!),
                cancellationToken);

            return Results.Ok(record);
        }

        /// <summary>
        /// The handler declares no id parameter, so the route segment is described to OpenAPI here
        /// by hand.
        /// </summary>
        private OpenApiOperation GetByIdOpenApi(OpenApiOperation o)
        {
            o.Summary = $"Получение записи справочника '{_refbook.Name}' по идентификатору";
            o.Parameters.Add(new OpenApiParameter()
            {
                Name = "id",
                Required = true,
                Schema = new OpenApiSchema() { Type = "integer" },
                In = ParameterLocation.Path,
                Description = "Идентификатор записи"
            });

            return o;
        }

        /// <summary>
        /// Differs from MapList only by the /view suffix and the summary text. Both routes reach
        /// ListAsync with the same arguments.
        /// </summary>
        protected virtual void MapListView(WebApplication application, string path)
        {
            application
                .MapGet($"{path}/view", PublicGetListViewAsync)
                .WithTags(path)
                .Produces(StatusCodes.Status200OK, _misRefbookApiTypeFactory.GetPageListProduceResponseType(_refbook))
                .WithOpenApi(GetListOpenApi($"Получение списка справочника (модель гриды)"))
                .AddEndpointFilter(GetListEndpointFilter());
        }

        protected virtual void MapList(WebApplication application, string path)
        {
            application
                .MapGet(path, PublicGetListAsync)
                .WithTags(path)
                .Produces(StatusCodes.Status200OK, _misRefbookApiTypeFactory.GetPageListProduceResponseType(_refbook))
                .WithOpenApi(GetListOpenApi($"Получение списка справочника"))
                .AddEndpointFilter(GetListEndpointFilter());
        }

        /// <summary>
        /// Unlike the other lists, this one documents the short-model response type, and its
        /// handler calls ListShortAsync.
        /// </summary>
        protected virtual void MapListShort(WebApplication application, string path)
        {
            application
                .MapGet($"{path}/short", PublicGetListShortAsync)
                .WithTags(path)
                .Produces(StatusCodes.Status200OK, _misRefbookApiTypeFactory.GetBaseListShortProduceResponseType(_refbook))
                .WithOpenApi(GetListOpenApi("Получение списка справочника (короткая модель)"))
                .AddEndpointFilter(GetListEndpointFilter());
        }

        [ApiExplorerSettings(GroupName = "public,service")]
        private async Task<IResult> PublicGetListViewAsync(
            HttpRequest httpRequest,
            CancellationToken cancellationToken,
            NsiDbContext nsiDbContext,
            MisEntityService misEntityService)
        {
            // Paging and filtering are left to ListAsync, which receives the whole query
            // collection as it arrived.
            var list = await misEntityService.ListAsync(
                _refbook,
                httpRequest.Query,
                cancellationToken);

            return Results.Ok(list);
        }

        [ApiExplorerSettings(GroupName = "public,service")]
        private async Task<IResult> PublicGetListAsync(
            HttpRequest httpRequest,
            CancellationToken cancellationToken,
            NsiDbContext nsiDbContext,
            MisEntityService misEntityService)
        {
            var list = await misEntityService.ListAsync(
                _refbook,
                httpRequest.Query,
                cancellationToken);

            return Results.Ok(list);
        }

        [ApiExplorerSettings(GroupName = "public,service")]
        private async Task<IResult> PublicGetListShortAsync(
            HttpRequest httpRequest,
            CancellationToken cancellationToken,
            NsiDbContext nsiDbContext,
            MisEntityService misEntityService)
        {
            var list = await misEntityService.ListShortAsync(
                _refbook,
                httpRequest.Query,
                cancellationToken);

            return Results.Ok(list);
        }

        /// <summary>
        /// The same type is used for the documented request body and for the save filter, so what
        /// is documented matches what the filter is built for.
        /// </summary>
        protected virtual void MapPost(WebApplication application, string path)
        {
            var requestType = _misRefbookApiTypeFactory.GetSaveModelProduceResponseType(_refbook);
            
            application
                .MapPost(path, PostAsync)
                .WithTags(path)
                .Accepts(requestType, "application/json")
                .Produces(StatusCodes.Status200OK, typeof(SaveResponse))
                .WithOpenApi(PostOpenApi)
                .AddEndpointFilter(GetSaveEndpointFilter(requestType));
        }

        /// <summary>
        /// Write endpoints appear only in the service group, unlike the read endpoints.
        /// </summary>
        [ApiExplorerSettings(GroupName = "service")]
        private async Task<IResult> PostAsync(
            HttpRequest httpRequest,
            CancellationToken cancellationToken,
            NsiDbContext nsiDbContext,
            MisEntityService misEntityService)
        {
            // Nothing in this class writes the "recordSave" item, so it must be stored earlier in
            // the request pipeline. If it is absent, model is null despite the ! operator.
            object model = httpRequest.HttpContext.Items["recordSave"]!;

            var record = await misEntityService.PostAsync(
                _refbook,
                model,
                cancellationToken);

            return Results.Ok(record);
        }

        private OpenApiOperation PostOpenApi(OpenApiOperation o)
        {
            o.Summary = $"Добавление записи справочника '{_refbook.Name}'";

            return o;
        }

        protected virtual void MapPut(WebApplication application, string path)
        {
            // Uses the same save model type as POST, so create and update accept one body shape
            // and one kind of filter.
            var requestType = _misRefbookApiTypeFactory.GetSaveModelProduceResponseType(_refbook);

            application
                .MapPut($"{path}/{{id:int}}", PutAsync)
                .WithTags(path)
                .Accepts(requestType, "application/json")
                .Produces(StatusCodes.Status200OK, typeof(SaveResponse))
                .WithOpenApi(PutOpenApi)
                .AddEndpointFilter(GetSaveEndpointFilter(requestType));
        }

        [ApiExplorerSettings(GroupName = "service")]
        private async Task<IResult> PutAsync(
            HttpRequest httpRequest,
            CancellationToken cancellationToken,
            NsiDbContext nsiDbContext,
            MisEntityService misEntityService)
        {
            object model = httpRequest.HttpContext.Items["recordSave"]!;

            // The record id comes from the route, and the field values come from the stored model.
            var record = await misEntityService.PutAsync(
                _refbook,
                int.Parse(httpRequest.RouteValues["id"]!.ToString()!),
                model,
                cancellationToken);

            return Results.Ok(record);
        }

        private OpenApiOperation PutOpenApi(OpenApiOperation o)
        {
            o.Summary = $"Обновление записи справочника '{_refbook.Name}'";
            // Documents the {id:int} route segment by hand, as in GetByIdOpenApi.
            o.Parameters.Add(new OpenApiParameter()
            {
                Name = "id",
                Required = true,
                Schema = new OpenApiSchema() { Type = "integer" },
                In = ParameterLocation.Path,
                Description = "Идентификатор записи"
            });

            return o;
        }

        protected virtual void MapDelete(WebApplication application, string path)
        {
            application
                .MapDelete($"{path}/{{id:int}}", DeleteAsync)
                .WithTags(path)
                .Produces(StatusCodes.Status200OK, (Type?)null)
                .WithOpenApi(DeleteOpenApi);
        }

        [ApiExplorerSettings(GroupName = "service")]
        private async Task<IResult> DeleteAsync(
            HttpRequest httpRequest,
            CancellationToken cancellationToken,
            NsiDbContext nsiDbContext,
            MisEntityService misEntityService)
        {
            await misEntityService.DeleteByIdAsync(
                _refbook,
                int.Parse(httpRequest.RouteValues["id"]!.ToString()!),
                cancellationToken);

            // A success returns an empty 200, with no record echoed back.
            return Results.Ok();
        }

        private OpenApiOperation DeleteOpenApi(OpenApiOperation o)
        {
            o.Summary = $"Удаление записи справочника '{_refbook.Name}' по идентификатору";
            // Documents the {id:int} route segment by hand, since DeleteAsync reads it from
            // RouteValues and has no id parameter.
            o.Parameters.Add(new OpenApiParameter()
            {
                Name = "id",
                Required = true,
                Schema = new OpenApiSchema() { Type = "integer" },
                In = ParameterLocation.Path,
                Description = "Идентификатор записи"
            });

            return o;
        }
    }
}
