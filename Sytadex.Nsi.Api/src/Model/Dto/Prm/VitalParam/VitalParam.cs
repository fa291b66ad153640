using Sytadex.DataModels.Common.Model;
using Sytadex.Nsi.Api.Model.Dto.RefDocType;
using Sytadex.Nsi.Api.Model.Dto.Unit;

namespace Sytadex.Nsi.Api.Model.Dto.Prm.VitalParam;

/// <summary>
/// Every string defaults to empty and every nested object to a new instance, so Unit, SrcDocType
/// and NsiDataType are non-null right after construction. Unit is built with Name, Code and
/// FullName set to null because UnitShort declares them required; without those assignments the
/// initializer does not compile.
/// </summary>
public class VitalParam {
	/// <summary>
	/// Поле идентификатора
	/// </summary>
	public int Id { get; set; }

	/// <summary>
	/// Глобальный идентификатор
	/// </summary>
	public Guid Guid { get; set; }

	/// <summary>
	/// Дата начала действия
	/// </summary>
	public DateOnly Begin { get; set; }

	/// <summary>
	/// Дата окончания
	/// </summary>
	public DateOnly End { get; set; }

	/// <summary>
	/// Код
	/// </summary>
	public string Code { get; set; } = string.Empty;

	/// <summary>
	/// Наименование
	/// </summary>
	public string Name { get; set; } = string.Empty;

	/// <summary>
	/// Синоним
	/// </summary>
	public string Synonym { get; set; } = string.Empty;

	/// <summary>
	/// Анатомическая локализация
	/// </summary>
	public string AnatomicalLocalization { get; set; } = string.Empty;

	/// <summary>
	/// Единица измерения (размерность)
	/// </summary>
	public string Dimension { get; set; } = string.Empty;

	/// <summary>
	/// Метод определения значения признака
	/// </summary>
	public string Method { get; set; } = string.Empty;

	/// <summary>
	/// OID справочника, используемого в качестве значения признака
	/// </summary>
	public string DirectoryOid { get; set; } = string.Empty;

	/// <summary>
	/// Код справочника, используемого в качестве значения признака
	/// </summary>
	public string DirectoryOidCode { get; set; } = string.Empty;
	
	/// <summary>
	/// НСИ.Тип исходного документа(версия 3.6)25348
	/// </summary>
	public SrcDocTypeShort SrcDocType { get; set; } = new SrcDocTypeShort();

	/// <summary>
	/// Единица измерения по умолчанию
	/// </summary>
	public UnitShort Unit { get; set; } = new UnitShort { Name = null, Code = null, FullName = null };
	
	/// <summary>
	/// Тип 
	/// </summary>
	public BaseGuidNameCode NsiDataType { get; set; } = new BaseGuidNameCode();
}
