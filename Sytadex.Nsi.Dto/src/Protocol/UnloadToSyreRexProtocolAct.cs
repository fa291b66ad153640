using System.Collections.Generic;

namespace Sytadex.Nsi.Dto.Protocol;

/// <summary>
/// Шаг протокола - выгрузка в SyreRex
/// </summary>
public class UnloadToSyreRexProtocolAct : ProtocolActBase
{
    /// <summary>
    /// Возвращает или задает имя источника данных
    /// </summary>
    public string SyreRexDataSourceName { get; set; }

    /// <summary>
    /// Возвращает или задает временные таблицы
    /// </summary>
    public List<UnloadToSyreRexTempTableProtocolAct> TempTables { get; set; }

    /// <summary>
    /// Возвращает или задает итоговый скрипт
    /// </summary>
    public string Script { get; set; }

    /// <summary>
    /// Временная таблица выгрузки
    /// </summary>
    public class UnloadToSyreRexTempTableProtocolAct
    {
        /// <summary>
        /// Возвращает или задает имя таблицы
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Возвращает или задает скрипт заполнения таблицы
        /// </summary>
        public string Script { get; set; }
    }
}
