/*
 * Exposes the service's entity sets through an EF Core context built on Audit.EntityFramework's
 * AuditDbContext, and adds raw ADO.NET querying over the context's own connection. The model comes
 * from the base class plus every IEntityTypeConfiguration in this assembly. RawSqlQuery runs SQL
 * text and maps each row with a caller-supplied delegate; GetDataBaseOwner uses it to read the
 * owning role of the current database.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using Audit.EntityFramework;
using Sytadex.Nsi.Domain.Entities;
using Microsoft.EntityFrameworkCore;

namespace Sytadex.Nsi.DAL
{
    public class NsiDbContext : AuditDbContext
    {
        /// <summary>
        /// The constructor is protected, so the context can only be created through a derived class
        /// that passes its options.
        /// </summary>
        protected NsiDbContext(DbContextOptions options) : base(options)
        {
        }

        /// <summary>
        /// Each set property calls Set&lt;T&gt;() on access instead of holding a field.
        /// </summary>
        public DbSet<AuditLogEntity> AuditLogs => Set<AuditLogEntity>();

        public DbSet<QueueTaskEntity> QueueTasks => Set<QueueTaskEntity>();

        public DbSet<RefbookTypeEntity> RefbookTypes => Set<RefbookTypeEntity>();

        public DbSet<RefbookEntity> Refbooks => Set<RefbookEntity>();

        public DbSet<RefbookVersionEntity> RefbookVersions => Set<RefbookVersionEntity>();

        public DbSet<RefbookVersionFieldEntity> RefbookVersionFields => Set<RefbookVersionFieldEntity>();

        public DbSet<RefbookVersionMetaEntity> RefbookVersionMetas => Set<RefbookVersionMetaEntity>();

        public DbSet<RefbookSettingEntity> RefbookSettings => Set<RefbookSettingEntity>();

        public DbSet<RefbookManualRecordEntity> RefbookManualRecords => Set<RefbookManualRecordEntity>();

        public DbSet<SettingEntity> Settings => Set<SettingEntity>();

        public DbSet<FrnsiRefbookEntity> FrnsiRefbooks => Set<FrnsiRefbookEntity>();

        public DbSet<ProtocolEntity> Protocols => Set<ProtocolEntity>();

        public DbSet<ExportPackageGroupEntity> ExportPackageGroups => Set<ExportPackageGroupEntity>();

        public DbSet<ExportPackageEntity> ExportPackages => Set<ExportPackageEntity>();

        public DbSet<ImportPackageGroupEntity> ImportPackageGroups => Set<ImportPackageGroupEntity>();

        public DbSet<ImportPackageEntity> ImportPackages => Set<ImportPackageEntity>();

        public DbSet<ExportPackageGroupRefbookEntity> ExportPackageGroupRefbooks => Set<ExportPackageGroupRefbookEntity>();

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            // The base call runs first so the audit base class shapes the model before this
            // assembly's configuration classes are applied.
            base.OnModelCreating(modelBuilder);
            modelBuilder.ApplyConfigurationsFromAssembly(Assembly.GetExecutingAssembly());
        }

        /// <summary>
        /// Выполнение SQL-запроса с помощью нативных объектов подключения к БД (DbConnection)
        /// </summary>
        /// <typeparam name="T">Тип результата запроса</typeparam>
        /// <param name="query">SQL-запрос</param>
        /// <param name="map">Маппинг строки, возвращенной БД, на тип результата</param>
        /// <param name="cancellationToken">Токен отмены</param>
        public List<T> RawSqlQuery<T>(string query, Func<System.Data.Common.DbDataReader, T> map, CancellationToken cancellationToken = default)
        {
            using var command = Database.GetDbConnection().CreateCommand();
            // Cancelling the token calls Cancel on the running command.
            cancellationToken.Register(command.Cancel);
            command.CommandText = query;
            command.CommandType = System.Data.CommandType.Text;

            // ExecuteReader needs an open connection, and OpenConnection opens the context's
            // connection if it is not open yet.
            Database.OpenConnection();

            using var result = command.ExecuteReader();
            var entities = new List<T>();

            // map runs once per row while the reader sits on that row, so it must read its columns
            // during the call; a query with no rows gives an empty list.
            while (result.Read())
                entities.Add(map(result));

            return entities;
        }

        /// <summary>
        /// Выполнение SQL-запроса с помощью нативных объектов подключения к БД,
        /// для получения наименования владельца базы данных.
        /// </summary>
        /// <param name="cancellationToken">Токен отмены</param>
        public string GetDataBaseOwner(CancellationToken cancellationToken = default)
        {
            // Single quotes in the database name are doubled so it fits inside the SQL string
            // literal, e.g. ab'c becomes ab''c.
            var dataBaseName = Database.GetDbConnection().Database?.Replace("'", "''");
            var query = $@"
select pg_catalog.pg_get_userbyid(d.datdba)
from pg_catalog.pg_database d
where d.datname = '{dataBaseName}'
limit 1;
";
            // pg_get_userbyid turns the datdba owner id into a role name; FirstOrDefault gives
            // null when no pg_database row matches.
            return RawSqlQuery(query, x => (string)x[0], cancellationToken).FirstOrDefault();
        }
    }
}
