using System.Text.Json;

namespace Sytadex.Nsi.Domain.Entities;

/// <summary>
/// Задача в очереди.
/// </summary>
public class QueueTaskEntity
{
    /// <summary>
    /// Идентификатор.
    /// </summary>
    public int Id { get; set; }

    /// <summary>
    /// Глобальный идентификатор задачи.
    /// </summary>
    public Guid Guid { get; set; }

    /// <summary>
    /// Тип задачи.
    /// </summary>
    public QueueTaskTypeEnum Type { get; set; }

    /// <summary>
    /// Состояние задачи.
    /// </summary>
    public QueueTaskStateEnum State { get; set; }

    /// <summary>
    /// Описание задачи.
    /// </summary>
    public string? Description { get; set; }

    /// <summary>
    /// Входные данные задачи (JSON в UTF-8).
    /// </summary>
    public byte[]? Context { get; set; }

    /// <summary>
    /// Результат задачи (JSON в UTF-8).
    /// </summary>
    public byte[]? Result { get; set; }

    /// <summary>
    /// Дата создания.
    /// </summary>
    public DateTime CreateDate { get; set; }

    /// <summary>
    /// Дата начала выполнения.
    /// </summary>
    public DateTime? BeginDate { get; set; }

    /// <summary>
    /// Дата окончания выполнения.
    /// </summary>
    public DateTime? EndDate { get; set; }

    /// <summary>
    /// Создает новую, еще не запущенную задачу.
    /// </summary>
    /// <param name="type">Тип задачи.</param>
    /// <param name="description">Описание задачи.</param>
    /// <param name="context">Входные данные задачи, сериализуются в JSON по их фактическому типу.</param>
    public static QueueTaskEntity New(QueueTaskTypeEnum type, string description, object context)
    {
        return new QueueTaskEntity
        {
            Guid = Guid.NewGuid(),
            Type = type,
            State = QueueTaskStateEnum.NotLaunchedState,
            Description = description,
            Context = JsonSerializer.SerializeToUtf8Bytes(context, context.GetType()),
            CreateDate = DateTime.UtcNow
        };
    }
}
