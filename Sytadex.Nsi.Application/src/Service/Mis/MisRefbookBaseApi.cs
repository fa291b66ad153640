/*
 * Gives derived refbook endpoint classes the refbook they serve, the type factory, and three
 * helpers for minimal-API list and save endpoints. GetListOpenApi returns an operation transformer
 * that documents paging, sort, term and, when the refbook has one, code query parameters.
 * GetListEndpointFilter checks the paging and sort parameters before the handler runs.
 * GetSaveEndpointFilter reads the request body into an emitted save type, validates it and hands
 * it to the handler through HttpContext.Items. The code-parameter lookup and both filters take the
 * latest refbook version, chosen by Major * 100000 + Minor.
 */
using Sytadex.Mis.Core.Common.Exceptions;
using Sytadex.Nsi.Application.Extensions;
using Sytadex.Nsi.Domain.Entities;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Primitives;
using Microsoft.OpenApi.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;

namespace Sytadex.Nsi.Application.Service.Mis;

public abstract class MisRefbookBaseApi
{
    protected RefbookEntity _refbook;
    protected IMisRefbookApiTypeFactory _misRefbookApiTypeFactory;

    public MisRefbookBaseApi(RefbookEntity refbook, IMisRefbookApiTypeFactory misRefbookApiTypeFactory)
    {
        this._refbook = refbook;
        this._misRefbookApiTypeFactory = misRefbookApiTypeFactory;
    }

    protected Func<OpenApiOperation, OpenApiOperation> GetListOpenApi(string summaryPrefix)
    {
        // The returned delegate changes and returns the same operation; summaryPrefix plus the
        // quoted refbook name becomes its summary.
        return (o) =>
        {
            // Both paging parameters are documented with a minimum of 1, matching the checks in
            // GetListEndpointFilter.
            int minValue = 1;
            o.Summary = $"{summaryPrefix} '{this._refbook.Name}'";

            o.Parameters.Add(new OpenApiParameter()
            {
                Name = "pageSize",
                Required = true,
                Schema = new OpenApiSchema() { Type = "integer", Minimum = minValue },
                In = ParameterLocation.Query,
                Description = "Количество запрашиваемых объектов"
            });
            o.Parameters.Add(new OpenApiParameter()
            {
                Name = "pageNumber",
                Required = true,
                Schema = new OpenApiSchema() { Type = "integer", Minimum = minValue },
                In = ParameterLocation.Query,
                Description = "Номер запрашиваемой страницы"
            });
            o.Parameters.Add(new OpenApiParameter()
            {
                Name = "sort",
                Schema = new OpenApiSchema() { Type = "string[]" },
                In = ParameterLocation.Query,
                Description = "Параметры сортировки"
            });
            o.Parameters.Add(new OpenApiParameter()
            {
                Name = "term",
                Schema = new OpenApiSchema() { Type = "string" },
                In = ParameterLocation.Query,
                Description = "Строка для поиска"
            });
            // Запись кода если он есть
            var codeField = this._refbook.Versions.OrderByDescending(x => x.Major * 100_000 + x.Minor)
            .FirstOrDefault().Fields.FirstOrDefault(
                x => x.Name.ToLower() == "code");
            // The 'code' field is matched case-insensitively through ToLower; it is documented as
            // a string array for 'text' or 'character varying' columns and as an int array for any
            // other data type.
            if (codeField is not null)
            {
                o.Parameters.Add(new OpenApiParameter()
                {
                    Name = "code",
                    Schema = new OpenApiSchema()
                    {
                        Type = new[] { "text", "character varying" }.Contains(codeField.DataType)
                        ? "string[]"
                        : "int[]"
                    },
                    In = ParameterLocation.Query,
                    Description = codeField.Description
                });
            }
            return o;
        };
    }

    protected Func<EndpointFilterInvocationContext, EndpointFilterDelegate, ValueTask<object?>>
        GetListEndpointFilter()
    {
        return async (invocationContext, next) =>
        {
            // Фильтр на обязательность пейджинга
            var request = invocationContext.Arguments.OfType<HttpRequest>().FirstOrDefault();
            var refbookVersion = this._refbook.Versions.OrderByDescending(x => x.Major * 100_000 + x.Minor)
                .FirstOrDefault();
            // A missing or non-numeric pageSize gives a 400 'required' problem, and a parsed value
            // below 1, e.g. pageSize=0, gives the '>= 1' problem; pageNumber follows the same
            // rules.
            if (int.TryParse(request.Query["pageSize"], out int pageSize))
            {
                if (pageSize < 1) { return Results.Problem("Параметр 'pageSize' должен быть >= 1", statusCode: 400); }
            }
            else { return Results.Problem("Параметр 'pageSize' обязателен", statusCode: 400); }
            if (Int32.TryParse(request.Query["pageNumber"], out int pageNumber))
            {
                if (pageNumber < 1)
                {
                    return Results.Problem("Параметр 'pageNumber' должен быть >= 1", statusCode: 400);
                }
            }
            else { return Results.Problem("Параметр 'pageNumber' обязателен", statusCode: 400); }

            // Фильтр на соответствие сортировки полям
            if (request.Query.TryGetValue("sort", out var sort) && !string.IsNullOrWhiteSpace(sort))
            {
                // Each repeated sort query value is checked on its own and split only on single
                // spaces: 'name desc' passes as field plus direction, 'name up' or 'a b c' fail
                // with 400, and 'a,b' counts as one field name.
                foreach (string sortItem in sort.ToArray())
                {
                    var sortParams = sortItem.Split(" ");
                    // Проверка выражения сортировки
                    if (sortParams.Length > 2
                    || (sortParams.Length == 2 && sortParams[1] != "asc" && sortParams[1] != "desc"))
                    {
                        return Results.Problem("Параметр 'sort' не соответствует выражению" +
                            " 'поле_сортировки <asc|desc>'", statusCode: 400);
                    }
                    //Проверка полей со сиском разрешённых к сортировке
                    if (sortParams[0].ToString() == "id" ||
                        sortParams[0].ToString() == "guid" ||
                        sortParams[0].ToString() == "begin" ||
                        sortParams[0].ToString() == "end" ||
                        refbookVersion.Fields.Any(t => t.Name.ToCamelCase() == sortParams[0].ToString())
                    )
                    { }
                    else
                    {
                        // Allowed sort fields are id, guid, begin, end and the camel-cased name of
                        // any latest-version field. An unknown field throws DomainException
                        // instead of returning a Problem result, so the response depends on how
                        // that exception is handled higher up.
                        throw new DomainException($"Поле сортировки '{sortParams[0].ToString()}'" +
                            $" не найдено");
                    }
                }
            }
            // Only requests that pass every check reach the handler.
            return await next(invocationContext);
        };
    }

    protected Func<EndpointFilterInvocationContext, EndpointFilterDelegate, ValueTask<object?>>
    GetSaveEndpointFilter(Type recordSaveType)
    {
        return async (invocationContext, next) =>
        {
            var request = invocationContext.Arguments.OfType<HttpRequest>().FirstOrDefault();
            var refbookVersion = this._refbook.Versions.OrderByDescending(x => x.Major * 100_000 + x.Minor)
                .FirstOrDefault();

            // The body is deserialized into the emitted save type passed in, normally the
            // factory's Save type, which carries the Required attributes.
            var recordSave = await request.ReadFromJsonAsync(recordSaveType, default);
            // Валидация входного JSON (Обязательность трибута Required)
            var result = new List<ValidationResult>();
            var context = new ValidationContext(recordSave);
            // Не валидируются вложенные типы
            if (!Validator.TryValidateObject(recordSave, context, result, true))
            {
                // With validateAllProperties true, Validator checks RequiredAttribute on the
                // top-level properties; only the first failure's message is returned as a 400
                // problem.
                return Results.Problem(result.FirstOrDefault().ErrorMessage, statusCode: 400);
            }

            // Handlers read the validated model from HttpContext.Items under 'recordSave', so the
            // key must match on both sides.
            invocationContext.HttpContext.Items.Add("recordSave", recordSave);

            return await next(invocationContext);
        };
    }
}
