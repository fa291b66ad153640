namespace Sytadex.Nsi.Application.Extensions;

/// <summary>
/// Расширения, для трансформации названий полей.
/// </summary>
public static class StringFieldNameExtensions
{
    /// <summary>
    /// Трансформация поля(уникальный переход для ключевых полей).
    /// </summary>
    /// <param name="fieldName">Название поля.</param>
    /// <param name="refbookName">Бизнес-имя справочника.</param>
    /// <returns>Трансформированное название поля.</returns>
    public static string Transform(this string fieldName, string refbookName)
    {
        // For refbook "drug", "drug_id" becomes "id" and "drug_guid" becomes "guid"; every other
        // name goes through ToCamelCase.
        if (fieldName == $"{refbookName}_id")
        {
            return "id";
        }

        if (fieldName == $"{refbookName}_guid")
        {
            return "guid";
        }

        if (fieldName == "dt_beg")
        {
            return "begin";
        }

        if (fieldName == "dt_end")
        {
            return "end";
        }

        return fieldName.ToCamelCase();
    }

    /// <summary>
    /// Реверсная трансформация поля(для ключевых полей).
    /// </summary>
    /// <param name="fieldName">Название поля.</param>
    /// <param name="refbookName">Бизнес-имя справочника.</param>
    /// <returns>Трансформированное название поля.</returns>
    public static string ReverseTransform(this string fieldName, string refbookName)
    {
        // Reverses Transform for the four fixed names; other names go through ToSnakeCase, so
        // "dtCreate" gives "dt_create".
        if (fieldName == "id")
        {
            return $"{refbookName}_id";
        }

        if (fieldName == "guid")
        {
            return $"{refbookName}_guid";
        }

        if (fieldName == "begin")
        {
            return "dt_beg";
        }

        if (fieldName == "end")
        {
            return "dt_end";
        }

        return fieldName.ToSnakeCase();
    }

    /// <summary>
    /// Обработка SQL-ключевых слов.
    /// Прим.: Названия полей у справочников используются как есть, например "order".
    /// </summary>
    /// <param name="fieldName">Название поля.</param>
    /// <returns>Обработанное название поля.</returns>
    public static string HandleSqlKeywords(this string fieldName)
    {
        // The match ignores case, but the original spelling is kept inside the double quotes, so
        // Order becomes "Order".
        var sqlKeywords = new List<string> { "order", "group" };
        return sqlKeywords.Contains(fieldName.ToLower()) ? $"\"{fieldName}\"" : fieldName;
    }
}
