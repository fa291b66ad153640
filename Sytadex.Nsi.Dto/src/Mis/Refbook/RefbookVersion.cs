using System;
using System.Collections.Generic;

namespace Sytadex.Nsi.Dto.Mis.Refbook;

/// <summary>
/// Представляет версию справочника с полями и метаданными
/// </summary>
public class RefbookVersion
{
    /// <summary>
    /// Возвращает или задает идентификатор версии
    /// </summary>
    public int Id { get; set; }

    /// <summary>
    /// Возвращает или задает номер версии в виде "Major.Minor"
    /// </summary>
    public string Version { get; set; }

    /// <summary>
    /// Возвращает или задает дату создания версии
    /// </summary>
    public DateTime CreateDate { get; set; }

    /// <summary>
    /// Возвращает или задает дату публикации версии
    /// </summary>
    public DateTime? PublishDate { get; set; }

    /// <summary>
    /// Возвращает или задает поля версии
    /// </summary>
    public List<RefbookVersionField> Fields { get; set; }

    /// <summary>
    /// Возвращает или задает метаданные версии
    /// </summary>
    public List<RefbookVersionMeta> RefbookVersionMetas { get; set; }

    /// <summary>
    /// Метаданные версии справочника
    /// </summary>
    public class RefbookVersionMeta
    {
        /// <summary>
        /// Возвращает или задает тип метаданных
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// Возвращает или задает значение метаданных
        /// </summary>
        public string Value { get; set; }
    }
}
