/*
 * Runs a protocol's enabled acts in list order inside one database transaction, after the context
 * has turned its values into aliases and temporary tables. Each step is logged with a running step
 * number and a readable act type label. Any exception rolls the transaction back, is logged and
 * rethrown, so the work done on that transaction is committed only when every enabled act has
 * finished.
 */
using System.Text.Json.Nodes;
using Sytadex.Nsi.Application.Extensions;
using Sytadex.Nsi.Application.Protocol.Act;
using Sytadex.Nsi.Application.Protocol.Parameter;
using Sytadex.Nsi.Application.Protocol.RunEvent;
using Sytadex.Nsi.Application.Protocol.Values;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;

namespace Sytadex.Nsi.Application.Protocol;

public class Protocol
{
    public string Name { get; set; }

    public Guid Guid { get; set; }

    public DateTimeOffset LastChangeDate { get; set; }

    public List<ProtocolParameterBase> Parameters { get; set; } = new List<ProtocolParameterBase>();

    public List<ProtocolActBase> Acts { get; set; } = new List<ProtocolActBase>();

    public List<ProtocolRunEventBase> RunEvents { get; set; } = new List<ProtocolRunEventBase>();

    /// <summary>
    /// Выполнить запросы протокола в контексте
    /// </summary>
    /// <param name="protocolContext"></param>
    /// <param name="cancellationToken"></param>
    public async Task ExecuteAsync(ProtocolContext protocolContext, CancellationToken cancellationToken)
    {
        protocolContext.Logger.LogInformation($"Начало выполнения протокола '{Name}'");
        // The transaction covers alias and temp table setup as well as every act, and Commit
        // happens only after the last act, so a failure at any point undoes the earlier work done
        // on this transaction.
        using var transaction = protocolContext.DbContext.Database.BeginTransaction();
        try
        {
            // Both preparation steps run before the first act and inside the transaction, so a
            // failure here is rolled back like a failing act.
            protocolContext.ValuesToAlias();
            await protocolContext.ValuesToTempTables();
            //Выполнить все скрипты протокола
            var steps = 0;
            foreach (var protocolAct in Acts.Where(x=>!x.Disabled))
            {
                // The counter advances only for enabled acts, so for acts A, disabled B and C the
                // log shows step 1 for A and step 2 for C.
                protocolContext.Logger.LogInformation($"Протокол '{Name}'.Шаг {++steps}.{GetProtocolActTypeName(protocolAct)}.{protocolAct.Name}");
                await protocolAct.ExecuteAsync(protocolContext, cancellationToken);
            }

            transaction.Commit();
        }
        catch (Exception e)
        {
            transaction.Rollback();
            protocolContext.Logger.LogError(e, "Ошибка выполнения протокола");
            // A bare throw rethrows the original exception with its stack trace after rollback and
            // logging.
            throw;
        }
    }

    /// <summary>
    /// Метод возвращает наименование типа шага протокола. Если наименование не определено сделанным методом, возвращается системное имя типа данных
    /// </summary>
    private string GetProtocolActTypeName(ProtocolActBase protocolActBase)
    {
        // Act types not listed here fall back to their runtime type name, so new act kinds still
        // get a label in the log.
        return protocolActBase switch
        {
            RefbookAliasProtocolAct => "Псеводним справочника",
            NewMinorVersionMisRefbookProtocolAct => "Новая минорная версия справочника МИС",
            ScriptProtocolAct => "Скрипт",
            MisRefbookKafkaProducerProtocolAct => "Публикация справочника МИС в Kafka",
            CSharpProtocolAct => "C# код",
            UnloadToSyreRexProtocolAct => "Выгрузка в ТМ",
            _ => protocolActBase.GetType().Name
        };
    }
}
