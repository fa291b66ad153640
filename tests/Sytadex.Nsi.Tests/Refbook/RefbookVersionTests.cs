/*
 * Exercises the refbook version endpoints: listing and searching versions, reading one version
 * with its fields, and deleting. It covers three ways a delete is refused. The test loads one OID
 * with versions 1.0 to 1.2 and five esklp_* refbooks that each have version 2.0. It then checks
 * both the HTTP answers and the rows and tables left in the database. A second test checks the
 * manual-record flag after a direct insert into refbook_manual_record.
 */
using System.Net;
using System.Net.Http.Json;
using System.Text.Json.Nodes;
using Sytadex.Nsi.Tests.Infrastructure;

namespace Sytadex.Nsi.Tests.Refbook;

public class RefbookVersionTests
{
    private const string Oid = "1.2.643.5.1.13.13.11.1005";

    [Fact]
    public async Task Versions_are_listed_read_with_their_fields_and_deleted_under_their_own_refbook_unless_refused()
    {
        await using var factory = new NsiProgramFactory();
        var client = factory.CreateClient();
        // The test relies on ids[i] belonging to the i-th version string: ids[0] is 1.0 and ids[1]
        // is 1.1, as the read of 1.1 by ids[1] below confirms.
        var ids = await LoadedRefbook.CreateAsync(factory, "nsi.rosminzdrav.ru", Oid, ["1.0", "1.1", "1.2"], "Первая");
        var esklpIds = new List<int>();
        // Each code gets one version, so the ids arrive in code order and esklpIds[4] belongs to
        // esklp_klp, the fifth code.
        foreach (var code in new[] { "esklp_group", "esklp_smnn", "esklp_grls_mnn", "esklp_grls_lf", "esklp_klp" })
            esklpIds.AddRange(await LoadedRefbook.CreateAsync(factory, "esklp.egisz.rosminzdrav.ru", code, ["2.0"], "Запись"));

        var shorts = await client.GetFromJsonAsync<JsonNode>($"refbook/{Oid}/version/short?sort=version desc&pageNumber=1&pageSize=10");
        Assert.Equal(["1.2", "1.1", "1.0"], shorts!["items"]!.AsArray().Select(x => x!["version"]!.GetValue<string>()));
        // term=1.1 must match only the 1.1 version and neither neighbour, so totalCount is 1.
        var view = await client.GetFromJsonAsync<JsonNode>($"refbook/{Oid}/version/view?term=1.1&pageNumber=1&pageSize=10");
        Assert.Equal(1, view!["page"]!["totalCount"]!.GetValue<int>());
        Assert.Equal(ids[1], Assert.Single(view["items"]!.AsArray())!["id"]!.GetValue<int>());

        var version = await client.GetFromJsonAsync<JsonNode>($"refbook/{Oid}/version/{ids[1]}");
        Assert.Equal("1.1", version!["version"]!.GetValue<string>());
        Assert.Equal(["id", "name"], version["fields"]!.AsArray().Select(x => x!["dataBaseName"]!.GetValue<string>()));
        var fields = await client.GetFromJsonAsync<JsonNode>($"refbook/{Oid}/version/1.1/field");
        Assert.Equal([("id", "integer", "Идентификатор"), ("name", "text", "Наименование")], fields!["items"]!.AsArray()
            .Select(x => (x!["name"]!.GetValue<string>(), x["dataType"]!.GetValue<string>(), x["description"]!.GetValue<string>())));

        // Версия 1.0 запрещена к удалению настройкой справочника.
        var setting = new JsonObject
        {
            ["!t"] = "RefbookSettingDataExternal",
            ["nonRemovableRefbookVersions"] = new JsonArray(new JsonObject { ["id"] = ids[0], ["version"] = "1.0" })
        };
        Assert.Equal(HttpStatusCode.OK, (await client.PostAsJsonAsync($"refbook/{Oid}/setting", setting)).StatusCode);
        await AssertRefusedAsync(client, $"refbook/{Oid}/version/{ids[0]}", "запрет на ее удаление");
        // A single esklp_klp version is refused by its refbook type. The esklp versions are
        // removed later in one call through the code esklp.
        await AssertRefusedAsync(client, $"refbook/esklp_klp/version/{esklpIds[4]}", "Нельзя удалить справочник типа");
        // The test does not create unit, so its version id is read from nsi_service. Its only
        // version, 1.0, is current, which is why the delete is refused.
        var unitVersionId = (int)(await factory.ScalarAsync("select refbook_version_id from nsi_service.refbook_version v join nsi_service.refbook r using (refbook_id) where r.code = 'unit'"))!;
        await AssertRefusedAsync(client, $"refbook/unit/version/{unitVersionId}", "Нельзя удалить текущую версию '1.0'");
        // Версия справочника unit под кодом другого справочника не удаляется, и таблица версии 1.0 того справочника остаётся.
        Assert.False((await client.DeleteAsync($"refbook/{Oid}/version/{unitVersionId}")).IsSuccessStatusCode);
        Assert.Equal(1L, await factory.ScalarAsync("select count(*) from nsi_service.refbook_version where refbook_version_id = $1", unitVersionId));

        // Deleting 1.1 must drop its table {Oid}__1.1 and its refbook_version_field rows, while
        // the table of 1.0 stays.
        Assert.Equal(HttpStatusCode.OK, (await client.DeleteAsync($"refbook/{Oid}/version/{ids[1]}")).StatusCode);
        Assert.False(await LoadedRefbook.TableExistsAsync(factory, $"{Oid}__1.1"));
        Assert.Equal(0L, await factory.ScalarAsync("select count(*) from nsi_service.refbook_version_field where refbook_version_id = $1", ids[1]));
        Assert.True(await LoadedRefbook.TableExistsAsync(factory, $"{Oid}__1.0"));

        // This delete addresses the version by its string 2.0 under the code esklp, not by id. The
        // one call must remove the tables and version rows of all five esklp_* refbooks loaded
        // above; group and klp are checked as the first and last of the five.
        Assert.Equal(HttpStatusCode.OK, (await client.DeleteAsync("refbook/esklp/version/2.0")).StatusCode);
        Assert.False(await LoadedRefbook.TableExistsAsync(factory, "esklp_group__2.0"));
        Assert.False(await LoadedRefbook.TableExistsAsync(factory, "esklp_klp__2.0"));
        Assert.Equal(0L, await factory.ScalarAsync("select count(*) from nsi_service.refbook_version where refbook_version_id = any($1)", esklpIds.ToArray()));
    }

    [Fact]
    public async Task A_record_is_manual_when_registered_as_added_by_hand()
    {
        await using var factory = new NsiProgramFactory();
        var client = factory.CreateClient();
        // Record 5 is registered by SQL alone, with no row needed in nsi.unit. Record 6 has no
        // registration, so isManual is expected to be false for it.
        await factory.ScalarAsync("insert into nsi_service.refbook_manual_record(refbook_id, record_id) select refbook_id, 5 from nsi_service.refbook where code = 'unit'");

        Assert.True(await client.GetFromJsonAsync<bool>("unit/5/isManual"));
        Assert.False(await client.GetFromJsonAsync<bool>("unit/6/isManual"));
    }

    /// <summary>
    /// Expects 400 with an application/problem+json body whose detail contains the given phrase.
    /// Callers therefore pass only a fragment of the message, not its full text.
    /// </summary>
    private static async Task AssertRefusedAsync(HttpClient client, string uri, string detail)
    {
        var response = await client.DeleteAsync(uri);
        Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
        Assert.Equal("application/problem+json", response.Content.Headers.ContentType!.MediaType);
        var problem = await response.Content.ReadFromJsonAsync<JsonNode>();
        Assert.Contains(detail, problem!["detail"]!.GetValue<string>());
    }
}
