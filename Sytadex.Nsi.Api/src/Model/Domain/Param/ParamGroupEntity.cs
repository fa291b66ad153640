using System.ComponentModel.DataAnnotations.Schema;
using Sytadex.Mis.Core.Dto;
using Sytadex.Nsi.Domain;

namespace Sytadex.Nsi.Api.Model.Domain.Param;

/// <summary>
/// Представляет группу параметров, используемых для организации элементов в системе.
/// </summary>
public class ParamGroupEntity
{
    /// <summary>
    /// Возвращает или задает уникальный идентификатор объекта.
    /// </summary>
    public int Id { get; set; }
    /// <summary>
    /// Возвращает или задает глобальный уникальный идентификатор объекта.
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
    /// Возвращает или задает описание объекта.
    /// </summary>
    public string? Description { get; set; }
    /// <summary>
    /// Возвращает или задает значение, указывающее, можно ли отображать группу.
    /// </summary>
    public bool IsDisplayable { get; set; }
    /// <summary>
    /// Возвращает или задает коллекцию записей о параметрах содержимого группы.
    /// </summary>
    [InverseProperty(nameof(ParamGroupContentEntity.ParamGroup))]
    public virtual ICollection<ParamGroupContentEntity> ParamGroupContent { get; set; } = [];
};
