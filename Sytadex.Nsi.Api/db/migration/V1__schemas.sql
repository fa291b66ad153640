create schema if not exists nsi_service;
create schema if not exists nsi;

do $$
begin
    if not exists (select from pg_roles where rolname = 'r_nsi_owner') then
        create role r_nsi_owner;
    end if;
exception when duplicate_object or unique_violation then null;
end
$$;
