using System.Text;

namespace Sytadex.Nsi.Application.Extensions;

/// <summary>
/// Расширения для строковых функций
/// </summary>
public static class StringCaseExtensions
{
    /// <summary>
    /// Переводит букву в начале строки и после подчёркиваний в заглавную и убирает подчёркивания
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    public static string ToPascalCase(this string str)
    {
        // Null or blank input is returned unchanged; "order_item" gives "OrderItem", repeated
        // underscores vanish, and the rest of each word keeps its case.
        if (string.IsNullOrWhiteSpace(str))
        {
            return str;
        }

        // Разделить строку на слова по подчеркиванию и преобразовать каждое слово в формат PascalCase
        return str.Split(new[] { '_' }, StringSplitOptions.RemoveEmptyEntries)
            .Select(s => char.ToUpperInvariant(s[0]) + s.Substring(1))
            .Aggregate(string.Empty, (s1, s2) => s1 + s2);
    }

    /// <summary>
    /// Переводит строчную букву в начале строки, заглавные буквы после подчёркиваний и убирает подчёркивания
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    public static string ToCamelCase(this string str)
    {
        // Null or blank input is returned unchanged; "Order_item" gives "orderItem", and only the
        // first letter of the first word is lowered.
        if (string.IsNullOrWhiteSpace(str))
        {
            return str;
        }

        // Разделить строку на слова по подчеркиванию
        var words = str.Split(new[] { '_' }, StringSplitOptions.RemoveEmptyEntries);

        // Привести первое слово к нижнему регистру, остальные - к верхнему и соединить вместе
        return words.Select((s, i) => i == 0
                ? char.ToLowerInvariant(s[0]) + s.Substring(1)
                : char.ToUpperInvariant(s[0]) + s.Substring(1))
            .Aggregate(string.Empty, (s1, s2) => s1 + s2);
    }

    /// <summary>
    /// Переводит строку в snake case.
    /// </summary>
    /// <param name = "str">The String to convert</param>
    /// <returns>A String converted in a snake case equivalent</returns>
    public static string ToSnakeCase(this string str)
    {
        if (str == null)
        {
            throw new ArgumentNullException(nameof(str));
        }

        // An empty or one-character string is only lowered.
        if (str.Length < 2)
        {
            return str.ToLowerInvariant();
        }

        var outputString = new StringBuilder();

        // The first character never gets an underscore, so "OrderItem" gives "order_item".
        outputString.Append(char.ToLowerInvariant(str[0]));

        for (var i = 1; i < str.Length; i++)
        {
            var currentChar = str[i];

            // Every capital starts a new word, so "MisID" gives "mis_i_d"; digits and existing
            // underscores are copied as they are.
            if (char.IsUpper(currentChar))
            {
                outputString.Append('_');
                outputString.Append(char.ToLowerInvariant(currentChar));
            }
            else
            {
                outputString.Append(currentChar);
            }
        }

        return outputString.ToString();
    }
}
