/*
 * Configures AutoMapper conversions between persistence entities, application protocol models and
 * DTOs for refbooks, audit logs, queue tasks, and export and import packages. Most maps copy
 * members by name, but a few compute values. Version text is built as "Major.Minor", and a
 * refbook's latest version is chosen by ordering. A queue task's error message is parsed from
 * stored JSON, and export group refbooks are flattened from join entities. Protocol types are
 * mapped in both directions, and each base type dispatches on its runtime subtype.
 */
using AutoMapper;
using Sytadex.Nsi.Application.Protocol;
using Sytadex.Nsi.Application.Protocol.Act;
using Sytadex.Nsi.Application.Protocol.Parameter;
using Sytadex.Nsi.Application.Protocol.RunEvent;
using Sytadex.Nsi.Application.Service.QueueTask;
using Sytadex.Nsi.Domain.Entities;
using Sytadex.Nsi.Dto.AuditLog;
using Sytadex.Nsi.Dto.ExportPackage;
using Sytadex.Nsi.Dto.ImportPackage;
using Sytadex.Nsi.Dto.Mis.Refbook;
using Sytadex.Nsi.Dto.QueueTask;
using Sytadex.Nsi.Dto.Refbook;
using System.Linq;
using System.Text.Json;

namespace Sytadex.Nsi.Application
{
	public class NsiProfile : Profile
	{
		public NsiProfile()
		{
			this.InitProtocol();

			this.CreateMap<RefbookEntity, RefbookView>()
				.ForMember(x => x.LastVersion, x => x.MapFrom((src, dest) =>
				{
					// Orders by the single key Major * 100000 + Minor, computed as a long so the
					// multiplication cannot overflow an int. For example, 2.15 gives 200015 and
					// beats 1.99999 at 199999. The key follows (Major, Minor) order only while
					// Minor stays below 100000.
					var version = src.Versions.OrderByDescending(c => c.Major * 100_000L + c.Minor).FirstOrDefault();
					if (version != null)
					{
						return $"{version.Major}.{version.Minor}";
					}

					// A refbook with no versions gets an empty LastVersion rather than null.
					return string.Empty;
				}));

			this.CreateMap<RefbookVersionEntity, RefbookVersionShort>().ForMember(x => x.Version, x => x.MapFrom(src => $"{src.Major}.{src.Minor}"));
			this.CreateMap<RefbookVersionEntity, RefbookVersionView>().ForMember(x => x.Version, x => x.MapFrom(src => $"{src.Major}.{src.Minor}"));
			this.CreateMap<RefbookVersionFieldEntity, RefbookVersionField>();

			// Audit rows store the refbook code and key under table names, and these become
			// RefbookCode and RefbookPk.
			this.CreateMap<AuditLogEntity, AuditLogView>()
				.ForMember(x => x.RefbookCode, x => x.MapFrom(src => src.TableName))
				.ForMember(x => x.RefbookPk, x => x.MapFrom(src => src.TablePk));

			this.CreateMap<QueueTaskEntity, QueueTaskView>()
				.AfterMap((src, dest) =>
				{
					if (src.Result != null)
					{
						// Any non-null Result is parsed as a JSON error object, and only its
						// Message is kept. With no Result, ErrorMessage keeps whatever the member
						// mapping set.
						dest.ErrorMessage = JsonSerializer.Deserialize<QueueTaskBaseErrorResult>(src.Result)!.Message;
					}
				});

			//Пакет для экспорта
			this.CreateMap<ExportPackageGroupEntity, ExportPackageGroupView>();
			// Each group refbook is read from a join entity's Refbook navigation, so
			// ExportPackageGroupRefbooks and every Refbook in it must be loaded before mapping.
			this.CreateMap<ExportPackageGroupEntity, ExportPackageGroup>()
				.ForMember(x => x.Refbooks, src => src.MapFrom((source) =>
					source.ExportPackageGroupRefbooks!.Select(t => new ExportPackageGroupRefbook
					{
						Id = t.Refbook.Id,
						Code = t.Refbook.Code,
						Name = t.Refbook.Name,
					}).ToList()));

            // Maps the save DTO back onto an entity, the reverse direction of the view maps above.
            this.CreateMap<ExportPackageGroupSave, ExportPackageGroupEntity>();

            //Пакет для экспорта
            this.CreateMap<ExportPackageEntity, ExportPackageView>();
			//Пакет для импорта
			this.CreateMap<ImportPackageEntity, ImportPackageView>();

            //Пакет правил
            this.CreateMap<ImportPackageGroupEntity, ImportPackageGroupView>();
        }

		/// <summary>
		/// Registers protocol maps in both directions: entities and application models to DTOs for
		/// reading, and DTOs back to application models for saving.
		/// </summary>
		private void InitProtocol()
		{
			this.CreateMap<ProtocolEntity, Dto.Protocol.ProtocolShort>();
			this.CreateMap<ProtocolEntity, Dto.Protocol.ProtocolView>();

			// Both types are named Protocol, so each side is qualified by its namespace.
			this.CreateMap<Application.Protocol.Protocol, Dto.Protocol.Protocol>();

			// IncludeAllDerived lets a map from a base-typed value use the map of its runtime
			// subtype, and each subtype listed below needs its own CreateMap for that to apply.
			this.CreateMap<ProtocolParameterBase, Dto.Protocol.ProtocolParameterBase>().IncludeAllDerived();
			this.CreateMap<FileProtocolParameter, Dto.Protocol.FileProtocolParameter>();

			this.CreateMap<ProtocolActBase, Dto.Protocol.ProtocolActBase>().IncludeAllDerived();
			this.CreateMap<CSharpProtocolAct, Dto.Protocol.CSharpProtocolAct>();
			this.CreateMap<MisRefbookKafkaProducerProtocolAct, Dto.Protocol.MisRefbookKafkaProducerProtocolAct>();
			this.CreateMap<NewMinorVersionMisRefbookProtocolAct, Dto.Protocol.NewMinorVersionMisRefbookProtocolAct>();
			this.CreateMap<RefbookAliasProtocolAct, Dto.Protocol.RefbookAliasProtocolAct>();
			this.CreateMap<ScriptProtocolAct, Dto.Protocol.ScriptProtocolAct>();
			this.CreateMap<UnloadToSyreRexProtocolAct, Dto.Protocol.UnloadToSyreRexProtocolAct>();
			this.CreateMap<UnloadToSyreRexProtocolAct.UnloadToSyreRexTempTableProtocolAct, Dto.Protocol.UnloadToSyreRexProtocolAct.UnloadToSyreRexTempTableProtocolAct>();

			this.CreateMap<ProtocolRunEventBase, Dto.Protocol.ProtocolRunEventBase>().IncludeAllDerived();
			this.CreateMap<RefbookLastVersionSuccessDownloadProtocolRunEvent, Dto.Protocol.RefbookLastVersionSuccessDownloadProtocolRunEvent>();
			this.CreateMap<MisRefbookEntityChangeProtocolRunEvent, Dto.Protocol.MisRefbookEntityChangeProtocolRunEvent>();
			this.CreateMap<ProtocolSuccessExecuteProtocolRunEvent, Dto.Protocol.ProtocolSuccessExecuteProtocolRunEvent>();
			this.CreateMap<ImportPackageProtocolRunEvent, Dto.Protocol.ImportPackageProtocolRunEvent>();


			//Сохранение протоколов
			this.CreateMap<Dto.Protocol.ProtocolSave, Application.Protocol.Protocol>();

			// These mirror the read-side maps, so a saved DTO subtype becomes the matching
			// application subtype.
			this.CreateMap<Dto.Protocol.ProtocolParameterBase, ProtocolParameterBase>().IncludeAllDerived();
			this.CreateMap<Dto.Protocol.FileProtocolParameter, FileProtocolParameter>();

			this.CreateMap<Dto.Protocol.ProtocolActBase, ProtocolActBase>().IncludeAllDerived();
			this.CreateMap<Dto.Protocol.CSharpProtocolAct, CSharpProtocolAct>();
			this.CreateMap<Dto.Protocol.MisRefbookKafkaProducerProtocolAct, MisRefbookKafkaProducerProtocolAct>();
			this.CreateMap<Dto.Protocol.NewMinorVersionMisRefbookProtocolAct, NewMinorVersionMisRefbookProtocolAct>();
			this.CreateMap<Dto.Protocol.RefbookAliasProtocolAct, RefbookAliasProtocolAct>();
			this.CreateMap<Dto.Protocol.ScriptProtocolAct, ScriptProtocolAct>();
			this.CreateMap<Dto.Protocol.UnloadToSyreRexProtocolAct, UnloadToSyreRexProtocolAct>();
			this.CreateMap<Dto.Protocol.UnloadToSyreRexProtocolAct.UnloadToSyreRexTempTableProtocolAct, UnloadToSyreRexProtocolAct.UnloadToSyreRexTempTableProtocolAct>();

			this.CreateMap<Dto.Protocol.ProtocolRunEventBase, ProtocolRunEventBase>().IncludeAllDerived();
			this.CreateMap<Dto.Protocol.RefbookLastVersionSuccessDownloadProtocolRunEvent, RefbookLastVersionSuccessDownloadProtocolRunEvent>();
			this.CreateMap<Dto.Protocol.MisRefbookEntityChangeProtocolRunEvent, MisRefbookEntityChangeProtocolRunEvent>();
			this.CreateMap<Dto.Protocol.ProtocolSuccessExecuteProtocolRunEvent, ProtocolSuccessExecuteProtocolRunEvent>();
			this.CreateMap<Dto.Protocol.ImportPackageProtocolRunEvent, ImportPackageProtocolRunEvent>();
		}
	}
}
