create function nsi_service.fnc_audit_log() returns trigger
language plpgsql
as $$
declare
    v_version text;
    v_row jsonb;
begin
    select rv.major || '.' || rv.minor
    into v_version
    from nsi_service.refbook_version rv
        join nsi_service.refbook r on rv.refbook_id = r.refbook_id
    where r.code = TG_TABLE_NAME
    order by rv.major desc, rv.minor desc
    limit 1;

    if TG_OP = 'DELETE' then
        v_row := to_jsonb(OLD);
    else
        v_row := to_jsonb(NEW);
    end if;

    insert into nsi_service.audit_log(schema_name, table_name, table_pk, user_name, ts_change, action, version, original_data, new_data, is_published)
    values (
        TG_TABLE_SCHEMA,
        TG_TABLE_NAME,
        (v_row ->> (TG_TABLE_NAME || '_id'))::integer,
        current_user,
        now(),
        left(TG_OP, 1),
        v_version,
        case when TG_OP <> 'INSERT' then to_json(OLD)::text end,
        case when TG_OP <> 'DELETE' then to_json(NEW)::text end,
        false);

    return null;
end
$$;

create trigger trg$unit$a$ins$upd$del after insert or update or delete on nsi.unit for each row execute function nsi_service.fnc_audit_log();
create trigger trg$recipe_form$a$ins$upd$del after insert or update or delete on nsi.recipe_form for each row execute function nsi_service.fnc_audit_log();
create trigger trg$trn$a$ins$upd$del after insert or update or delete on nsi.trn for each row execute function nsi_service.fnc_audit_log();
create trigger trg$mnn$a$ins$upd$del after insert or update or delete on nsi.mnn for each row execute function nsi_service.fnc_audit_log();
create trigger trg$lf$a$ins$upd$del after insert or update or delete on nsi.lf for each row execute function nsi_service.fnc_audit_log();
create trigger trg$ath$a$ins$upd$del after insert or update or delete on nsi.ath for each row execute function nsi_service.fnc_audit_log();
create trigger trg$ftg$a$ins$upd$del after insert or update or delete on nsi.ftg for each row execute function nsi_service.fnc_audit_log();
create trigger trg$okpd2$a$ins$upd$del after insert or update or delete on nsi.okpd2 for each row execute function nsi_service.fnc_audit_log();
create trigger trg$pku_group$a$ins$upd$del after insert or update or delete on nsi.pku_group for each row execute function nsi_service.fnc_audit_log();
create trigger trg$ntfr$a$ins$upd$del after insert or update or delete on nsi.ntfr for each row execute function nsi_service.fnc_audit_log();
create trigger trg$imn_group$a$ins$upd$del after insert or update or delete on nsi.imn_group for each row execute function nsi_service.fnc_audit_log();
create trigger trg$smnn$a$ins$upd$del after insert or update or delete on nsi.smnn for each row execute function nsi_service.fnc_audit_log();
create trigger trg$klp$a$ins$upd$del after insert or update or delete on nsi.klp for each row execute function nsi_service.fnc_audit_log();
create trigger trg$nomenclature$a$ins$upd$del after insert or update or delete on nsi.nomenclature for each row execute function nsi_service.fnc_audit_log();
create trigger trg$nsi_data_type$a$ins$upd$del after insert or update or delete on nsi.nsi_data_type for each row execute function nsi_service.fnc_audit_log();
create trigger trg$param_type$a$ins$upd$del after insert or update or delete on nsi.param_type for each row execute function nsi_service.fnc_audit_log();
create trigger trg$src_doc_type$a$ins$upd$del after insert or update or delete on nsi.src_doc_type for each row execute function nsi_service.fnc_audit_log();
create trigger trg$poly_ref_doc_type$a$ins$upd$del after insert or update or delete on nsi.poly_ref_doc_type for each row execute function nsi_service.fnc_audit_log();
create trigger trg$poly_ref$a$ins$upd$del after insert or update or delete on nsi.poly_ref for each row execute function nsi_service.fnc_audit_log();
create trigger trg$vital_param$a$ins$upd$del after insert or update or delete on nsi.vital_param for each row execute function nsi_service.fnc_audit_log();
create trigger trg$param$a$ins$upd$del after insert or update or delete on nsi.param for each row execute function nsi_service.fnc_audit_log();
create trigger trg$param_group$a$ins$upd$del after insert or update or delete on nsi.param_group for each row execute function nsi_service.fnc_audit_log();
create trigger trg$param_group_content$a$ins$upd$del after insert or update or delete on nsi.param_group_content for each row execute function nsi_service.fnc_audit_log();
create trigger trg$param_option$a$ins$upd$del after insert or update or delete on nsi.param_option for each row execute function nsi_service.fnc_audit_log();
create trigger trg$okato$a$ins$upd$del after insert or update or delete on nsi.okato for each row execute function nsi_service.fnc_audit_log();
create trigger trg$rzn_gnvlp$a$ins$upd$del after insert or update or delete on nsi.rzn_gnvlp for each row execute function nsi_service.fnc_audit_log();
create trigger trg$rzn_vendor$a$ins$upd$del after insert or update or delete on nsi.rzn_vendor for each row execute function nsi_service.fnc_audit_log();
create trigger trg$counterparty$a$ins$upd$del after insert or update or delete on nsi.counterparty for each row execute function nsi_service.fnc_audit_log();
create trigger trg$country$a$ins$upd$del after insert or update or delete on nsi.country for each row execute function nsi_service.fnc_audit_log();
create trigger trg$drug_pack$a$ins$upd$del after insert or update or delete on nsi.drug_pack for each row execute function nsi_service.fnc_audit_log();
create trigger trg$drug_set$a$ins$upd$del after insert or update or delete on nsi.drug_set for each row execute function nsi_service.fnc_audit_log();

create procedure nsi_service.prc_mis_refbook_minor_up(p_code text, p_minor integer)
language plpgsql
as $$
declare
    v_last_version_id integer;
    v_new_version_id integer;
begin
    select rv.refbook_version_id
    into v_last_version_id
    from nsi_service.refbook_version rv
        join nsi_service.refbook r on rv.refbook_id = r.refbook_id
    where r.code = p_code
    order by rv.major desc, rv.minor desc
    limit 1;

    update nsi_service.refbook_version
    set ts_publish = localtimestamp
    where refbook_version_id = v_last_version_id;

    insert into nsi_service.refbook_version(refbook_id, major, minor, ts_create)
    select refbook_id, major, p_minor, localtimestamp
    from nsi_service.refbook_version
    where refbook_version_id = v_last_version_id
    returning refbook_version_id into v_new_version_id;

    insert into nsi_service.refbook_version_field(refbook_version_id, name, data_type, description, is_required, foreign_table_name, note)
    select v_new_version_id, name, data_type, description, is_required, foreign_table_name, note
    from nsi_service.refbook_version_field
    where refbook_version_id = v_last_version_id
    order by refbook_version_field_id;

    insert into nsi_service.refbook_version_meta(refbook_version_id, type, value)
    select v_new_version_id, type, value
    from nsi_service.refbook_version_meta
    where refbook_version_id = v_last_version_id
    order by refbook_version_meta_id;
end
$$;
