using System.Collections.Concurrent;
using Quartz;
using Quartz.Impl;
using Microsoft.Extensions.Hosting;

namespace Sytadex.Nsi.Application.Service.Refbook;

/// <summary>
///  Сервис, управляющий запуском асинхронных отложенных заданий по расписанию.
/// </summary>
/// <remarks>
///  Создаёт по требованию асинхронное отложенное задание и планирует его выполнение по заранее заданному расписанию.
///  Отложенные задания могут добавляться и удаляться по ID задания.
///  Запуск метода Execute() задания (<see cref="IJob"/>) осуществляет планировщик (<see cref="IScheduler"/>) по расписанию.
///  Для создания задания используются методы расширения JobBuilder (.Create().WithIdentity(jobId).SetJobData(jobData).Build();)
///  Входной параметр 'jobData' типа JobDataMap является коллекцией, через которую
/// свойства и переменные передаются в метод Execute().
/// </remarks>
public class RefbookLoadSchedulerService : IHostedService
{
    /// <summary>
    ///  Фабрика планировщиков отложенных заданий.
    /// </summary>
    private readonly ISchedulerFactory _schedulerFactory;

    /// <summary>
    ///  Объект запускатора планировщика отложенных заданий.
    /// </summary>
    private IScheduler _scheduler;

    /// <summary>
    /// Holds only the jobs added through this service, keyed by job ID. RemoveJobAsync can delete
    /// nothing else.
    /// </summary>
    private readonly ConcurrentDictionary<string, IJobDetail> _jobs;

    /// <summary>
    ///  Конструктор.
    /// </summary>
    public RefbookLoadSchedulerService(ISchedulerFactory schedulerFactory)
    {
        _schedulerFactory = schedulerFactory;
        _jobs = new ConcurrentDictionary<string, IJobDetail>(); 
    }

    /// <summary>
    /// Добавления нового отложенного задания по заданному расписанию и начало работы этого задания.
    /// </summary>
    /// <param name="jobId">
    /// Уникальный ID задания.
    /// </param>
    /// <param name="cronExpression">
    /// Строчное выражение в cron-формате, задающее расписание выполнения данного задания.
    /// </param>
    /// <param name="jobType">
    /// Тип создаваемого задания.
    /// </param>
    /// <param name="jobData">
    /// Переменные и свойства, которыми можно передать свои параметры в метод Execute() создаваемого задания.
    /// </param>
    public async Task AddJobAsync(string jobId, string cronExpression, Type jobType, JobDataMap jobData)
    {
        // The same job never runs twice in parallel: a firing waits until the previous run ends.
        var job = JobBuilder.Create(jobType)
            .WithIdentity(jobId)
            .DisallowConcurrentExecution()
            .SetJobData(jobData)
            .Build();

        // The trigger is named after the job, so job "load" gets trigger "load-trigger".
        var jobTrigger = TriggerBuilder.Create()
            .WithIdentity($"{jobId}-trigger")
            .WithCronSchedule(cronExpression)
            .Build();

        // Requires StartAsync to have run, because _scheduler is assigned only there. Quartz
        // rejects a job ID that is already scheduled, and in that case the map is not updated.
        await _scheduler.ScheduleJob(job, jobTrigger);
        _jobs[jobId] = job;
    }

    /// <summary>
    /// Удаление задания.
    /// </summary>
    /// <param name="jobId">
    /// ID задания.
    /// </param>
    public async Task RemoveJobAsync(string jobId)
    {
        if (_jobs.TryRemove(jobId, out var job))
        {
            // Deleting the job also removes its trigger.
            await _scheduler.DeleteJob(job.Key);
        }
    }

    /// <summary>
    /// Старт планировщика.
    /// </summary>
    public async Task StartAsync(CancellationToken cancellationToken = default)
    {
        _scheduler = await _schedulerFactory.GetScheduler(cancellationToken);
        await _scheduler.Start(cancellationToken);
    }

    /// <summary>
    /// Остановка планировщика.
    /// </summary>
    public async Task StopAsync(CancellationToken cancellationToken)
    {
        // Running jobs are not awaited. The map keeps its entries after shutdown.
        await _scheduler.Shutdown(cancellationToken);
    }
}
