using System.Text.Json;
using AutoMapper;
using Sytadex.Mis.Core.Common.Exceptions;
using Sytadex.Nsi.Application.Converters;
using Sytadex.Nsi.Application.Extensions;
using Sytadex.Nsi.Application.Protocol;
using Sytadex.Nsi.Application.Protocol.Values;
using Sytadex.Nsi.Application.Service.Kafka;
using Sytadex.Nsi.Application.Service.QueueTask;
using Sytadex.Nsi.DAL;
using Sytadex.Nsi.Domain.Entities;
using Sytadex.Nsi.Dto;
using Sytadex.Nsi.Dto.Protocol;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;

namespace Sytadex.Nsi.Application.Service.Protocol;

/// <summary>
/// Протоколы: хранение, загрузка из файла, постановка в очередь и выполнение.
/// Протокол хранится в колонке data как JSON класса <see cref="Application.Protocol.Protocol"/>.
/// </summary>
public class ProtocolService(
    NsiDbContext context,
    IMapper mapper,
    QueueTaskService queueTaskService,
    IKafkaProducer kafkaProducer,
    IKafkaEventService kafkaEventService,
    NsiApplicationInitOptions options,
    ILogger<ProtocolService> logger) : ListService(mapper)
{
    private readonly NsiDbContext _context = context;
    private readonly QueueTaskService _queueTaskService = queueTaskService;
    private readonly IKafkaProducer _kafkaProducer = kafkaProducer;
    private readonly IKafkaEventService _kafkaEventService = kafkaEventService;
    private readonly NsiApplicationInitOptions _options = options;
    private readonly ILogger<ProtocolService> _logger = logger;

    /// <summary>
    /// Получить краткий список протоколов
    /// </summary>
    /// <param name="protocolRequest">Поиск по наименованию, сортировка и страница</param>
    /// <param name="cancellationToken"></param>
    public async Task<PageList<ProtocolShort>> ListShortAsync(ProtocolRequest protocolRequest, CancellationToken cancellationToken)
    {
        return await PageListAsync<ProtocolShort, ProtocolEntity>(FilterListQuery(protocolRequest), protocolRequest, cancellationToken);
    }

    /// <summary>
    /// Получить список протоколов
    /// </summary>
    /// <param name="protocolRequest">Поиск по наименованию, сортировка и страница</param>
    /// <param name="cancellationToken"></param>
    public async Task<PageList<ProtocolView>> ListViewAsync(ProtocolRequest protocolRequest, CancellationToken cancellationToken)
    {
        return await PageListAsync<ProtocolView, ProtocolEntity>(FilterListQuery(protocolRequest), protocolRequest, cancellationToken);
    }

    /// <summary>
    /// Получить протокол
    /// </summary>
    /// <param name="protocolId">Идентификатор протокола</param>
    /// <param name="cancellationToken"></param>
    public async Task<Dto.Protocol.Protocol> GetByIdAsync(int protocolId, CancellationToken cancellationToken)
    {
        var protocolEntity = await GetEntityAsync(protocolId, cancellationToken);
        var protocol = JsonSerializer.Deserialize<Application.Protocol.Protocol>(protocolEntity.Data);
        return _mapper.Map<Dto.Protocol.Protocol>(protocol);
    }

    /// <summary>
    /// Создать протокол
    /// </summary>
    /// <param name="protocolSave">Протокол</param>
    /// <param name="cancellationToken"></param>
    public async Task<SaveResponse> PostAsync(ProtocolSave protocolSave, CancellationToken cancellationToken)
    {
        var protocol = _mapper.Map<Application.Protocol.Protocol>(protocolSave);
        if (protocol.Guid == Guid.Empty)
        {
            protocol.Guid = Guid.NewGuid();
        }
        protocol.LastChangeDate = DateTimeOffset.Now;

        var protocolEntity = new ProtocolEntity
        {
            Name = protocol.Name,
            Guid = protocol.Guid,
            LastChangeDate = protocol.LastChangeDate,
            Data = JsonSerializer.Serialize(protocol),
        };
        await _context.Protocols.AddAsync(protocolEntity, cancellationToken);
        await _context.SaveChangesAsync(cancellationToken);

        return new SaveResponse
        {
            Id = protocolEntity.Id
        };
    }

    /// <summary>
    /// Изменить протокол. Guid протокола не меняется.
    /// </summary>
    /// <param name="protocolId">Идентификатор протокола</param>
    /// <param name="protocolSave">Протокол</param>
    /// <param name="cancellationToken"></param>
    public async Task<SaveResponse> PutAsync(int protocolId, ProtocolSave protocolSave, CancellationToken cancellationToken)
    {
        var protocolEntity = await GetEntityAsync(protocolId, cancellationToken);

        var protocol = _mapper.Map<Application.Protocol.Protocol>(protocolSave);
        protocol.Guid = protocolEntity.Guid;
        protocol.LastChangeDate = DateTimeOffset.Now;

        protocolEntity.Name = protocol.Name;
        protocolEntity.LastChangeDate = protocol.LastChangeDate;
        protocolEntity.Data = JsonSerializer.Serialize(protocol);
        await _context.SaveChangesAsync(cancellationToken);

        return new SaveResponse
        {
            Id = protocolEntity.Id
        };
    }

    /// <summary>
    /// Удалить протокол
    /// </summary>
    /// <param name="protocolId">Идентификатор протокола</param>
    /// <param name="cancellationToken"></param>
    public async Task DeleteAsync(int protocolId, CancellationToken cancellationToken)
    {
        var protocolEntity = await GetEntityAsync(protocolId, cancellationToken);
        _context.Protocols.Remove(protocolEntity);
        await _context.SaveChangesAsync(cancellationToken);
    }

    /// <summary>
    /// Загрузить протокол из файла: ".yaml" читается как YAML, иначе как JSON.
    /// Протокол с тем же Guid перезаписывается, с новым — добавляется.
    /// </summary>
    /// <param name="file">Файл протокола</param>
    /// <param name="cancellationToken"></param>
    public async Task UploadAsync(IFormFile file, CancellationToken cancellationToken = default)
    {
        string protocolContent;
        using (var reader = new StreamReader(file.OpenReadStream()))
        {
            protocolContent = await reader.ReadToEndAsync(cancellationToken);
        }

        // То же правило выбора формата, что и при загрузке протоколов на старте.
        var protocol = file.FileName.EndsWith(".yaml")
            ? new ProtocolYamlSerializer().Deserialize(protocolContent)
            : JsonSerializer.Deserialize<Application.Protocol.Protocol>(protocolContent);

        var protocolEntity = await _context.Protocols.FirstOrDefaultAsync(x => x.Guid == protocol.Guid, cancellationToken);
        if (protocolEntity == null)
        {
            protocolEntity = new ProtocolEntity
            {
                Guid = protocol.Guid,
            };
            await _context.Protocols.AddAsync(protocolEntity, cancellationToken);
        }

        protocolEntity.Name = protocol.Name;
        protocolEntity.LastChangeDate = protocol.LastChangeDate;
        protocolEntity.Data = JsonSerializer.Serialize(protocol);
        await _context.SaveChangesAsync(cancellationToken);
    }

    /// <summary>
    /// Поставить выполнение протокола в очередь задач
    /// </summary>
    /// <param name="protocolId">Идентификатор протокола</param>
    /// <param name="values">Входные значения по имени</param>
    /// <param name="files">Входные файлы по имени</param>
    /// <param name="queueProtocolExecuteRequest">Запрос постановки в очередь</param>
    /// <param name="cancellationToken"></param>
    /// <returns>Guid задачи</returns>
    public async Task<Guid> QueueExecuteAsync(int protocolId,
        Dictionary<string, ProtocolValueContextBase> values,
        Dictionary<string, FormFileOpenReadStream> files,
        QueueProtocolExecuteRequest? queueProtocolExecuteRequest = null,
        CancellationToken cancellationToken = default)
    {
        var protocolEntity = await GetEntityAsync(protocolId, cancellationToken);

        // Файлы читаются сейчас: к началу выполнения задачи запроса с файлами уже не будет.
        var fileBytes = new Dictionary<string, byte[]>();
        foreach (var file in files)
        {
            await using var stream = file.Value.OpenReadStream();
            using var memoryStream = new MemoryStream();
            await stream.CopyToAsync(memoryStream, cancellationToken);
            fileBytes.Add(file.Key, memoryStream.ToArray());
        }

        var queueTaskContext = new QueueTaskProtocolRunContext(protocolId, values, fileBytes);
        var queueTask = QueueTaskEntity.New(QueueTaskTypeEnum.ProtocolRun, $"Выполнение протокола '{protocolEntity.Name}'", queueTaskContext);
        await _context.QueueTasks.AddAsync(queueTask, cancellationToken);
        await _context.SaveChangesAsync(cancellationToken);
        return await _queueTaskService.RunAsync(queueTask, cancellationToken);
    }

    /// <summary>
    /// Выполнить протокол. После успешного выполнения в очередь ставятся протоколы,
    /// подписанные на успешное выполнение этого протокола.
    /// Временные таблицы значений создаются в соединении, поэтому на один скоуп — одно выполнение.
    /// </summary>
    /// <param name="protocolId">Идентификатор протокола</param>
    /// <param name="values">Входные значения по имени</param>
    /// <param name="files">Входные файлы по имени</param>
    /// <param name="cancellationToken"></param>
    public async Task ExecuteAsync(int protocolId,
        Dictionary<string, ProtocolValueContextBase> values,
        Dictionary<string, byte[]>? files = null,
        CancellationToken cancellationToken = default)
    {
        var protocolEntity = await GetEntityAsync(protocolId, cancellationToken);
        var protocol = JsonSerializer.Deserialize<Application.Protocol.Protocol>(protocolEntity.Data);

        var protocolContext = new ProtocolContext(_context, _kafkaProducer, _kafkaEventService, _logger)
        {
            NsiApplicationOptions = _options,
            Values = values ?? new Dictionary<string, ProtocolValueContextBase>(),
            Files = files ?? new Dictionary<string, byte[]>(),
        };

        // Транзакцию открывает и фиксирует сам протокол.
        await protocol.ExecuteAsync(protocolContext, cancellationToken);

        await QueueSuccessExecuteProtocolsAsync(protocolEntity.Guid, cancellationToken);
    }

    /// <summary>
    /// Поставить в очередь протоколы, подписанные на успешное выполнение протокола с указанным Guid
    /// </summary>
    private async Task QueueSuccessExecuteProtocolsAsync(Guid protocolGuid, CancellationToken cancellationToken)
    {
        // Каждый объект массива должен содержаться в каком-либо элементе RunEvents.
        var runEvents = JsonSerializer.Serialize(new object[]
        {
            new Dictionary<string, string> { ["!t"] = nameof(Application.Protocol.RunEvent.ProtocolSuccessExecuteProtocolRunEvent) },
            new { ProtocolGuid = protocolGuid },
            new { Disabled = false }
        });

        var protocolIds = await _context.Protocols
            .FromSqlRaw(@"
select *
from nsi_service.protocol
where data->'RunEvents'@>{0}::jsonb", runEvents)
            .Select(x => x.Id)
            .ToListAsync(cancellationToken);

        foreach (var protocolId in protocolIds)
        {
            await QueueExecuteAsync(protocolId, new Dictionary<string, ProtocolValueContextBase>(),
                new Dictionary<string, FormFileOpenReadStream>(), null, cancellationToken);
        }
    }

    private async Task<ProtocolEntity> GetEntityAsync(int protocolId, CancellationToken cancellationToken)
    {
        var protocolEntity = await _context.Protocols.FirstOrDefaultAsync(x => x.Id == protocolId, cancellationToken);
        if (protocolEntity == null)
        {
            throw new DomainException($"Протокол '{protocolId}' не найден", 404);
        }

        return protocolEntity;
    }

    private IQueryable<ProtocolEntity> FilterListQuery(ProtocolRequest protocolRequest)
    {
        var queryItems = _context.Protocols.AsQueryable();
        if (!string.IsNullOrWhiteSpace(protocolRequest.Term))
        {
            queryItems = queryItems.Where(x => EF.Functions.ILike(x.Name, $"%{protocolRequest.Term}%"));
        }

        return queryItems;
    }
}
