namespace Sytadex.Nsi.Api.Model.Domain;

/// <summary>
/// Представляет стандартизованное МНН (СМНН).
/// </summary>
public class SmnnEntity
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
    /// Возвращает или задает код ОКПД2.
    /// </summary>
    public string? Okpd2 { get; set; }

    /// <summary>
    /// Возвращает или задает код объекта.
    /// </summary>
    public string? Code { get; set; }

    /// <summary>
    /// Возвращает или задает наименование МНН.
    /// </summary>
    public string? MnnName { get; set; }

    /// <summary>
    /// Возвращает или задает идентификатор МНН.
    /// </summary>
    public int? MnnId { get; set; }

    /// <summary>
    /// Возвращает или задает МНН.
    /// </summary>
    public MnnEntity? Mnn { get; set; }

    /// <summary>
    /// Возвращает или задает наименование лекарственной формы.
    /// </summary>
    public string? LfName { get; set; }

    /// <summary>
    /// Возвращает или задает идентификатор лекарственной формы.
    /// </summary>
    public int? LfId { get; set; }

    /// <summary>
    /// Возвращает или задает лекарственной формы.
    /// </summary>
    public LfEntity? Lf { get; set; }

    /// <summary>
    /// Возвращает или задает дозировку по ГРЛС.
    /// </summary>
    public string? DosageGrlsValue { get; set; }

    /// <summary>
    /// Возвращает или задает наименование единицы дозировки.
    /// </summary>
    public string? DosageUnitName { get; set; }

    /// <summary>
    /// Возвращает или задает код ОКЕИ единицы дозировки.
    /// </summary>
    public string? DosageUnitOkeiCode { get; set; }

    /// <summary>
    /// Возвращает или задает наименование ОКЕИ единицы дозировки.
    /// </summary>
    public string? DosageUnitOkeiName { get; set; }

    /// <summary>
    /// Возвращает или задает значение дозировки.
    /// </summary>
    public decimal? DosageNum { get; set; }

    /// <summary>
    /// Возвращает или задает потребительскую единицу дозировки.
    /// </summary>
    public string? DosageUserName { get; set; }

    /// <summary>
    /// Возвращает или задает код ОКЕИ потребительской единицы.
    /// </summary>
    public string? DosageUserOkeiCode { get; set; }

    /// <summary>
    /// Возвращает или задает наименование ОКЕИ потребительской единицы.
    /// </summary>
    public string? DosageUserOkeiName { get; set; }

    /// <summary>
    /// Возвращает или задает наименование фармакотерапевтической группы.
    /// </summary>
    public string? FtgName { get; set; }

    /// <summary>
    /// Возвращает или задает идентификатор фармакотерапевтической группы.
    /// </summary>
    public int? FtgId { get; set; }

    /// <summary>
    /// Возвращает или задает фармакотерапевтической группы.
    /// </summary>
    public FtgEntity? Ftg { get; set; }

    /// <summary>
    /// Возвращает или задает признак ЖНВЛП.
    /// </summary>
    public bool IsZnvlp { get; set; }

    /// <summary>
    /// Возвращает или задает признак наркотического средства.
    /// </summary>
    public bool IsNarcotic { get; set; }

    /// <summary>
    /// Возвращает или задает наименование АТХ.
    /// </summary>
    public string? AthName { get; set; }

    /// <summary>
    /// Возвращает или задает идентификатор АТХ.
    /// </summary>
    public int? AthId { get; set; }

    /// <summary>
    /// Возвращает или задает АТХ.
    /// </summary>
    public AthEntity? Ath { get; set; }
}
