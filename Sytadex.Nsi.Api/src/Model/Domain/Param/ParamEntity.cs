using System.ComponentModel.DataAnnotations.Schema;
using Sytadex.Mis.Core.Dto;
using Sytadex.Nsi.Api.Model.Domain.RefDocType;
using Sytadex.Nsi.Domain;

namespace Sytadex.Nsi.Api.Model.Domain.Param;

/// <summary>
/// Представляет параметр с настраиваемыми правилами отображения и типами данных.
/// </summary>
/// <remarks>Класс <see cref="ParamEntity"/> используется для описания параметра,
/// включая его временные рамки, ограничения по значениям, тип данных, единицу измерения и связанные группы параметров.
/// Поля помечены для интеграции с Entity Framework, ограничения и отношения определены для
/// соответствия требованиям целостности схемы.</remarks>
public class ParamEntity
{
    /// <summary>
    /// Возвращает или задает уникальный идентификатор параметра в системе.
    /// </summary>
    public int Id { get; set; }

    /// <summary>
    /// Возвращает или задает уникальный идентификатор, ассоциированный с параметром.
    /// </summary>
    public Guid Guid { get; set; }

    /// <summary>
    /// Возвращает или задает дату начала действия параметра.
    /// </summary>
    public DateOnly Begin { get; set; }

    /// <summary>
    /// Возвращает или задает дату окончания действия параметра.
    /// </summary>
    public DateOnly End { get; set; }

    /// <summary>
    /// Возвращает или задает код, который уникально идентифицирует параметр.
    /// </summary>
    public string Code { get; set; } = null!;

    /// <summary>
    /// Возвращает или задает имя параметра.
    /// </summary>
    public string Name { get; set; } = null!;

    /// <summary>
    /// Возвращает или задает минимальное допустимое значение для параметра.
    /// </summary>
    public decimal? MinValue { get; set; }

    /// <summary>
    /// Возвращает или задает максимальное допустимое значение.
    /// </summary>
    public decimal? MaxValue { get; set; }

    /// <summary>
    /// Возвращает или задает список кодов вариантов выбора.
    /// </summary>
    public string? OptionCodeList { get; set; }

    /// <summary>
    /// Возвращает или задает идентификатор типа данных, связанный с параметром.
    /// </summary>
    public int NsiDataTypeId { get; set; }

    /// <summary>
    /// Возвращает или задает тип данных NSI, связанный с этой записью.
    /// </summary>
    public virtual NsiDataTypeEntity NsiDataType { get; set; } = null!;

    /// <summary>
    /// Возвращает или задает идентификатор типа параметра.
    /// </summary>
    public int ParamTypeId { get; set; }

    /// <summary>
    /// Возвращает или задает тип параметра, связанный с текущим объектом.
    /// </summary>
    public virtual ParamTypeEntity ParamType { get; set; } = null!;

    /// <summary>
    /// Возвращает или задает идентификатор единицы измерения, связанной с параметром.
    /// </summary>
    public int? UnitId { get; set; }

    /// <summary>
    /// Возвращает или задает информацию об единице измерения, связанную с текущим объектом.
    /// </summary>
    public virtual UnitEntity Unit { get; set; } = null!;

    /// <summary>
    /// Возвращает или задает идентификатор типа документа для вариантов выбора параметра.
    /// </summary>
    public Guid? OptionDocTypeGuid { get; set; }

    /// <summary>
    /// Возвращает или задает тип документа, предназначенного для выполнения выбора.
    /// </summary>
    [ForeignKey(nameof(OptionDocTypeGuid))]
    public virtual SrcDocTypeEntity SrcDocType { get; set; } = null!;

    /// <summary>
    /// Возвращает или задает идентификатор жизненно важного параметра, связанного с текущим объектом.
    /// </summary>
    public int? VitalParamId { get; set; }

    /// <summary>
    /// Получает или задает значимый параметр, связанный с текущим объектом.
    /// </summary>
    public virtual VitalParamEntity VitalParam { get; set; } = null!;

    /// <summary>
    /// Получает или задает коллекцию записей о параметрах групп, ассоциированных с текущей сущностью.
    /// </summary>
    [InverseProperty(nameof(ParamGroupContentEntity.Param))]
    public virtual ICollection<ParamGroupContentEntity> ParamGroupContent { get; set; } = [];
};
