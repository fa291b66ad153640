using Sytadex.Nsi.Application.Service.Refbook;
using Quartz;

namespace Sytadex.Nsi.Application.Service.Maintenance;

/// <summary>
///  Сервис, управляющий запуском заданий обслуживания (очистка журнала аудита и т.п.) по расписанию.
/// </summary>
/// <remarks>
///  Работает так же, как <see cref="RefbookLoadSchedulerService"/>, но ведёт свой набор заданий.
/// </remarks>
public class MaintenanceSchedulerService : RefbookLoadSchedulerService
{
    /// <summary>
    ///  Конструктор.
    /// </summary>
    public MaintenanceSchedulerService(ISchedulerFactory schedulerFactory)
        : base(schedulerFactory)
    {
    }
}
