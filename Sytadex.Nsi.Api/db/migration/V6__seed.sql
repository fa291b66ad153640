insert into nsi_service.refbook_type(name)
values ('mis'),
       ('nsi.rosminzdrav.ru'),
       ('nsi.ffoms.ru'),
       ('esklp.egisz.rosminzdrav.ru'),
       ('syreRex'),
       ('sytadex'),
       ('esnsi'),
       ('rosstat');

insert into nsi_service.refbook(code, name, refbook_type_id)
select v.code, v.name, rt.refbook_type_id
from (values ('esklp_group', 'ЕСКЛП. Группы'),
             ('esklp_smnn', 'ЕСКЛП. СМНН'),
             ('esklp_grls_mnn', 'ЕСКЛП. МНН ГРЛС'),
             ('esklp_grls_lf', 'ЕСКЛП. Лекарственные формы ГРЛС'),
             ('esklp_klp', 'ЕСКЛП. КЛП')) v(code, name)
    join nsi_service.refbook_type rt on rt.name = 'esklp.egisz.rosminzdrav.ru';

insert into nsi_service.refbook(code, name, refbook_type_id)
select v.code, v.name, rt.refbook_type_id
from (values ('unit', 'Единицы измерения'),
             ('recipe_form', 'Формы рецептурных бланков'),
             ('trn', 'Торговые наименования'),
             ('mnn', 'Международные непатентованные наименования'),
             ('lf', 'Лекарственные формы'),
             ('ath', 'Анатомо-терапевтическо-химическая классификация'),
             ('ftg', 'Фармакотерапевтические группы'),
             ('okpd2', 'ОКПД2'),
             ('pku_group', 'Группы предметно-количественного учета'),
             ('ntfr', 'НТФР'),
             ('imn_group', 'Группы изделий медицинского назначения'),
             ('smnn', 'Стандартизованные МНН'),
             ('klp', 'Каталог лекарственных препаратов'),
             ('nomenclature', 'Номенклатура'),
             ('nsi_data_type', 'Типы данных'),
             ('param_type', 'Типы параметров'),
             ('src_doc_type', 'Типы документов-источников'),
             ('poly_ref_doc_type', 'Типы документов полиморфных ссылок'),
             ('poly_ref', 'Полиморфные ссылки'),
             ('vital_param', 'Показатели состояния'),
             ('param', 'Параметры'),
             ('param_group', 'Группы параметров'),
             ('param_group_content', 'Состав групп параметров'),
             ('param_option', 'Варианты значений параметров'),
             ('okato', 'ОКАТО'),
             ('rzn_gnvlp', 'Цены ЖНВЛП'),
             ('rzn_vendor', 'Производители'),
             ('counterparty', 'Контрагенты'),
             ('country', 'Страны'),
             ('drug_pack', 'Упаковки лекарственных препаратов'),
             ('drug_set', 'Комплекты лекарственных препаратов')) v(code, name)
    join nsi_service.refbook_type rt on rt.name = 'mis';

insert into nsi_service.refbook_version(refbook_id, major, minor, ts_create)
select r.refbook_id, 1, 0, localtimestamp
from nsi_service.refbook r
    join nsi_service.refbook_type rt on r.refbook_type_id = rt.refbook_type_id
where rt.name = 'mis';

-- One field per column of each mis table nsi.<code>, in column order; a foreign key to <table>_id names its table.
insert into nsi_service.refbook_version_field(refbook_version_id, name, data_type, description, is_required, foreign_table_name)
select rv.refbook_version_id,
       c.column_name,
       c.data_type,
       case c.column_name
           when r.code || '_id' then 'Идентификатор'
           when r.code || '_guid' then 'Глобальный идентификатор'
           when 'dt_beg' then 'Дата начала действия'
           when 'dt_end' then 'Дата окончания действия'
           when 'code' then 'Код'
           when 'name' then 'Наименование'
       end,
       c.is_nullable = 'NO',
       fk.foreign_table_name
from nsi_service.refbook r
    join nsi_service.refbook_version rv on rv.refbook_id = r.refbook_id
    join information_schema.columns c on c.table_schema = 'nsi' and c.table_name = r.code
    left join (
        select a.attname as column_name, t.relname as table_name, ft.relname as foreign_table_name
        from pg_constraint k
            join pg_class t on t.oid = k.conrelid
            join pg_class ft on ft.oid = k.confrelid
            join pg_attribute a on a.attrelid = k.conrelid and a.attnum = k.conkey[1]
            join pg_attribute fa on fa.attrelid = k.confrelid and fa.attnum = k.confkey[1]
        where k.contype = 'f'
            and k.connamespace = 'nsi'::regnamespace
            and fa.attname = ft.relname || '_id'
    ) fk on fk.table_name = c.table_name and fk.column_name = c.column_name
order by rv.refbook_version_id, c.ordinal_position;

insert into nsi_service.bid_state(code, name)
values ('SendToHandle', 'Отправлена на обработку'),
       ('Handled', 'Обработана'),
       ('Rejected', 'Отклонена');
