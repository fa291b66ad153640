using Sytadex.DataModels.Common.Model;
using Sytadex.Nsi.Api.Model.Dto.RefDocType;
using Sytadex.Nsi.Api.Model.Dto.Unit;

namespace Sytadex.Nsi.Api.Model.Dto.Prm.Param;

/// <summary>
/// A new Param spans 1900-01-01 to 2222-01-01 unless its dates are set. Related data comes as an id
/// plus an object: NsiDataTypeId/NsiDataType, ParamTypeId/ParamType, UnitId/Unit and
/// VitalParamId/VitalParam, and nothing in this type keeps each pair in step. MinValue and MaxValue
/// may each be null, and their order is not checked.
/// </summary>
public class Param {
	/// <summary>
	/// Поле идентификатора
	/// </summary>
	public int Id { get; set; }

	/// <summary>
	/// Глобальный идентификатор
	/// </summary>
	public Guid Guid { get; set; } = Guid.Empty;

	/// <summary>
	/// Дата начала действия
	/// </summary>
	public DateOnly Begin { get; set; } = new DateOnly(1900, 1, 1);

	/// <summary>
	/// Дата окончания
	/// </summary>
	public DateOnly End { get; set; } = new DateOnly(2222, 1, 1);

	/// <summary>
	/// Код
	/// </summary>
	public string Code { get; set; } = string.Empty;

	/// <summary>
	/// Наименование
	/// </summary>
	public string Name { get; set; } = string.Empty;

	/// <summary>
	/// Минимальное значение
	/// </summary>
	public decimal? MinValue { get; set; }

	/// <summary>
	/// Максимальное значение
	/// </summary>
	public decimal? MaxValue { get; set; }
	
	/// <summary>
	/// Идентификатор типа данных
	/// </summary>
	public int NsiDataTypeId { get; set; }

	/// <summary>
	/// Тип данных
	/// </summary>
	public BaseGuidNameCode NsiDataType { get; set; } = new BaseGuidNameCode();

	/// <summary>
	/// Список вариантов значений признака
	/// </summary>
	public string? OptionCodeList { get; set; }

	/// <summary>
	/// Идентификатор типа признака
	/// </summary>
	public int ParamTypeId { get; set; }

	/// <summary>
	/// Тип признака
	/// </summary>
	public BaseGuidNameCode ParamType { get; set; } = new BaseGuidNameCode();

	/// <summary>
	/// Идентификатор единицы измерения по умолчанию
	/// </summary>
	public int? UnitId { get; set; }

	/// <summary>
	/// Единица измерения по умолчанию
	/// </summary>
	public UnitShort? Unit { get; set; }
	
	/// <summary>
	/// Поле для ссылки на guid справочника вариантов
	/// </summary>
	public Guid? OptionDocTypeGuid { get; set; }

	/// <summary>
	/// Nullable, unlike VitalParam.SrcDocType, which always starts as an instance.
	/// </summary>
	public SrcDocType? SrcDocType { get; set; }

	/// <summary>
	/// Код жизненно важного признака
	/// </summary>
	public int? VitalParamId { get; set; }

	public BaseGuidNameCode? VitalParam { get; set; }
}
