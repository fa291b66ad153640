using System.ComponentModel.DataAnnotations.Schema;

namespace Sytadex.Nsi.Api.Model.Domain;

/// <summary>
/// Представляет сущность карты лечения, включая срок действия, код, наименование, латинское наименование и форму рецепта.
/// </summary>
/// <remarks>Класс TrnEntity используется для управления жизненным циклом карты лечения в системе. Каждый
/// экземпляр содержит уникальные идентификаторы, временные рамки действия, код, а также
/// информацию о форме рецепта. Свойства имеют аннотации для работы с базой данных через Entity Framework.</remarks>
public class TrnEntity
{
    /// <summary>
    /// Возвращает или задает уникальный идентификатор объекта.
    /// </summary>
    public int Id { get; set; }

    /// <summary>
    /// Возвращает или задает уникальный идентификатор, ассоциированный с объектом.
    /// </summary>
    public Guid Guid { get; set; }

    /// <summary>
    /// Возвращает или задает дату начала действия объекта.
    /// </summary>
    public DateOnly Begin { get; set; }

    /// <summary>
    /// Возвращает или задает дату окончания действия объекта.
    /// </summary>
    public DateOnly End { get; set; }

    /// <summary>
    /// Возвращает или задает код сущности (пользовательский идентификатор).
    /// </summary>
    /// <remarks>Код используется для идентификации объекта во внешних системах и интерфейсах. Может быть не уникальным и не связан с Id или Guid.</remarks>
    public string Code { get; set; } = null!;

    /// <summary>
    /// Возвращает или задает имя объекта.
    /// </summary>
    public string Name { get; set; } = null!;

    /// <summary>
    /// Возвращает или задает латинское название объекта.
    /// </summary>
    /// <remarks>Латинское название обычно используется для идентификации объекта в международной или научной номенклатуре. Значение может быть null, если латинское название не указано.</remarks>
    public string? LatinName { get; set; }

    /// <summary>
    /// Возвращает или задает идентификатор формы рецепта, связанной с текущим объектом.
    /// </summary>
    public int? RecipeFormId { get; set; }

    /// <summary>
    /// Возвращает или задает форму рецепта, связанную с текущим объектом.
    /// </summary>
    [ForeignKey(nameof(RecipeFormId))]
    public RecipeFormEntity? RecipeForm { get; set; }
}
