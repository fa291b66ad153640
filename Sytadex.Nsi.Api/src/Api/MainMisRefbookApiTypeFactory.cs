/*
 * Fills the inherited cacheRefbookTypes map with DTO types keyed by their class names, so a type
 * name string can be turned into a Type for these reference books. All the work happens in the
 * constructor. Most reference books contribute a family of related shapes: a short record, a base
 * list of short records, the full record, and one or two paged lists. The families are not
 * uniform.
 */
using Sytadex.Nsi.Application.Service.Mis;
using Sytadex.Nsi.Api.Model.Dto.RecipeForm;
using Sytadex.Nsi.Api.Model.Dto.Trn;
using Sytadex.Nsi.Api.Model.Dto.Ath;
using Sytadex.Nsi.Api.Model.Dto.Ftg;
using Sytadex.Nsi.Api.Model.Dto.Klp;
using Sytadex.Nsi.Api.Model.Dto.Lf;
using Sytadex.Nsi.Api.Model.Dto.Mnn;
using Sytadex.Nsi.Api.Model.Dto.Nomenclature;
using Sytadex.Nsi.Api.Model.Dto.Counterparty;
using Sytadex.Nsi.Api.Model.Dto.Ntfr;
using Sytadex.Nsi.Api.Model.Dto.Okpd2;
using Sytadex.Nsi.Api.Model.Dto.PkuGroup;
using Sytadex.Nsi.Api.Model.Dto.Unit;
using Sytadex.Nsi.Api.Model.Dto.RznGnvlp;
using Sytadex.Nsi.Api.Model.Dto.RznVendor;
using Sytadex.Nsi.Api.Model.Dto.Okato;
using Sytadex.Nsi.Api.Model.Dto.Prm.Param;
using Sytadex.Nsi.Api.Model.Dto.Prm.ParamOption;
using Sytadex.Nsi.Api.Model.Dto.Prm.ParamGroup;
using Sytadex.Nsi.Api.Model.Dto.Prm.ParamGroupContent;
using Sytadex.Nsi.Api.Model.Dto.Prm.VitalParam;
using Sytadex.Nsi.Api.Model.Dto.RefDocType;


namespace Sytadex.Nsi.Api.Api
{
	public class MainMisRefbookApiTypeFactory : MisRefbookApiTypeFactory, IMisRefbookApiTypeFactory
	{
		/// <summary>
		/// The base constructor and field initializers run before this body, so entries added here
		/// sit on top of whatever the base already holds.
		/// </summary>
		public MainMisRefbookApiTypeFactory()
		{
			// Keys come from nameof, so renaming a DTO class renames its key too, and any caller
			// that looks the type up with a fixed string would stop finding it.
			cacheRefbookTypes.Add(nameof(RecipeFormShort), typeof(RecipeFormShort));
			cacheRefbookTypes.Add(nameof(BaseListRecipeFormShort), typeof(BaseListRecipeFormShort));
			cacheRefbookTypes.Add(nameof(TrnShort), typeof(TrnShort));
			cacheRefbookTypes.Add(nameof(BaseListTrnShort), typeof(BaseListTrnShort));
			cacheRefbookTypes.Add(nameof(Trn), typeof(Trn));
			cacheRefbookTypes.Add(nameof(PageListTrnView), typeof(PageListTrnView));
			cacheRefbookTypes.Add(nameof(PageListTrn), typeof(PageListTrn));
			cacheRefbookTypes.Add(nameof(AthShort), typeof(AthShort));
			cacheRefbookTypes.Add(nameof(PageListAth), typeof(PageListAth));
			cacheRefbookTypes.Add(nameof(BaseListAthShort), typeof(BaseListAthShort));
			cacheRefbookTypes.Add(nameof(Ath), typeof(Ath));
			cacheRefbookTypes.Add(nameof(PageListAthView), typeof(PageListAthView));
			// Ftg registers only the short record and its base list, as do Okpd2, PkuGroup, Unit,
			// RznGnvlp and RznVendor below; this class adds no full or paged type for them.
			cacheRefbookTypes.Add(nameof(FtgShort), typeof(FtgShort));
			cacheRefbookTypes.Add(nameof(BaseListFtgShort), typeof(BaseListFtgShort));
			cacheRefbookTypes.Add(nameof(KlpShort), typeof(KlpShort));
			cacheRefbookTypes.Add(nameof(BaseListKlpShort), typeof(BaseListKlpShort));
			cacheRefbookTypes.Add(nameof(Klp), typeof(Klp));
			cacheRefbookTypes.Add(nameof(PageListKlp), typeof(PageListKlp));
			cacheRefbookTypes.Add(nameof(LfShort), typeof(LfShort));
			cacheRefbookTypes.Add(nameof(BaseListLfShort), typeof(BaseListLfShort));
			// Lf and PageListLf are the same types LfMisRefbookApi names in its Produces calls;
			// LfSave, which it passes straight to its save filter, is not registered here.
			cacheRefbookTypes.Add(nameof(Lf), typeof(Lf));
			cacheRefbookTypes.Add(nameof(PageListLf), typeof(PageListLf));
			cacheRefbookTypes.Add(nameof(MnnShort), typeof(MnnShort));
			cacheRefbookTypes.Add(nameof(BaseListMnnShort), typeof(BaseListMnnShort));
			cacheRefbookTypes.Add(nameof(Mnn), typeof(Mnn));
			cacheRefbookTypes.Add(nameof(PageListMnn), typeof(PageListMnn));
			cacheRefbookTypes.Add(nameof(NomenclatureShort), typeof(NomenclatureShort));
			cacheRefbookTypes.Add(nameof(BaseListNomenclatureShort), typeof(BaseListNomenclatureShort));
			cacheRefbookTypes.Add(nameof(Nomenclature), typeof(Nomenclature));
			cacheRefbookTypes.Add(nameof(PageListNomenclature), typeof(PageListNomenclature));
			// Counterparty gets no paged list entry, unlike Mnn and Nomenclature above.
			cacheRefbookTypes.Add(nameof(CounterpartyShort), typeof(CounterpartyShort));
			cacheRefbookTypes.Add(nameof(BaseListCounterpartyShort), typeof(BaseListCounterpartyShort));
			cacheRefbookTypes.Add(nameof(Counterparty), typeof(Counterparty));
			cacheRefbookTypes.Add(nameof(NtfrShort), typeof(NtfrShort));
			cacheRefbookTypes.Add(nameof(BaseListNtfrShort), typeof(BaseListNtfrShort));
			cacheRefbookTypes.Add(nameof(Ntfr), typeof(Ntfr));
			cacheRefbookTypes.Add(nameof(PageListNtfr), typeof(PageListNtfr));
			cacheRefbookTypes.Add(nameof(PageListNtfrView), typeof(PageListNtfrView));
			cacheRefbookTypes.Add(nameof(Okpd2Short), typeof(Okpd2Short));
			cacheRefbookTypes.Add(nameof(BaseListOkpd2Short), typeof(BaseListOkpd2Short));
			cacheRefbookTypes.Add(nameof(PkuGroupShort), typeof(PkuGroupShort));
			cacheRefbookTypes.Add(nameof(BaseListPkuGroupShort), typeof(BaseListPkuGroupShort));
			cacheRefbookTypes.Add(nameof(UnitShort), typeof(UnitShort));
			cacheRefbookTypes.Add(nameof(BaseListUnitShort), typeof(BaseListUnitShort));
			cacheRefbookTypes.Add(nameof(RznGnvlpShort), typeof(RznGnvlpShort));
			cacheRefbookTypes.Add(nameof(BaseListRznGnvlpShort), typeof(BaseListRznGnvlpShort));
			cacheRefbookTypes.Add(nameof(RznVendorShort), typeof(RznVendorShort));
			cacheRefbookTypes.Add(nameof(BaseListRznVendorShort), typeof(BaseListRznVendorShort));
			// The param reference books register view models only, apart from VitalParam and
			// Param, whose registered types carry no View suffix.
			cacheRefbookTypes.Add(nameof(ParamView), typeof(ParamView));
			cacheRefbookTypes.Add(nameof(ParamOptionView), typeof(ParamOptionView));
			cacheRefbookTypes.Add(nameof(ParamGroupView), typeof(ParamGroupView));
			cacheRefbookTypes.Add(nameof(ParamGroupContentView), typeof(ParamGroupContentView));
			cacheRefbookTypes.Add(nameof(VitalParam), typeof(VitalParam));
			// The key is a literal and the type is qualified because a bare Param inside
			// Sytadex.Nsi.Api.Api resolves to Sytadex.Nsi.Api.Api.Param, the one holding
			// ParamMisRefbookApi, not the DTO. The key still equals the class name, like the other
			// entries.
			cacheRefbookTypes.Add("Param", typeof(Model.Dto.Prm.Param.Param));
			// SrcDocType has the full and short types but no base list, while Okato below adds the
			// base list of short records as well, still without a paged list.
			cacheRefbookTypes.Add(nameof(SrcDocType), typeof(SrcDocType));
			cacheRefbookTypes.Add(nameof(SrcDocTypeShort), typeof(SrcDocTypeShort));
			cacheRefbookTypes.Add(nameof(OkatoShort), typeof(OkatoShort));
			cacheRefbookTypes.Add(nameof(BaseListOkatoShort), typeof(BaseListOkatoShort));
			cacheRefbookTypes.Add(nameof(Okato), typeof(Okato));
		}
	}
}
