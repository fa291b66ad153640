using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using Sytadex.Nsi.Tests.Infrastructure;

namespace Sytadex.Nsi.Tests.Records;

/// <summary>005's business controllers: bids for new counterparties and nomenclature, firms and FRNSI views.</summary>
public class BidApiTests(NsiProgramFactory factory) : IClassFixture<NsiProgramFactory>
{
    private const string Author = "11111111-1111-1111-1111-111111111111";

    private readonly HttpClient _client = factory.CreateClient();

    [Fact]
    public async Task Counterparty_bid_is_rejected_sent_again_and_handled_by_a_counterparty()
    {
        var states = await StatesAsync();
        var save = new { name = "ООО Фарм", bid = Bid(states["SendToHandle"], "77", "ГБУЗ 1") };
        var id = await _client.PostIdAsync("counterpartyBid", save);
        await _client.SendJsonAsync(HttpMethod.Put, $"counterpartyBid/{id}", save with { name = "ООО Фарм+" });

        await _client.SendJsonAsync(HttpMethod.Post, $"counterpartyBid/{id}/reject", new { stateId = states["Rejected"], comment = new { authorId = Author, message = "нет ОГРН" } });
        var listed = (await _client.GetJsonAsync($"counterpartyBid?pageNumber=1&pageSize=10&regionCode=77&stateId={states["Rejected"]}"))["items"]![0]!;
        Assert.Equal(("ООО Фарм+", "нет ОГРН"), ((string?)listed["name"], (string?)listed["bid"]!["lastComment"]!["message"]));

        await _client.SendJsonAsync(HttpMethod.Post, $"counterpartyBid/{id}/sendToHandle");
        Assert.Equal("SendToHandle", await StateOfAsync($"counterpartyBid/{id}"));

        // A counterparty created for the bid handles it.
        var created = await _client.PostIdAsync("counterparty", new { code = "c1", name = "Фарм", inn = "7700000001", counterpartyBidId = id });
        Assert.Equal("Handled", await StateOfAsync($"counterpartyBid/{id}"));
        Assert.Equal(created, (int?)(await _client.GetJsonAsync($"counterpartyBid/{id}"))["counterpartyId"]);
        Assert.Equal(new[] { "Фарм" }, (await _client.GetJsonAsync("counterparty/view?pageNumber=1&pageSize=10&inn=7700")).Items());

        await _client.SendJsonAsync(HttpMethod.Post, $"counterpartyBid/{id}/cancelHandle");
        Assert.Null((int?)(await _client.GetJsonAsync($"counterpartyBid/{id}"))["counterpartyId"]);
        await _client.SendJsonAsync(HttpMethod.Post, $"counterpartyBid/{id}/handleRegionCounterparty", new { counterpartyId = created });
        Assert.Equal("Handled", await StateOfAsync($"counterpartyBid/{id}"));

        await _client.SendJsonAsync(HttpMethod.Delete, $"counterpartyBid/{id}");
        Assert.Equal(HttpStatusCode.NoContent, (await _client.GetAsync($"counterpartyBid/{id}")).StatusCode);
    }

    [Fact]
    public async Task Nomenclature_bid_keeps_a_certificate_file_and_is_handled_from_esklp_or_region_nomenclature()
    {
        const string klpCode = "21.20.10.111-000001-1-00001-0000000000001";
        await factory.ScalarAsync("insert into nsi.klp(code, name, doze_count, lf_count, is_dosed, is_znvlp, is_narcotic) values ($1, 'Аспирин таб. 500 мг', 10, 1, true, true, false)", klpCode);
        var states = await StatesAsync();
        object Save(string name) => new { name, dozeCount = 10, lfCount = 1, spoon = 0, bid = Bid(states["SendToHandle"], "50", "ГБУЗ 2") };
        var first = await _client.PostIdAsync("nomenclatureBid", Save("Аспирин"));
        var second = await _client.PostIdAsync("nomenclatureBid", Save("Аспирин 500"));
        await _client.SendJsonAsync(HttpMethod.Put, $"nomenclatureBid/{first}", Save("Аспирин таб."));

        var file = new MultipartFormDataContent { { new ByteArrayContent(Encoding.UTF8.GetBytes("ЛП-000001")), "regCert", "cert.txt" } };
        Assert.True((await _client.PutAsync($"nomenclatureBid/{first}/registrationCertificateFile", file)).IsSuccessStatusCode);
        var certificate = await _client.GetAsync($"nomenclatureBid/{first}/registrationCertificateFile");
        Assert.Equal(("text/plain", "cert.txt", "ЛП-000001"), (certificate.Content.Headers.ContentType!.MediaType, certificate.Content.Headers.ContentDisposition!.FileName, await certificate.Content.ReadAsStringAsync()));
        await _client.SendJsonAsync(HttpMethod.Delete, $"nomenclatureBid/{first}/registrationCertificateFile");
        Assert.Equal("", await _client.GetStringAsync($"nomenclatureBid/{first}/registrationCertificateFile"));

        await _client.SendJsonAsync(HttpMethod.Post, $"nomenclatureBid/{first}/reject", new { stateId = states["Rejected"], comment = new { authorId = Author, message = "" } });
        Assert.Equal("Rejected", await StateOfAsync($"nomenclatureBid/{first}"));
        await _client.SendJsonAsync(HttpMethod.Post, $"nomenclatureBid/{first}/sendToHandle");

        // The first ESKLP handling makes a nomenclature from the KLP record, the next one reuses it.
        foreach (var id in new[] { first, second })
            await _client.SendJsonAsync(HttpMethod.Post, $"nomenclatureBid/{id}/handleEsklpNomenclature", new { klpCode });
        var handled = await _client.GetJsonAsync($"nomenclatureBid/{first}");
        Assert.Equal(("Handled", "Аспирин таб. 500 мг"), ((string?)handled["bid"]!["bidState"]!["code"], (string?)handled["nomenclature"]!["name"]));
        Assert.Equal((int?)handled["nomenclatureId"], (int?)(await _client.GetJsonAsync($"nomenclatureBid/{second}"))["nomenclatureId"]);
        Assert.Equal(1L, await factory.ScalarAsync("select count(*) from nsi.nomenclature where klp_code = $1", klpCode));

        await _client.SendJsonAsync(HttpMethod.Post, $"nomenclatureBid/{second}/cancelHandle");
        Assert.Equal("SendToHandle", await StateOfAsync($"nomenclatureBid/{second}"));
        var regional = await _client.PostIdAsync("nomenclature", new { name = "Аспирин рег.", dozeCount = 10, lfCount = 1, nomenclatureBidId = second });
        Assert.Equal(regional, (int?)(await _client.GetJsonAsync($"nomenclatureBid/{second}"))["nomenclatureId"]);
        await _client.SendJsonAsync(HttpMethod.Post, $"nomenclatureBid/{first}/cancelHandle");
        await _client.SendJsonAsync(HttpMethod.Post, $"nomenclatureBid/{first}/handleRegionNomenclature", new { nomenclatureId = regional });
        Assert.Equal(regional, (int?)(await _client.GetJsonAsync($"nomenclatureBid/{first}"))["nomenclatureId"]);
        Assert.Contains("Аспирин таб.", (await _client.GetJsonAsync("nomenclatureBid?pageNumber=1&pageSize=10&regionCode=50")).Items());

        await _client.SendJsonAsync(HttpMethod.Delete, $"nomenclatureBid/{first}");
        Assert.Equal(HttpStatusCode.NoContent, (await _client.GetAsync($"nomenclatureBid/{first}")).StatusCode);
    }

    [Fact]
    public async Task Bids_carry_comments_and_list_their_regions_organisations_and_states()
    {
        var states = await StatesAsync();
        var id = await _client.PostIdAsync("counterpartyBid", new { name = "ИП Петров", bid = Bid(states["SendToHandle"], "63", "Клиника Самара") });
        var bidId = (int)(await _client.GetJsonAsync($"counterpartyBid/{id}"))["bidId"]!;

        var comment = await _client.PostIdAsync($"bid/{bidId}/comments", new { bidId, authorId = Author, authorFullName = "Петров", message = "Прошу добавить" });
        await _client.SendJsonAsync(HttpMethod.Put, $"bid/{bidId}/comments/{comment}", new { bidId, authorId = Author, authorFullName = "Петров", message = "Прошу добавить ИП" });
        Assert.Equal(new[] { "Прошу добавить ИП" }, (await _client.GetJsonAsync($"bid/{bidId}/comments?pageNumber=1&pageSize=10")).Items("message"));

        Assert.Contains("63", (await _client.GetJsonAsync("bid/regionCodes")).AsArray().Select(x => (string?)x));
        Assert.Equal(new[] { "Клиника Самара" }, (await _client.GetJsonAsync("bid/organizations?pageNumber=1&pageSize=10&term=самар"))["items"]!.AsArray().Select(x => (string?)x));
        await _client.PostIdAsync("counterpartyBid", new { name = "ИП Сидоров", bid = Bid(states["SendToHandle"], "63", "Клиника Тольятти") });
        Assert.Equal(new[] { "Клиника Тольятти", "Клиника Самара" }, (await _client.GetJsonAsync("bid/organizations?pageNumber=1&pageSize=10&term=клиника&sort=name desc"))["items"]!.AsArray().Select(x => (string?)x));
        Assert.Equal(2, (await _client.GetJsonAsync("bid/organizations?pageNumber=1&pageSize=10&term=клиника&sort=id"))["items"]!.AsArray().Count);
        Assert.Equal(new[] { "Handled" }, (await _client.GetJsonAsync("bidState?pageNumber=1&pageSize=10&term=обработана")).Items("code"));
    }

    [Fact]
    public async Task Firms_are_the_distinct_producers_packers_and_owners_of_nomenclature()
    {
        await factory.ScalarAsync(@"insert into nsi.nomenclature(code, name, active_lf_count, doze_count, lf_count, is_gnvlp, is_extemp, spoon,
            producer_name, producer_country_name, packer_name, packer_country_name, owner_name, owner_country_name)
            values ('F1', 'Аспирин', 1, 1, 1, false, false, 0, ' Байер ', 'Германия', 'Фармпак', 'Россия', 'Байер', 'Германия')");

        var firms = (await _client.GetJsonAsync("firm?pageNumber=1&pageSize=10&sort=name")).Items().ToList();
        Assert.Equal(1, firms.Count(x => x == "Байер"));
        Assert.Contains("Фармпак", firms);
        Assert.Equal(new[] { "Байер" }, (await _client.GetJsonAsync("firm?pageNumber=1&pageSize=10&countryName=герм")).Items());
    }

    [Theory]
    [InlineData("1.2.643.5.1.13.13.11.1002", "id integer, name text", "(1, 'Врач'), (2, 'Медсестра')", "id=2", "Медсестра")]
    [InlineData("1.2.643.5.1.13.13.99.2.540", "id integer, klp_code text, name text", "(1, 'K1', 'Аспирин'), (2, 'K2', 'Анальгин')", "klpCode=k2", "Анальгин")]
    [InlineData("1.2.643.5.1.13.13.99.2.602", "id integer, name text", "(1, 'Терапевт'), (2, 'Хирург')", "name=хирург", "Хирург")]
    [InlineData("1.2.643.5.1.13.13.99.2.603", "id integer, code text, name text", "(1, 'A1', 'Бинт'), (2, 'B2', 'Шприц')", "code=b", "Шприц")]
    [InlineData("1.2.643.5.1.13.13.99.2.604", "id integer, ktru_code text, name text", "(1, '32.50.13.110-00001', 'Шприц'), (2, '32.50.50.000-00002', 'Перчатки')", "ktruCode=50.13", "Шприц")]
    public async Task Frnsi_views_filter_a_downloaded_version_table(string oid, string columns, string rows, string filter, string found)
    {
        // As the FRNSI loader leaves it: the refbook, its version row and the table nsi."<oid>__<version>".
        await factory.ScalarAsync("insert into nsi_service.refbook(code, name, refbook_type_id) select $1, 'ФРНСИ', refbook_type_id from nsi_service.refbook_type where name = 'nsi.rosminzdrav.ru'", oid);
        await factory.ScalarAsync("insert into nsi_service.refbook_version(refbook_id, major, minor, ts_create) select refbook_id, 1, 0, localtimestamp from nsi_service.refbook where code = $1", oid);
        await factory.ScalarAsync($"create table nsi.\"{oid}__1.0\"({columns}); insert into nsi.\"{oid}__1.0\" values {rows}");

        var page = await _client.GetJsonAsync($"refbook/{oid}/version/1.0/data/view?pageNumber=1&pageSize=10&{filter}");

        Assert.Equal(new[] { found }, page.Items());
    }

    private static object Bid(int stateId, string region, string organization) =>
        new { authorId = Author, authorFullName = "Иванов", authorOrganizationName = organization, bidStateId = stateId, regionCode = region };

    private async Task<Dictionary<string, int>> StatesAsync()
    {
        var states = await _client.GetJsonAsync("bidState?pageNumber=1&pageSize=10");
        return states["items"]!.AsArray().ToDictionary(x => (string)x!["code"]!, x => (int)x!["id"]!);
    }

    private async Task<string?> StateOfAsync(string url) => (string?)(await _client.GetJsonAsync(url))["bid"]!["bidState"]!["code"];
}
