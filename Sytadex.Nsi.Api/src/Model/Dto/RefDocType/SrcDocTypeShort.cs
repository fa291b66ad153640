/*
 * Short source document type that holds only id, Guid and name, each with a non-null default.
 */
namespace Sytadex.Nsi.Api.Model.Dto.RefDocType;

public class SrcDocTypeShort {
	/// <summary>
	/// Поле идентификатора
	/// </summary>
	public int Id { get; set; }

	public Guid Guid { get; set; } = Guid.Empty;

	public string Name { get; set; } = string.Empty;
}
