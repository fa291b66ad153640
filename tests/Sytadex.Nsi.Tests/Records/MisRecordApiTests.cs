/*
 * Exercises the record API over HTTP for generic refbooks such as country and unit, and for
 * families with their own services (mnn, lf, trn, nomenclature, ath, ntfr, the param family and
 * the seeded list families). xUnit gives every test in the class the same NsiProgramFactory
 * through IClassFixture, so they share one program and one database. Records written by one test
 * stay visible to the others, which is why assertions narrow their lists with terms, codes or ids
 * that only that test uses. Some tests seed rows with raw SQL through factory.ScalarAsync and then
 * read them back through the API.
 */
using System.Net;
using System.Net.Http.Json;
using Sytadex.Nsi.Tests.Infrastructure;

namespace Sytadex.Nsi.Tests.Records;

/// <summary>The record API mapped at start for every mis refbook, generic and 005's own families.</summary>
public class MisRecordApiTests(NsiProgramFactory factory) : IClassFixture<NsiProgramFactory>
{
    /// <summary>
    /// One client from the shared factory serves every test in the class.
    /// </summary>
    private readonly HttpClient _client = factory.CreateClient();

    [Fact]
    public async Task Generic_record_api_pages_sorts_filters_writes_and_deletes_records()
    {
        var russia = await _client.PostIdAsync("country", new { code = "643", name = "Россия", begin = "2000-01-01", end = "2222-01-01" });
        var belarus = await _client.PostIdAsync("country", new { code = "112", name = "Беларусь", begin = "2000-01-01", end = "2222-01-01" });

        // The term "р" matches both names, although Россия holds only an upper-case Р, so
        // totalCount 2 shows the match ignores case. Sorting by name descending puts Россия before
        // Беларусь, so a page size of 1 leaves only Россия on page 1.
        var page = await _client.GetJsonAsync("country/view?pageNumber=1&pageSize=1&sort=name desc&term=р");
        Assert.Equal(new[] { "Россия" }, page.Items());
        Assert.Equal(2, (int)page["page"]!["totalCount"]!);
        // The plain list endpoint filters on an exact code, so 112 returns Беларусь alone.
        Assert.Equal(new[] { "Беларусь" }, (await _client.GetJsonAsync("country?pageNumber=1&pageSize=10&code=112")).Items());

        await _client.SendJsonAsync(HttpMethod.Put, $"country/{russia}", new { code = "643", name = "РФ", begin = "2000-01-01", end = "2222-01-01" });
        var record = await _client.GetJsonAsync($"country/{russia}");
        // A PUT replaces the name, and begin comes back as a date-only string in the same form it
        // was sent.
        Assert.Equal(("РФ", "2000-01-01"), ((string?)record["name"], (string?)record["begin"]));

        await _client.SendJsonAsync(HttpMethod.Delete, $"country/{belarus}");
        // The short list exposes code, so after the delete only 643 remains among the countries
        // this class creates.
        Assert.Equal(new[] { "643" }, (await _client.GetJsonAsync("country/short?pageNumber=1&pageSize=10")).Items("code"));

        // A view request without pageNumber is rejected with 400 rather than falling back to a
        // default page.
        Assert.Equal(HttpStatusCode.BadRequest, (await _client.GetAsync("country/view?pageSize=10")).StatusCode);
        // unit's columns are NOT NULL as its entity requires, so its save model marks them [Required].
        var missing = await _client.PostAsJsonAsync("unit", new { name = "шт", fullName = "штука", printName = "шт", measurement = "Количество" });
        Assert.Equal(HttpStatusCode.BadRequest, missing.StatusCode);
        // The validation answer names the missing field, here code.
        Assert.Contains("code", await missing.Content.ReadAsStringAsync());
    }

    /// <summary>
    /// The codes sent ("свой") are not kept. The first record gets 10001 and the second 10002, so
    /// each new record is numbered one past the code given to the one before.
    /// </summary>
    [Theory]
    [InlineData("mnn")]
    [InlineData("lf")]
    [InlineData("trn")]
    [InlineData("nomenclature")]
    public async Task Own_services_number_new_records_after_the_largest_numeric_code(string path)
    {
        var first = await _client.PostIdAsync(path, new { code = "свой", name = "Первая" });
        var second = await _client.PostIdAsync(path, new { code = "свой", name = "Вторая" });

        Assert.Equal("10001", (string?)(await _client.GetJsonAsync($"{path}/{first}"))["code"]);
        Assert.Equal("10002", (string?)(await _client.GetJsonAsync($"{path}/{second}"))["code"]);
        // The term "втор" matches only Вторая, by name and regardless of case.
        Assert.Equal(new[] { "Вторая" }, (await _client.GetJsonAsync($"{path}/view?pageNumber=1&pageSize=10&term=втор")).Items());
    }

    [Fact]
    public async Task Changing_a_missing_record_fails_and_writes_nothing()
    {
        // No lf record has id 999999, so the PUT has nothing to update.
        var put = await _client.PutAsJsonAsync("lf/999999", new { code = "1", name = "Мазь" });

        Assert.False(put.IsSuccessStatusCode);
        // The failed PUT must not have inserted a record instead, so nothing named Мазь can be
        // found.
        Assert.Empty((await _client.GetJsonAsync("lf/view?pageNumber=1&pageSize=10&term=мазь")).Items());
    }

    [Theory]
    [InlineData("ath", "athParentId", "athParent")]
    [InlineData("ntfr", "ntfrParentId", "ntfrParent")]
    public async Task A_child_record_keeps_its_parents_code(string path, string parentId, string parent)
    {
        var root = await _client.PostIdAsync(path, new { code = "A", name = "Пищеварительный тракт" });
        // A Dictionary is used because the parent key's name differs by family and comes from the
        // theory data.
        var child = await _client.PostIdAsync(path, new Dictionary<string, object> { ["code"] = "A01", ["name"] = "Стоматология", [parentId] = root });

        var record = await _client.GetJsonAsync($"{path}/{child}");
        // The child carries its parent's code both as parentCode and inside the nested parent
        // object.
        Assert.Equal(("A", "A"), ((string?)record["parentCode"], (string?)record[parent]!["code"]));
        // The term "A01" finds the child by its code, which shows the view term also searches
        // codes.
        Assert.Equal(new[] { "Стоматология" }, (await _client.GetJsonAsync($"{path}/view?pageNumber=1&pageSize=10&term=A01")).Items());

        await _client.SendJsonAsync(HttpMethod.Delete, $"{path}/{child}");
        Assert.Empty((await _client.GetJsonAsync($"{path}/view?pageNumber=1&pageSize=10&term=A01")).Items());
    }

    /// <summary>
    /// Each case seeds two rows by SQL, then requests a view or short list that should keep the
    /// first row and drop the second. The last argument names the field to read, which defaults to
    /// name, and rznGnvlp reads trnName. The unit case shows that unitType=Weight keeps the row
    /// measured in Масса and drops the one measured in Объем.
    /// </summary>
    [Theory]
    [InlineData("insert into nsi.klp(code, name, doze_count, lf_count, is_dosed, is_znvlp, is_narcotic, manufacturer_name) values ('K1', 'Аспирин', 1, 1, true, false, false, 'Байер'), ('K2', 'Анальгин', 1, 1, true, false, false, 'Фармстандарт')",
        "klp/view?producerName=байер", "Аспирин", "Анальгин")]
    [InlineData("insert into nsi.okato(name, okato_code, level, subject_code) values ('Москва', '45000000000', 1, '45'), ('Санкт-Петербург', '40000000000', 1, '40')",
        "okato/view?subjectCode=45", "Москва", "Санкт-Петербург")]
    [InlineData("insert into nsi.rzn_gnvlp(code, trn_name, mnn_name) values ('R1', 'Кардиомагнил', 'Ацетилсалициловая кислота'), ('R2', 'Но-шпа', 'Дротаверин')",
        "rznGnvlp/view?term=ацетил", "Кардиомагнил", "Но-шпа", "trnName")]
    [InlineData("insert into nsi.rzn_vendor(code, name, inn) values ('V1', 'Байер', '7704000001'), ('V2', 'Фармстандарт', '5000000002')",
        "rznVendor/short?term=7704", "Байер", "Фармстандарт")]
    [InlineData("insert into nsi.unit(code, name, full_name, print_name, measurement) values ('163', 'г', 'грамм', 'г', 'Масса'), ('112', 'л', 'литр', 'л', 'Объем')",
        "unit/view?unitType=Weight", "г", "л")]
    [InlineData("insert into nsi.src_doc_type(name, domain_code, data_table_code, data_table_column_code) values ('Единица', 'nsi', 'unit', 'unit_guid'), ('Страна', 'nsi', 'country', 'country_guid')",
        "srcDocType/short?dataTableCode=unit", "Единица", "Страна")]
    public async Task Own_list_views_filter_by_their_familys_criteria(string seed, string url, string found, string left, string field = "name")
    {
        await factory.ScalarAsync(seed);

        // Every URL already has a query string, so the paging parameters are appended with &.
        var names = (await _client.GetJsonAsync($"{url}&pageNumber=1&pageSize=10")).Items(field).ToList();

        Assert.Contains(found, names);
        Assert.DoesNotContain(left, names);
    }

    [Fact]
    public async Task Param_family_keeps_codes_unique_groups_params_and_resolves_option_references()
    {
        await factory.ScalarAsync("insert into nsi.nsi_data_type(code, name) values ('num', 'Число')");
        await factory.ScalarAsync("insert into nsi.param_type(code, name) values ('q', 'Вопрос')");
        await factory.ScalarAsync("insert into nsi.unit(code, name, full_name, print_name, measurement) values ('b', 'уд/мин', 'удары в минуту', 'уд/мин', 'Частота')");
        // The seeded ids are read back by SQL because the rows were not created through the API.
        var unit = (int)(await factory.ScalarAsync("select unit_id from nsi.unit where code = 'b'"))!;
        var dataType = (int)(await factory.ScalarAsync("select nsi_data_type_id from nsi.nsi_data_type"))!;
        var paramType = (int)(await factory.ScalarAsync("select param_type_id from nsi.param_type"))!;

        var vital = await _client.PostIdAsync("vitalParam", new { code = "hr", name = "ЧСС", anatomicalLocalization = "-", dimension = "-", method = "-", unitId = unit, begin = "1900-01-01", end = "2222-01-01" });
        // The record returns its referenced unit as a nested object, resolved from unitId.
        Assert.Equal("уд/мин", (string?)(await _client.GetJsonAsync($"vitalParam/{vital}"))["unit"]!["name"]);

        var pulse = new { code = "pulse", name = "Пульс", nsiDataTypeId = dataType, paramTypeId = paramType, vitalParamId = vital, begin = "1900-01-01", end = "2222-01-01" };
        var param = await _client.PostIdAsync("param", pulse);
        // A second post with the same code fails, so codes within param must be unique.
        Assert.False((await _client.PostAsJsonAsync("param", pulse)).IsSuccessStatusCode);
        Assert.Equal("ЧСС", (string?)(await _client.GetJsonAsync($"param/{param}"))["vitalParam"]!["name"]);

        var group = await _client.PostIdAsync("paramGroup", new { code = "exam", name = "Осмотр", isDisplayable = true, begin = "1900-01-01", end = "2222-01-01" });
        var content = await _client.PostIdAsync("paramGroupContent", new { paramId = param, paramGroupId = group, sortOrder = 1 });
        // A table with neither code nor name: its short list answers the id and guid.
        Assert.Equal(content, (int)(await _client.GetJsonAsync("paramGroupContent/short?pageNumber=1&pageSize=10"))["items"]![0]!["id"]!);
        // The param view filters by group through the paramGroupContent link rows.
        Assert.Equal(new[] { "Пульс" }, (await _client.GetJsonAsync($"param/view?pageNumber=1&pageSize=10&paramGroupId={group}")).Items());
        // The content view exposes the linked parameter's code as paramCode.
        Assert.Equal(new[] { "pulse" }, (await _client.GetJsonAsync($"paramGroupContent/view?pageNumber=1&pageSize=10&paramGroupId={group}")).Items("paramCode"));

        await _client.PostIdAsync("paramOption", new { code = "norm", name = "Норма", score = 1, paramId = param, begin = "1900-01-01", end = "2222-01-01" });
        Assert.Equal(new[] { "Норма" }, (await _client.GetJsonAsync($"paramOption/view?pageNumber=1&pageSize=10&paramId={param}")).Items());

        // An option may point at a record of another refbook through the document type naming its table.
        var docType = await _client.PostIdAsync("srcDocType", new { name = "Единица", domainCode = "nsi", dataTableCode = "unit", dataTableColumnCode = "unit_guid", begin = "1900-01-01", end = "2222-01-01" });
        var docTypeGuid = (string?)(await _client.GetJsonAsync($"srcDocType/{docType}"))["guid"];
        // The record endpoint also accepts a guid in place of the id and resolves it to the same
        // record.
        Assert.Equal(docType, (int)(await _client.GetJsonAsync($"srcDocType/{docTypeGuid}"))["id"]!);
        var unitGuid = await factory.ScalarAsync("select unit_guid from nsi.unit where unit_id = $1", unit);
        // The document type's dataTableCode (unit) and dataTableColumnCode (unit_guid) select the
        // table and key column. The unit's guid then selects the row, whose code b is returned.
        Assert.Equal("b", (string?)(await _client.GetJsonAsync($"paramOption/value/{docTypeGuid}/{unitGuid}"))["code"]);

        await _client.SendJsonAsync(HttpMethod.Delete, $"paramGroup/{group}");
        // Deleting the group removes its content rows as well.
        Assert.Equal(0L, await factory.ScalarAsync("select count(*) from nsi.param_group_content"));
    }
}
