/*
 * Manages nomenclature bids: each is a request, tied to a generic bid that carries a state, an
 * author and comments, to have a nomenclature record linked to it or created for it. Listing
 * builds a filtered query, counts it, pages it, and then fills each page item's nomenclature and
 * latest comment with two more queries. The write methods load a bid by id through the shared db
 * context, change the bid, its state or its registration certificate, and then save. Handling
 * moves a bid to the state coded Handled, either by linking an existing nomenclature or by
 * building a new one from a KlpEntities row inside a transaction. CancelHandle moves it back to
 * the state coded SendToHandle.
 */
using AutoMapper;
using Sytadex.DataModels.Common;
using Sytadex.Nsi.Api.Model;
using Sytadex.Nsi.Api.Model.Domain;
using Sytadex.Nsi.Api.Model.Dto.Nomenclature;
using Sytadex.Nsi.Api.Model.Dto.NomenclatureBid;
using Sytadex.Nsi.Api.Model.Dto.RegistrationCertificate;
using Sytadex.Nsi.Api.Model.Request;
using Sytadex.Nsi.Application.Extensions;
using Sytadex.Nsi.Application.Service.AuditLog;
using Sytadex.Nsi.Application.Service.Mis;
using Sytadex.Nsi.DAL;
using Sytadex.Nsi.Dto;
using Sytadex.Nsi.Dto.AuditLog;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Internal;
using Serilog;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace Sytadex.Nsi.Api.Service
{
    /// <summary>
    /// Every public method works on one NomenclatureBidEntity, loaded by id through the injected
    /// context, and persists its changes in the same call. Bid state changes are made either by
    /// looking up a BidStateEntity by its Code or by setting the state id taken from the request.
    /// </summary>
    public class NomenclatureBidService
    {
        /// <summary>
        /// All reads and writes go through this one context, so changes made in one method call are
        /// saved together by that call's SaveChanges.
        /// </summary>
        private readonly MainNsiDbContext context;
        /// <summary>
        /// Used only to generate the Code of a nomenclature created during ESKLP handling.
        /// </summary>
        private readonly MisEntityService misEntityService;
        private readonly NomenclatureService nomenclatureService;
        private readonly IMapper mapper;
        /// <summary>
        /// Notified after a new nomenclature is committed. Any failure there is swallowed.
        /// </summary>
        private readonly AuditLogService auditLogService;

        public NomenclatureBidService(
            MainNsiDbContext context,
            MisEntityService misEntityService,
            NomenclatureService nomenclatureService,
            IMapper mapper,
            AuditLogService auditLogService)
        {
            this.context = context;
            this.misEntityService = misEntityService;
            this.nomenclatureService = nomenclatureService;
            this.mapper = mapper;
            this.auditLogService = auditLogService;
        }

        public async Task<PageList<NomenclatureBidShort>> GetNomenclatureBids(NomenclatureBidRequest nomenclatureBidRequest, CancellationToken cancellationToken)
        {
            // The base query keeps only rows with a positive id. Bid and BidState are included
            // because several filters and the mapping to NomenclatureBidShort read them.
            var queryItems = context.NomenclatureBidEntities
                .Include(x => x.Bid)
                .ThenInclude(x => x.BidState)
                .Where(x => x.Id > 0);

            if (!string.IsNullOrWhiteSpace(nomenclatureBidRequest.Code))
            {
                // Case-insensitive substring match on the linked nomenclature's code. Bids with no
                // linked nomenclature are dropped whenever a code filter is given.
                queryItems = queryItems.Where(x => x.NomenclatureId != null && x.Nomenclature.Code.ToLower().Contains(nomenclatureBidRequest.Code.ToLower()));
            }
            if (!string.IsNullOrWhiteSpace(nomenclatureBidRequest.Term))
            {
                queryItems = queryItems.Where(x => x.Name.ToLower().Contains(nomenclatureBidRequest.Term.ToLower()));
            }
            if (nomenclatureBidRequest.AuthorId.HasValue)
            {
                queryItems = queryItems.Where(x => x.Bid.AuthorId == nomenclatureBidRequest.AuthorId);
            }
            if (!string.IsNullOrWhiteSpace(nomenclatureBidRequest.OrganizationOgrn))
            {
                queryItems = queryItems.Where(x => x.Bid.AuthorOrganizationOgrn == nomenclatureBidRequest.OrganizationOgrn);
            }
            if (!string.IsNullOrWhiteSpace(nomenclatureBidRequest.OrganizationName))
            {
                queryItems = queryItems.Where(x => x.Bid.AuthorOrganizationName.ToLower().Contains(nomenclatureBidRequest.OrganizationName.ToLower()));
            }
            if (nomenclatureBidRequest.BeginCreateDate.HasValue)
            {
                // Only the date part of the creation time is compared, so both bounds are
                // inclusive whole days: a bid created late on the end day still matches the end
                // filter.
                queryItems = queryItems.Where(x => DateOnly.FromDateTime(x.Bid.CreateDate.Date) >= nomenclatureBidRequest.BeginCreateDate);
            }
            if (nomenclatureBidRequest.EndCreateDate.HasValue)
            {
                queryItems = queryItems.Where(x => DateOnly.FromDateTime(x.Bid.CreateDate.Date) <= nomenclatureBidRequest.EndCreateDate);
            }
            // Null or empty state lists are ignored. When both the include and exclude lists are
            // given, a bid must be in the first and not in the second.
            if (nomenclatureBidRequest.StateId != null && nomenclatureBidRequest.StateId.Count > 0)
            {
                queryItems = queryItems.Where(x => nomenclatureBidRequest.StateId.Contains(x.Bid.BidStateId));
            }
            if (nomenclatureBidRequest.ExcludeStateId != null && nomenclatureBidRequest.ExcludeStateId.Count > 0)
            {
                queryItems = queryItems.Where(x => !nomenclatureBidRequest.ExcludeStateId.Contains(x.Bid.BidStateId));
            }
            if (!string.IsNullOrWhiteSpace(nomenclatureBidRequest.RegionCode))
            {
                queryItems = queryItems.Where(x => x.Bid.RegionCode.ToLower() == nomenclatureBidRequest.RegionCode.ToLower());
            }

            // The count is taken before sorting and paging, so TotalCount covers every matching
            // row and not just the current page.
            var totalCount = await queryItems.CountAsync();

            queryItems = queryItems.SortAndPagging(nomenclatureBidRequest);

            var nomenclatureBidsTemp = await queryItems.ToListAsync();

            // Entities are mapped to DTOs first, and the page is then enriched from separate
            // queries keyed by the mapped ids.
            var items = nomenclatureBidsTemp.Select(x => mapper.Map<NomenclatureBidShort>(x)).ToList();

            var nomenclatureBidIds = items.Select(x => x.Id);
            var bidIds = items.Select(x => x.Bid.Id);

            // Loads the linked nomenclature only for the bids on this page, so the paged query
            // itself does not need to include it.
            var nomenclatureBids = await context.NomenclatureBidEntities
                .Include(x => x.Nomenclature)
                .Where(x => nomenclatureBidIds.Contains(x.Id))
                .ToListAsync();

            // All comments of the page's bids are fetched in one query and then grouped in memory
            // in the loop below.
            var comments = await context.BidCommentEntities
                .Where(x => bidIds.Contains(x.BidId))
                .ToListAsync();

            foreach (var item in items)
            {
                var nomenclatureBid = nomenclatureBids.FirstOrDefault(x => x.Id == item.Id);
                if (nomenclatureBid != null)
                {
                    item.Nomenclature = mapper.Map<NomenclatureShort>(nomenclatureBid.Nomenclature);
                }
                // The comment with the highest Id counts as the latest. For example, if a bid has
                // comments with ids 5, 9 and 7, comment 9 becomes LastComment.
                var lastComment = comments.Where(x => x.BidId == item.Bid.Id).OrderByDescending(x => x.Id).FirstOrDefault();
                if (lastComment != null)
                {
                    item.Bid.LastComment = mapper.Map<Model.Dto.BidComment.BidComment>(lastComment);
                }
            }

            // Page number and size are echoed from the request, not recalculated from the results.
            var pageList = new PageList<NomenclatureBidShort>
            {
                Items = items.Select(x => mapper.Map<NomenclatureBidShort>(x)).ToList(),
                Page = new PageListDetail
                {
                    TotalCount = totalCount,
                    PageNumber = nomenclatureBidRequest.PageNumber,
                    PageSize = nomenclatureBidRequest.PageSize
                }
            };

            return pageList;
        }

        public async Task<NomenclatureBid> GetById(int id, CancellationToken cancellationToken)
        {
            // Loads the bid together with every reference that the full NomenclatureBid DTO shows.
            // If no row has this id, null is passed to the mapper.
            var nomenclatureBid = await context.NomenclatureBidEntities
                .Include(x => x.Bid)
                .ThenInclude(x => x.BidState)
                .Include(x => x.Trn)
                .Include(x => x.Mnn)
                .Include(x => x.Lf)
                .Include(x => x.Dls)
                .Include(x => x.Vlf)
                .Include(x => x.Mlf)
                .Include(x => x.Trn)
                .Include(x => x.PkuGroup)
                .Include(x => x.Trn)
                .Include(x => x.Ntfr)
                .Include(x => x.Trn)
                .Include(x => x.Ath)
                .Include(x => x.Trn)
                .Include(x => x.Ftg)
                .Include(x => x.Okpd2)
                .Include(x => x.RegistrationCertificate)
                .Include(x => x.Nomenclature)
                .FirstOrDefaultAsync(x => x.Id == id, cancellationToken);

            return mapper.Map<NomenclatureBid>(nomenclatureBid);
        }

        public async Task<SaveResponse> Create(NomenclatureBidSave nomenclatureBidSave, CancellationToken cancellationToken)
        {
            var nomenclatureBid = mapper.Map<NomenclatureBidEntity>(nomenclatureBidSave);

            // The creation time is set here in UTC after mapping, so any date sent by the client
            // is replaced.
            nomenclatureBid.Bid.CreateDate = DateTimeOffset.UtcNow;

            await context.NomenclatureBidEntities.AddAsync(nomenclatureBid, cancellationToken);

            // A certificate with a positive Id is treated as an existing row: its key is copied to
            // the foreign key, and Update marks it as modified so that it is saved as that row.
            if (nomenclatureBid.RegistrationCertificate != null && nomenclatureBid.RegistrationCertificate.Id > 0)
            {
                nomenclatureBid.RegistrationCertificateId = nomenclatureBid.RegistrationCertificate.Id;
                context.RegistrationCertificateEntities.Update(nomenclatureBid.RegistrationCertificate);
            }

            // The bid, its generic Bid and any certificate change are written in one SaveChanges.
            // The generated Id is read back after the save.
            await context.SaveChangesAsync(cancellationToken);

            return new SaveResponse
            {
                Id = nomenclatureBid.Id
            };
        }

        public async Task<SaveResponse> Update(int id, NomenclatureBidSave nomenclatureBidSave, CancellationToken cancellationToken)
        {
            var nomenclatureBid = await context.NomenclatureBidEntities
                .Include(x => x.Bid)
                .FirstOrDefaultAsync(x => x.Id == id, cancellationToken);

            // сохранение даты создания, что б при сохранении декларации она не сбрасывалась
            var createDate = nomenclatureBid.Bid.CreateDate;

            // Maps the request onto the tracked entity in place, overwriting its fields, including
            // those of the loaded Bid.
            mapper.Map(nomenclatureBidSave, nomenclatureBid);

            nomenclatureBid.Bid.CreateDate = createDate;

            // Marks the entity graph as modified so that every mapped field is written on save.
            context.NomenclatureBidEntities.Update(nomenclatureBid);

            await context.SaveChangesAsync(cancellationToken);

            return new SaveResponse
            {
                Id = id
            };
        }

        public async Task DeleteById(int id, CancellationToken cancellationToken)
        {
            // Comments are loaded through Bid so that RemoveRange below receives the actual
            // comment rows to delete.
            var nomenclatureBid = await context.NomenclatureBidEntities
                .Include(x => x.Bid)
                .ThenInclude(x => x.Comments)
                .Include(x => x.RegistrationCertificate)
                .FirstOrDefaultAsync(x => x.Id == id, cancellationToken);

            // The certificate row is removed together with the bid, the bid's comments and the
            // generic Bid row. All of these deletes are sent in one SaveChanges.
            if (nomenclatureBid.RegistrationCertificate != null)
            {
                context.RegistrationCertificateEntities.Remove(nomenclatureBid.RegistrationCertificate);
            }
            context.BidCommentEntities.RemoveRange(nomenclatureBid.Bid.Comments);
            context.BidEntities.Remove(nomenclatureBid.Bid);
            context.NomenclatureBidEntities.Remove(nomenclatureBid);

            await context.SaveChangesAsync(cancellationToken);
        }

        public async Task<ValueTuple<MemoryStream, string>> GetRegistrationCertificateFile(int id, CancellationToken cancellationToken)
        {
            var nomenclatureBid = await context.NomenclatureBidEntities
                .Include(x => x.RegistrationCertificate)
                .FirstOrDefaultAsync(x => x.Id == id, cancellationToken);

            // A missing certificate, a blank file name or missing content all produce an empty
            // stream and an empty name, which the caller can use to detect that no file exists.
            if (nomenclatureBid.RegistrationCertificate == null ||
                string.IsNullOrWhiteSpace(nomenclatureBid.RegistrationCertificate.FileName) ||
                nomenclatureBid.RegistrationCertificate.FileContent == null)
            {
                return (new MemoryStream(), "");
            }

            // The stream wraps the stored bytes directly and starts at position 0, ready to be
            // read.
            return (new MemoryStream(nomenclatureBid.RegistrationCertificate.FileContent), nomenclatureBid.RegistrationCertificate.FileName);
        }

        public async Task UpdateRegistrationCertificateFile(int id, IFormFile regCert, CancellationToken cancellationToken)
        {
            var nomenclatureBid = await context.NomenclatureBidEntities
                .Include(x => x.RegistrationCertificate)
                .FirstOrDefaultAsync(x => x.Id == id, cancellationToken);

            // When the bid has no certificate yet, a placeholder with an empty Number is created
            // only to hold the file. Assigning it to the navigation links it to the bid on save.
            if (nomenclatureBid.RegistrationCertificate == null)
            {
                nomenclatureBid.RegistrationCertificate = new RegistrationCertificateEntity{ Number = string.Empty };
                context.RegistrationCertificateEntities.Add(nomenclatureBid.RegistrationCertificate);
            }

            nomenclatureBid.RegistrationCertificate.FileName = regCert.FileName;
            // The whole upload replaces any previous file name and content.
            nomenclatureBid.RegistrationCertificate.FileContent = GetBytesFromFile(regCert);

            await context.SaveChangesAsync(cancellationToken);
        }

        public async Task DeleteRegistrationCertificateFile(int id, CancellationToken cancellationToken)
        {
            var nomenclatureBid = await context.NomenclatureBidEntities
                .Include(x => x.RegistrationCertificate)
                .FirstOrDefaultAsync(x => x.Id == id, cancellationToken);

            // Only the file fields are cleared. The certificate row and its other data stay linked
            // to the bid, so GetRegistrationCertificateFile will then return an empty result.
            if (nomenclatureBid.RegistrationCertificate != null)
            {
                nomenclatureBid.RegistrationCertificate.FileName = null;
                nomenclatureBid.RegistrationCertificate.FileContent = null;
            }

            await context.SaveChangesAsync(cancellationToken);
        }

        public async Task SendToHandle(int id, CancellationToken cancellationToken)
        {
            var nomenclatureBid = await context.NomenclatureBidEntities
                .Include(x => x.Bid)
                .FirstOrDefaultAsync(x => x.Id == id, cancellationToken);

            // The state is found by its Code, not by its id, so a row with this code must exist in
            // BidStateEntities.
            nomenclatureBid.Bid.BidState = await context.BidStateEntities.FirstOrDefaultAsync(x => x.Code == "SendToHandle", cancellationToken);

            await context.SaveChangesAsync(cancellationToken);
        }

        public async Task Reject(int id, NomenclatureBidReject nomenclatureBidReject, CancellationToken cancellationToken)
        {
            var nomenclatureBid = await context.NomenclatureBidEntities
                .Include(x => x.Bid)
                .FirstOrDefaultAsync(x => x.Id == id, cancellationToken);

            // Unlike the other transitions, the target state id comes directly from the request.
            nomenclatureBid.Bid.BidStateId = nomenclatureBidReject.StateId;
            // A comment is stored only when the message is not blank. The state change and the
            // optional comment are saved together.
            if (!string.IsNullOrWhiteSpace(nomenclatureBidReject.Comment.Message))
            {
                var comment = new BidCommentEntity
                {
                    BidId = nomenclatureBid.BidId,
                    AuthorId = nomenclatureBidReject.Comment.AuthorId,
                    AuthorFullName = nomenclatureBidReject.Comment.AuthorFullName,
                    CreateDate = DateTimeOffset.UtcNow,
                    Message = nomenclatureBidReject.Comment.Message
                };
                await context.BidCommentEntities.AddAsync(comment, cancellationToken);
            }

            await context.SaveChangesAsync(cancellationToken);
        }

        public async Task HandleRegionNomenclature(int id, CounterpartyBidHandleRegionNomenclature nomenclatureBidHandleRegionNomenclature, CancellationToken cancellationToken)
        {
            var nomenclatureBid = await context.NomenclatureBidEntities
                .Include(x => x.Bid)
                .FirstOrDefaultAsync(x => x.Id == id, cancellationToken);

            // Links the nomenclature given by id and marks the bid as handled. No new nomenclature
            // is created on this path.
            nomenclatureBid.NomenclatureId = nomenclatureBidHandleRegionNomenclature.NomenclatureId;
            nomenclatureBid.Bid.BidState = await context.BidStateEntities.FirstOrDefaultAsync(x => x.Code == "Handled", cancellationToken);

            await context.SaveChangesAsync(cancellationToken);
        }

        public async Task HandleEsklpNomenclature(int id, NomenclatureBidHandleEsklpNomenclature nomenclatureBidHandleEsklpNomenclature, CancellationToken cancellationToken)
        {
            var nomenclatureBid = await context.NomenclatureBidEntities
                .Include(x => x.Bid)
                .FirstOrDefaultAsync(x => x.Id == id, cancellationToken);

            // An existing nomenclature with the same KLP code is reused only while it is still
            // valid, meaning its End date is after today.
            var nomenclature = await context.NomenclatureEntities.FirstOrDefaultAsync(x => x.KlpCode == nomenclatureBidHandleEsklpNomenclature.KlpCode &&
                x.End > DateOnly.FromDateTime(DateTime.Today), cancellationToken);

            if (nomenclature != null)
            {
                nomenclatureBid.Nomenclature = nomenclature;
                nomenclatureBid.Bid.BidState = await context.BidStateEntities.FirstOrDefaultAsync(x => x.Code == "Handled", cancellationToken);
                context.SaveChanges();
            }
            else
            {
                // The manual transaction runs inside the context's execution strategy, because
                // retrying strategies require user-started transactions to be wrapped this way.
                // The whole delegate can then be run again as one unit on a transient failure.
                var strategy = context.Database.CreateExecutionStrategy();

                await strategy.ExecuteAsync(async () =>
                {
                    using var transaction = context.Database.BeginTransaction();
                    try
                    {
                        // The source row is looked up by the same KLP code that failed to match a
                        // valid nomenclature above. Its fields supply most of the new record.
                        var nsiDrug = context.KlpEntities.FirstOrDefault(x => x.Code == nomenclatureBidHandleEsklpNomenclature.KlpCode);
                        // Threads that lock on this shared object wait for each other, so code
                        // generation, insert and commit run one at a time within the process.
                        // Because await is not allowed inside a lock, the calls in this block are
                        // synchronous or use Wait.
                        lock (NomenclatureService.CreateNomenclatureByBidLock)
                        {
                            // Built from the KLP row. Null VlfCount and MlfCount become 0, packer,
                            // drug set and other non-drug fields are empty, and the record is
                            // valid from today's local date.
                            var newNomenclature = new NomenclatureEntity
                            {
                                Id = 0,
                                Guid = Guid.NewGuid(),
                                Name = nsiDrug.Name,
                                TrnId = nsiDrug.TrnId,
                                MnnId = nsiDrug.MnnId,
                                LfId = nsiDrug.LfId,
                                DlsCount = nsiDrug.DlsCount,
                                DlsId = nsiDrug.DlsId,
                                VlfCount = nsiDrug.VlfCount ?? 0,
                                VlfId = nsiDrug.VlfId,
                                MlfCount = nsiDrug.MlfCount ?? 0,
                                MlfId = nsiDrug.MlfId,
                                DozeCount = nsiDrug.DozeCount,
                                DrugSetName = string.Empty,
                                OwnerCountryName = nsiDrug.OwnerCountryName,
                                OwnerName = nsiDrug.OwnerName,
                                ProducerCountryName = nsiDrug.ManufacturerCountryName,
                                ProducerName = nsiDrug.ManufacturerName,
                                PackerCountryName = string.Empty,
                                PackerName = string.Empty,
                                PkuGroupId = nsiDrug.PkuGroupId,
                                Ntfr = context.NtfrEntities.FirstOrDefault(x => x.Name == "0010 Лекарственные средства"),
                                AthId = nsiDrug.AthId,
                                FtgId = nsiDrug.FtgId,
                                Okpd2Id = nsiDrug.Okpd2Id,
                                IsGnvlp = nsiDrug.IsZnvlp,
                                LfCount = nsiDrug.LfCount,
                                FirstDrugPackCount = nsiDrug.FirstDrugPackCount,
                                FirstDrugPackName = nsiDrug.FirstDrugPackName,
                                SecondDrugPackCount = nsiDrug.SecondDrugPackCount,
                                SecondDrugPackName = nsiDrug.SecondDrugPackName,
                                ThirdDrugPackCount = nsiDrug.ThirdDrugPackCount,
                                ThirdDrugPackName = nsiDrug.ThirdDrugPackName,
                                KlpCode = nsiDrug.Code,
                                NutritionCode = string.Empty,
                                MedDeviceKtruCode = string.Empty,
                                RznCode = 0,
                                RegistrationNumber = nsiDrug.NumReg,
                                Code = misEntityService.GenerateCode("nomenclature"),
                                Begin = DateOnly.FromDateTime(DateTime.Now),
                                End = new DateOnly(2200, 1, 1),
                            };
                            context.NomenclatureEntities.Add(newNomenclature);
                            nomenclatureBid.Nomenclature = newNomenclature;
                            nomenclatureBid.Bid.BidState = context.BidStateEntities.FirstOrDefault(x => x.Code == "Handled");
                            context.SaveChanges();
                            // The commit happens before the audit log and protocol calls, so the
                            // new nomenclature and the bid change stay saved even if those calls
                            // fail.
                            transaction.Commit();
                            try {
                                // Failures in publishing to the audit log are caught and ignored,
                                // so they do not reach the rollback handler below.
                                auditLogService.PublishLastRefbookRecordAsync(new AuditLogPublishLastRequest
                                {
                                    RefbookCode = "nomenclature",
                                    RefbookPk = newNomenclature.Id,
                                }, cancellationToken).Wait();
                            }
                            catch { }
                            try {
                                // Runs the related protocols for the new id once it is committed.
                                // Any exception here is swallowed in the same way.
                                nomenclatureService.ExecuteRelatedProtocolsAsync(newNomenclature.Id, "I", cancellationToken).Wait();
                            }
                            catch { }
                        }
                    }
                    catch (Exception)
                    {
                        // Reached on a failure before commit. Rolling back and rethrowing lets the
                        // execution strategy see the error and decide whether to retry.
                        transaction.Rollback();
                        throw;
                    }
                });
            }
        }

        /// <summary>
        /// Reads the whole upload into memory. Both streams are disposed once the byte array has
        /// been copied out.
        /// </summary>
        private byte[] GetBytesFromFile(IFormFile data)
        {
            using (var ms = data.OpenReadStream())
            {
                using (var ms2 = new MemoryStream())
                {
                    ms.CopyTo(ms2);
                    return ms2.ToArray();
                }
            }
        }

        public async Task CancelHandle(int id, CancellationToken cancellationToken)
        {
            var nomenclatureBid = await context.NomenclatureBidEntities
                .Include(x => x.Bid)
                .FirstOrDefaultAsync(x => x.Id == id, cancellationToken);

            // Only the link is removed. A nomenclature created earlier by HandleEsklpNomenclature
            // stays in place.
            nomenclatureBid.NomenclatureId = null;

            // Returns the bid to the same state that SendToHandle sets, so it can be handled
            // again.
            nomenclatureBid.Bid.BidState = await context.BidStateEntities.FirstOrDefaultAsync(x => x.Code == "SendToHandle", cancellationToken);

            await context.SaveChangesAsync(cancellationToken);
        }

    }
}
