/*
 * Maps a reference book to the object that registers its HTTP endpoints, chosen by the value of
 * its Code. Every result shares the one type factory given to the constructor, and a code with no
 * case falls back to the plain MisRefbookApi.
 */
using Sytadex.Nsi.Application.Service.Mis;
using Sytadex.Nsi.Domain.Entities;

namespace Sytadex.Nsi.Api.Api
{
	public class MainMisRefbookApiFactory : IMisRefbookApiFactory
	{
		private IMisRefbookApiTypeFactory _misRefbookApiTypeFactory;
		public MainMisRefbookApiFactory(IMisRefbookApiTypeFactory misRefbookApiTypeFactory)
		{
			_misRefbookApiTypeFactory = misRefbookApiTypeFactory;
		}
		/// <summary>
		/// A null refbook throws when refbook.Code is read.
		/// </summary>
		public IMisRefbookApi Create(RefbookEntity refbook)
		{
			// Matching is ordinal string equality, so 'LF' or ' lf' takes the default branch.
			// Giving a refbook its own endpoints needs both a class and a case here; for 'lf' the
			// code also equals the path prefix that LfMisRefbookApi hard-codes.
			switch (refbook.Code)
			{
				case "ath":
					return new AthMisRefbookApi(refbook, _misRefbookApiTypeFactory);
				case "trn":
					return new TrnMisRefbookApi(refbook, _misRefbookApiTypeFactory);
				case "mnn":
					return new MnnMisRefbookApi(refbook, _misRefbookApiTypeFactory);
				case "nomenclature":
					return new NomenclatureMisRefbookApi(refbook, _misRefbookApiTypeFactory);
				case "counterparty":
					return new CounterpartyMisRefbookApi(refbook, _misRefbookApiTypeFactory);
				case "ntfr":
					return new NtfrMisRefbookApi(refbook, _misRefbookApiTypeFactory);
				case "klp":
					return new KlpMisRefbookApi(refbook, _misRefbookApiTypeFactory);
				case "lf":
					return new LfMisRefbookApi(refbook, _misRefbookApiTypeFactory);
				case "unit":
					return new UnitMisRefbookApi(refbook, _misRefbookApiTypeFactory);
				case "okato":
					return new OkatoMisRefbookApi(refbook, _misRefbookApiTypeFactory);
				case "rzn_gnvlp":
					return new RznGnvlpMisRefbookApi(refbook, _misRefbookApiTypeFactory);
				case "rzn_vendor":
					return new RznVendorMisRefbookApi(refbook, _misRefbookApiTypeFactory);
				case "param":
					return new Param.ParamMisRefbookApi(refbook, _misRefbookApiTypeFactory);
				case "param_group":
					return new Param.ParamGroupMisRefbookApi(refbook, _misRefbookApiTypeFactory);
				case "param_option":
					return new Param.ParamOptionMisRefbookApi(refbook, _misRefbookApiTypeFactory);
				case "param_group_content":
					return new Param.ParamGroupContentMisRefbookApi(refbook, _misRefbookApiTypeFactory);
				case "vital_param":
					return new Param.VitalParamMisRefbookApi(refbook, _misRefbookApiTypeFactory);
				case "src_doc_type":
					return new RefDocType.SrcDocTypeMisRefbookApi(refbook, _misRefbookApiTypeFactory);
				// A code with no case, including a null Code, gets the generic MisRefbookApi.
				default:
					return new MisRefbookApi(refbook, _misRefbookApiTypeFactory);
			}
		}
	}
}
