/*
 * Registers the HTTP endpoints for the 'lf' reference book on an ASP.NET Core minimal-API
 * application: get by id, a paged grid view, two list routes taken unchanged from MisRefbookApi,
 * create, update and delete. InitAsync runs after the base constructor has stored the refbook and
 * type factory. Each handler resolves LfService from dependency injection per request. Create and
 * update read their record from HttpContext.Items, where the save endpoint filter must place it
 * before the handler runs. Every route is tagged and documented for OpenAPI under the same prefix.
 */
using System.Threading;
using System.Threading.Tasks;
using System.ComponentModel;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using Microsoft.OpenApi.Models;
using Sytadex.Nsi.Api.Service;
using Sytadex.Nsi.Api.Model.Request;
using Sytadex.Nsi.Api.Model.Dto.Lf;
using Sytadex.Nsi.Application.Service.Mis;
using Sytadex.Nsi.Domain.Entities;
using Microsoft.AspNetCore.Mvc;

namespace Sytadex.Nsi.Api.Api
{
	public class LfMisRefbookApi : MisRefbookApi, IMisRefbookApi
	{
		public LfMisRefbookApi(RefbookEntity refbook, IMisRefbookApiTypeFactory misRefbookApiTypeFactory)
			: base(refbook, misRefbookApiTypeFactory)
		{ }

		public async Task InitAsync(WebApplication application)
		{
			// The prefix is a literal here rather than the refbook's code, so it lines up with the
			// 'lf' case in MainMisRefbookApiFactory only while both literals stay equal.
			var path = "lf";

			MapGetById(application, path);
			MapListView(application, path);
			// MapList and MapListShort are not overridden in this class, so these two calls use
			// the base implementations.
			MapList(application, path);
			MapListShort(application, path);
			MapPost(application, path);
			MapPut(application, path);
			MapDelete(application, path);
		}

		protected override void MapGetById(WebApplication application, string path)
		{
			// The {id:int} constraint matches only values that parse as an int, so int.Parse below
			// cannot fail for a matched request; '/lf/abc' or an id too large for int simply finds
			// no route.
			application.MapGet(path + "/{id:int}", [ApiExplorerSettings(GroupName = "public,service")] async (HttpRequest httpRequest,
				CancellationToken cancellationToken, LfService lfService) =>
			{
				var result = await lfService.GetByIdAsync(int.Parse(httpRequest.RouteValues["id"].ToString()), cancellationToken);
				return Results.Ok(result);
			})
			.WithTags(path)
			.Produces<Lf>(StatusCodes.Status200OK)
			.WithOpenApi(o =>
			{
				o.Summary = "Получение записи справочника 'Лекарственная форма' по идентификатору";
				// The handler reads id from RouteValues instead of taking it as an argument, and
				// this entry is what describes that path parameter in the OpenAPI document.
				o.Parameters.Add(new OpenApiParameter()
				{
					Name = "id",
					Required = true,
					Schema = new OpenApiSchema()
					{
						Type = "integer",
					},
					In = ParameterLocation.Path,
					Description = "Идентификатор записи"
				});

				return o;
			});
		}

		protected override void MapListView(WebApplication application, string path)
		{
			// '/lf/view' does not collide with '/lf/{id:int}', since 'view' fails the int
			// constraint; the filter from GetListEndpointFilter wraps this handler.
			application.MapGet(path + "/view", [ApiExplorerSettings(GroupName = "public,service")] async ([AsParameters] LfRequest lfRequest, HttpRequest httpRequest,
				CancellationToken cancellationToken, LfService lfService) =>
			{
				var result = await lfService.ListAsync(lfRequest, cancellationToken);
				return Results.Ok(result);
			})
			.WithTags(path)
			.Produces<PageListLf>(StatusCodes.Status200OK)
			.WithOpenApi(o =>
			{
				o.Summary = "Получение списка справочника (модель гриды) 'Лекарственная форма'";

				return o;
			})
			.AddEndpointFilter(GetListEndpointFilter());
		}

		protected override void MapPost(WebApplication application, string path)
		{
			var type = typeof(LfSave);

			// The handler never binds the body itself: Accepts(type) only describes the JSON body
			// for OpenAPI, and the filter from GetSaveEndpointFilter(type) must store an LfSave
			// under 'recordSave' before the cast below.
			application.MapPost(path, [ApiExplorerSettings(GroupName = "service")] async (HttpRequest httpRequest,
				CancellationToken cancellationToken, LfService lfService) =>
			{
				var record = (LfSave)httpRequest.HttpContext.Items["recordSave"]!;

				var result = await lfService.PostAsync(record, cancellationToken);
				return Results.Ok(result);
			})
			.WithTags(path)
			.Produces<Dto.SaveResponse>(StatusCodes.Status200OK)
			.Accepts(type, "application/json")
			.WithOpenApi(o =>
			{
				o.Summary = "Добавление записи справочника 'Лекарственная форма'";

				return o;
			})
			.AddEndpointFilter(GetSaveEndpointFilter(type));
		}

		protected override void MapPut(WebApplication application, string path)
		{
			var type = typeof(LfSave);

			application.MapPut(path + "/{id:int}", [ApiExplorerSettings(GroupName = "service")] async (HttpRequest httpRequest,
				CancellationToken cancellationToken, LfService lfService) =>
			{
				var record = (LfSave)httpRequest.HttpContext.Items["recordSave"]!;

				var result = await lfService.PutAsync(int.Parse(httpRequest.RouteValues["id"].ToString()), record,
					cancellationToken);
				return Results.Ok(result);
			})
			.WithTags(path)
			.Produces<Dto.SaveResponse>(StatusCodes.Status200OK)
			.Accepts(type, "application/json")
			.WithOpenApi(o =>
			{
				o.Summary = "Обновление записи справочника 'Лекарственная форма'";
				o.Parameters.Add(new OpenApiParameter()
				{
					Name = "id",
					Required = true,
					Schema = new OpenApiSchema()
					{
						Type = "integer",
					},
					In = ParameterLocation.Path,
					Description = "Идентификатор записи"
				});

				return o;
			})
			.AddEndpointFilter(GetSaveEndpointFilter(type));
		}

		protected override void MapDelete(WebApplication application, string path)
		{
			application.MapDelete(path + "/{id:int}", [ApiExplorerSettings(GroupName = "service")] async (HttpRequest httpRequest,
				CancellationToken cancellationToken, LfService lfService) =>
			{
				await lfService.DeleteByIdAsync(int.Parse(httpRequest.RouteValues["id"].ToString()), cancellationToken);
				return Results.Ok();
			})
			.WithTags(path)
			.Produces(StatusCodes.Status200OK)
			.WithOpenApi(o =>
			{
				o.Summary = "Удаление записи справочника 'Лекарственная форма' по идентификатору";
				o.Parameters.Add(new OpenApiParameter()
				{
					Name = "id",
					Required = true,
					Schema = new OpenApiSchema()
					{
						Type = "integer",
					},
					In = ParameterLocation.Path,
					Description = "Идентификатор записи"
				});

				return o;
			});
		}
	}
}
