/*
 * Creates a loaded refbook with versions 1.0 and 1.1, then lists refbooks by type, term and
 * several codes with sorting and paging. It deletes that refbook and checks its data tables are
 * dropped and a second delete answers 404. It then queues a release of the mis refbook unit, polls
 * nsi_service.queue_task until the task leaves its early states, and checks that the old table,
 * publication time, field list and meta rows are as expected.
 */
using System.Net;
using System.Net.Http.Json;
using System.Text.Json.Nodes;
using Sytadex.Nsi.Tests.Infrastructure;

namespace Sytadex.Nsi.Tests.Refbook;

public class RefbookCatalogueTests
{
    [Fact]
    public async Task Refbooks_are_listed_by_type_term_and_codes_deleted_with_their_tables_and_a_mis_one_released()
    {
        await using var factory = new NsiProgramFactory();
        var client = factory.CreateClient();
        const string oid = "1.2.643.5.1.13.13.11.1040";
        await LoadedRefbook.CreateAsync(factory, "nsi.rosminzdrav.ru", oid, ["1.0", "1.1"], "Первая");
        // The frnsi_refbook row links the loaded refbook to nsi_service.refbook by its id.
        await factory.ScalarAsync("insert into nsi_service.frnsi_refbook(refbook_id, codes) select refbook_id, 'OID' from nsi_service.refbook where code = $1", oid);

        var page = await client.GetFromJsonAsync<JsonNode>("refbook/view?typeName=mis&term=ЕДИНИЦ&pageNumber=1&pageSize=10");
        Assert.Equal("unit", Assert.Single(page!["items"]!.AsArray())!["code"]!.GetValue<string>());
        // Three codes match, sorted descending as unit, trn, then the oid, whose leading digit
        // sorts before letters. Page 2 with size 2 therefore holds only the oid, while totalCount
        // still counts all 3.
        page = await client.GetFromJsonAsync<JsonNode>($"refbook/view?codes={oid}&codes=unit&codes=trn&sort=code desc&pageNumber=2&pageSize=2");
        Assert.Equal(3, page!["page"]!["totalCount"]!.GetValue<int>());
        var last = Assert.Single(page["items"]!.AsArray())!;
        // lastVersion reports the higher of the two versions created, 1.1.
        Assert.Equal((oid, "1.1"), (last["code"]!.GetValue<string>(), last["lastVersion"]!.GetValue<string>()));

        Assert.Equal(HttpStatusCode.OK, (await client.DeleteAsync($"refbook/{oid}")).StatusCode);
        Assert.Equal(0L, await factory.ScalarAsync("select count(*) from nsi_service.refbook where code = $1", oid));
        // The delete drops every version table along with the catalogue rows.
        Assert.False(await LoadedRefbook.TableExistsAsync(factory, $"{oid}__1.0"));
        Assert.False(await LoadedRefbook.TableExistsAsync(factory, $"{oid}__1.1"));
        Assert.Equal(HttpStatusCode.NotFound, (await client.DeleteAsync($"refbook/{oid}")).StatusCode);

        // Выпуск версии 1.1 справочника МИС с сохранением таблицы версии 1.0.
        await factory.ScalarAsync("insert into nsi.unit(code, name, full_name, print_name, measurement) values ('796', 'штука', 'штука', 'шт', 'count')");
        await factory.ScalarAsync("insert into nsi_service.refbook_version_meta(refbook_version_id, type, value) select refbook_version_id, 'note', 'заметка'::bytea from nsi_service.refbook_version v join nsi_service.refbook r using (refbook_id) where r.code = 'unit'");
        var response = await client.PostAsJsonAsync("refbook/unit/queueRelease", new { isSavePreviousVersion = true });
        Assert.True(response.IsSuccessStatusCode, await response.Content.ReadAsStringAsync());
        var guid = await response.Content.ReadFromJsonAsync<Guid>();
        var deadline = DateTime.UtcNow.AddSeconds(60);
        object? state;
        // The loop polls every 200 ms for up to 60 seconds until the task's state exceeds 1. state
        // stays null if the deadline passes first.
        while ((state = await factory.ScalarAsync("select state from nsi_service.queue_task where queue_task_guid = $1 and state > 1", guid)) is null
               && DateTime.UtcNow < deadline)
            await Task.Delay(200);
        // The test expects the finished task to be in state 2.
        Assert.Equal(2, state);
        // Because isSavePreviousVersion was true, the 1.0 table survives the release and holds the
        // row added to nsi.unit before it.
        Assert.Equal("штука", await factory.ScalarAsync("select name from nsi.\"unit__1.0\" where code = '796'"));
        Assert.NotNull(await factory.ScalarAsync("select ts_publish from nsi_service.refbook_version v join nsi_service.refbook r using (refbook_id) where r.code = 'unit' and minor = 0"));
        var fieldsBySql = "select string_agg(f.name, ',' order by f.refbook_version_field_id) from nsi_service.refbook_version_field f join nsi_service.refbook_version v using (refbook_version_id) join nsi_service.refbook r using (refbook_id) where r.code = 'unit' and v.minor = $1";
        // Field names are joined in field id order, so version 1.1 must repeat 1.0's fields in the
        // same order.
        Assert.Equal(await factory.ScalarAsync(fieldsBySql, 0), await factory.ScalarAsync(fieldsBySql, 1));
        Assert.Contains("unit_guid", (string)(await factory.ScalarAsync(fieldsBySql, 1))!);
        // The meta row added to the earlier version is carried over to version 1.1.
        Assert.Equal("note", await factory.ScalarAsync("select m.type from nsi_service.refbook_version_meta m join nsi_service.refbook_version v using (refbook_version_id) join nsi_service.refbook r using (refbook_id) where r.code = 'unit' and v.minor = 1"));
    }
}
