using System.ComponentModel.DataAnnotations.Schema;
using Sytadex.Mis.Core.Dto;
using Sytadex.Nsi.Domain;

namespace Sytadex.Nsi.Api.Model.Domain.Param;

/// <summary>
/// Представляет вариант выбора параметров, содержащий код, значение и связанные с параметрами данные.
/// </summary>
public class ParamOptionEntity
{
    /// <summary>
    /// Возвращает или задает уникальный идентификатор.
    /// </summary>
    public int Id {get;set;}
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
    /// Возвращает или задает код объекта.
    /// </summary>
    public string Code { get; set; } = null!;
    /// <summary>
    /// Возвращает или задает имя объекта.
    /// </summary>
    public string Name { get; set; } = null!;
    /// <summary>
    /// Возвращает или задает значение рейтинга.
    /// </summary>
    public int Score { get; set; }

    /// <summary>
    /// Возвращает или задает идентификатор параметра.
    /// </summary>
    [ForeignKey(nameof(Param))]
    public int ParamId { get; set; }

    /// <summary>
    /// Получает или задает значение параметра, связанного с текущим объектом.
    /// </summary>
    public virtual ParamEntity Param {get;set;} = null!;
};
