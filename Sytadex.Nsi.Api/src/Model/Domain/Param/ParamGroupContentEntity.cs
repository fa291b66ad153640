using System.ComponentModel.DataAnnotations.Schema;
using Sytadex.Mis.Core.Dto;
using Sytadex.Nsi.Domain;

namespace Sytadex.Nsi.Api.Model.Domain.Param;

/// <summary>
/// Представляет связь между параметром и его группой, включая порядок сортировки в группе.
/// </summary>
/// <remarks>Класс ParamGroupContentEntity используется для отображения отношений между параметрами и группами в
/// базе данных. Это позволяет определить порядок отображения параметров внутри групп. Полезен для построения
/// интерфейсов, где параметры отображаются в группах с определённой сортировкой.</remarks>
public class ParamGroupContentEntity
{
    /// <summary>
    /// Возвращает или задает уникальный идентификатор.
    /// </summary>
    public int Id { get; set; }

    /// <summary>
    /// Возвращает или задает уникальный идентификатор, ассоциированный с объектом.
    /// </summary>
    public Guid Guid { get; set; }

    /// <summary>
    /// Возвращает или задает идентификатор параметра.
    /// </summary>
    [ForeignKey(nameof(Param))]
    public int ParamId { get; set; }

    /// <summary>
    /// Возвращает или задает параметр, с которым взаимодействует объект.
    /// </summary>
    [InverseProperty(nameof(ParamEntity.ParamGroupContent))]
    public virtual ParamEntity Param { get; set; } = null!;

    /// <summary>
    /// Возвращает или задает идентификатор группы параметров.
    /// </summary>
    [ForeignKey(nameof(ParamGroup))]
    public int ParamGroupId { get; set; }

    /// <summary>
    /// Возвращает или задает группу параметров, которая определяет набор связанных параметров.
    /// </summary>
    [InverseProperty(nameof(ParamGroupEntity.ParamGroupContent))]
    public virtual ParamGroupEntity ParamGroup { get; set; } = null!;

    /// <summary>
    /// Возвращает или задает порядок сортировки параметра в группе.
    /// </summary>
    public int SortOrder { get; set; }
}
