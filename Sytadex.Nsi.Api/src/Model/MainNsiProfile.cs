/*
 * Defines AutoMapper maps between database entities and API models for the NSI reference-data
 * service. For most reference tables, an entity is read out as a full model and a short model, and
 * a "Save" input model is mapped back onto the entity. Most maps rely on AutoMapper's matching of
 * property names. The parameter maps are different: they build nested lookup objects by hand,
 * flatten related names into view models, and take a sort order from the parameter's group
 * membership through a private helper.
 */
using AutoMapper;
using Sytadex.DataModels.Common.Model;
using Sytadex.Nsi.Api.Model.Domain;
using Sytadex.Nsi.Api.Model.Domain.Param;
using Sytadex.Nsi.Api.Model.Domain.RefDocType;
using Sytadex.Nsi.Api.Model.Dto.Ath;
using Sytadex.Nsi.Api.Model.Dto.Bid;
using Sytadex.Nsi.Api.Model.Dto.BidComment;
using Sytadex.Nsi.Api.Model.Dto.BidState;
using Sytadex.Nsi.Api.Model.Dto.Ftg;
using Sytadex.Nsi.Api.Model.Dto.RefDocType;
using Sytadex.Nsi.Api.Model.Dto.RegistrationCertificate;
using Sytadex.Nsi.Api.Model.Dto.Unit;
using Sytadex.Nsi.Api.Model.Dto.Counterparty;
using Sytadex.Nsi.Api.Model.Dto.CounterpartyBid;
using Sytadex.Nsi.Api.Model.Dto.Klp;
using Sytadex.Nsi.Api.Model.Dto.Lf;
using Sytadex.Nsi.Api.Model.Dto.Mnn;
using Sytadex.Nsi.Api.Model.Dto.Nomenclature;
using Sytadex.Nsi.Api.Model.Dto.NomenclatureBid;
using Sytadex.Nsi.Api.Model.Dto.Ntfr;
using Sytadex.Nsi.Api.Model.Dto.Okato;
using Sytadex.Nsi.Api.Model.Dto.Okpd2;
using Sytadex.Nsi.Api.Model.Dto.PkuGroup;
using Sytadex.Nsi.Api.Model.Dto.Prm.Param;
using Sytadex.Nsi.Api.Model.Dto.Prm.ParamGroup;
using Sytadex.Nsi.Api.Model.Dto.Prm.ParamGroupContent;
using Sytadex.Nsi.Api.Model.Dto.Prm.ParamOption;
using Sytadex.Nsi.Api.Model.Dto.Prm.VitalParam;
using Sytadex.Nsi.Api.Model.Dto.RecipeForm;
using Sytadex.Nsi.Api.Model.Dto.RznGnvlp;
using Sytadex.Nsi.Api.Model.Dto.RznVendor;
using Sytadex.Nsi.Api.Model.Dto.Trn;

namespace Sytadex.Nsi.Api.Model;

/// <summary>
/// AutoMapper picks this profile up as a Profile subclass, and every map is registered in the
/// constructor. A map that is missing here fails at runtime, when code asks for that source and
/// destination pair.
/// </summary>
public class MainNsiProfile : Profile
{
    /// <summary>
    /// AutoMapper-профиль основного микросервиса NSI.
    /// </summary>
    public MainNsiProfile()
    {
        #region D001
        // Most regions follow the same pattern. There are read maps from the entity to the full
        // and short models, plus one map from the Save model onto the entity, which is the only
        // direction used for writes.
        CreateMap<TrnEntity, Trn>();
        CreateMap<TrnEntity, TrnShort>();
        CreateMap<TrnSave, TrnEntity>();
        #endregion D001
        #region D009
        CreateMap<RecipeFormEntity, RecipeFormShort>();
        #endregion D009
        #region D014
        CreateMap<AthEntity, Ath>();
        CreateMap<AthEntity, AthShort>();
        CreateMap<AthSave, AthEntity>();
        #endregion D014
        #region D017
        CreateMap<FtgEntity, FtgShort>();
        #endregion D017
        #region D022
        CreateMap<LfEntity, Lf>();
        CreateMap<LfEntity, LfShort>();
        CreateMap<LfSave, LfEntity>();
        #endregion D022
        #region D030
        CreateMap<MnnEntity, Mnn>();
        CreateMap<MnnEntity, MnnShort>();
        CreateMap<MnnSave, MnnEntity>();
        #endregion D030
        #region D039
        CreateMap<NtfrEntity, Ntfr>();
        CreateMap<NtfrEntity, NtfrShort>();
        CreateMap<NtfrSave, NtfrEntity>();
        #endregion D039
        #region D063
        CreateMap<Okpd2Entity, Okpd2Short>();
        #endregion D063
        #region D067
        CreateMap<PkuGroupEntity, PkuGroupShort>();
        #endregion D067
        #region D072
        CreateMap<UnitEntity, UnitShort>();
        #endregion D072
        #region D047
        // Nomenclature also has a View projection, so nomenclature entities can be read into three
        // different model types.
        CreateMap<NomenclatureEntity, Nomenclature>();
        CreateMap<NomenclatureEntity, NomenclatureShort>();
        CreateMap<NomenclatureEntity, NomenclatureView>();
        CreateMap<NomenclatureSave, NomenclatureEntity>();
        #endregion D047
        #region F016
        CreateMap<CounterpartyEntity, Counterparty>();
        CreateMap<CounterpartyEntity, CounterpartyShort>();
        CreateMap<CounterpartyEntity, CounterpartyView>();
        CreateMap<CounterpartySave, CounterpartyEntity>();
        #endregion F016
        #region N020
        CreateMap<KlpEntity, Klp>();
        CreateMap<KlpEntity, KlpShort>();
        #endregion N020
        #region N034
        CreateMap<RznGnvlpEntity, RznGnvlpShort>();
        #endregion N034
        #region N035
        CreateMap<RznVendorEntity, RznVendorShort>();
        #endregion N035
        #region B048
        // The bid state map goes in both directions between the entity and its short model. That
        // lets a short model be turned back into an entity without a separate Save type.
        CreateMap<BidStateEntity, BidStateShort>();
        CreateMap<BidStateShort, BidStateEntity>();
        #endregion B048
        #region B050
        CreateMap<BidCommentEntity, BidComment>();
        CreateMap<BidCommentSave, BidCommentEntity>();
        #endregion B050
        #region B001
        CreateMap<BidEntity, Bid>();
        CreateMap<BidSave, BidEntity>();
        #endregion B001
        #region B052
        CreateMap<NomenclatureBidEntity, NomenclatureBid>();
        CreateMap<NomenclatureBidEntity, NomenclatureBidShort>();
        CreateMap<NomenclatureBidSave, NomenclatureBidEntity>();
        #endregion B052
        #region B051
        CreateMap<CounterpartyBidEntity, CounterpartyBid>();
        CreateMap<CounterpartyBidEntity, CounterpartyBidShort>();
        CreateMap<CounterpartyBidSave, CounterpartyBidEntity>();
        #endregion B051
        #region R008
        // Registration certificates are mapped both ways with the same model, so one type serves
        // both reads and writes.
        CreateMap<RegistrationCertificate, RegistrationCertificateEntity>();
        CreateMap<RegistrationCertificateEntity, RegistrationCertificate>();
        #endregion R008
        #region M001
        CreateMap<OkatoEntity, Okato>();
        CreateMap<OkatoEntity, OkatoShort>();
        #endregion M001

        // The nested lookups are built explicitly, so only the listed fields reach the result. A
        // null navigation property yields the destination's default, which is null for these
        // reference types, and avoids a null dereference. Members that are not configured are
        // still mapped by name convention.
        CreateMap<VitalParamEntity, VitalParam>()
            .ForMember(dest => dest.NsiDataType, opt => opt.MapFrom(src => src.NsiDataType == null
                ? default
                : new BaseGuidNameCode
                {
                    Id = src.NsiDataType.Id,
                    Guid = src.NsiDataType.Guid,
                    Name = src.NsiDataType.Name,
                    Code = src.NsiDataType.Code
                }))
            .ForMember(dest => dest.Unit, opt => opt.MapFrom(src => src.Unit == null
                ? default
                : new UnitShort
                {
                    Id = src.Unit.Id,
                    Guid = src.Unit.Guid,
                    Name = src.Unit.Name,
                    Code = src.Unit.Code,
                    FullName = src.Unit.FullName
                }));

        // This uses the same null-guarded pattern as the vital parameter map, applied to five
        // related objects. The data type, parameter type and vital parameter are reduced to id,
        // guid, name and code. The unit also keeps its full name. The source document type keeps
        // its Begin/End range and its domain, table and column codes.
        CreateMap<ParamEntity, Param>()
            .ForMember(dest => dest.NsiDataType, opt => opt.MapFrom(src => src.NsiDataType == null
                ? default
                : new BaseGuidNameCode
                {
                    Id = src.NsiDataType.Id,
                    Guid = src.NsiDataType.Guid,
                    Name = src.NsiDataType.Name,
                    Code = src.NsiDataType.Code
                }))
            .ForMember(dest => dest.ParamType, opt => opt.MapFrom(src => src.ParamType == null
                ? default
                : new BaseGuidNameCode
                {
                    Id = src.ParamType.Id,
                    Guid = src.ParamType.Guid,
                    Name = src.ParamType.Name,
                    Code = src.ParamType.Code
                }))
            .ForMember(dest => dest.Unit, opt => opt.MapFrom(src => src.Unit == null
                ? default
                : new UnitShort
                {
                    Id = src.Unit.Id,
                    Guid = src.Unit.Guid,
                    Name = src.Unit.Name,
                    Code = src.Unit.Code,
                    FullName = src.Unit.FullName
                }))
            .ForMember(dest => dest.VitalParam, opt => opt.MapFrom(src => src.VitalParam == null
                ? default
                : new BaseGuidNameCode
                {
                    Id = src.VitalParam.Id,
                    Guid = src.VitalParam.Guid,
                    Name = src.VitalParam.Name,
                    Code = src.VitalParam.Code
                }))
            .ForMember(dest => dest.SrcDocType, opt => opt.MapFrom(src => src.SrcDocType == null
                ? default
                : new SrcDocType
                {
                    Id = src.SrcDocType.Id,
                    Guid = src.SrcDocType.Guid,
                    Name = src.SrcDocType.Name,
                    Begin = src.SrcDocType.Begin,
                    End = src.SrcDocType.End,
                    DomainCode = src.SrcDocType.DomainCode,
                    DataTableCode = src.SrcDocType.DataTableCode,
                    DataTableColumnCode = src.SrcDocType.DataTableColumnCode
                }));

        // The view flattens related objects into single name strings. Sort is not stored on the
        // parameter. It is looked up from the parameter's group-content rows by matching the
        // parameter's own Id.
        CreateMap<ParamEntity, ParamView>()
            .ForMember(dest => dest.Sort, opt => opt.MapFrom(src => MapParamGroupContent(src.Id, src.ParamGroupContent)))
            .ForMember(dest => dest.NsiDataTypeName, opt => opt.MapFrom(src => src.NsiDataType.Name))
            .ForMember(dest => dest.VitalParamName, opt => opt.MapFrom(src => src.VitalParam.Name))
            .ForMember(dest => dest.ParamTypeName, opt => opt.MapFrom(src => src.ParamType.Name));
        // Saving a parameter maps by name convention only. Its nested lookup objects are not
        // rebuilt the way they are in the read maps above.
        CreateMap<ParamSave, ParamEntity>();

        CreateMap<ParamGroupEntity, ParamGroupView>();
        CreateMap<ParamGroupSave, ParamGroupEntity>();

        CreateMap<ParamOptionEntity, ParamOptionView>();
        CreateMap<ParamOptionSave, ParamOptionEntity>();

        CreateMap<ParamGroupContentSave, ParamGroupContentEntity>();
        // The group-content view copies the name, code and end value from the linked Param.
        // VitalParamName checks for a missing vital parameter explicitly and returns an empty
        // string rather than null.
        CreateMap<ParamGroupContentEntity, ParamGroupContentView>()
            .ForMember(dest => dest.ParamName, opt => opt.MapFrom(src => src.Param.Name))
            .ForMember(dest => dest.ParamCode, opt => opt.MapFrom(src => src.Param.Code))
            .ForMember(dest => dest.ParamEnd, opt => opt.MapFrom(src => src.Param.End))
            .ForMember(dest => dest.VitalParamName, opt => opt.MapFrom(src => src.Param.VitalParam != null ? src.Param.VitalParam.Name : string.Empty));

        // Source document types get both a full and a short map. The Param map above builds its
        // SrcDocType by hand instead of using this map.
        CreateMap<SrcDocTypeEntity, SrcDocType>();
        CreateMap<SrcDocTypeEntity, SrcDocTypeShort>();
    }

    /// <summary>
    /// Возвращает значение сортировки параметра в группе.
    /// </summary>
    /// <param name="paramId">Id параметра.</param>
    /// <param name="values">Состав группы параметров.</param>
    /// <returns>Порядок отображения параметра в группе.</returns>
    private static int MapParamGroupContent(int paramId, ICollection<ParamGroupContentEntity> values)
    {
        // A collection that is null or empty gives sort order 0, the same value as a parameter
        // with no matching row, so callers cannot tell the two cases apart.
        if (values == null || values.Count == 0)
        {
            return 0;
        }

        // The first row whose ParamId matches wins, in the collection's enumeration order, and any
        // duplicates after it are ignored. For example, with rows {ParamId 5, SortOrder 3} and
        // {ParamId 7, SortOrder 1}, paramId 7 returns 1. For paramId 9, FirstOrDefault returns
        // null, and the ?. and ?? operators turn that into 0.
        return values.FirstOrDefault(x => x.ParamId == paramId)?.SortOrder ?? 0;
    }
}
