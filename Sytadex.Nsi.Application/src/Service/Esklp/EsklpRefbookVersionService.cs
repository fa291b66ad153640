/*
 * Loads one version of the ЕСКЛП reference book. DownloadRefbookVersionAsync fetches a
 * base64-encoded gzip payload and unpacks it to a temporary XML file. CreateVersionTablesAsync
 * then registers five refbook versions and creates their PostgreSQL tables, and LoadGroupAsync
 * streams the XML, inserting each group with its smnn, grls_mnn, grls_lf and klp rows as one SQL
 * batch. All of this runs on one NsiDbContext inside one transaction, and row ids come from one
 * EsklpIdCounter shared by every recursive call. QueueDownloadRefbookVersionAsync only stores a
 * queue task; after commit, QueueExecuteRelatedProtocolsAsync may queue protocols whose run events
 * name these refbooks.
 */
using Sytadex.Nsi.Application.Protocol.RunEvent;
using Sytadex.Nsi.Application.Service.Protocol;
using Sytadex.Nsi.Application.Service.QueueTask;
using Sytadex.Nsi.DAL;
using Sytadex.Nsi.Domain.Entities;
using Sytadex.Nsi.Dto.Esklp;
using Sytadex.Nsi.Dto.Refbook;
using AutoMapper;
using Microsoft.EntityFrameworkCore;
using System.Globalization;
using System.IO.Compression;
using System.Text;
using System.Text.Json;
using System.Xml;

namespace Sytadex.Nsi.Application.Service.Esklp
{
    /// <summary>
    /// Сервис для работы с версиями справочника "ЕСКЛП".
    /// </summary>
    public class EsklpRefbookVersionService : ListService
    {
        /// <summary>
        /// The context carries the queue task, the refbook metadata, the raw DDL and the raw
        /// inserts alike. EF Core runs each of these commands in the transaction that
        /// DownloadRefbookVersionAsync begins on this context, so an uncommitted load leaves
        /// neither tables nor rows behind.
        /// </summary>
        private readonly NsiDbContext _context;
        /// <summary>
        /// A client is created from this factory for each download and disposed when that download
        /// method returns.
        /// </summary>
        private readonly IHttpClientFactory _httpClientFactory;
        /// <summary>
        /// Used only after a successful commit, to queue runs of protocols tied to the loaded
        /// refbooks.
        /// </summary>
        private readonly ProtocolService _protocolService;
        /// <summary>
        /// Receives the saved download task and supplies the Guid that
        /// QueueDownloadRefbookVersionAsync returns to its caller.
        /// </summary>
        private readonly QueueTaskService _queueTaskService;

        /// <summary>
        /// Конструктор.
        /// </summary>
        public EsklpRefbookVersionService(NsiDbContext context, IMapper mapper, IHttpClientFactory httpClientFactory, ProtocolService protocolService, QueueTaskService queueTaskService)
        : base(mapper)
        {
            _context = context;
            _httpClientFactory = httpClientFactory;
            _protocolService = protocolService;
            _queueTaskService = queueTaskService;
        }

        /// <summary>
        /// Поставить в очередь задачу на загрузку версии справочника "ЕСКЛП".
        /// </summary>
        /// <param name="esklpRefbookVersionDownloadRequest">Запрос на загрузку версии справочника "ЕСКЛП".</param>
        /// <param name="cancellationToken">Токен отмены операции.</param>
        /// <returns>Глобальный идентификатор поставленной на выполнение задачи.</returns>
        public async Task<Guid> QueueDownloadRefbookVersionAsync(QueueEsklpRefbookVersionDownloadRequest esklpRefbookVersionDownloadRequest, CancellationToken cancellationToken = default!)
        {
            // The task context keeps both the version and FileId exactly as requested, and the
            // title embeds the version text. Nothing is validated at this point;
            // EnsureVersionFormat runs only when DownloadRefbookVersionAsync performs the load.
            var context = new QueueTaskEsklpRefbookVersionDownloadContext(esklpRefbookVersionDownloadRequest.Version, esklpRefbookVersionDownloadRequest.FileId);
            var queueTask = QueueTaskEntity.New(QueueTaskTypeEnum.EsklpRefbookVersionDownload, $"Загрузка справочника ЕСКЛП версии '{esklpRefbookVersionDownloadRequest.Version}'", context);
            // The task row is added and saved before RunAsync is called, so it is persisted even
            // if starting the task then throws.
            await _context.QueueTasks.AddAsync(queueTask, cancellationToken);
            await _context.SaveChangesAsync(cancellationToken);
            return await _queueTaskService.RunAsync(queueTask, cancellationToken);
        }

        /// <summary>
        /// Загрузка версии справочника "ЕСКЛП".
        /// </summary>
        /// <param name="esklpRefbookVersionDownloadRequest">Запрос на загрузку версии справочника "ЕСКЛП".</param>
        /// <param name="cancellationToken">Токен отмены операции.</param>
        public async Task DownloadRefbookVersionAsync(QueueEsklpRefbookVersionDownloadRequest esklpRefbookVersionDownloadRequest, CancellationToken cancellationToken = default!)
        {
            // Validation comes first because the version text is later spliced into table,
            // sequence and index names and split for int.Parse. A value such as 1.14.2 throws
            // ArgumentException before the transaction is begun or anything is downloaded.
            EnsureVersionFormat(esklpRefbookVersionDownloadRequest.Version);
            // Everything up to the commit runs in this transaction, including the DDL, the
            // metadata save and every group insert. If a step throws or cancellation is signalled,
            // the using disposes it uncommitted, which rolls it all back, new tables included,
            // since PostgreSQL DDL is transactional.
            using var transaction = await _context.Database.BeginTransactionAsync(cancellationToken);
            // CreateClient without a name returns a client with the factory's default settings;
            // the using disposes it when the method returns.
            using var http = _httpClientFactory.CreateClient();
            // Two fixed source addresses are possible: version text equal to exactly 1.14 selects
            // the first, and any other version selects the second.
            var url = esklpRefbookVersionDownloadRequest.Version == "1.14" ? @"https://fss.gov.ru/upload/docs/esklp/estkp1_14.xml" : @"http://data.fss.gov.ru/opendata/7730241105-esklp/data-20260104-structure-20161214.xml.zip";
            // The whole response is awaited here, before any decoding starts.
            var gzResponse = await http.GetAsync(url, cancellationToken);
            var gzBase64 = await gzResponse.Content.ReadAsStringAsync();
            // The body is read as text and decoded from base64, so the source must return base64
            // text of gzip data. Text that is not valid base64 makes FromBase64String throw
            // FormatException, which propagates and leaves the transaction uncommitted.
            var gzBytes = Convert.FromBase64String(gzBase64);
            // The decoded bytes are held in memory in full before decompression begins.
            var gzStream = new MemoryStream(gzBytes);
            // A fresh Guid names the temporary file, so two downloads running at once write to
            // different files.
            var outTempFilePath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            // leaveOpen keeps the memory stream open after the GZipStream is disposed. Data that
            // is not gzip makes the copy throw InvalidDataException. Both usings close before
            // XmlReader opens the file, so the FileShare.None write handle is released and the
            // file is fully flushed first.
            using (var gzipStream = new GZipStream(gzStream, CompressionMode.Decompress, leaveOpen: true))
            using (var outTempFileStream = new FileStream(outTempFilePath, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                // The decompressed XML is streamed to disk rather than kept in memory, so the
                // parser later reads it from the file.
                await gzipStream.CopyToAsync(outTempFileStream, cancellationToken);
            }
            // Stops before any table is created if cancellation arrived during the download or
            // decompression; the exception leaves the transaction uncommitted.
            if (cancellationToken.IsCancellationRequested) cancellationToken.ThrowIfCancellationRequested();
            // IgnoreWhitespace matters to the parser: LoadGroupAsync reads a simple value by
            // calling Read once after a start tag and taking Value. That single Read only lands on
            // the text node because whitespace between tags yields no nodes. IgnoreComments
            // likewise keeps comment nodes from sitting between a tag and its text.
            var reader = XmlReader.Create(outTempFilePath, new XmlReaderSettings { IgnoreComments = true, IgnoreWhitespace = true, Async = true });
            // One counter instance is passed down through every LoadGroupAsync call. Each id is
            // used once and then incremented, so ids of each table keep increasing across nested
            // groups for the whole load.
            var esklpIdCounter = new EsklpIdCounter();
            // The tables are created before parsing, which inserts the rows group by group. The date
            // comes from the counter, set when parsing began.
            await CreateVersionTablesAsync(esklpRefbookVersionDownloadRequest.Version, esklpIdCounter.CreateDate!.Value.Date, cancellationToken);
            // The loop only looks for group_list. With the null parent passed below,
            // LoadGroupAsync does not return on a group end tag, so the first top-level group_list
            // hands the rest of the document to that call, and this loop ends once it returns.
            while (reader.Read() && !cancellationToken.IsCancellationRequested)
            {
                // End tags carry the same LocalName as their start tags, so they are skipped to
                // keep a closing group_list from being treated as a new one.
                if (reader.NodeType == XmlNodeType.EndElement) continue;
                switch (reader.LocalName)
                {
                    case "group_list":
                        // A null parent gives the groups read at this level a null
                        // esklp_group_parent_id.
                        await LoadGroupAsync(esklpIdCounter, esklpRefbookVersionDownloadRequest.Version, null!, reader, cancellationToken);
                        break;
                }
            }
            // Cancellation during parsing only stops the read loops. This throw keeps a partially
            // loaded version from being committed.
            cancellationToken.ThrowIfCancellationRequested();
            // The commit comes before protocols are queued, so the version check there sees the
            // new refbook version rows, and a failure in that step cannot undo the load.
            transaction.Commit();

            // Awaited after the commit and without the cancellation token. The method catches its
            // own exceptions, so the download completes even when no protocol is queued.
            await QueueExecuteRelatedProtocolsAsync(esklpRefbookVersionDownloadRequest);
        }

        /// <summary>
        /// Registers and creates five tables for the version, in foreign key order: esklp_group
        /// first, then esklp_smnn which references it, then esklp_grls_mnn, esklp_grls_lf and
        /// esklp_klp, each referencing esklp_smnn. Each step tracks a RefbookVersionEntity
        /// describing the fields and runs one DDL script, and the single save at the end writes all
        /// the entities. The create statements use if not exists but the add constraint statements
        /// do not, so a second load of the same version fails at those statements.
        /// </summary>
        private async Task CreateVersionTablesAsync(string version, DateTime createDate, CancellationToken cancellationToken)
        {
            // EnsureVersionFormat has already guaranteed two parts made only of digits. These
            // parses therefore fail only when a part exceeds int range; eleven nines, for example,
            // throws OverflowException.
            var major = int.Parse(version.Split(".")[0]);
            var minor = int.Parse(version.Split(".")[1]);
            // Unquoted identifiers cannot contain a dot. Sequence, index and constraint names
            // therefore use the underscore form, while table names keep the dot inside double
            // quotes: version 1.14 gives nsi.seq_esklp_group__1_14 and nsi."esklp_group__1.14".
            var snakeVersion = version.Replace(".", "_");
            // The refbook is found by its code with a synchronous query. If no refbook has that
            // code, FirstOrDefault yields null and that null is assigned, because the
            // null-forgiving operator does not check it.
            var refbookVersion = new RefbookVersionEntity
            {
                Refbook = _context.Refbooks.FirstOrDefault(x => x.Code == "esklp_group")!,
                Major = major,
                Minor = minor,
                CreateDate = createDate,
                Fields = new()
                {
                    new()
                    {
                        // These field entries are metadata for the rest of the system, while the
                        // DDL below defines the real columns. Nothing derives one from the other,
                        // so a column change has to be made in both places by hand.
                        Name = "esklp_group_id",
                        DataType = "integer",
                        IsRequired = true,
                        Description = "Идентификатор",
                    },
                    new()
                    {
                        Name = "esklp_group_guid",
                        DataType = "uuid",
                        IsRequired = true,
                        Description = "Глобальный идентификатор",
                    },
                    new()
                    {
                        Name = "name",
                        DataType = "text",
                        IsRequired = true,
                        Description = "Наименование",
                    },
                    new()
                    {
                        Name = "esklp_group_parent_id",
                        DataType = "integer",
                        IsRequired = false,
                        Description = "Идентификатор родительской записи",
                    },
                },
            };
            // Only tracked at this point; the row is written by the SaveChangesAsync at the end of
            // this method.
            await _context.RefbookVersions.AddAsync(refbookVersion, cancellationToken);
            // The name returned here goes into each script's final owner to statement for the
            // table, while the sequences are given to r_nsi_owner by name.
            var dataBaseOwner = _context.GetDataBaseOwner(cancellationToken);

            // Creates the sequence, then the table with a sequence default on esklp_group_id, a
            // unique index on esklp_group_guid, an index on the parent id, the primary key and a
            // self-referencing foreign key. LoadGroupAsync inserts explicit ids from
            // EsklpIdCounter, so the default does not fill them. The self reference means a group
            // row can only be inserted after its parent row.
            var fieldsSqlCmd = $@"
create sequence if not exists nsi.seq_esklp_group__{snakeVersion};
alter sequence nsi.seq_esklp_group__{snakeVersion} owner to r_nsi_owner;

create table if not exists nsi.""esklp_group__{version}""
  (
    esklp_group_id                  integer     not null default nextval('nsi.seq_esklp_group__{snakeVersion}')
  , esklp_group_guid                uuid        not null
  , name                            text        not null
  , esklp_group_parent_id           integer
  );
create unique index if not exists xuk$esklp_group__{snakeVersion}$esklp_group_guid on nsi.""esklp_group__{version}""
  (
    esklp_group_guid             asc
  );
create index if not exists xfk$esklp_group__{snakeVersion}$esklp_group_parent_id on nsi.""esklp_group__{version}""
  (
    esklp_group_parent_id        asc
  );

alter table nsi.""esklp_group__{version}"" add constraint cpk$esklp_group__{snakeVersion}$esklp_group_id
                                           primary key (esklp_group_id);
alter table nsi.""esklp_group__{version}"" add constraint cfk$esklp_group__{snakeVersion}$esklp_group_parent_id
                                           foreign key (esklp_group_parent_id)
                                           references nsi.""esklp_group__{version}"" (esklp_group_id);
alter table nsi.""esklp_group__{version}"" owner to {dataBaseOwner};";
#pragma warning disable EF1002
            await _context.Database.ExecuteSqlRawAsync(fieldsSqlCmd, cancellationToken);
#pragma warning restore EF1002

            // The same pattern repeats for esklp_smnn, reusing the major, minor and create date
            // computed above.
            refbookVersion = new RefbookVersionEntity
            {
                Refbook = _context.Refbooks.FirstOrDefault(x => x.Code == "esklp_smnn")!,
                Major = major,
                Minor = minor,
                CreateDate = createDate,
                Fields = new()
                {
                    new()
                    {
                        // The smnn metadata lists the columns in the same order as the table
                        // below, with required flags matching its not null constraints.
                        Name = "esklp_smnn_id",
                        DataType = "integer",
                        IsRequired = true,
                        Description = "Идентификатор",
                    },
                    new()
                    {
                        Name = "esklp_smnn_guid",
                        DataType = "uuid",
                        IsRequired = true,
                        Description = "Глобальный идентификатор",
                    },
                    new()
                    {
                        Name = "esklp_group_id",
                        DataType = "integer",
                        IsRequired = true,
                        Description = "Идентификатор группы узлов СМНН",
                    },
                    new()
                    {
                        Name = "okpd2",
                        DataType = "integer",
                        IsRequired = false,
                        Description = "Код ОКПД2",
                    },
                    new()
                    {
                        Name = "code",
                        DataType = "integer",
                        IsRequired = true,
                        Description = "Код узла СМНН",
                    },
                    new()
                    {
                        Name = "mnn",
                        DataType = "integer",
                        IsRequired = false,
                        Description = "Наименование МНН",
                    },
                    new()
                    {
                        Name = "form",
                        DataType = "integer",
                        IsRequired = false,
                        Description = "Название лекарственной формы",
                    },
                    new()
                    {
                        Name = "dosage_grls_value",
                        DataType = "integer",
                        IsRequired = false,
                        Description = "Текстовое описание дозировки из ГРЛС",
                    },
                    new()
                    {
                        Name = "dosage_unit_name",
                        DataType = "integer",
                        IsRequired = false,
                        Description = "Единица измерения дозировки лекарственного препарата. Название единицы измерения",
                    },
                    new()
                    {
                        Name = "dosage_unit_okei_code",
                        DataType = "integer",
                        IsRequired = false,
                        Description = "Единица измерения дозировки лекарственного препарата. Код ОКЕИ",
                    },
                    new()
                    {
                        Name = "dosage_unit_okei_name",
                        DataType = "integer",
                        IsRequired = false,
                        Description = "Единица измерения дозировки лекарственного препарата. Название единицы ОКЕИ",
                    },
                    new()
                    {
                        Name = "dosage_num",
                        DataType = "decimal",
                        IsRequired = false,
                        Description = "Количество единиц измерения лекарственного препарата",
                    },
                    new()
                    {
                        Name = "dosage_user_name",
                        DataType = "integer",
                        IsRequired = false,
                        Description = "Потребительская единица лекарственного препарата. Название единицы измерения",
                    },
                    new()
                    {
                        Name = "dosage_user_okei_code",
                        DataType = "integer",
                        IsRequired = false,
                        Description = "Потребительская единица лекарственного препарата. Код ОКЕИ",
                    },
                    new()
                    {
                        Name = "dosage_user_okei_name",
                        DataType = "integer",
                        IsRequired = false,
                        Description = "Потребительская единица лекарственного препарата. Название единицы ОКЕИ",
                    },
                    new()
                    {
                        Name = "ftg",
                        DataType = "integer",
                        IsRequired = false,
                        Description = "Название ФТГ",
                    },
                    new()
                    {
                        Name = "is_znvlp",
                        DataType = "boolean",
                        IsRequired = true,
                        Description = "Признак ЖНВЛП",
                    },
                    new()
                    {
                        Name = "is_narcotic",
                        DataType = "boolean",
                        IsRequired = true,
                        Description = "Наличие наркотических средств, психотропных веществ и их прекурсоров",
                    },
                    new()
                    {
                        Name = "ath_name",
                        DataType = "text",
                        IsRequired = true,
                        Description = "Наименование",
                    },
                    new()
                    {
                        Name = "ath_code",
                        DataType = "text",
                        IsRequired = true,
                        Description = "Код",
                    },
                    new()
                    {
                        Name = "dt_create",
                        DataType = "integer",
                        IsRequired = true,
                        Description = "Дата создания записи",
                    },
                    new()
                    {
                        Name = "dt_start",
                        DataType = "integer",
                        IsRequired = true,
                        Description = "Дата начала действия записи",
                    },
                    new()
                    {
                        Name = "dt_end",
                        DataType = "integer",
                        IsRequired = false,
                        Description = "Дата окончания действия записи",
                    },
                },
            };
            // Tracked only; saved together with the other four versions at the end.
            await _context.RefbookVersions.AddAsync(refbookVersion, cancellationToken);
            // esklp_group_id is not null and references the group table, which is why the group
            // script must run first. esklp_smnn_guid has a unique index, so an smnn UUID repeated
            // anywhere in the document makes that group's insert batch fail and aborts the whole
            // load.
            fieldsSqlCmd = $@"
create sequence if not exists nsi.seq_esklp_smnn__{snakeVersion};
alter sequence nsi.seq_esklp_smnn__{snakeVersion} owner to r_nsi_owner;

create table if not exists nsi.""esklp_smnn__{version}""
  (
    esklp_smnn_id                   integer     not null default nextval('nsi.seq_esklp_smnn__{snakeVersion}')
  , esklp_smnn_guid                 uuid        not null
  , esklp_group_id                  integer     not null
  , okpd2                           text       
  , code                            text        not null
  , mnn                             text
  , form                            text
  , dosage_grls_value               text
  , dosage_unit_name                text
  , dosage_unit_okei_code           text
  , dosage_unit_okei_name           text
  , dosage_num                      decimal
  , dosage_user_name                text
  , dosage_user_okei_code           text
  , dosage_user_okei_name           text
  , ftg                             text
  , is_znvlp                        boolean     not null
  , is_narcotic                     boolean     not null
  , ath_name                        text        not null
  , ath_code                        text        not null
  , dt_create                       date        not null
  , dt_start                        date        not null
  , dt_end                          date
  );

create unique index if not exists xuk$esklp_smnn__{snakeVersion}$esklp_smnn_guid on nsi.""esklp_smnn__{version}""
  (
    esklp_smnn_guid             asc
  );
create index if not exists xfk$esklp_smnn__{snakeVersion}$esklp_group_id on nsi.""esklp_smnn__{version}""
  (
    esklp_group_id              asc
  );

alter table nsi.""esklp_smnn__{version}"" add constraint cpk$esklp_smnn__{snakeVersion}$esklp_smnn_id
                                          primary key (esklp_smnn_id);
alter table nsi.""esklp_smnn__{version}"" add constraint cfk$esklp_smnn__{snakeVersion}$esklp_group_id
                                          foreign key (esklp_group_id)
                                          references nsi.""esklp_group__{version}"" (esklp_group_id);
alter table nsi.""esklp_smnn__{version}"" owner to {dataBaseOwner};";
#pragma warning disable EF1002
            // After this script, the grls_mnn, grls_lf and klp tables can reference esklp_smnn_id.
            await _context.Database.ExecuteSqlRawAsync(fieldsSqlCmd, cancellationToken);
#pragma warning restore EF1002

            // Each grls_mnn row links one name to an smnn.
            refbookVersion = new RefbookVersionEntity
            {
                Refbook = _context.Refbooks.FirstOrDefault(x => x.Code == "esklp_grls_mnn")!,
                Major = major,
                Minor = minor,
                CreateDate = createDate,
                Fields = new()
                {
                    new()
                    {
                        // There is no guid field, so these rows are identified only by their
                        // counter id and the smnn they belong to.
                        Name = "esklp_grls_mnn_id",
                        DataType = "integer",
                        IsRequired = true,
                        Description = "Идентификатор",
                    },
                    new()
                    {
                        Name = "esklp_smnn_id",
                        DataType = "integer",
                        IsRequired = true,
                        Description = "Идентификатор узла СМНН",
                    },
                    new()
                    {
                        Name = "name",
                        DataType = "text",
                        IsRequired = true,
                        Description = "Наименование МНН из ГРЛС",
                    },
                },
            };
            // Tracked only; saved at the end.
            await _context.RefbookVersions.AddAsync(refbookVersion, cancellationToken);
            // This table has no guid column and no unique index. Repeated names under one smnn are
            // stored as separate rows.
            fieldsSqlCmd = $@"
create sequence if not exists nsi.seq_esklp_grls_mnn__{snakeVersion};
alter sequence nsi.seq_esklp_grls_mnn__{snakeVersion} owner to r_nsi_owner;

create table if not exists nsi.""esklp_grls_mnn__{version}""
  (
    esklp_grls_mnn_id               integer     not null default nextval('nsi.seq_esklp_grls_mnn__{snakeVersion}')
  , esklp_smnn_id                   integer     not null
  , name                            text        not null
  );

create index if not exists xfk$esklp_grls_mnn__{snakeVersion}$esklp_smnn_id on nsi.""esklp_grls_mnn__{version}""
  (
    esklp_smnn_id              asc
  );

alter table nsi.""esklp_grls_mnn__{version}"" add constraint cpk$esklp_grls_mnn__{snakeVersion}$esklp_grls_mnn_id
                                              primary key (esklp_grls_mnn_id);
alter table nsi.""esklp_grls_mnn__{version}"" add constraint cfk$esklp_grls_mnn__{snakeVersion}$esklp_smnn_id
                                              foreign key (esklp_smnn_id)
                                              references nsi.""esklp_smnn__{version}"" (esklp_smnn_id);
alter table nsi.""esklp_grls_mnn__{version}"" owner to {dataBaseOwner};";
#pragma warning disable EF1002
            // Runs in the same transaction as the earlier scripts.
            await _context.Database.ExecuteSqlRawAsync(fieldsSqlCmd, cancellationToken);
#pragma warning restore EF1002
            
            // Each grls_lf row pairs a dosage name with a form name for one smnn.
            refbookVersion = new RefbookVersionEntity
            {
                Refbook = _context.Refbooks.FirstOrDefault(x => x.Code == "esklp_grls_lf")!,
                Major = major,
                Minor = minor,
                CreateDate = createDate,
                Fields = new()
                {
                    new()
                    {
                        // Like grls_mnn, this table has no guid, so rows are keyed only by counter
                        // id and smnn.
                        Name = "esklp_grls_lf_id",
                        DataType = "integer",
                        IsRequired = true,
                        Description = "Идентификатор",
                    },
                    new()
                    {
                        Name = "esklp_smnn_id",
                        DataType = "integer",
                        IsRequired = true,
                        Description = "Идентификатор узла СМНН",
                    },
                    new()
                    {
                        Name = "dosage_name",
                        DataType = "text",
                        IsRequired = true,
                        Description = "Описание дозировки из ГРЛС",
                    },
                    new()
                    {
                        Name = "lf_name",
                        DataType = "text",
                        IsRequired = true,
                        Description = "Наименование лекарственной формы из ГРЛС",
                    },
                },
            };
            // Tracked only; saved at the end.
            await _context.RefbookVersions.AddAsync(refbookVersion, cancellationToken);
            // Created only after esklp_smnn exists, because of the foreign key on esklp_smnn_id.
            fieldsSqlCmd = $@"
create sequence if not exists nsi.seq_esklp_grls_lf__{snakeVersion};
alter sequence nsi.seq_esklp_grls_lf__{snakeVersion} owner to r_nsi_owner;

create table if not exists nsi.""esklp_grls_lf__{version}""
  (
    esklp_grls_lf_id                integer     not null default nextval('nsi.seq_esklp_grls_lf__{snakeVersion}')
  , esklp_smnn_id                   integer     not null
  , dosage_name                     text        not null
  , lf_name                         text        not null
  );

create index if not exists xfk$esklp_grls_lf__{snakeVersion}$esklp_smnn_id on nsi.""esklp_grls_lf__{version}""
  (
    esklp_smnn_id              asc
  );

alter table nsi.""esklp_grls_lf__{version}"" add constraint cpk$esklp_grls_lf__{snakeVersion}$esklp_grls_lf_id
                                             primary key (esklp_grls_lf_id);
alter table nsi.""esklp_grls_lf__{version}"" add constraint cfk$esklp_grls_lf__{snakeVersion}$esklp_smnn_id
                                             foreign key (esklp_smnn_id)
                                             references nsi.""esklp_smnn__{version}"" (esklp_smnn_id);
alter table nsi.""esklp_grls_lf__{version}"" owner to {dataBaseOwner};";
#pragma warning disable EF1002
            // Runs in the same transaction as the earlier scripts.
            await _context.Database.ExecuteSqlRawAsync(fieldsSqlCmd, cancellationToken);
#pragma warning restore EF1002

            // The klp version carries the widest field set. Its dates are described as date here,
            // and its decimals hold the pack and volume quantities.
            refbookVersion = new RefbookVersionEntity
            {
                Refbook = _context.Refbooks.FirstOrDefault(x => x.Code == "esklp_klp")!,
                Major = major,
                Minor = minor,
                CreateDate = createDate,
                Fields = new()
                {
                    new()
                    {
                        // Unlike group and smnn, the klp table gets no unique index on its guid.
                        Name = "esklp_klp_id",
                        DataType = "integer",
                        IsRequired = true,
                        Description = "Идентификатор",
                    },
                    new()
                    {
                        Name = "esklp_klp_guid",
                        DataType = "uuid",
                        IsRequired = true,
                        Description = "Глобальный идентификатор",
                    },
                    new()
                    {
                        Name = "esklp_smnn_id",
                        DataType = "integer",
                        IsRequired = true,
                        Description = "Идентификатор узла СМНН",
                    },
                    new()
                    {
                        Name = "code",
                        DataType = "text",
                        IsRequired = true,
                        Description = "Код",
                    },
                    new()
                    {
                        Name = "mnn_norm_name",
                        DataType = "text",
                        IsRequired = false,
                        Description = "Нормализованное описание МНН",
                    },
                    new()
                    {
                        Name = "dosage_norm_name",
                        DataType = "text",
                        IsRequired = false,
                        Description = "Нормализованное описание дозировки",
                    },
                    new()
                    {
                        Name = "lf_norm_name",
                        DataType = "text",
                        IsRequired = false,
                        Description = "Нормализованное название лекарственной формысание",
                    },
                    new()
                    {
                        Name = "is_dosed",
                        DataType = "boolean",
                        IsRequired = true,
                        Description = "Признак дозированного ЛП",
                    },
                    new()
                    {
                        Name = "is_znvlp",
                        DataType = "boolean",
                        IsRequired = true,
                        Description = "Признак ЖНВЛП",
                    },
                    new()
                    {
                        Name = "is_narcotic",
                        DataType = "boolean",
                        IsRequired = true,
                        Description = "Наличие наркотических средств, психотропных веществ и их прекурсоров",
                    },
                    new()
                    {
                        Name = "trade_name",
                        DataType = "text",
                        IsRequired = false,
                        Description = "Торговое наименование",
                    },
                    new()
                    {
                        Name = "pack1_num",
                        DataType = "decimal",
                        IsRequired = false,
                        Description = "Первичная упаковка. Количество лекарственной формы",
                    },
                    new()
                    {
                        Name = "pack1_name",
                        DataType = "text",
                        IsRequired = false,
                        Description = "Первичная упаковка. Наименование",
                    },
                    new()
                    {
                        Name = "pack2_num",
                        DataType = "decimal",
                        IsRequired = false,
                        Description = "Потребительская упаковка. Количество лекарственной формы",
                    },
                    new()
                    {
                        Name = "pack2_name",
                        DataType = "text",
                        IsRequired = false,
                        Description = "Потребительская упаковка. Наименование",
                    },
                    new()
                    {
                        Name = "mass_volume_num",
                        DataType = "decimal",
                        IsRequired = false,
                        Description = "Количество массы/объема в первичной упаковке",
                    },
                    new()
                    {
                        Name = "mass_volume_name",
                        DataType = "text",
                        IsRequired = false,
                        Description = "Единица измерения массы/объема в первичной упаковке",
                    },
                    new()
                    {
                        Name = "consumer_total",
                        DataType = "decimal",
                        IsRequired = false,
                        Description = "Количество потребительских единиц в потребительской упаковке",
                    },
                    new()
                    {
                        Name = "completeness",
                        DataType = "text",
                        IsRequired = false,
                        Description = "Комплектность упаковки",
                    },
                    new()
                    {
                        Name = "owner_name",
                        DataType = "text",
                        IsRequired = false,
                        Description = "ЮЛ владельца регистрационного удостоверения лекарственного препарата. Наименование",
                    },
                    new()
                    {
                        Name = "owner_country_code",
                        DataType = "text",
                        IsRequired = false,
                        Description = "ЮЛ владельца регистрационного удостоверения лекарственного препарата. Код страны ОКСМ",
                    },
                    new()
                    {
                        Name = "owner_country_name",
                        DataType = "text",
                        IsRequired = false,
                        Description = "ЮЛ владельца регистрационного удостоверения лекарственного препарата. Страна",
                    },
                    new()
                    {
                        Name = "num_reg",
                        DataType = "text",
                        IsRequired = false,
                        Description = "Номер решения о регистрации предельной отпускной цены",
                    },
                    new()
                    {
                        Name = "manufacturer_name",
                        DataType = "text",
                        IsRequired = false,
                        Description = "Производитель ЛП. Наименование",
                    },
                    new()
                    {
                        Name = "manufacturer_country_code",
                        DataType = "text",
                        IsRequired = false,
                        Description = "Производитель ЛП. Код страны ОКСМ",
                    },
                    new()
                    {
                        Name = "manufacturer_country_name",
                        DataType = "text",
                        IsRequired = false,
                        Description = "Производитель ЛП. Страна",
                    },
                    new()
                    {
                        Name = "dt_start",
                        DataType = "date",
                        IsRequired = true,
                        Description = "Дата начала действия записи",
                    },
                    new()
                    {
                        Name = "dt_end",
                        DataType = "date",
                        IsRequired = false,
                        Description = "Дата окончания действия записи",
                    },
                },
            };
            // Tracked only; saved at the end together with the other versions.
            await _context.RefbookVersions.AddAsync(refbookVersion, cancellationToken);
            // Only esklp_smnn_id is indexed and constrained. With no unique index on
            // esklp_klp_guid, a klp UUID that appears twice is stored as two rows.
            fieldsSqlCmd = $@"
create sequence if not exists nsi.seq_esklp_klp__{snakeVersion};
alter sequence nsi.seq_esklp_klp__{snakeVersion} owner to r_nsi_owner;

create table if not exists nsi.""esklp_klp__{version}""
  (
    esklp_klp_id                    integer     not null default nextval('nsi.seq_esklp_klp__{snakeVersion}')
  , esklp_klp_guid                  uuid        not null
  , esklp_smnn_id                   integer     not null
  , code                            text        not null
  , mnn_norm_name                   text
  , dosage_norm_name                text
  , lf_norm_name                    text
  , is_dosed                        boolean     not null
  , is_znvlp                        boolean     not null
  , is_narcotic                     boolean     not null
  , trade_name                      text
  , pack1_num                       decimal
  , pack1_name                      text
  , pack2_num                       decimal
  , pack2_name                      text
  , mass_volume_num                 decimal
  , mass_volume_name                text
  , consumer_total                  decimal
  , completeness                    text
  , owner_name                      text
  , owner_country_code              text
  , owner_country_name              text
  , num_reg                         text
  , manufacturer_name               text
  , manufacturer_country_code       text
  , manufacturer_country_name       text
  , dt_start                        date        not null
  , dt_end                          date
  );

create index if not exists xfk$esklp_klp__{snakeVersion}$esklp_smnn_id on nsi.""esklp_klp__{version}""
  (
    esklp_smnn_id              asc
  );

alter table nsi.""esklp_klp__{version}"" add constraint cpk$esklp_klp__{snakeVersion}$esklp_klp_id
                                         primary key (esklp_klp_id);
alter table nsi.""esklp_klp__{version}"" add constraint cfk$esklp_klp__{snakeVersion}$esklp_smnn_id
                                         foreign key (esklp_smnn_id)
                                         references nsi.""esklp_smnn__{version}"" (esklp_smnn_id);
alter table nsi.""esklp_klp__{version}"" owner to {dataBaseOwner};";
#pragma warning disable EF1002
            // Last of the five scripts; all tables now exist, in the order their foreign keys
            // require.
            await _context.Database.ExecuteSqlRawAsync(fieldsSqlCmd, cancellationToken);
#pragma warning restore EF1002

            // One save writes all five RefbookVersionEntity rows and their fields after every
            // script has run, still inside the caller's transaction.
            await _context.SaveChangesAsync(cancellationToken);
        }

        /// <summary>
        /// Streams group elements from the shared reader. For each group it reads the smnn
        /// children, with their grls_mnn, grls_lf and klp children, into objects, then inserts the
        /// group and everything under it as one SQL batch before reading on, so the document is
        /// never held in memory as a whole. A group_list met between groups recurses with the group
        /// last read as parent. Each call leaves the reader where its caller must resume.
        /// </summary>
        private async Task LoadGroupAsync(EsklpIdCounter esklpIdCounter, string version, EsklpGroup parentGroup, XmlReader reader, CancellationToken cancellationToken)
        {
            // Stays null until the first group of this call is read. A group_list met before that
            // recurses with a null parent, so its groups get no parent id, and that nested call
            // does not stop at a group end tag.
            EsklpGroup esklpGroup = null!;
            // Cancellation is checked only here, before each read of this loop. The nested loops
            // below read whole group bodies without checking it.
            while (reader.Read() && !cancellationToken.IsCancellationRequested)
            {
                if (reader.NodeType == XmlNodeType.EndElement)
                {
                    // In a nested call, the first group end tag this loop sees ends the call,
                    // rather than one consumed by the body loop below. With a null parent such
                    // tags are ignored, and the call reads on to the end of the document or until
                    // cancellation.
                    if (reader.LocalName == "group" && parentGroup != null)
                    {
                        return;
                    }
                    continue;
                }
                switch (reader.LocalName)
                {
                    // The parent passed down is the group most recently read at this level. Its
                    // row was inserted at the end of the previous iteration, so the foreign key on
                    // esklp_group_parent_id finds it.
                    case "group_list":
                        await LoadGroupAsync(esklpIdCounter, version, esklpGroup, reader, cancellationToken);
                        continue;
                    case "group":
                        break;
                    default:
                        // Text nodes have an empty LocalName and land here, along with any element
                        // not named above.
                        continue;
                }
                // Name and UUID come from attributes of the group start tag, read before the
                // reader moves on. A missing UUID passes null to Guid.Parse, which throws.
                esklpGroup = new EsklpGroup
                {
                    Id = esklpIdCounter.EsklpGroupId,
                    Guid = Guid.Parse(reader.GetAttribute("UUID")!),
                    Name = reader.GetAttribute("name")!,
                    EsklpGroupParentId = parentGroup?.Id,
                    EsklpSmnns = new(),
                };
                // Each id is taken from the counter and then incremented: if EsklpGroupId is 5,
                // this group gets 5 and the next one 6. The smnn, grls_mnn, grls_lf and klp ids
                // follow the same pattern.
                esklpIdCounter.EsklpGroupId++;
                // Reads the group body up to the next end tag named group, collecting smnn
                // elements. Other elements are passed over without ending the loop.
                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.EndElement)
                    {
                        if (reader.LocalName == "group")
                        {
                            break;
                        }
                        continue;
                    }
                    switch (reader.LocalName)
                    {
                        // smnn_list is only a container, so its start tag is skipped and the loop
                        // goes on into it.
                        case "smnn_list":
                            continue;
                        case "smnn":
                            break;
                        default:
                            continue;
                    }
                    // A UUID missing from the smnn tag makes Guid.Parse throw and aborts the load.
                    var esklpSmnn = new EsklpSmnn
                    {
                        Id = esklpIdCounter.EsklpSmnnId,
                        Guid = Guid.Parse(reader.GetAttribute("UUID")!),
                        EsklpKlps = new(),
                        EsklpGrlsLfs = new(),
                        EsklpGrlsMnns = new(),
                    };
                    // Added to the group before its fields are read; the object is filled in place
                    // as the following child elements arrive.
                    esklpGroup.EsklpSmnns.Add(esklpSmnn);
                    esklpIdCounter.EsklpSmnnId++;
                    // Reads the smnn body up to its end tag. Children with sub-elements get their
                    // own loop up to their own end tag, and that is what gives repeated names
                    // their meaning from the parent: name under dosage_unit goes to
                    // DosageUnitName, and under dosage_user to DosageUserName.
                    while (reader.Read())
                    {
                        if (reader.NodeType == XmlNodeType.EndElement)
                        {
                            if (reader.LocalName == "smnn")
                            {
                                break;
                            }
                            continue;
                        }
                        switch (reader.LocalName)
                        {
                            // Each simple value takes one Read from the start tag onto its text
                            // node. The next iteration then reads the end tag, which is skipped
                            // because it is not named smnn.
                            case "okpd2":
                                reader.Read();
                                esklpSmnn.Okpd2 = reader.Value;
                                continue;
                            case "code":
                                reader.Read();
                                esklpSmnn.Code = reader.Value;
                                continue;
                            case "mnn":
                                reader.Read();
                                esklpSmnn.Mnn = reader.Value;
                                continue;
                            case "mnn_name":
                                reader.Read();
                                // Each mnn_name element becomes its own row, so three of them
                                // under one smnn yield three esklp_grls_mnn rows with consecutive
                                // ids.
                                esklpSmnn.EsklpGrlsMnns.Add(new()
                                {
                                    Id = esklpIdCounter.EsklpGrlsMnnId,
                                    Name = reader.Value,
                                });
                                esklpIdCounter.EsklpGrlsMnnId++;
                                continue;
                            case "form":
                                reader.Read();
                                esklpSmnn.Form = reader.Value;
                                continue;
                            case "grls_lf":
                                // The id is assigned when the tag is seen, before its children are
                                // read.
                                var esklpGrlsLf = new EsklpGrlsLf { Id = esklpIdCounter.EsklpGrlsLfId };
                                esklpIdCounter.EsklpGrlsLfId++;
                                while (reader.Read())
                                {
                                    if (reader.NodeType == XmlNodeType.EndElement)
                                    {
                                        if (reader.LocalName == "grls_lf")
                                        {
                                            break;
                                        }
                                        continue;
                                    }
                                    switch (reader.LocalName)
                                    {
                                        case "dosage_name":
                                            reader.Read();
                                            esklpGrlsLf.DosageName = reader.Value;
                                            continue;
                                        case "lf_name":
                                            reader.Read();
                                            esklpGrlsLf.LfName = reader.Value;
                                            continue;
                                    }
                                }
                                // Attached only after the loop has reached the grls_lf end tag,
                                // with whichever of the two names were present.
                                esklpSmnn.EsklpGrlsLfs.Add(esklpGrlsLf);
                                continue;
                            // grls_value and dosage_num are read directly. dosage_unit and
                            // dosage_user each get an inner loop, so their name, okei_code and
                            // okei_name land in the matching fields.
                            case "dosage":
                                while (reader.Read())
                                {
                                    if (reader.NodeType == XmlNodeType.EndElement)
                                    {
                                        if (reader.LocalName == "dosage")
                                        {
                                            break;
                                        }
                                        continue;
                                    }
                                    switch (reader.LocalName)
                                    {
                                        case "grls_value":
                                            reader.Read();
                                            esklpSmnn.DosageGrlsValue = reader.Value;
                                            continue;
                                        case "dosage_unit":
                                            // Runs until the dosage_unit end tag, so the continue
                                            // below resumes the dosage loop just past it.
                                            while (reader.Read())
                                            {
                                                if (reader.NodeType == XmlNodeType.EndElement)
                                                {
                                                    if (reader.LocalName == "dosage_unit")
                                                    {
                                                        break;
                                                    }
                                                    continue;
                                                }
                                                switch (reader.LocalName)
                                                {
                                                    case "name":
                                                        reader.Read();
                                                        esklpSmnn.DosageUnitName = reader.Value;
                                                        continue;
                                                    case "okei_code":
                                                        reader.Read();
                                                        esklpSmnn.DosageUnitOkeiCode = reader.Value;
                                                        continue;
                                                    case "okei_name":
                                                        reader.Read();
                                                        esklpSmnn.DosageUnitOkeiName = reader.Value;
                                                        continue;
                                                }
                                            }
                                            continue;
                                        case "dosage_num":
                                            reader.Read();
                                            // Parsed with the invariant culture, so the text must
                                            // use a dot as its decimal separator: 0.5 gives one
                                            // half whatever the server culture is. Non-numeric
                                            // text throws FormatException.
                                            esklpSmnn.DosageNum = decimal.Parse(reader.Value, CultureInfo.InvariantCulture);
                                            continue;
                                        case "dosage_user":
                                            while (reader.Read())
                                            {
                                                if (reader.NodeType == XmlNodeType.EndElement)
                                                {
                                                    if (reader.LocalName == "dosage_user")
                                                    {
                                                        break;
                                                    }
                                                    continue;
                                                }
                                                switch (reader.LocalName)
                                                {
                                                    case "name":
                                                        reader.Read();
                                                        esklpSmnn.DosageUserName = reader.Value;
                                                        continue;
                                                    case "okei_code":
                                                        reader.Read();
                                                        esklpSmnn.DosageUserOkeiCode = reader.Value;
                                                        continue;
                                                    case "okei_name":
                                                        reader.Read();
                                                        esklpSmnn.DosageUserOkeiName = reader.Value;
                                                        continue;
                                                }
                                            }
                                            continue;
                                    }
                                }
                                // Resumes the smnn loop after the dosage end tag has been consumed
                                // by the loop above.
                                continue;
                            case "ftg":
                                reader.Read();
                                esklpSmnn.Ftg = reader.Value;
                                continue;
                            // Reads all ath entries up to the ath end tag, keeping at most one
                            // name and one code.
                            case "ath":
                                while (reader.Read())
                                {
                                    if (reader.NodeType == XmlNodeType.EndElement)
                                    {
                                        if (reader.LocalName == "ath")
                                        {
                                            break;
                                        }
                                        continue;
                                    }
                                    switch (reader.LocalName)
                                    {
                                        case "ath_name":
                                            reader.Read();
                                            // Only the first non-blank ath_name is kept: given
                                            // names X and then Y, AthName stays X. The Read above
                                            // has already consumed the text node, so skipping
                                            // leaves the reader in place.
                                            if (!string.IsNullOrWhiteSpace(esklpSmnn.AthName))
                                            {
                                                continue;
                                            }
                                            esklpSmnn.AthName = reader.Value;
                                            continue;
                                        case "ath_code":
                                            reader.Read();
                                            // Checked separately from the name, so when one field
                                            // of the first entry is blank, the name and the code
                                            // can come from different ath entries.
                                            if (string.IsNullOrWhiteSpace(esklpSmnn.AthCode))
                                            {
                                                esklpSmnn.AthCode = reader.Value;
                                            }
                                            continue;
                                    }
                                }
                                continue;
                            case "is_znvlp":
                                reader.Read();
                                // bool.Parse accepts true or false in any letter case. Any other
                                // text, such as 1, throws FormatException and aborts the load.
                                esklpSmnn.IsZnvlp = bool.Parse(reader.Value);
                                continue;
                            case "is_narcotic":
                                reader.Read();
                                esklpSmnn.IsNarcotic = bool.Parse(reader.Value);
                                continue;
                            case "date_end":
                                reader.Read();
                                // ParseExact requires a four-digit year, two-digit month and day,
                                // a literal T, the time and exactly three fractional digits; a
                                // value without milliseconds throws FormatException. Only the date
                                // part survives, because the insert formats it as dd.MM.yyyy.
                                esklpSmnn.DateEnd = DateTime.ParseExact(reader.Value, "yyyy-MM-ddTHH:mm:ss.fff", CultureInfo.InvariantCulture);
                                continue;
                            case "klp_list":
                                // Reads klp elements until the klp_list end tag; other start tags
                                // and text nodes are ignored here.
                                while (reader.Read())
                                {
                                    if (reader.NodeType == XmlNodeType.EndElement)
                                    {
                                        if (reader.LocalName == "klp_list")
                                        {
                                            break;
                                        }
                                        continue;
                                    }
                                    // Each klp gets its id and UUID when its start tag is read,
                                    // and is appended to the smnn only after its end tag.
                                    if (reader.LocalName == "klp")
                                    {
                                        EsklpKlp esklpKlp = new()
                                        {
                                            Id = esklpIdCounter.EsklpKlpId,
                                            Guid = Guid.Parse(reader.GetAttribute("UUID")!),
                                        };
                                        esklpIdCounter.EsklpKlpId++;
                                        // code, is_znvlp, is_narcotic and date_end also occur
                                        // directly under smnn. Inside this loop they set the klp's
                                        // fields, because the loop runs to the klp end tag before
                                        // the smnn loop sees anything again.
                                        while (reader.Read())
                                        {
                                            if (reader.NodeType == XmlNodeType.EndElement)
                                            {
                                                if (reader.LocalName == "klp")
                                                {
                                                    break;
                                                }
                                                continue;
                                            }
                                            switch (reader.LocalName)
                                            {
                                                case "code":
                                                    reader.Read();
                                                    esklpKlp.Code = reader.Value;
                                                    continue;
                                                case "mnn_norm_name":
                                                    reader.Read();
                                                    esklpKlp.MnnNormName = reader.Value;
                                                    continue;
                                                case "dosage_norm_name":
                                                    reader.Read();
                                                    esklpKlp.DosageNormName = reader.Value;
                                                    continue;
                                                case "lf_norm_name":
                                                    reader.Read();
                                                    esklpKlp.LfNormName = reader.Value;
                                                    continue;
                                                case "is_dosed":
                                                    reader.Read();
                                                    esklpKlp.IsDosed = bool.Parse(reader.Value);
                                                    continue;
                                                case "is_znvlp":
                                                    reader.Read();
                                                    esklpKlp.IsZnvlp = bool.Parse(reader.Value);
                                                    continue;
                                                case "is_narcotic":
                                                    reader.Read();
                                                    esklpKlp.IsNarcotic = bool.Parse(reader.Value);
                                                    continue;
                                                case "trade_name":
                                                    reader.Read();
                                                    esklpKlp.TradeName = reader.Value;
                                                    continue;
                                                // num and name mean different fields under pack_1,
                                                // pack_2 and mass_volume; each of these has its own
                                                // loop up to its own end tag.
                                                case "pack_1":
                                                    while (reader.Read())
                                                    {
                                                        if (reader.NodeType == XmlNodeType.EndElement)
                                                        {
                                                            if (reader.LocalName == "pack_1")
                                                            {
                                                                break;
                                                            }
                                                            continue;
                                                        }
                                                        switch (reader.LocalName)
                                                        {
                                                            case "num":
                                                                reader.Read();
                                                                // Invariant-culture parsing, as for dosage_num, so
                                                                // quantities like 10.5 need a dot.
                                                                esklpKlp.Pack1Num = decimal.Parse(reader.Value, CultureInfo.InvariantCulture);
                                                                continue;
                                                            case "name":
                                                                reader.Read();
                                                                esklpKlp.Pack1Name = reader.Value;
                                                                continue;
                                                        }
                                                    }
                                                    continue;
                                                case "pack_2":
                                                    while (reader.Read())
                                                    {
                                                        if (reader.NodeType == XmlNodeType.EndElement)
                                                        {
                                                            if (reader.LocalName == "pack_2")
                                                            {
                                                                break;
                                                            }
                                                            continue;
                                                        }
                                                        switch (reader.LocalName)
                                                        {
                                                            case "num":
                                                                reader.Read();
                                                                esklpKlp.Pack2Num = decimal.Parse(reader.Value, CultureInfo.InvariantCulture);
                                                                continue;
                                                            case "name":
                                                                reader.Read();
                                                                esklpKlp.Pack2Name = reader.Value;
                                                                continue;
                                                        }
                                                    }
                                                    continue;
                                                case "mass_volume":
                                                    while (reader.Read())
                                                    {
                                                        if (reader.NodeType == XmlNodeType.EndElement)
                                                        {
                                                            if (reader.LocalName == "mass_volume")
                                                            {
                                                                break;
                                                            }
                                                            continue;
                                                        }
                                                        switch (reader.LocalName)
                                                        {
                                                            case "num":
                                                                reader.Read();
                                                                esklpKlp.MassVolumeNum = decimal.Parse(reader.Value, CultureInfo.InvariantCulture);
                                                                continue;
                                                            case "name":
                                                                reader.Read();
                                                                esklpKlp.MassVolumeName = reader.Value;
                                                                continue;
                                                        }
                                                    }
                                                    continue;
                                                case "consumer_total":
                                                    reader.Read();
                                                    esklpKlp.ConsumerTotal = decimal.Parse(reader.Value, CultureInfo.InvariantCulture);
                                                    continue;
                                                case "completeness":
                                                    reader.Read();
                                                    esklpKlp.Completeness = reader.Value;
                                                    continue;
                                                // country_code and country_name are owner data here
                                                // and manufacturer data in the loop below, decided
                                                // only by which inner loop reads them.
                                                case "owner":
                                                    while (reader.Read())
                                                    {
                                                        if (reader.NodeType == XmlNodeType.EndElement)
                                                        {
                                                            if (reader.LocalName == "owner")
                                                            {
                                                                break;
                                                            }
                                                            continue;
                                                        }
                                                        switch (reader.LocalName)
                                                        {
                                                            case "name":
                                                                reader.Read();
                                                                esklpKlp.OwnerName = reader.Value;
                                                                continue;
                                                            case "country_code":
                                                                reader.Read();
                                                                esklpKlp.OwnerCountryCode = reader.Value;
                                                                continue;
                                                            case "country_name":
                                                                reader.Read();
                                                                esklpKlp.OwnerCountryName = reader.Value;
                                                                continue;
                                                        }
                                                    }
                                                    continue;
                                                case "num_reg":
                                                    reader.Read();
                                                    esklpKlp.NumReg = reader.Value;
                                                    continue;
                                                case "manufacturer":
                                                    while (reader.Read())
                                                    {
                                                        if (reader.NodeType == XmlNodeType.EndElement)
                                                        {
                                                            if (reader.LocalName == "manufacturer")
                                                            {
                                                                break;
                                                            }
                                                            continue;
                                                        }
                                                        switch (reader.LocalName)
                                                        {
                                                            case "name":
                                                                reader.Read();
                                                                esklpKlp.ManufacturerName = reader.Value;
                                                                continue;
                                                            case "country_code":
                                                                reader.Read();
                                                                esklpKlp.ManufacturerCountryCode = reader.Value;
                                                                continue;
                                                            case "country_name":
                                                                reader.Read();
                                                                esklpKlp.ManufacturerCountryName = reader.Value;
                                                                continue;
                                                        }
                                                    }
                                                    continue;
                                                case "date_end":
                                                    reader.Read();
                                                    // Same exact format as the smnn date_end; only the
                                                    // date part is stored.
                                                    esklpKlp.DateEnd = DateTime.ParseExact(reader.Value, "yyyy-MM-ddTHH:mm:ss.fff", CultureInfo.InvariantCulture);
                                                    continue;
                                            }
                                        }
                                        // Appended only after every field of the klp has been
                                        // read.
                                        esklpSmnn.EsklpKlps.Add(esklpKlp);
                                    }
                                }
                                continue;
                        }
                    }
                }
                // All rows of this group are gathered into one batch and sent in one round trip.
                // Order inside the batch follows the foreign keys: the group row first, then for
                // each smnn its own row followed by its grls_mnn, grls_lf and klp rows, so each
                // reference finds the row it points to already inserted.
                var sb = new StringBuilder();
                // Text values pass through EscapeSql, which doubles single quotes, so O'Brien
                // becomes 'O''Brien', and braces, which the formatting of the SQL text halves. A
                // null string interpolates as nothing, so a missing text value is stored as ''
                // rather than SQL null.
                sb.AppendLine($@"
insert into nsi.""esklp_group__{version}""(esklp_group_id, esklp_group_guid, name, esklp_group_parent_id)
values ({esklpGroup.Id}, '{esklpGroup.Guid}', '{EscapeSql(esklpGroup.Name)}', {(esklpGroup.EsklpGroupParentId == null ? "null" : esklpGroup.EsklpGroupParentId.ToString())});");
                // Iterates in the order the smnn elements appeared in the document.
                foreach (var esklpSmnn in esklpGroup.EsklpSmnns)
                {
                    // Decimals are formatted in the current culture and then commas are replaced
                    // by dots, so 2,5 from a comma culture becomes the SQL literal 2.5. Booleans
                    // interpolate as True or False, which PostgreSQL accepts. Dates are written as
                    // dd.MM.yyyy and parsed back with to_date, dropping any time of day; a null
                    // DateEnd becomes SQL null.
                    sb.AppendLine($@"
insert into nsi.""esklp_smnn__{version}""(esklp_smnn_id, esklp_smnn_guid, esklp_group_id, okpd2, code,
mnn, form, dosage_grls_value, dosage_unit_name, dosage_unit_okei_code,
dosage_unit_okei_name, dosage_num, dosage_user_name, dosage_user_okei_code, dosage_user_okei_name,
ftg, is_znvlp, is_narcotic, ath_name, ath_code, 
dt_create, dt_start, dt_end)
values ({esklpSmnn.Id}, '{esklpSmnn.Guid}', '{esklpGroup.Id}', '{EscapeSql(esklpSmnn.Okpd2)}', '{EscapeSql(esklpSmnn.Code)}',
'{EscapeSql(esklpSmnn.Mnn)}', '{EscapeSql(esklpSmnn.Form)}', '{EscapeSql(esklpSmnn.DosageGrlsValue)}', '{EscapeSql(esklpSmnn.DosageUnitName)}', '{EscapeSql(esklpSmnn.DosageUnitOkeiCode)}',
'{EscapeSql(esklpSmnn.DosageUnitOkeiName)}', {esklpSmnn.DosageNum.ToString().Replace(",", ".")}, '{EscapeSql(esklpSmnn.DosageUserName)}', '{EscapeSql(esklpSmnn.DosageUserOkeiCode)}', '{EscapeSql(esklpSmnn.DosageUserOkeiName)}',
'{EscapeSql(esklpSmnn.Ftg)}', {esklpSmnn.IsZnvlp}, {esklpSmnn.IsNarcotic}, '{EscapeSql(esklpSmnn.AthName)}', '{EscapeSql(esklpSmnn.AthCode)}',
to_date('{esklpSmnn.DateCreate:dd.MM.yyyy}', 'DD.MM.YYYY'), to_date('{esklpSmnn.DateStart:dd.MM.yyyy}', 'DD.MM.YYYY'), {(esklpSmnn.DateEnd == null ? "null" : $"to_date('{esklpSmnn.DateEnd:dd.MM.yyyy}', 'DD.MM.YYYY')")});");
                    // Child rows take esklp_smnn_id from the in-memory smnn id. That only works
                    // because ids are assigned by the counter while parsing, not by the table
                    // sequences.
                    foreach (var esklpGrlsMnn in esklpSmnn.EsklpGrlsMnns)
                    {
                        sb.AppendLine($@"
insert into nsi.""esklp_grls_mnn__{version}""(esklp_grls_mnn_id, esklp_smnn_id, name)
values ({esklpGrlsMnn.Id}, {esklpSmnn.Id}, '{EscapeSql(esklpGrlsMnn.Name)}');");
                    }
                    // Each dosage and form pair becomes one row, in document order.
                    foreach (var esklpGrlsLf in esklpSmnn.EsklpGrlsLfs)
                    {
                        sb.AppendLine($@"
insert into nsi.""esklp_grls_lf__{version}""(esklp_grls_lf_id, esklp_smnn_id, dosage_name, lf_name)
values ({esklpGrlsLf.Id}, {esklpSmnn.Id}, '{EscapeSql(esklpGrlsLf.DosageName)}', '{EscapeSql(esklpGrlsLf.LfName)}');");
                    }
                    // MassVolumeNum is the only decimal here that becomes SQL null when missing.
                    // The other decimals go through the same comma-to-dot replacement as in the
                    // smnn insert.
                    foreach (var esklpKlp in esklpSmnn.EsklpKlps)
                    {
                        sb.AppendLine($@"
insert into nsi.""esklp_klp__{version}""(esklp_klp_id, esklp_klp_guid, esklp_smnn_id, code, mnn_norm_name,
dosage_norm_name, lf_norm_name, is_dosed, is_znvlp, is_narcotic,
trade_name, pack1_num, pack1_name, pack2_num, pack2_name,
mass_volume_num, mass_volume_name, consumer_total, completeness, owner_name,
owner_country_code, owner_country_name, num_reg, manufacturer_name, manufacturer_country_code,
manufacturer_country_name, dt_start, dt_end)
values ({esklpKlp.Id}, '{esklpKlp.Guid}', {esklpSmnn.Id}, '{EscapeSql(esklpKlp.Code)}', '{EscapeSql(esklpKlp.MnnNormName)}',
'{EscapeSql(esklpKlp.DosageNormName)}', '{EscapeSql(esklpKlp.LfNormName)}', {esklpKlp.IsDosed}, {esklpKlp.IsZnvlp}, {esklpKlp.IsNarcotic},
'{EscapeSql(esklpKlp.TradeName)}', {esklpKlp.Pack1Num.ToString().Replace(",", ".")}, '{EscapeSql(esklpKlp.Pack1Name)}', {esklpKlp.Pack2Num.ToString().Replace(",", ".")}, '{EscapeSql(esklpKlp.Pack2Name)}',
{(esklpKlp.MassVolumeNum == null ? "null" : esklpKlp.MassVolumeNum.ToString().Replace(",", "."))}, '{EscapeSql(esklpKlp.MassVolumeName)}', {esklpKlp.ConsumerTotal.ToString().Replace(",", ".")}, '{EscapeSql(esklpKlp.Completeness)}', '{EscapeSql(esklpKlp.OwnerName)}',
'{EscapeSql(esklpKlp.OwnerCountryCode)}', '{EscapeSql(esklpKlp.OwnerCountryName)}', '{EscapeSql(esklpKlp.NumReg)}', '{EscapeSql(esklpKlp.ManufacturerName)}', '{EscapeSql(esklpKlp.ManufacturerCountryCode)}',
'{EscapeSql(esklpKlp.ManufacturerCountryName)}', to_date('{esklpKlp.DateStart:dd.MM.yyyy}', 'DD.MM.YYYY'), {(esklpKlp.DateEnd == null ? "null" : $"to_date('{esklpKlp.DateEnd:dd.MM.yyyy}', 'DD.MM.YYYY')")});");
                    }
                }
                // The batch runs without the cancellation token, so once sent, a group's insert
                // runs to completion.
                try
                {
#pragma warning disable EF1002
                    await _context.Database.ExecuteSqlRawAsync(sb.ToString());
#pragma warning restore EF1002
                }
                catch (Exception e)
                {
                    // throw; rethrows the original exception with its stack trace. It propagates
                    // out of DownloadRefbookVersionAsync before the commit, so rows from earlier
                    // groups are rolled back with the transaction.
                    throw;
                }
            }
            // Reached when the reader is exhausted or cancellation stopped the outer loop.
            // Throwing here turns a cancellation into OperationCanceledException, so callers up
            // the recursion stop too.
            cancellationToken.ThrowIfCancellationRequested();
        }

        /// <summary>
        /// Proceeds only if the esklp_group settings enable ExecuteRelatedProtocolOnLoad. It then
        /// walks the five refbook codes, checks that each one's newest stored version is the one
        /// just loaded, and queues every protocol whose run events name that code. Any exception,
        /// including a missing settings row or version, is caught and discarded, so this step never
        /// fails the download.
        /// </summary>
        private async Task QueueExecuteRelatedProtocolsAsync(QueueEsklpRefbookVersionDownloadRequest esklpRefbookVersionDownloadRequest)
        {
            try
            {
                // Settings are read only for esklp_group, yet they decide the behavior for all
                // five refbooks.
                var refbookSettingsData = await _context.RefbookSettings
                    .FirstOrDefaultAsync(x => x.Refbook.Code == "esklp_group");
                // Only a RefbookSettingDataExternal result with the flag set lets the method go
                // on; any other result ends it without queuing anything. A null settings row makes
                // the dereference throw, and the catch below absorbs that.
                if(JsonSerializer.Deserialize<RefbookSettingDataBase>(refbookSettingsData!.Data) is not RefbookSettingDataExternal esklpSettingsData 
                    || !esklpSettingsData.ExecuteRelatedProtocolOnLoad)
                {
                    return;
                }
                // The version already passed EnsureVersionFormat, so these are the same numbers
                // stored by CreateVersionTablesAsync.
                var major = int.Parse(esklpRefbookVersionDownloadRequest.Version.Split(".")[0]);
                var minor = int.Parse(esklpRefbookVersionDownloadRequest.Version.Split(".")[1]);
                // The order follows the foreign keys between the version tables, so protocols for
                // a referenced refbook are queued before those of the refbooks that point to it.
                var esklpRefbookCodesSortedByDependencies = new[] { "esklp_group", "esklp_smnn", "esklp_grls_mnn", "esklp_grls_lf", "esklp_klp" };
                foreach (var esklpRefbookCode in esklpRefbookCodesSortedByDependencies)
                {
                    // Versions are ranked by Major * 100000 + Minor, computed as a long: 1.14
                    // scores 100014 and 2.0 scores 200000, so 2.0 counts as newer. Minor numbers
                    // of 100000 or more would overlap the next major.
                    var lastRefbookVersion = await _context.RefbookVersions
                        .Include(x => x.Refbook)
                        .Where(x => x.Refbook.Code == esklpRefbookCode)
                        .OrderByDescending(x => x.Major * 100000L + x.Minor)
                        .FirstOrDefaultAsync();
                    // If a newer version of this refbook already exists, the loaded one is not the
                    // latest and the method returns. Protocols already queued for earlier codes in
                    // the array stay queued.
                    if (lastRefbookVersion!.Major != major || lastRefbookVersion.Minor != minor)
                    {
                        return;
                    }
                    // Selects protocols with a PostgreSQL jsonb containment test on
                    // data->'RunEvents': every object in the right-hand array must be contained in
                    // some element of RunEvents. The interpolation turns {{{{ into {{, and the
                    // raw-SQL formatting reduces that to one brace. The type tag comes from
                    // nameof, so renaming RefbookLastVersionSuccessDownloadProtocolRunEvent
                    // changes the text matched.
                    var protocolIds = _context.Protocols
                        .FromSqlRaw($@"
select *
from nsi_service.protocol
where data->'RunEvents'@>'[{{{{""!t"":""{nameof(RefbookLastVersionSuccessDownloadProtocolRunEvent)}""}}}}, {{{{""RefbookCode"":""{esklpRefbookCode}""}}}}, {{{{""Disabled"": false}}}}]'")
                        .Select(x => x.Id)
                        .ToList()
                        ;
                    // Each matching protocol is queued separately, in the order the query returned
                    // them.
                    foreach (var protocolId in protocolIds)
                    {
                        // Empty value and file dictionaries are passed, so the queued runs receive
                        // no supplied values or uploaded files.
                        var csv = new Dictionary<string, Application.Protocol.Values.ProtocolValueContextBase>();
                        var textFilesByFlexFieldCode = new Dictionary<string, FormFileOpenReadStream>();
                        await _protocolService.QueueExecuteAsync(protocolId, csv, textFilesByFlexFieldCode);
                    }
                }
            }
            catch(Exception ex)
            {

            }
        }

        /// <summary>
        /// Экранирование строкового значения для вставки в текст SQL-запроса. Фигурные скобки
        /// удваиваются, так как ExecuteSqlRawAsync форматирует текст запроса.
        /// </summary>
        private static string? EscapeSql(string? value) => value?.Replace("'", "''").Replace("{", "{{").Replace("}", "}}");

        /// <summary>
        /// Проверка формата версии справочника ("мажорная.минорная", только цифры).
        /// </summary>
        private static void EnsureVersionFormat(string? version)
        {
            // Split keeps empty parts, so 1. yields two parts with an empty second one and is
            // rejected, as are 1.2.3, v1.2 and null, while 1.14 passes. char.IsAsciiDigit admits
            // only 0 to 9, excluding other Unicode digit characters.
            var parts = version?.Split('.');
            if (parts == null || parts.Length != 2 || parts.Any(p => p.Length == 0 || !p.All(char.IsAsciiDigit)))
            {
                throw new ArgumentException($"Некорректный формат версии справочника ЕСКЛП: '{version}'.", nameof(version));
            }
        }
    }
}
