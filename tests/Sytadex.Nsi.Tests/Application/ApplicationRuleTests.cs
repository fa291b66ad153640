/*
 * Checks the program's string and query helpers and its YAML handling of protocols, with no
 * database or host. The theories pass word, column and keyword strings through the case, transform
 * and quoting extensions. The facts sort and page an in-memory queryable, write a protocol to YAML
 * and read it back, and do the same with DateTimeOffset values through the short converter.
 */
using Sytadex.Mis.Core.Dto.Base.Journal;
using Sytadex.Nsi.Application.Converters;
using Sytadex.Nsi.Application.Extensions;
using Sytadex.Nsi.Application.Protocol;
using Sytadex.Nsi.Application.Protocol.Act;
using Sytadex.Nsi.Application.Protocol.Parameter;
using Sytadex.Nsi.Application.Protocol.RunEvent;
using YamlDotNet.Serialization;

namespace Sytadex.Nsi.Tests.Application;

public class ApplicationRuleTests
{
    /// <summary>
    /// Repeated and trailing underscores add no empty words, so "Order__item_" converts like
    /// "order_item"; a lone space has no letters and comes back unchanged.
    /// </summary>
    [Theory]
    [InlineData("order_item", "OrderItem", "orderItem")]
    [InlineData("Order__item_", "OrderItem", "orderItem")]
    [InlineData("mnn", "Mnn", "mnn")]
    [InlineData(" ", " ", " ")]
    public void Pascal_and_camel_case_join_words_split_by_underscores(string source, string pascal, string camel)
    {
        Assert.Equal(pascal, source.ToPascalCase());
        Assert.Equal(camel, source.ToCamelCase());
    }

    /// <summary>
    /// Capitals in a run are not kept together, so "MisID" gives "mis_i_d"; a capital at the start
    /// is only lowered, with no underscore before it.
    /// </summary>
    [Theory]
    [InlineData("OrderItem", "order_item")]
    [InlineData("MisID", "mis_i_d")]
    [InlineData("dtCreate", "dt_create")]
    [InlineData("A", "a")]
    public void Snake_case_puts_an_underscore_before_every_capital(string source, string expected)
    {
        Assert.Equal(expected, source.ToSnakeCase());
    }

    /// <summary>
    /// With the entity name "drug", its own id and guid columns drop the prefix, and dt_beg and
    /// dt_end become begin and end; any other column goes to camel case, even one that contains the
    /// name. ReverseTransform must restore the column in every case.
    /// </summary>
    [Theory]
    [InlineData("drug_id", "id")]
    [InlineData("drug_guid", "guid")]
    [InlineData("dt_beg", "begin")]
    [InlineData("dt_end", "end")]
    [InlineData("parent_drug_id", "parentDrugId")]
    public void Field_names_transform_to_event_keys_and_back(string column, string key)
    {
        Assert.Equal(key, column.Transform("drug"));
        Assert.Equal(column, key.ReverseTransform("drug"));
    }

    /// <summary>
    /// Keywords are recognised in any case and quoted in the case given; an ordinary name comes
    /// back bare.
    /// </summary>
    [Theory]
    [InlineData("Order", "\"Order\"")]
    [InlineData("group", "\"group\"")]
    [InlineData("name", "name")]
    public void Sql_keywords_are_quoted_as_written(string field, string expected)
    {
        Assert.Equal(expected, field.HandleSqlKeywords());
    }

    private record Row(string Name, int Rank);

    [Fact]
    public void SortAndPagging_sorts_by_each_field_in_turn_then_takes_the_page()
    {
        // Sorted by Name ascending, then Rank descending, the rows run (a,2), (a,1), (b,1), (c,0);
        // with three to a page and pages counted from 1, page 1 holds the first three rows and
        // page 2 only c.
        var rows = new[] { new Row("b", 1), new Row("a", 1), new Row("a", 2), new Row("c", 0) }.AsQueryable();
        var filter = new BaseJournalFilter { Sort = ["Name", "Rank desc"], PageNumber = 1, PageSize = 3 };

        var page = rows.SortAndPagging(filter).ToList();
        // ToList has already run the first query, so changing the filter now affects only the
        // second call below.
        filter.PageNumber = 2;

        Assert.Equal(new[] { ("a", 2), ("a", 1), ("b", 1) }, page.Select(r => (r.Name, r.Rank)));
        Assert.Equal("c", Assert.Single(rows.SortAndPagging(filter)).Name);
    }

    [Fact]
    public void ProtocolYamlSerializer_writes_type_keys_first_and_reads_the_protocol_back()
    {
        var protocol = new Protocol
        {
            Name = "Загрузка",
            Guid = Guid.NewGuid(),
            LastChangeDate = new DateTimeOffset(2024, 1, 2, 3, 4, 5, 678, TimeSpan.FromHours(3)),
            Parameters = [new FileProtocolParameter { Name = "file" }],
            Acts = [new ScriptProtocolAct { Name = "скрипт", Script = "select 1;\nselect 2;" }],
            RunEvents = [new RefbookLastVersionSuccessDownloadProtocolRunEvent { RefbookCode = "ath", Disabled = true }],
        };
        var serializer = new ProtocolYamlSerializer();

        var yaml = serializer.Serialize(protocol);
        var read = serializer.Deserialize(yaml);

        // The "- " before '!t' shows that the type key is written as the first key of the list
        // item.
        Assert.Contains("- '!t': ScriptProtocolAct", yaml);
        Assert.Contains("lastChangeDate: 2024-01-02T03:04:05.678+03:00", yaml);
        Assert.Equal(protocol.Name, read.Name);
        Assert.Equal(protocol.Guid, read.Guid);
        Assert.Equal(protocol.LastChangeDate, read.LastChangeDate);
        Assert.Equal("file", Assert.IsType<FileProtocolParameter>(Assert.Single(read.Parameters)).Name);
        Assert.Equal("select 1;\nselect 2;", Assert.IsType<ScriptProtocolAct>(Assert.Single(read.Acts)).Script);
        var runEvent = Assert.IsType<RefbookLastVersionSuccessDownloadProtocolRunEvent>(Assert.Single(read.RunEvents));
        Assert.Equal(("ath", true), (runEvent.RefbookCode, runEvent.Disabled));
    }

    [Fact]
    public void ProtocolYamlSerializer_rejects_an_act_without_a_type_key()
    {
        // With no '!t' key no act class can be chosen, so reading fails with a YamlException or a
        // type derived from it.
        Assert.ThrowsAny<YamlDotNet.Core.YamlException>(() =>
            new ProtocolYamlSerializer().Deserialize("name: x\nacts:\n- name: a\n  script: select 1\n"));
    }

    private class Stamp
    {
        public DateTimeOffset At { get; set; }
        public DateTimeOffset? Maybe { get; set; }
    }

    [Fact]
    public void ShortDateTimeOffsetConverter_writes_milliseconds_and_null_and_reads_them()
    {
        var serializer = new SerializerBuilder().WithTypeConverter(new ShortDateTimeOffsetConverter()).Build();
        var deserializer = new DeserializerBuilder().WithTypeConverter(new ShortDateTimeOffsetConverter()).Build();
        // The added 1234567 ticks are 0.1234567 s; the converter writes three fraction digits
        // (.123), so reading that back gives the time less 4567 ticks.
        var at = new DateTimeOffset(2024, 5, 6, 7, 8, 9, TimeSpan.Zero).AddTicks(1234567);

        var yaml = serializer.Serialize(new Stamp { At = at });
        var read = deserializer.Deserialize<Stamp>("At: 2024-05-06T07:08:09.123+00:00\n");

        Assert.Contains("At: 2024-05-06T07:08:09.123+00:00", yaml);
        Assert.Contains("Maybe: null", yaml);
        Assert.Equal(at.AddTicks(-4567), read.At);
    }
}
