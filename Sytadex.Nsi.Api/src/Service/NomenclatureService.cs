/*
 * Serves the nomenclature reference book through an EF Core context: a filtered, counted and paged
 * search, a lookup by id with its related records, and insert, update and delete. Each write saves
 * to the database first. It then asks the audit log service to publish the latest record for
 * refbook code "nomenclature", and runs related protocols through the MIS entity service with
 * action letter I, U or D; exceptions from these two follow-up calls are caught and dropped, so
 * they never fail the write. When a save names a nomenclature bid, that bid is linked to the
 * record and its bid state is set to the one coded "Handled". Insert alone runs inside an
 * execution strategy, an explicit transaction and a process-wide lock.
 */
using AutoMapper;
using Sytadex.Mis.Core.Dto;
using Sytadex.Mis.Core.Dto.Base.Journal;
using Sytadex.Nsi.Api.Model;
using Sytadex.Nsi.Api.Model.Domain;
using Sytadex.Nsi.Api.Model.Dto;
using Sytadex.Nsi.Api.Model.Dto.Nomenclature;
using Sytadex.Nsi.Api.Model.Request;
using Sytadex.Nsi.Application.Extensions;
using Sytadex.Nsi.Application.Service.AuditLog;
using Sytadex.Nsi.Application.Service.Mis;
using Sytadex.Nsi.Dto;
using Sytadex.Nsi.Dto.AuditLog;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using System.Text.RegularExpressions;

namespace Sytadex.Nsi.Api.Service
{
    public class NomenclatureService
    {
        /// <summary>
        /// Static, so one lock object is shared by every instance in the process. PostAsync holds
        /// it from setting the generated code through the follow-up calls, so two inserts in the
        /// same process never run that section at once.
        /// </summary>
        public static readonly object CreateNomenclatureByBidLock = new object();

        /// <summary>
        /// All methods of one service instance read and write through this single context, so they
        /// share its change tracker and its database connection.
        /// </summary>
        private readonly MainNsiDbContext context;
        private readonly MisEntityService misEntityService;
        private readonly IMapper mapper;
        private readonly IConfiguration configuration;
        private readonly AuditLogService auditLogService;

        public NomenclatureService(MainNsiDbContext context, MisEntityService misEntityService, IConfiguration configuration, IMapper mapper, AuditLogService auditLogService)
        {
            this.context = context;
            this.misEntityService = misEntityService;
            this.mapper = mapper;
            this.configuration = configuration;
            this.auditLogService = auditLogService;
        }

        /// <summary>
        /// Поиск справочников по параметрам
        /// </summary>
        public async Task<PageList<NomenclatureView>> ListAsyncView(NomenclatureRequest nomenclatureRequest, CancellationToken cancellationToken)
        {
            // Base query for the search: it loads the five references the view mapping uses and
            // keeps only positive ids. Every filter below adds another Where, so all request
            // parameters that are set must hold together.
            var queryItems = context.NomenclatureEntities
                .Include(x => x.Ntfr)
                .Include(x => x.Trn)
                .Include(x => x.Mnn).Include(x => x.Lf).Include(x => x.PkuGroup)
                .Where(x => x.Id > 0)
                ;

            if (!string.IsNullOrWhiteSpace(nomenclatureRequest.Term))
            {
                // Wrapping in % makes LIKE match anywhere in the value, e.g. term "Asp" becomes
                // "%asp%" and finds both name "aspirin" and code "XASP1". A record matches if
                // either its name or its code contains the term.
                string lowerTerm = '%' + nomenclatureRequest.Term.ToLower() + '%';

                queryItems = queryItems
                     .Where(x => x.Name != null && EF.Functions.Like(x.Name.ToLower(), lowerTerm) ||
                         x.Code != null && EF.Functions.Like(x.Code.ToLower(), lowerTerm)
                     );
            }

            // Substring match on the code, unlike CodeEqual below, which requires the whole code
            // to be equal.
            if (!string.IsNullOrWhiteSpace(nomenclatureRequest.Code))
            {
                var lowerCode = nomenclatureRequest.Code.ToLower();
                queryItems = queryItems
                     .Where(x => x.Code.ToLower().Contains(lowerCode));
            }

            if (nomenclatureRequest.CodeEqual != null)
            {
                // CodeEqual is compared through its string form, so a value of 123 matches only a
                // record whose code is exactly "123".
                queryItems= queryItems.Where(x => x.Code == nomenclatureRequest.CodeEqual.ToString());
            }

            if (nomenclatureRequest.LfCount != null)
            {
                queryItems = queryItems
                    .Where(x => x.LfCount == nomenclatureRequest.LfCount);
            }

            if (nomenclatureRequest.PkuGroupId != null)
            {
                queryItems = queryItems
                    .Where(x => x.PkuGroupId == nomenclatureRequest.PkuGroupId);
            }

            if (nomenclatureRequest.NtfrId != null)
            {
                queryItems = queryItems
                    .Where(x => x.NtfrId == nomenclatureRequest.NtfrId);
            }

            // For linked references the name filters are lowered substring matches, while the code
            // filters that follow are plain equality with no lowering.
            if (!string.IsNullOrWhiteSpace(nomenclatureRequest.NtfrName))
            {
                queryItems = queryItems
                     .Where(x => x.Ntfr.Name.ToLower().Contains(nomenclatureRequest.NtfrName.ToLower()));
            }

            if (!string.IsNullOrEmpty(nomenclatureRequest.NtfrCode))
            {
                queryItems = queryItems
                    .Where(x => x.Ntfr.Code == nomenclatureRequest.NtfrCode);
            }

            if (!string.IsNullOrWhiteSpace(nomenclatureRequest.PkuGroupName))
            {
                queryItems = queryItems
                     .Where(x => x.PkuGroup.Name.ToLower().Contains(nomenclatureRequest.PkuGroupName.ToLower()));
            }

            if (nomenclatureRequest.MnnId != null)
            {
                queryItems = queryItems
                    .Where(x => x.MnnId == nomenclatureRequest.MnnId);
            }

            if (!string.IsNullOrWhiteSpace(nomenclatureRequest.MnnName))
            {
                queryItems = queryItems
                     .Where(x => x.Mnn.Name.ToLower().Contains(nomenclatureRequest.MnnName.ToLower()));
            }

            if (!string.IsNullOrWhiteSpace(nomenclatureRequest.MnnCode))
            {
                queryItems = queryItems
                    .Where(x => x.Mnn.Code == nomenclatureRequest.MnnCode);
            }

            if (nomenclatureRequest.TrnId != null)
            {
                queryItems = queryItems
                    .Where(x => x.TrnId == nomenclatureRequest.TrnId);
            }

            if (!string.IsNullOrWhiteSpace(nomenclatureRequest.TrnName))
            {
                queryItems = queryItems
                     .Where(x => x.Trn.Name.ToLower().Contains(nomenclatureRequest.TrnName.ToLower()));
            }

            if (!string.IsNullOrWhiteSpace(nomenclatureRequest.TrnCode))
            {
                queryItems = queryItems
                    .Where(x => x.Trn.Code == nomenclatureRequest.TrnCode);
            }

            if (nomenclatureRequest.LfId != null)
            {
                queryItems = queryItems
                    .Where(x => x.LfId == nomenclatureRequest.LfId);
            }

            if (!string.IsNullOrWhiteSpace(nomenclatureRequest.LfName))
            {
                queryItems = queryItems
                     .Where(x => x.Lf.Name.ToLower().Contains(nomenclatureRequest.LfName.ToLower()));
            }

            if (!string.IsNullOrWhiteSpace(nomenclatureRequest.LfCode))
            {
                queryItems = queryItems
                    .Where(x => x.Lf.Code == nomenclatureRequest.LfCode);
            }

            // Producer and producer country are matched by lowered substring on the record's own
            // columns.
            if (!string.IsNullOrWhiteSpace(nomenclatureRequest.ProducerName))
            {
                queryItems = queryItems
                    .Where(x => x.ProducerName.ToLower().Contains(nomenclatureRequest.ProducerName.ToLower()));
            }

            if (!string.IsNullOrWhiteSpace(nomenclatureRequest.ProducerCountryName))
            {
                queryItems = queryItems
                    .Where(x => x.ProducerCountryName.ToLower().Contains(nomenclatureRequest.ProducerCountryName.ToLower()));
            }

            // The Via filters run a separate query first and then filter by the ids it returns,
            // which EF translates into an IN condition. Here the Mnn ids of the record with id
            // MnnViaId are collected, e.g. MnnViaId 10 whose MnnId is 3 leaves only records with
            // MnnId 3.
            if (nomenclatureRequest.MnnViaId != null)
            {
                var mnnIds = await context.NomenclatureEntities.Where(x => x.Id == nomenclatureRequest.MnnViaId)
                    .Select(x => x.MnnId).Distinct().ToListAsync();

                queryItems = queryItems
                    .Where(x => mnnIds.Contains(x.MnnId));
            }

            // Same two-step lookup for trade names: keeps records whose TrnId equals that of the
            // record with id TrnViaId.
            if (nomenclatureRequest.TrnViaId != null)
            {
                var trnIds = await context.NomenclatureEntities.Where(x => x.Id == nomenclatureRequest.TrnViaId)
                    .Select(x => x.TrnId).Distinct().ToListAsync();

                queryItems = queryItems
                    .Where(x => trnIds.Contains(x.TrnId));
            }

            // Collects the Mnn ids of every record with the given TrnId, so the result is all
            // records sharing an Mnn with any record of that trade name.
            if (nomenclatureRequest.MnnViaTrnId != null)
            {
                var mnnIds = await context.NomenclatureEntities.Where(x => x.TrnId == nomenclatureRequest.MnnViaTrnId)
                     .Select(x => x.MnnId).Distinct().ToListAsync();

                queryItems = queryItems
                    .Where(x => mnnIds.Contains(x.MnnId));
            }

            // Collects the Ntfr ids of every record with the given TrnId and keeps records whose
            // NtfrId is among them.
            if (nomenclatureRequest.NtfrViaTrnId != null)
            {
                var ntfrIds = await context.NomenclatureEntities.Where(x => x.TrnId == nomenclatureRequest.NtfrViaTrnId)
                     .Select(x => x.NtfrId).Distinct().ToListAsync();

                queryItems = queryItems
                    .Where(x => ntfrIds.Contains(x.NtfrId));
            }

            if (!string.IsNullOrWhiteSpace(nomenclatureRequest.Smnn))
            {
                Regex regex = new Regex("\\d+.\\d+.\\d+.\\d+-\\d+-\\d+-\\d+", RegexOptions.IgnoreCase);
                var match = regex.Match(nomenclatureRequest.Smnn);

                // Records are kept whose KlpCode begins with the matched part.
                queryItems = queryItems
                    .Where(x => x.KlpCode.StartsWith(match.Value))
                    ;
            }

            if (!string.IsNullOrWhiteSpace(nomenclatureRequest.DlsCount))
            {
                queryItems = queryItems
                     .Where(x => x.DlsCount.ToLower().Contains(nomenclatureRequest.DlsCount.ToLower()));
            }

            // A null IsGnvlp leaves the query unfiltered; true or false keeps only records whose
            // flag has that exact value.
            if (nomenclatureRequest.IsGnvlp != null)
            {
                if (nomenclatureRequest.IsGnvlp.Value)
                {
                    queryItems = queryItems
                    .Where(x => x.IsGnvlp == true);
                }
                else
                {
                    queryItems = queryItems
                    .Where(x => x.IsGnvlp == false);
                }
            }

            if (!string.IsNullOrWhiteSpace(nomenclatureRequest.KlpNsiCode))
            {
                // The KLP, KTRU and nutrition code filters use the same %-wrapped LIKE as Term,
                // each on its own code column; each also requires a non-null Name.
                string lowerTerm = '%' + nomenclatureRequest.KlpNsiCode.ToLower() + '%';

                queryItems = queryItems
                     .Where(x => x.Name != null && EF.Functions.Like(x.KlpCode.ToLower(), lowerTerm));
            }

            if (!string.IsNullOrWhiteSpace(nomenclatureRequest.MedDeviceNsiKtruCode))
            {
                string lowerTerm = '%' + nomenclatureRequest.MedDeviceNsiKtruCode.ToLower() + '%';

                queryItems = queryItems
                     .Where(x => x.Name != null && EF.Functions.Like(x.MedDeviceKtruCode.ToLower(), lowerTerm));
            }

            if (!string.IsNullOrWhiteSpace(nomenclatureRequest.NutritionNsiCode))
            {
                string lowerTerm = '%' + nomenclatureRequest.NutritionNsiCode.ToLower() + '%';

                queryItems = queryItems
                     .Where(x => x.Name != null && EF.Functions.Like(x.NutritionCode.ToLower(), lowerTerm));
            }

            if (nomenclatureRequest.DateEndMoreOrEqual != null)
            {
                // Keeps records whose End is on or after the given value.
                queryItems = queryItems.Where(x => x.End >= nomenclatureRequest.DateEndMoreOrEqual);
            }

            // Counted before sorting and paging, so TotalCount is the number of all matches and
            // not the size of the returned page.
            var totalCount = await queryItems.CountAsync(cancellationToken);

            // Only the rows that SortAndPagging keeps are loaded by the next line.
            queryItems = queryItems.SortAndPagging(nomenclatureRequest);
            var items = await queryItems.ToListAsync(cancellationToken);

            return new PageList<NomenclatureView>
            {
                Items = items.Select(x =>
{
    var y = mapper.Map<NomenclatureView>(x);
    return y;
}),
                Page = new PageListDetail
                {
                    TotalCount = totalCount,
                    PageNumber = nomenclatureRequest.PageNumber,
                    PageSize = nomenclatureRequest.PageSize
                }
            };
        }

        /// <summary>
        /// Просмотр по Id
        /// </summary>
        public async Task<Nomenclature> GetByIdAsync(int id, CancellationToken cancellationToken)
        {
            // Loads the record by id together with all references the Nomenclature mapping needs;
            // an id with no record gives null to the mapper.
            var nomenclature = await context.NomenclatureEntities
                .Include(x => x.Dls)
                .Include(x => x.Vlf)
                .Include(x => x.Mlf)
                .Include(x => x.ActiveLfUnit)
                .Include(x => x.Mnn)
                .Include(x => x.Trn)
                .Include(x => x.Lf)
                .Include(x => x.PkuGroup)
                .Include(x => x.Trn)
                .Include(x => x.Ntfr)
                .Include(x => x.Trn)
                .Include(x => x.Ath)
                .Include(x => x.Trn)
                .Include(x => x.Ftg)
                .Include(x => x.Okpd2)
                .FirstOrDefaultAsync(x => x.Id == id, cancellationToken);

            return mapper.Map<Nomenclature>(nomenclature);
        }

        /// <summary>
        /// Добавить 
        /// </summary>
        public async Task<SaveResponse> PostAsync(NomenclatureSave nomenclatureSave, CancellationToken cancellationToken)
        {
            // Set inside the delegate below because ExecuteAsync is used here without a return
            // value; it stays null only if the delegate throws.
            SaveResponse result = null;
            // The transaction is opened inside the strategy's delegate, as EF Core requires for
            // user transactions, so a retry repeats the whole unit, including opening a new
            // transaction.
            var strategy = context.Database.CreateExecutionStrategy();

            await strategy.ExecuteAsync(async () =>
            {
                using (var transaction = context.Database.BeginTransaction())
                {
                    try
                    {
                        // Mapping is done before taking the lock, so only code generation, saving
                        // and the follow-up calls are serialized.
                        var nomenclatureEntity = mapper.Map<NomenclatureEntity>(nomenclatureSave);

                        lock (CreateNomenclatureByBidLock)
                        {
                            // A fresh Guid, a code from the MIS entity service and empty owner
                            // names are set after mapping, replacing whatever the save model
                            // carried.
                            nomenclatureEntity.Guid = Guid.NewGuid();
                            nomenclatureEntity.Code = misEntityService.GenerateCode("nomenclature");
                            nomenclatureEntity.OwnerName = string.Empty;
                            nomenclatureEntity.OwnerCountryName = string.Empty;

                            context.NomenclatureEntities.Add(nomenclatureEntity);

                            // Only a positive NomenclatureBidId links a bid. The bid is loaded
                            // with its Bid so the state can be changed, and both changes are
                            // written by the same SaveChanges as the new record.
                            if (nomenclatureSave.NomenclatureBidId > 0)
                            {
                                var nomenclatureBid = context.NomenclatureBidEntities
                                    .Include(x => x.Bid)
                                    .FirstOrDefault(x => x.Id == nomenclatureSave.NomenclatureBidId);

                                nomenclatureBid.Bid.BidState = context.BidStateEntities.FirstOrDefault(x => x.Code == "Handled");
                                nomenclatureBid.Nomenclature = nomenclatureEntity;
                            }

                            // After this call the entity's Id is read for the audit request, the
                            // protocol run and the response.
                            context.SaveChanges();

                            // Committed before the follow-up calls, so they run against the saved
                            // row, and because their exceptions are swallowed a failure there
                            // cannot reach the rollback below.
                            transaction.Commit();

                            try
                            {
                                // Wait is used instead of await because C# does not allow await
                                // inside a lock statement.
                                auditLogService.PublishLastRefbookRecordAsync(new AuditLogPublishLastRequest
                                {
                                    RefbookCode = "nomenclature",
                                    RefbookPk = nomenclatureEntity.Id
                                }, cancellationToken).Wait();
                            }
                            catch
                            {

                            }

                            try
                            {
                                // Runs the insert protocols with action "I", again blocking with
                                // Wait inside the lock.
                                ExecuteRelatedProtocolsAsync(nomenclatureEntity.Id, "I", cancellationToken).Wait();
                            }
                            catch
                            {

                            }
                        }

                        result = new SaveResponse { Id = nomenclatureEntity.Id };
                    }
                    catch (System.Exception)
                    {
                        // Any failure before the commit undoes the transaction and is rethrown, so
                        // the execution strategy or the caller sees the exception.
                        transaction.Rollback();
                        throw;
                    }
                }
            });



            return result;
        }

        /// <summary>
        /// Обновить
        /// </summary>
        public async Task<SaveResponse> PutAsync(int id, NomenclatureSave nomenclatureSave, CancellationToken cancellationToken)
        {
            // Tracked load of the record to update; a missing id throws before any change is made.
            var nomenclature = await context.NomenclatureEntities.FirstOrDefaultAsync(x => x.Id == id, cancellationToken) ?? throw new InvalidOperationException($"Запись с идентификатором = {id} - не существует");

            // Guid and both owner names are kept across the mapping, so values from the save model
            // never replace them.
            Guid tempGuid = nomenclature.Guid;
            string tempOwnerName = nomenclature.OwnerName;
            string tempOwnerCountryName = nomenclature.OwnerCountryName;
            // Copies the save model onto the tracked entity in place rather than creating a new
            // one.
            mapper.Map(nomenclatureSave, nomenclature);
            nomenclature.Guid = tempGuid;
            nomenclature.OwnerName = tempOwnerName;
            nomenclature.OwnerCountryName = tempOwnerCountryName;

            // Same bid handling as in PostAsync, but without an explicit transaction; the bid, its
            // new state and the record are written by the single SaveChangesAsync below.
            if (nomenclatureSave.NomenclatureBidId > 0)
            {
                var nomenclatureBid = await context.NomenclatureBidEntities
                    .Include(x => x.Bid)
                    .FirstOrDefaultAsync(x => x.Id == nomenclatureSave.NomenclatureBidId);

                nomenclatureBid.Bid.BidState = context.BidStateEntities.FirstOrDefault(x => x.Code == "Handled");
                nomenclatureBid.Nomenclature = nomenclature;
            }

            // Marks the entity as modified so all its columns are written, not only those the
            // tracker saw change.
            context.NomenclatureEntities.Update(nomenclature);
            await context.SaveChangesAsync(cancellationToken);

            try
            {
                // The audit publish blocks with Wait, while the protocol call below is awaited;
                // both swallow their exceptions and the update stays saved.
                auditLogService.PublishLastRefbookRecordAsync(new AuditLogPublishLastRequest
                {
                    RefbookCode = "nomenclature",
                    RefbookPk = id
                }, cancellationToken).Wait();
            }
            catch
            {

            }

            try
            {
                await ExecuteRelatedProtocolsAsync(id, "U", cancellationToken);
            }
            catch
            {

            }

            // Returns the id from the route, which is the id of the record just updated.
            return new SaveResponse { Id = id };
        }

        /// <summary>
        /// Удалить по id
        /// </summary>
        public async Task DeleteByIdAsync(int id, CancellationToken cancellationToken)
        {
            // An unknown id throws before anything is saved.
            var nomenclatureEntity = await context.NomenclatureEntities.FirstOrDefaultAsync(x => x.Id == id, cancellationToken) ?? throw new InvalidOperationException($"Запись с идентификатором = {id} - не существует");
            // Removal is only marked here; it is written together with the bid changes below by
            // one SaveChangesAsync.
            context.NomenclatureEntities.Remove(nomenclatureEntity);

            // Bids pointing at the deleted record keep existing but lose the link, since their
            // NomenclatureId is set to null.
            var nomenclatureBids = await context.NomenclatureBidEntities.Where(x => x.NomenclatureId == id).ToListAsync();
            nomenclatureBids.ForEach(x => x.NomenclatureId = null);

            await context.SaveChangesAsync(cancellationToken);

            // Publishes the audit record for the deleted id after the delete is saved; exceptions
            // are swallowed.
            try
            {
                auditLogService.PublishLastRefbookRecordAsync(new AuditLogPublishLastRequest
                {
                    RefbookCode = "nomenclature",
                    RefbookPk = id
                }, cancellationToken).Wait();
            }
            catch
            {

            }

            try
            {
                // Runs the delete protocols with action "D"; a failure here does not undo the
                // delete.
                await ExecuteRelatedProtocolsAsync(id, "D", cancellationToken);
            }
            catch
            {

            }
        }

        /// <summary>
        /// Запуск протоколов для обновленных записей по коду справочника и id записи
        /// </summary>
        /// <param name="id">id записи</param>
        /// <param name="action">enum: I - вставка, D - удаление, U - обновление</param>
        public async Task ExecuteRelatedProtocolsAsync(int id, string action, CancellationToken cancellationToken)
        {
            // Delegates to the MIS entity service with the fixed refbook code "nomenclature", so
            // callers pass only the record id and the action letter.
            await misEntityService.ExecuteRelatedProtocolsAsync("nomenclature", id, action, cancellationToken);
        }


    }
}
