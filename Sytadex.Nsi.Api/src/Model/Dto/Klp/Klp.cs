using Sytadex.Nsi.Api.Model.Dto.Ath;
using Sytadex.Nsi.Api.Model.Dto.Ftg;
using Sytadex.Nsi.Api.Model.Dto.Lf;
using Sytadex.Nsi.Api.Model.Dto.Mnn;
using Sytadex.Nsi.Api.Model.Dto.Okpd2;
using Sytadex.Nsi.Api.Model.Dto.PkuGroup;
using Sytadex.Nsi.Api.Model.Dto.Trn;
using Sytadex.Nsi.Api.Model.Dto.Unit;

namespace Sytadex.Nsi.Api.Model.Dto.Klp;

/// <summary>
/// Запись каталога лекарственных препаратов (КЛП) со связанными записями справочников.
/// </summary>
public class Klp
{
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
    public string? Code { get; set; }

    /// <summary>
    /// Наименование
    /// </summary>
    public string? Name { get; set; }

    /// <summary>
    /// Идентификатор СМНН
    /// </summary>
    public int? SmnnId { get; set; }

    /// <summary>
    /// Наименование МНН
    /// </summary>
    public string? MnnName { get; set; }

    /// <summary>
    /// Идентификатор МНН
    /// </summary>
    public int? MnnId { get; set; }

    /// <summary>
    /// Объект МНН
    /// </summary>
    public MnnShort? Mnn { get; set; }

    /// <summary>
    /// Наименование дозировки
    /// </summary>
    public string? DosageName { get; set; }

    /// <summary>
    /// Наименование лекарственной формы
    /// </summary>
    public string? LfName { get; set; }

    /// <summary>
    /// Идентификатор лекарственной формы
    /// </summary>
    public int? LfId { get; set; }

    /// <summary>
    /// Объект лекарственной формы
    /// </summary>
    public LfShort? Lf { get; set; }

    /// <summary>
    /// Число ед.д.лек.ф. в дозе
    /// </summary>
    public int DozeCount { get; set; }

    /// <summary>
    /// Число ед.д.лек.ф. в упаковке
    /// </summary>
    public int LfCount { get; set; }

    /// <summary>
    /// Признак дозированной формы
    /// </summary>
    public bool IsDosed { get; set; }

    /// <summary>
    /// Признак ЖНВЛП
    /// </summary>
    public bool IsZnvlp { get; set; }

    /// <summary>
    /// Признак наркотического средства
    /// </summary>
    public bool IsNarcotic { get; set; }

    /// <summary>
    /// Торговое наименование
    /// </summary>
    public string? TrnName { get; set; }

    /// <summary>
    /// Идентификатор торгового наименования
    /// </summary>
    public int? TrnId { get; set; }

    /// <summary>
    /// Объект торгового наименования
    /// </summary>
    public TrnShort? Trn { get; set; }

    /// <summary>
    /// Количество в первичной упаковке
    /// </summary>
    public decimal? Pack1Num { get; set; }

    /// <summary>
    /// Наименование первичной упаковки
    /// </summary>
    public string? Pack1Name { get; set; }

    /// <summary>
    /// Количество во вторичной упаковке
    /// </summary>
    public decimal? Pack2Num { get; set; }

    /// <summary>
    /// Наименование вторичной упаковки
    /// </summary>
    public string? Pack2Name { get; set; }

    /// <summary>
    /// Количество первичных упаковок
    /// </summary>
    public int? FirstDrugPackCount { get; set; }

    /// <summary>
    /// Тип первичной упаковки
    /// </summary>
    public string? FirstDrugPackName { get; set; }

    /// <summary>
    /// Количество вторичных (потребительских) упаковок
    /// </summary>
    public int? SecondDrugPackCount { get; set; }

    /// <summary>
    /// Тип вторичной упаковки
    /// </summary>
    public string? SecondDrugPackName { get; set; }

    /// <summary>
    /// Количество транспортных упаковок
    /// </summary>
    public int? ThirdDrugPackCount { get; set; }

    /// <summary>
    /// Тип транспортной упаковки
    /// </summary>
    public string? ThirdDrugPackName { get; set; }

    /// <summary>
    /// Масса (объем)
    /// </summary>
    public decimal? MassVolumeNum { get; set; }

    /// <summary>
    /// Единица массы (объема)
    /// </summary>
    public string? MassVolumeName { get; set; }

    /// <summary>
    /// Дозировка
    /// </summary>
    public string? DlsCount { get; set; }

    /// <summary>
    /// Идентификатор единицы дозировки
    /// </summary>
    public int? DlsId { get; set; }

    /// <summary>
    /// Единицы дозировки
    /// </summary>
    public UnitShort? Dls { get; set; }

    /// <summary>
    /// Объем лекарственной формы
    /// </summary>
    public decimal? VlfCount { get; set; }

    /// <summary>
    /// Идентификатор единицы объема
    /// </summary>
    public int? VlfId { get; set; }

    /// <summary>
    /// Единицы объема лекарственной формы
    /// </summary>
    public UnitShort? Vlf { get; set; }

    /// <summary>
    /// Масса лекарственной формы
    /// </summary>
    public decimal? MlfCount { get; set; }

    /// <summary>
    /// Идентификатор единицы массы
    /// </summary>
    public int? MlfId { get; set; }

    /// <summary>
    /// Единицы массы лекарственной формы
    /// </summary>
    public UnitShort? Mlf { get; set; }

    /// <summary>
    /// Количество в потребительской упаковке
    /// </summary>
    public decimal? ConsumerTotal { get; set; }

    /// <summary>
    /// Комплектность
    /// </summary>
    public string? Completeness { get; set; }

    /// <summary>
    /// Наименование владельца РУ
    /// </summary>
    public string? OwnerName { get; set; }

    /// <summary>
    /// Код страны владельца РУ
    /// </summary>
    public string? OwnerCountryCode { get; set; }

    /// <summary>
    /// Страна владельца РУ
    /// </summary>
    public string? OwnerCountryName { get; set; }

    /// <summary>
    /// Номер регистрационного удостоверения
    /// </summary>
    public string? NumReg { get; set; }

    /// <summary>
    /// Наименование производителя
    /// </summary>
    public string? ManufacturerName { get; set; }

    /// <summary>
    /// Код страны производителя
    /// </summary>
    public string? ManufacturerCountryCode { get; set; }

    /// <summary>
    /// Страна производителя
    /// </summary>
    public string? ManufacturerCountryName { get; set; }

    /// <summary>
    /// Наименование АТХ
    /// </summary>
    public string? AthName { get; set; }

    /// <summary>
    /// Идентификатор АТХ
    /// </summary>
    public int? AthId { get; set; }

    /// <summary>
    /// Объект АТХ
    /// </summary>
    public AthShort? Ath { get; set; }

    /// <summary>
    /// Наименование ФТГ
    /// </summary>
    public string? FtgName { get; set; }

    /// <summary>
    /// Идентификатор ФТГ
    /// </summary>
    public int? FtgId { get; set; }

    /// <summary>
    /// Объект ФТГ
    /// </summary>
    public FtgShort? Ftg { get; set; }

    /// <summary>
    /// Идентификатор ОКПД2
    /// </summary>
    public int? Okpd2Id { get; set; }

    /// <summary>
    /// Объект ОКПД2
    /// </summary>
    public Okpd2Short? Okpd2 { get; set; }

    /// <summary>
    /// Идентификатор группы ПКУ
    /// </summary>
    public int? PkuGroupId { get; set; }

    /// <summary>
    /// Группа ПКУ
    /// </summary>
    public PkuGroupShort? PkuGroup { get; set; }
}
