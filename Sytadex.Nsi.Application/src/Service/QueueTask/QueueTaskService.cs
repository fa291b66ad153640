/*
 * Runs long operations as queued background tasks and tracks each one as a row in the QueueTasks
 * table. RunAsync wraps an already saved task in a route delegate and hands it to the shared
 * BackgroundQueueTask. When the queue runs the route, it opens its own DI scope and moves the row
 * from NotLaunchedState to InProgressState. It then dispatches on the task Type to a handler that
 * deserializes the row's JSON Context and calls a domain service, records CompleteState,
 * InterruptState or ErrorState, and notifies SignalR clients. CancelWorkItemAsync and the route
 * cooperate through the row's State and through CancelWorkItem on the same queue, keyed by the
 * task's Guid string, while ListViewAsync pages filtered rows.
 */
using AutoMapper;
using Sytadex.Mis.Core.Common.Exceptions;
using Sytadex.Nsi.Application.Hub;
using Sytadex.Nsi.Domain.Entities;
using QueueTaskStateEnum = Sytadex.Nsi.Domain.Entities.QueueTaskStateEnum;
using QueueTaskTypeEnum = Sytadex.Nsi.Domain.Entities.QueueTaskTypeEnum;
using Sytadex.Nsi.Dto;
using Sytadex.Nsi.Dto.AuditLog;
using Sytadex.Nsi.Dto.Sytadex;
using Sytadex.Nsi.Dto.Esklp;
using Sytadex.Nsi.Dto.Esnsi;
using Sytadex.Nsi.Dto.Ffoms;
using Sytadex.Nsi.Dto.Frnsi;
using Sytadex.Nsi.Dto.PublishEvent;
using Sytadex.Nsi.Dto.QueueTask;
using Sytadex.Nsi.Dto.Refbook;
using Sytadex.Nsi.Dto.Rosstat;
using Microsoft.AspNetCore.SignalR;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Serilog;
using Sytadex.Nsi.DAL;
using Sytadex.Nsi.Application.Service.Sytadex;
using Sytadex.Nsi.Application.Service.Esklp;
using Sytadex.Nsi.Application.Service.Esnsi;
using Sytadex.Nsi.Application.Service.Ffoms;
using Sytadex.Nsi.Application.Service.Frnsi;
using Sytadex.Nsi.Application.Service.Kafka;
using Sytadex.Nsi.Application.Service.Protocol;
using Sytadex.Nsi.Application.Service.Refbook;
using Sytadex.Nsi.Application.Service.Rosstat;
using Sytadex.Nsi.Application.Service.SyreRex;
using System.Text.Json;
using Sytadex.Nsi.Application.Service.AuditLog;

namespace Sytadex.Nsi.Application.Service.QueueTask;

/// <summary>
/// Сервис для работы с очередью задач.
/// </summary>
public class QueueTaskService : ListService
{
    /// <summary>
    /// Request-scoped context used only by ListViewAsync and CancelWorkItemAsync; the queued route
    /// does not use it, because the route runs after RunAsync has returned and resolves a context
    /// from its own scope.
    /// </summary>
    private readonly NsiDbContext _context;
    /// <summary>
    /// Shared with the queued routes: RunAsync enqueues into it, and both CancelWorkItemAsync and
    /// the route call CancelWorkItem on it with a task's Guid string.
    /// </summary>
    private readonly BackgroundQueueTask _backgroundTaskQueue;
    /// <summary>
    /// Each route creates one scope from this per run, and the scope is disposed when the route
    /// ends, so the context, hub, logger, mapper and handler services it resolves last for a single
    /// task execution.
    /// </summary>
    private readonly IServiceScopeFactory _serviceScopeFactory;

    /// <summary>
    /// Инициализация экземпляра <see cref="QueueTaskService"/>.
    /// </summary>
    /// <param name="context">Контекст взаимодействия с БД.</param>
    /// <param name="mapper">Маппер.</param>
    /// <param name="serviceScopeFactory">Создатель сервисных точек.</param>
    /// <param name="backgroundTaskQueue">Очередь задач.</param>
    public QueueTaskService(NsiDbContext context,
        IMapper mapper,
        IServiceScopeFactory serviceScopeFactory,
        BackgroundQueueTask backgroundTaskQueue) : base(mapper)
    {
        _context = context;
        _serviceScopeFactory = serviceScopeFactory;
        _backgroundTaskQueue = backgroundTaskQueue;
    }

    /// <summary>
    /// Метод списка задач.
    /// </summary>
    /// <param name="queueTaskRequest">Запрос списка задач.</param>
    /// <param name="cancellationToken">Токен для отмены задачи.</param>
    /// <returns>Ответ со списком задач.</returns>
    public async Task<PageList<QueueTaskView>> ListViewAsync(QueueTaskRequest queueTaskRequest, CancellationToken cancellationToken)
    {
        // Filters are applied to the IQueryable before paging, so paging runs over the filtered
        // query; no ordering is added here.
        var query = FilterListQuery(_context.QueueTasks.AsQueryable(), queueTaskRequest);

        return await PageListAsync<QueueTaskView, QueueTaskEntity>(query, queueTaskRequest, cancellationToken);
    }

    /// <summary>
    /// Метод отмены задачи.
    /// </summary>
    /// <param name="taskGuid">Идентификатор задачи.</param>
    /// <param name="cancellationToken">Токен для отмены задачи.</param>
    public async Task CancelWorkItemAsync(string taskGuid, CancellationToken cancellationToken = default)
    {
        // The Guid column is compared as text, so taskGuid must be in the form Guid.ToString()
        // produces; an equal Guid written with braces or another case is reported as not found.
        // The same string is then used as the queue key, matching itemQueueGuid in RunAsync.
        var queueTask = await _context.QueueTasks.FirstOrDefaultAsync(x => x.Guid.ToString() == taskGuid, cancellationToken);
        // A missing task is reported as a DomainException with code 400.
        if (queueTask is null)
            throw new DomainException("Задача не найдена", 400);
        // Only NotLaunchedState and InProgressState may be cancelled; a task in any other state is
        // rejected, with the state name in the message.
        if (queueTask.State != QueueTaskStateEnum.NotLaunchedState && queueTask.State != QueueTaskStateEnum.InProgressState)
            throw new DomainException($"Нельзя отменить задачу в статусе '{queueTask.State}'", 400);

        // Read before State is overwritten below; after that it is the only record of whether the
        // task had already started.
        var isRunning = queueTask.State == QueueTaskStateEnum.InProgressState;
        // отмечаем задачу, как доработанную принудительно
        queueTask.State = QueueTaskStateEnum.Cancel;
        // For a task that has not started, the worker route reads the state when it takes the item
        // and turns it into InterruptState. A running task is stopped through its token after the
        // save, so the route's InterruptState is written last.
        await _context.SaveChangesAsync(cancellationToken);
        if (isRunning)
            _backgroundTaskQueue.CancelWorkItem(taskGuid);
    }

    /// <summary>
    /// Пользовательский фильтр для списка.
    /// </summary>
    /// <param name="queryItems">Данные репозитория.</param>
    /// <param name="queueTaskRequest">Запрос списка задач.</param>
    /// <returns>Данные репозитория, приведенные к фильтру.</returns>
    private IQueryable<QueueTaskEntity> FilterListQuery(IQueryable<QueueTaskEntity> queryItems, QueueTaskRequest queueTaskRequest)
    {
        // Here Guid is compared as a Guid value, unlike CancelWorkItemAsync, which matches on
        // text.
        if (queueTaskRequest.Guid.HasValue)
            queryItems = queryItems.Where(x => x.Guid == queueTaskRequest.Guid);

        // Term is wrapped in % for a case-insensitive substring match on Description through
        // PostgreSQL ILIKE; % or _ inside Term are passed through and act as wildcards, so Term
        // "a_c" also matches "abc".
        if (!string.IsNullOrWhiteSpace(queueTaskRequest.Term))
            queryItems = queryItems.Where(x => EF.Functions.ILike(x.Description, $"%{queueTaskRequest.Term}%"));

        // For a null list Count is null and the comparison is false, so a null list and an empty
        // list both mean no state filter.
        if (queueTaskRequest.States?.Count > 0)
        {
            // DTO values are converted to entity values by name, not by number, so both enums must
            // share member names; a name absent from QueueTaskStateEnum makes Enum.Parse throw
            // ArgumentException. The list is built in memory so that EF Core can translate the
            // Contains below into a set membership test.
            var entityStates = queueTaskRequest.States
                .Select(x => (QueueTaskStateEnum)Enum.Parse(typeof(QueueTaskStateEnum), x.ToString())).ToList();

            queryItems = queryItems.Where(x => entityStates.Contains(x.State));
        }

        // Same name-based conversion as for states, against QueueTaskTypeEnum.
        if (queueTaskRequest.Types?.Count > 0)
        {
            var entityTypes = queueTaskRequest.Types
                .Select(x => (QueueTaskTypeEnum)Enum.Parse(typeof(QueueTaskTypeEnum), x.ToString())).ToList();

            queryItems = queryItems.Where(x => entityTypes.Contains(x.Type));
        }

        // Each Where is chained onto the previous query, so all given filters must hold at once.
        return queryItems;
    }

    /// <summary>
    /// Метод запуска задачи в выполнение.
    /// </summary>
    /// <param name="queueTask">Задача.</param>
    /// <param name="token">Токен.</param>
    /// <returns>Идентификатор задачи.</returns>
    public async Task<Guid> RunAsync(QueueTaskEntity queueTask, CancellationToken token = default)
    {
        // Key under which the queue stores this work item; CancelWorkItem only reaches this item
        // when called with the same string.
        var itemQueueGuid = queueTask.Guid.ToString();

        // создаем токен отмены
        var queueCancellationTokenSource = new CancellationTokenSource();
        // Nothing in the delegate runs now: it executes later on the background queue, after
        // RunAsync has returned. It reads only queueTask.Id from the argument and reloads
        // everything else.
        Func<CancellationToken, ValueTask> route = async (CancellationToken notificationCancellationToken) =>
        {
            using var scope = _serviceScopeFactory.CreateScope();

            var context = scope.ServiceProvider.GetRequiredService<NsiDbContext>();
            var queueTaskHub = scope.ServiceProvider.GetRequiredService<IHubContext<QueueTaskHub>>();
            var logger = scope.ServiceProvider.GetRequiredService<Serilog.ILogger>();
            var mapper = scope.ServiceProvider.GetRequiredService<IMapper>();

            // Reloads the row by Id in the route's own context, so queueTask must already be saved
            // with its Id. State therefore reflects any change CancelWorkItemAsync made between
            // enqueue and start.
            var handledQueueTask = context.QueueTasks.FirstOrDefault(x => x.Id == queueTask.Id);

            // Every exit from this try, including the cancelled-before-start path and the path
            // that does nothing, reaches the finally below. It sends the mapped row to all SignalR
            // clients on a method name built from the lowercase Guid, with no cancellation token,
            // so the notice also goes out after a cancellation.
            try
            {
                #region Обработка задачи

                // Прерываем выполнение, так как задачу отменили
                if (handledQueueTask.State == QueueTaskStateEnum.Cancel && _backgroundTaskQueue.CancelWorkItem(handledQueueTask.Guid.ToString()))
                {
                    // Reached only when the row was set to Cancel before the route took it and
                    // CancelWorkItem returned true; the handler never runs and BeginDate is not
                    // set.
                    handledQueueTask.EndDate = DateTime.UtcNow;
                    handledQueueTask.State = QueueTaskStateEnum.InterruptState;
                    context.SaveChanges();
                }
                else
                {
                    // Запускаем задачу в работу
                    if (handledQueueTask.State == QueueTaskStateEnum.NotLaunchedState)
                    {
                        // отмечаем задачу, как запущенная в работу
                        handledQueueTask.BeginDate = DateTime.UtcNow;
                        // Saved before the handler starts, so a later CancelWorkItemAsync sees
                        // InProgressState and cancels through the token. A row in any other state
                        // here, for example Cancel with CancelWorkItem returning false, takes
                        // neither branch: nothing is written, but clients are still notified.
                        handledQueueTask.State = QueueTaskStateEnum.InProgressState;
                        context.SaveChanges();

                        // Базовый функционал выполнения задачи.
                        Task handleTask = null;
                        // Every queued QueueTaskTypeEnum value needs a case here; a type with no
                        // case leaves handleTask null, awaiting it throws, and the general catch
                        // records ErrorState.
                        switch (handledQueueTask.Type)
                        {
                            case QueueTaskTypeEnum.KafkaEventPublishRefbook:
                                handleTask = KafkaEventPublishRefbookHandle(handledQueueTask, scope, notificationCancellationToken);
                                break;

                            case QueueTaskTypeEnum.RefbookRelease:
                                handleTask = RefbookReleaseHandle(handledQueueTask, scope, notificationCancellationToken);
                                break;

                            case QueueTaskTypeEnum.FrnsiRefbookVersionDownload:
                                handleTask = FrnsiRefbookVersionDownloadHandle(handledQueueTask, scope, notificationCancellationToken);
                                break;

                            case QueueTaskTypeEnum.EsnsiRefbookVersionDownload:
                                handleTask = EsnsiRefbookVersionDownloadHandle(handledQueueTask, scope, notificationCancellationToken);
                                break;

                            case QueueTaskTypeEnum.RosstatRefbookVersionDownload:
                                handleTask = RosstatRefbookVersionDownloadHandle(handledQueueTask, scope, notificationCancellationToken);
                                break;

                            case QueueTaskTypeEnum.FfomsRefbookVersionDownload:
                                handleTask = FfomsRefbookVersionDownloadHandle(handledQueueTask, scope, notificationCancellationToken);
                                break;

                            case QueueTaskTypeEnum.EsklpRefbookVersionDownload:
                                handleTask = EsklpRefbookVersionDownloadHandle(handledQueueTask, scope, notificationCancellationToken);
                                break;

                            case QueueTaskTypeEnum.SyreRexRefbookVersionDownload:
                                handleTask = SyreRexRefbookVersionDownloadHandle(handledQueueTask, scope, notificationCancellationToken);
                                break;

                            case QueueTaskTypeEnum.SytadexRefbookVersionDownload:
                                handleTask = SytadexRefbookVersionDownloadHandle(handledQueueTask, scope, notificationCancellationToken);
                                break;

                            case QueueTaskTypeEnum.SytadexRefbookVersionUnloadToMis:
                                handleTask = SytadexRefbookVersionUnloadToMisHandle(handledQueueTask, scope, notificationCancellationToken);
                                break;

                            case QueueTaskTypeEnum.ProtocolRun:
                                handleTask = ProtocolRunHandle(handledQueueTask, scope, notificationCancellationToken);
                                break;

                            case QueueTaskTypeEnum.ExportPackageGenerate:
                                handleTask = ExportPackageGenerateHandle(handledQueueTask, scope, notificationCancellationToken);
                                break;

                            case QueueTaskTypeEnum.ImportPackageDownload:
                                handleTask = ImportPackageDownloadHandle(handledQueueTask, scope, notificationCancellationToken);
                                break;

                            case QueueTaskTypeEnum.SytadexRefbookExportPackageDownload:
                                handleTask = SytadexRefbookExportPackageDownloadHandle(handledQueueTask, scope, notificationCancellationToken);
                                break;
                            case QueueTaskTypeEnum.AuditLogVacuum:
                                handleTask = AuditLogVacuumHandle(handledQueueTask, scope, notificationCancellationToken);
                                break;
                        }

                        // Handlers receive the route's notificationCancellationToken. An
                        // OperationCanceledException from them leads to InterruptState and any
                        // other exception leads to ErrorState; in both cases CompleteState is
                        // never written.
                        await handleTask;

                        // отмечаем задачу, как доработанную
                        handledQueueTask.EndDate = DateTime.UtcNow;
                        // Reached only when the handler finishes without throwing; Result is left
                        // as the handler or task creation set it.
                        handledQueueTask.State = QueueTaskStateEnum.CompleteState;
                        context.SaveChanges();
                    }
                }
                #endregion

            }
            catch (OperationCanceledException)
            {
                // The save takes no token: the token that caused this cancellation may already be
                // cancelled, and passing it would abort recording the interrupt. Result is left as
                // it was. What the handler left in, or cleared from, the context is dropped, so
                // only the task row's end state is written.
                context.ChangeTracker.Clear();
                // Clear also detached handledQueueTask; Attach tracks it again as unchanged, so
                // the assignments below mark only EndDate and State as modified.
                context.Attach(handledQueueTask);
                handledQueueTask.EndDate = DateTime.UtcNow;
                handledQueueTask.State = QueueTaskStateEnum.InterruptState;
                await context.SaveChangesAsync();
            }
            catch (Exception ex)
            {
                // Logged before the context is reset, so the failure is recorded even if the
                // status save below also fails.
                logger.Error(ex, ex.Message);
                // Drops whatever the handler had added or changed in this context, so the error
                // save does not also commit the failed work; the row is then re-attached so only
                // its status columns are updated.
                context.ChangeTracker.Clear();
                context.Attach(handledQueueTask);
                handledQueueTask.EndDate = DateTime.UtcNow;
                handledQueueTask.State = QueueTaskStateEnum.ErrorState;
                // The exception message is stored in Result as UTF-8 JSON of
                // QueueTaskBaseErrorResult; among the route's outcomes only this one writes
                // Result, and like the interrupt path its save takes no token.
                handledQueueTask.Result = JsonSerializer.SerializeToUtf8Bytes(new QueueTaskBaseErrorResult(ex.Message));
                context.SaveChanges();
            }
            finally
            {
                // Сообщаем клиенту о завершении (по любой причине) задачи
                await queueTaskHub.Clients.All.SendAsync($"queuetaskcompleted_{handledQueueTask.Guid.ToString().ToLower()}", mapper.Map<QueueTaskView>(handledQueueTask), default);
            }
        };

        // RunAsync awaits only the enqueue, not the route, so handler failures never reach its
        // caller; they show only in the row and in the hub message. The token source is created
        // per call and travels with the work item.
        await _backgroundTaskQueue.QueueBackgroundWorkItemAsync(new QueueTaskWorkItem(route, itemQueueGuid, queueCancellationTokenSource));

        // Clients can subscribe with this Guid, lowercased, to the queuetaskcompleted_ message
        // sent when the route ends.
        return queueTask.Guid;
    }

    /// <summary>
    /// Метод-обработчик скачивания версии справочника.
    /// </summary>
    /// <param name="handledQueueTask">Задача в очереди.</param>
    /// <param name="scope">Скоуп.</param>
    /// <param name="token">Токен.</param>
    private async Task SyreRexRefbookVersionDownloadHandle(QueueTaskEntity handledQueueTask, IServiceScope scope, CancellationToken token)
    {
        // Each handler resolves its service from the route's scope. If that service uses the
        // scoped NsiDbContext, it shares the route's context instance, which is why the catch
        // blocks clear its change tracker.
        var syreRexRefbookService = scope.ServiceProvider.GetRequiredService<SyreRexRefbookVersionService>();

        // Context holds JSON written when the task was created, and its shape must match this
        // context type. A JSON null gives a null input, so the next line throws and the task ends
        // in ErrorState.
        var input = JsonSerializer.Deserialize<QueueTaskSyreRexRefbookVersionDownloadContext>(handledQueueTask.Context);

        // Only the refbook code is passed; no version is read from the context, unlike the FFOMS
        // and FRNSI handlers.
        await syreRexRefbookService.DownloadRefbookVersionAsync(input.RefbookCode, token);
    }
    /// <summary>
    /// Метод-обработчик скачивания версии справочника.
    /// </summary>
    /// <param name="handledQueueTask">Задача в очереди.</param>
    /// <param name="scope">Скоуп.</param>
    /// <param name="token">Токен.</param>
    private async Task FfomsRefbookVersionDownloadHandle(QueueTaskEntity handledQueueTask, IServiceScope scope, CancellationToken token)
    {
        var ffomsRefbookService = scope.ServiceProvider.GetRequiredService<FfomsRefbookVersionService>();

        var input = JsonSerializer.Deserialize<QueueTaskFfomsRefbookVersionDownloadContext>(handledQueueTask.Context);

        // The version from the context is wrapped in a request object, with the refbook code
        // passed separately.
        await ffomsRefbookService.DownloadRefbookVersionAsync(input.RefbookCode, new FfomsRefbookVersionDownloadRequest { Version = input.Version }, token);
    }

    /// <summary>
    /// Метод-обработчик скачивания версии справочника.
    /// </summary>
    /// <param name="handledQueueTask">Задача в очереди.</param>
    /// <param name="scope">Скоуп.</param>
    /// <param name="token">Токен.</param>
    private async Task FrnsiRefbookVersionDownloadHandle(QueueTaskEntity handledQueueTask, IServiceScope scope, CancellationToken token)
    {
        var frnsiRefbookService = scope.ServiceProvider.GetRequiredService<FrnsiRefbookVersionService>();

        var input = JsonSerializer.Deserialize<QueueTaskFrnsiRefbookVersionDownloadContext>(handledQueueTask.Context);

        // FRNSI versions are addressed by FederalOid rather than by a refbook code.
        await frnsiRefbookService.DownloadRefbookVersionAsync(input.FederalOid, new FrnsiRefbookVersionDownloadRequest { Version = input.Version }, token);
    }

    /// <summary>
    /// Метод-обработчик скачивания версии справочника.
    /// </summary>
    /// <param name="handledQueueTask">Задача в очереди.</param>
    /// <param name="scope">Скоуп.</param>
    /// <param name="token">Токен.</param>
    private async Task EsnsiRefbookVersionDownloadHandle(QueueTaskEntity handledQueueTask, IServiceScope scope, CancellationToken token)
    {
        var esnsiRefbookService = scope.ServiceProvider.GetRequiredService<EsnsiRefbookVersionService>();

        var input = JsonSerializer.Deserialize<QueueTaskEsnsiRefbookVersionDownloadContext>(handledQueueTask.Context);

        // As with SyreRex and Rosstat, only the code is sent and no version is taken from the
        // context.
        await esnsiRefbookService.DownloadRefbookVersionAsync(input.RefbookCode, token);
    }

    /// <summary>
    /// Метод-обработчик скачивания версии справочника.
    /// </summary>
    /// <param name="handledQueueTask">Задача в очереди.</param>
    /// <param name="scope">Скоуп.</param>
    /// <param name="token">Токен.</param>
    private async Task RosstatRefbookVersionDownloadHandle(QueueTaskEntity handledQueueTask, IServiceScope scope, CancellationToken token)
    {
        var rosstatRefbookService = scope.ServiceProvider.GetRequiredService<RosstatRefbookVersionService>();

        var input = JsonSerializer.Deserialize<QueueTaskRosstatRefbookVersionDownloadContext>(handledQueueTask.Context);

        // Same pattern as the ESNSI handler: the code alone selects what the service downloads.
        await rosstatRefbookService.DownloadRefbookVersionAsync(input.RefbookCode, token);
    }

    /// <summary>
    /// Метод-обработчик публикации версии справочника.
    /// </summary>
    /// <param name="handledQueueTask">Задача в очереди.</param>
    /// <param name="scope">Скоуп.</param>
    /// <param name="token">Токен.</param>
    /// <throws cref="DomainException">Выбрасывается при ошибках в бизнесовой логике.</throws>
    private async Task RefbookReleaseHandle(QueueTaskEntity handledQueueTask, IServiceScope scope, CancellationToken token)
    {
        var refbookService = scope.ServiceProvider.GetRequiredService<RefbookService>();

        var input = JsonSerializer.Deserialize<QueueTaskRefbookReleaseContext>(handledQueueTask.Context);

        // IsSavePreviousVersion is copied from the context into the release request unchanged.
        await refbookService.ReleaseAsync(input.RefbookCode, new RefbookReleaseRequest { IsSavePreviousVersion = input.IsSavePreviousVersion }, token);
    }

    /// <summary>
    /// Метод-обработчик публикации событий.
    /// </summary>
    /// <param name="handledQueueTask">Задача в очереди.</param>
    /// <param name="scope">Скоуп.</param>
    /// <param name="token">Токен.</param>
    /// <throws cref="DomainException">Выбрасывается при ошибках в бизнесовой логике.</throws>
    private async Task KafkaEventPublishRefbookHandle(QueueTaskEntity handledQueueTask, IServiceScope scope, CancellationToken token)
    {
        var kafkaEventService = scope.ServiceProvider.GetRequiredService<IKafkaEventService>();

        var input = JsonSerializer.Deserialize<QueueTaskKafkaEventPublishRefbookContext>(handledQueueTask.Context);

        // Every context field is copied one to one into the Kafka request, so a field added to the
        // context type must also be mapped here.
        await kafkaEventService.PublishRefbookAsync(new KafkaEventPublishRefbookRequest
        {
            RefbookCode = input.RefbookCode,
            RefbookVersion = input.RefbookVersion,
            TopicName = input.TopicName,
            EventName = input.EventName,
            Type = input.Type
        }, token);
    }

    /// <summary>
    /// Метод-обработчик запуска протокола.
    /// </summary>
    /// <param name="handledQueueTask">Задача в очереди.</param>
    /// <param name="scope">Скоуп.</param>
    /// <param name="token">Токен.</param>
    private async Task ProtocolRunHandle(QueueTaskEntity handledQueueTask, IServiceScope scope, CancellationToken token)
    {
        var protocolService = scope.ServiceProvider.GetRequiredService<ProtocolService>();

        var input = JsonSerializer.Deserialize<QueueTaskProtocolRunContext>(handledQueueTask.Context);

        // Values and Files from the context are passed through to the protocol run unchanged.
        await protocolService.ExecuteAsync(input.ProtocolId, input.Values, input.Files, token);
    }

    /// <summary>
    /// Метод-обработчик создания файлового пакета обмена.
    /// </summary>
    /// <param name="handledQueueTask">Задача в очереди.</param>
    /// <param name="scope">Скоуп.</param>
    /// <param name="token">Токен.</param>
    private async Task ExportPackageGenerateHandle(QueueTaskEntity handledQueueTask, IServiceScope scope, CancellationToken token)
    {
        var exportPackageService = scope.ServiceProvider.GetRequiredService<ExportPackageService>();

        var input = JsonSerializer.Deserialize<QueueTaskExportPackageGenerateContext>(handledQueueTask.Context);

        // Generates a package for one export package group and the listed refbook codes.
        await exportPackageService.GenerateAsync(input.ExportPackageGroupId, input.RefbookCodes, token);
    }

    /// <summary>
    /// Метод-обработчик скачивания/приема пакетного потока из файла.
    /// </summary>
    /// <param name="handledQueueTask">Задача в очереди.</param>
    /// <param name="scope">Скоуп.</param>
    /// <param name="token">Токен.</param>
    private async Task ImportPackageDownloadHandle(QueueTaskEntity handledQueueTask, IServiceScope scope, CancellationToken token)
    {
        var importPackageService = scope.ServiceProvider.GetRequiredService<ImportPackageService>();

        var input = JsonSerializer.Deserialize<QueueTaskImportPackageDownloadContext>(handledQueueTask.Context);

        // Arguments are positional, so this order must follow DownloadAsync's parameter order.
        await importPackageService.DownloadAsync(input.ValidatePreviousPackage, input.KafkaPublish, input.ExecuteRelatedProtocols, input.FileName, input.DataSourceName, token);
    }

    /// <summary>
    /// Метод-обработчик скачивания/приема пакетного потока.
    /// </summary>
    /// <param name="handledQueueTask">Задача в очереди.</param>
    /// <param name="scope">Скоуп.</param>
    /// <param name="token">Токен.</param>
    private async Task SytadexRefbookExportPackageDownloadHandle(QueueTaskEntity handledQueueTask, IServiceScope scope, CancellationToken token)
    {
        var sytadexRefbookService = scope.ServiceProvider.GetRequiredService<SytadexRefbookService>();

        var input = JsonSerializer.Deserialize<QueueTaskSytadexRefbookExportPackageDownloadContext>(handledQueueTask.Context);

        // The order differs from the import handler: DataSourceName and ExportPackageId come first
        // here and the three flags follow them.
        await sytadexRefbookService.ExportPackageDownloadAsync(input.DataSourceName, input.ExportPackageId, input.ValidatePreviousPackage, input.KafkaPublish, input.ExecuteRelatedProtocols, token);
    }

    /// <summary>
    /// Метод-обработчик скачивания версии справочника.
    /// </summary>
    /// <param name="handledQueueTask">Задача в очереди.</param>
    /// <param name="scope">Скоуп.</param>
    /// <param name="token">Токен.</param>
    private async Task SytadexRefbookVersionDownloadHandle(QueueTaskEntity handledQueueTask, IServiceScope scope, CancellationToken token)
    {
        var sytadexRefbookVersionService = scope.ServiceProvider.GetRequiredService<SytadexRefbookVersionService>();

        var input = JsonSerializer.Deserialize<QueueTaskSytadexRefbookVersionDownloadContext>(handledQueueTask.Context);

        // Same service as the unload handler below, but it takes a download request built from
        // Version.
        await sytadexRefbookVersionService.DownloadRefbookVersionAsync(input.RefbookCode, new SytadexRefbookVersionDownloadRequest { Version = input.Version }, token);
    }

    /// <summary>
    /// Метод-обработчик выгрузки в МИС версии справочника.
    /// </summary>
    /// <param name="handledQueueTask">Задача в очереди.</param>
    /// <param name="scope">Скоуп.</param>
    /// <param name="token">Токен.</param>
    private async Task SytadexRefbookVersionUnloadToMisHandle(QueueTaskEntity handledQueueTask, IServiceScope scope, CancellationToken token)
    {
        var sytadexRefbookVersionService = scope.ServiceProvider.GetRequiredService<SytadexRefbookVersionService>();

        var input = JsonSerializer.Deserialize<QueueTaskSytadexRefbookVersionUnloadToMisContext>(handledQueueTask.Context);

        // The context fields are SytadexRefbookCode and SytadexVersion, not the RefbookCode and
        // Version used by the download contexts.
        await sytadexRefbookVersionService.UnloadToMisAsync(input.SytadexRefbookCode, new SytadexRefbookVersionUnloadToMisRequest { Version = input.SytadexVersion }, token);
    }





    /// <summary>
    /// Метод-обработчик скачивания версии ЕСКЛП.
    /// </summary>
    /// <param name="handledQueueTask">Задача в очереди.</param>
    /// <param name="scope">Скоуп.</param>
    /// <param name="token">Токен.</param>
    private async Task EsklpRefbookVersionDownloadHandle(QueueTaskEntity handledQueueTask, IServiceScope scope, CancellationToken token)
    {
        var esklpRefbookVersionService = scope.ServiceProvider.GetRequiredService<EsklpRefbookVersionService>();

        var input = JsonSerializer.Deserialize<QueueTaskEsklpRefbookVersionDownloadContext>(handledQueueTask.Context);

        // No refbook code is passed; the Version and FileId from the context identify what the
        // service loads.
        await esklpRefbookVersionService.DownloadRefbookVersionAsync(new QueueEsklpRefbookVersionDownloadRequest
        {
            Version = input.Version,
            FileId = input.FileId
        }, token);
    }

    /// <summary>
    /// Handles AuditLogVacuum tasks by reading RetentionDays from the task's JSON context and
    /// passing it to AuditLogService in a vacuum request, under the route's cancellation token.
    /// </summary>
    private async Task AuditLogVacuumHandle(QueueTaskEntity handledQueueTask, IServiceScope scope, CancellationToken token)
    {
        var service = scope.ServiceProvider.GetRequiredService<AuditLogService>();
        var input = JsonSerializer.Deserialize<QueueTaskAuditLogVacuumContext>(handledQueueTask.Context);

        // RetentionDays is forwarded as stored; it is not checked here for zero or negative
        // values.
        await service.VacuumRunAsync(new AuditLogVacuumRequest { RetentionDays = input.RetentionDays }, token);
    }

}
