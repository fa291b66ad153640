/*
 * Runs the public misRefbook catalogue against rows seeded by SQL, using a factory created and
 * disposed inside the test. It searches refbooks by term and code, reads trn's version list,
 * version record and field list, then pages its data and downloads the full data as a zip of JSON.
 */
using System.IO.Compression;
using System.Net.Http.Json;
using System.Text.Json.Nodes;
using Sytadex.Nsi.Tests.Infrastructure;

namespace Sytadex.Nsi.Tests.Refbook;

public class MisRefbookCatalogueTests
{
    [Fact]
    public async Task The_public_catalogue_offers_mis_refbooks_their_versions_fields_and_data()
    {
        await using var factory = new NsiProgramFactory();
        var client = factory.CreateClient();
        var formGuid = Guid.NewGuid();
        await factory.ScalarAsync("insert into nsi.recipe_form(recipe_form_guid, code, name) values ($1, '107', 'Форма 107')", formGuid);
        await factory.ScalarAsync("insert into nsi.trn(code, name, recipe_form_id) select 'T1', 'Аспирин', recipe_form_id from nsi.recipe_form");

        // "торговые" does not occur in the code trn, so the term is matched against the refbook's
        // name; ЕСКЛП below matches no mis refbook.
        var page = await client.GetFromJsonAsync<JsonNode>("misRefbook/view?term=торговые&pageNumber=1&pageSize=10");
        var refbook = Assert.Single(page!["items"]!.AsArray())!;
        Assert.Equal(("trn", "1.0"), (refbook["code"]!.GetValue<string>(), refbook["lastVersion"]!.GetValue<string>()));
        page = await client.GetFromJsonAsync<JsonNode>("misRefbook/view?term=ЕСКЛП&pageNumber=1&pageSize=10");
        Assert.Empty(page!["items"]!.AsArray());
        page = await client.GetFromJsonAsync<JsonNode>("misRefbook/view?code=unit&pageNumber=1&pageSize=10");
        Assert.Equal("unit", Assert.Single(page!["items"]!.AsArray())!["code"]!.GetValue<string>());

        // The short and view lists both hold trn's single version, and the id from one fetches the
        // version record, whose version string is "1.0".
        var version = Assert.Single((await client.GetFromJsonAsync<JsonNode>("misRefbook/trn/version/short?pageNumber=1&pageSize=10"))!["items"]!.AsArray())!;
        var versionId = version["id"]!.GetValue<int>();
        var view = await client.GetFromJsonAsync<JsonNode>("misRefbook/trn/version/view?pageNumber=1&pageSize=10");
        Assert.Equal(versionId, Assert.Single(view!["items"]!.AsArray())!["id"]!.GetValue<int>());
        var full = await client.GetFromJsonAsync<JsonNode>($"misRefbook/trn/version/{versionId}");
        Assert.Equal("1.0", full!["version"]!.GetValue<string>());

        var fields = (await client.GetFromJsonAsync<JsonNode>("misRefbook/trn/version/1.0/field"))!["items"]!.AsArray();
        Assert.Equal(["id", "guid", "begin", "end", "code", "name", "latinName", "recipeFormId"], fields.Select(x => x!["name"]!.GetValue<string>()));
        // Index 7 is recipeFormId, whose foreign refbook is recipe_form.
        Assert.Equal("recipe_form", fields[7]!["foreignRefbookName"]!.GetValue<string>());

        // "last" stands for the latest version in place of an explicit number.
        var item = Assert.Single((await client.GetFromJsonAsync<JsonNode>("misRefbook/trn/version/last/data/view?pageNumber=1&pageSize=10"))!["items"]!.AsArray())!;
        Assert.Equal(("T1", "Аспирин"), (item["code"]!.GetValue<string>(), item["name"]!.GetValue<string>()));
        Assert.NotNull(item["guid"]);

        var response = await client.PostAsJsonAsync("misRefbook/trn/version/1.0/data/downloadFull", new { type = "Json" });
        Assert.True(response.IsSuccessStatusCode, await response.Content.ReadAsStringAsync());
        using var zip = new ZipArchive(await response.Content.ReadAsStreamAsync());
        // The zip holds one entry with a JSON array of rows. The row carries recipeFormGuid, the
        // guid of the recipe form linked through recipe_form_id and seeded above.
        var rows = JsonNode.Parse(Assert.Single(zip.Entries).Open())!.AsArray();
        Assert.Equal(formGuid.ToString(), Assert.Single(rows)!["recipeFormGuid"]!.GetValue<string>());
    }
}
