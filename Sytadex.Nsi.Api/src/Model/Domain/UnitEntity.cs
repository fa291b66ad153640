using System.ComponentModel.DataAnnotations.Schema;

namespace Sytadex.Nsi.Api.Model.Domain;

/// <summary>
/// Представляет сущность измерительной единицы, включая временные рамки действия, коды, наименования и тип.
/// </summary>
/// <remarks>Класс UnitEntity используется для управления жизненным циклом единиц измерения в системе. Каждый
/// экземпляр содержит уникальные идентификаторы, срок действия, различные варианты наименования и категорию единицы. Эти
/// данные необходимы для корректной работы с измерениями, консистентности наименований в разных формах вывода и
/// ограничения применения единиц по времени. Интегрируется с базой данных через Entity Framework.</remarks>
public class UnitEntity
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
    /// Возвращает или задает код, который однозначно идентифицирует объект.
    /// </summary>
    public string Code { get; set; } = null!;

    /// <summary>
    /// Возвращает или задает имя объекта.
    /// </summary>
    public string Name { get; set; } = null!;

    /// <summary>
    /// Возвращает или задает полное имя объекта.
    /// </summary>
    public string FullName { get; set; } = null!;

    /// <summary>
    /// Возвращает или задает название для печати.
    /// </summary>
    public string PrintName { get; set; } = null!;

    /// <summary>
    /// Возвращает или задает тип объекта.
    /// </summary>
    public string Type { get; set; } = null!;
}
