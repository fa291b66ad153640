#pragma warning disable CS8618
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
namespace Sytadex.DataModels.Common.Model
{
    [DataContract(Name = "AddressSave")]
    public class AddressSave : IValidatableObject
    {
        /// <summary>
        /// Адрес в строковом представлении
        /// </summary>
        [DataMember(Name = "addressName", IsRequired = true, EmitDefaultValue = true)]
        public string AddressName { get; set; } = string.Empty;

        /// <summary>
        /// Код Альфа-2
        /// </summary>
        /// <value>Код Альфа-2</value>
        [DataMember(Name = "alpha2", IsRequired = true, EmitDefaultValue = true)]
        public int Alpha2 { get; set; }

        /// <summary>
        /// Код в базе КЛАДР
        /// </summary>
        /// <value>Код в базе КЛАДР</value>
        [DataMember(Name = "regionKladrCode", EmitDefaultValue = false)]
        public string? RegionKladrCode { get; set; }

        /// <summary>
        /// Glob. Unique Identifier - глобальный уникальный идентификатор из базы ФИАС
        /// </summary>
        /// <value>Glob. Unique Identifier - глобальный уникальный идентификатор из базы ФИАС</value>
        [DataMember(Name = "regionFiasGuid", EmitDefaultValue = false)]
        public Guid? RegionFiasGuid { get; set; }

        /// <summary>
        /// Имя поля в базе КЛАДР
        /// </summary>
        /// <value>Имя поля в базе КЛАДР</value>
        [DataMember(Name = "regionName", EmitDefaultValue = false)]
        public string? RegionName { get; set; }

        /// <summary>
        /// Тип в базе КЛАДР
        /// </summary>
        /// <value>Тип в базе КЛАДР</value>
        [DataMember(Name = "regionType", EmitDefaultValue = false)]
        public string? RegionType { get; set; }

        /// <summary>
        /// Код в базе КЛАДР
        /// </summary>
        /// <value>Код в базе КЛАДР</value>
        [DataMember(Name = "areaKladrCode", EmitDefaultValue = false)]
        public string? AreaKladrCode { get; set; }

        /// <summary>
        /// Glob. Unique Identifier - глобальный уникальный идентификатор из базы ФИАС
        /// </summary>
        /// <value>Glob. Unique Identifier - глобальный уникальный идентификатор из базы ФИАС</value>
        [DataMember(Name = "areaFiasGuid", EmitDefaultValue = false)]
        public Guid? AreaFiasGuid { get; set; }

        /// <summary>
        /// Имя поля в базе КЛАДР
        /// </summary>
        /// <value>Имя поля в базе КЛАДР</value>
        [DataMember(Name = "areaName", EmitDefaultValue = false)]
        public string? AreaName { get; set; }

        /// <summary>
        /// Тип в базе КЛАДР
        /// </summary>
        /// <value>Тип в базе КЛАДР</value>
        [DataMember(Name = "areaType", EmitDefaultValue = false)]
        public string? AreaType { get; set; }

        /// <summary>
        /// Код в базе КЛАДР
        /// </summary>
        /// <value>Код в базе КЛАДР</value>
        [DataMember(Name = "cityKladrCode", EmitDefaultValue = false)]
        public string? CityKladrCode { get; set; }

        /// <summary>
        /// Glob. Unique Identifier - глобальный уникальный идентификатор из базы ФИАС
        /// </summary>
        /// <value>Glob. Unique Identifier - глобальный уникальный идентификатор из базы ФИАС</value>
        [DataMember(Name = "cityFiasGuid", EmitDefaultValue = false)]
        public Guid? CityFiasGuid { get; set; }

        /// <summary>
        /// Имя поля в базе КЛАДР
        /// </summary>
        /// <value>Имя поля в базе КЛАДР</value>
        [DataMember(Name = "cityName", EmitDefaultValue = false)]
        public string? CityName { get; set; }

        /// <summary>
        /// Тип в базе КЛАДР
        /// </summary>
        /// <value>Тип в базе КЛАДР</value>
        [DataMember(Name = "cityType", EmitDefaultValue = false)]
        public string? CityType { get; set; }

        /// <summary>
        /// Код в базе КЛАДР
        /// </summary>
        /// <value>Код в базе КЛАДР</value>
        [DataMember(Name = "settlementKladrCode", EmitDefaultValue = false)]
        public string? SettlementKladrCode { get; set; }

        /// <summary>
        /// Glob. Unique Identifier - глобальный уникальный идентификатор из базы ФИАС
        /// </summary>
        /// <value>Glob. Unique Identifier - глобальный уникальный идентификатор из базы ФИАС</value>
        [DataMember(Name = "settlementFiasGuid", EmitDefaultValue = false)]
        public Guid? SettlementFiasGuid { get; set; }

        /// <summary>
        /// Имя поля в базе КЛАДР
        /// </summary>
        /// <value>Имя поля в базе КЛАДР</value>
        [DataMember(Name = "settlementName", EmitDefaultValue = false)]
        public string? SettlementName { get; set; }

        /// <summary>
        /// Тип в базе КЛАДР
        /// </summary>
        /// <value>Тип в базе КЛАДР</value>
        [DataMember(Name = "settlementType", EmitDefaultValue = false)]
        public string? SettlementType { get; set; }

        /// <summary>
        /// Код в базе КЛАДР
        /// </summary>
        /// <value>Код в базе КЛАДР</value>
        [DataMember(Name = "streetKladrCode", EmitDefaultValue = false)]
        public string? StreetKladrCode { get; set; }

        /// <summary>
        /// Glob. Unique Identifier - глобальный уникальный идентификатор из базы ФИАС
        /// </summary>
        /// <value>Glob. Unique Identifier - глобальный уникальный идентификатор из базы ФИАС</value>
        [DataMember(Name = "streetFiasGuid", EmitDefaultValue = false)]
        public Guid? StreetFiasGuid { get; set; }

        /// <summary>
        /// Имя поля в базе КЛАДР
        /// </summary>
        /// <value>Имя поля в базе КЛАДР</value>
        [DataMember(Name = "streetName", EmitDefaultValue = false)]
        public string? StreetName { get; set; }

        /// <summary>
        /// Тип в базе КЛАДР
        /// </summary>
        /// <value>Тип в базе КЛАДР</value>
        [DataMember(Name = "streetType", EmitDefaultValue = false)]
        public string? StreetType { get; set; }

        /// <summary>
        /// Код в базе КЛАДР
        /// </summary>
        /// <value>Код в базе КЛАДР</value>
        [DataMember(Name = "houseKladrCode", EmitDefaultValue = false)]
        public string? HouseKladrCode { get; set; }

        /// <summary>
        /// Glob. Unique Identifier - глобальный уникальный идентификатор из базы ФИАС
        /// </summary>
        /// <value>Glob. Unique Identifier - глобальный уникальный идентификатор из базы ФИАС</value>
        [DataMember(Name = "houseFiasGuid", EmitDefaultValue = false)]
        public Guid? HouseFiasGuid { get; set; }

        /// <summary>
        /// Тип имени дома по документам Минфина
        /// </summary>
        /// <value>Тип имени дома по документам Минфина</value>
        [DataMember(Name = "houseName", EmitDefaultValue = false)]
        public string? HouseName { get; set; }

        /// <summary>
        /// Тип дома по документам Минфина
        /// </summary>
        /// <value>Тип дома по документам Минфина</value>
        [DataMember(Name = "houseType", EmitDefaultValue = false)]
        public string? HouseType { get; set; }

        /// <summary>
        /// Тип имени корпуса по документам Минфина
        /// </summary>
        /// <value>Тип имени корпуса по документам Минфина</value>
        [DataMember(Name = "blockName", EmitDefaultValue = false)]
        public string? BlockName { get; set; }

        /// <summary>
        /// Тип корпуса по документам Минфина
        /// </summary>
        /// <value>Тип корпуса по документам Минфина</value>
        [DataMember(Name = "blockType", EmitDefaultValue = false)]
        public string? BlockType { get; set; }

        /// <summary>
        /// Идентификатор записи квартиры из ФИАС
        /// </summary>
        /// <value>Идентификатор записи квартиры из ФИАС</value>
        [DataMember(Name = "flatFiasGuid", EmitDefaultValue = false)]
        public Guid? FlatFiasGuid { get; set; }

        /// <summary>
        /// Имя поля в базе КЛАДР
        /// </summary>
        /// <value>Имя поля в базе КЛАДР</value>
        [DataMember(Name = "flatName", EmitDefaultValue = false)]
        public string? FlatName { get; set; }

        /// <summary>
        /// Тип в базе КЛАДР
        /// </summary>
        /// <value>Тип в базе КЛАДР</value>
        [DataMember(Name = "flatType", EmitDefaultValue = false)]
        public string? FlatType { get; set; }

        /// <summary>
        /// Номер комнаты - характеристика комнаты, квартиры
        /// </summary>
        /// <value>Номер комнаты - характеристика комнаты, квартиры</value>
        [DataMember(Name = "roomNumber", EmitDefaultValue = false)]
        public string? RoomNumber { get; set; }

        /// <summary>
        /// Почтовый индекс
        /// </summary>
        /// <value>Почтовый индекс</value>
        [DataMember(Name = "postalCode", EmitDefaultValue = false)]
        public string? PostalCode { get; set; }

        /// <summary>
        /// Окато
        /// </summary>
        /// <value>Окато</value>
        [DataMember(Name = "okato", EmitDefaultValue = false)]
        public string? Okato { get; set; }

        /// <summary>
        /// Октмо
        /// </summary>
        /// <value>Октмо</value>
        [DataMember(Name = "oktmo", EmitDefaultValue = false)]
        public string? Oktmo { get; set; }

        /// <summary>
        /// Код ИФНС налогоплательщика ФЛ (на данный момент коды равны кодам ИФНС юридического лица)
        /// </summary>
        /// <value>Код ИФНС налогоплательщика ФЛ (на данный момент коды равны кодам ИФНС юридического лица)</value>
        [DataMember(Name = "ifnsCode", EmitDefaultValue = false)]
        public string? IfnsCode { get; set; }

        /// <summary>
        /// Код ИФНС ЮЛ
        /// </summary>
        /// <value>Код ИФНС ЮЛ</value>
        [DataMember(Name = "ifnsLegalCode", EmitDefaultValue = false)]
        public string? IfnsLegalCode { get; set; }

        /// <summary>
        /// Код в базе КЛАДР
        /// </summary>
        /// <value>Код в базе КЛАДР</value>
        [DataMember(Name = "subAreaKladrCode", EmitDefaultValue = false)]
        public string? SubAreaKladrCode { get; set; }

        /// <summary>
        /// Glob. Unique Identifier - глобальный уникальный идентификатор из базы ФИАС
        /// </summary>
        /// <value>Glob. Unique Identifier - глобальный уникальный идентификатор из базы ФИАС</value>
        [DataMember(Name = "subAreaFiasGuid", EmitDefaultValue = false)]
        public Guid? SubAreaFiasGuid { get; set; }

        /// <summary>
        /// Имя поля в базе КЛАДР
        /// </summary>
        /// <value>Имя поля в базе КЛАДР</value>
        [DataMember(Name = "subAreaName", EmitDefaultValue = false)]
        public string? SubAreaName { get; set; }

        /// <summary>
        /// Тип в базе КЛАДР
        /// </summary>
        /// <value>Тип в базе КЛАДР</value>
        [DataMember(Name = "subAreaType", EmitDefaultValue = false)]
        public string? SubAreaType { get; set; }

        /// <summary>
        /// Полное наименование с типом района в базе ФИАС
        /// </summary>
        /// <value>Полное наименование с типом района в базе ФИАС</value>
        [DataMember(Name = "subAreaWithType", EmitDefaultValue = false)]
        public string? SubAreaWithType { get; set; }

        /// <summary>
        /// Полное наименование типа района в базе ФИАС
        /// </summary>
        /// <value>Полное наименование типа района в базе ФИАС</value>
        [DataMember(Name = "subAreaTypeFull", EmitDefaultValue = false)]
        public string? SubAreaTypeFull { get; set; }

        /// <summary>
        /// Полное наименование с типом региона в базе ФИАС
        /// </summary>
        /// <value>Полное наименование с типом региона в базе ФИАС</value>
        [DataMember(Name = "regionWithType", EmitDefaultValue = false)]
        public string? RegionWithType { get; set; }

        /// <summary>
        /// Полное наименование типа региона в базе ФИАС
        /// </summary>
        /// <value>Полное наименование типа региона в базе ФИАС</value>
        [DataMember(Name = "regionTypeFull", EmitDefaultValue = false)]
        public string? RegionTypeFull { get; set; }

        /// <summary>
        /// Полное наименование с типом подрайона в базе ФИАС
        /// </summary>
        /// <value>Полное наименование с типом подрайона в базе ФИАС</value>
        [DataMember(Name = "areaWithType", EmitDefaultValue = false)]
        public string? AreaWithType { get; set; }

        /// <summary>
        /// Полное наименование типа подрайона в базе ФИАС
        /// </summary>
        /// <value>Полное наименование типа подрайона в базе ФИАС</value>
        [DataMember(Name = "areaTypeFull", EmitDefaultValue = false)]
        public string? AreaTypeFull { get; set; }

        /// <summary>
        /// Полное наименование с типом города в базе ФИАС
        /// </summary>
        /// <value>Полное наименование с типом города в базе ФИАС</value>
        [DataMember(Name = "cityWithType", EmitDefaultValue = false)]
        public string? CityWithType { get; set; }

        /// <summary>
        /// Полное наименование типа города в базе ФИАС
        /// </summary>
        /// <value>Полное наименование типа города в базе ФИАС</value>
        [DataMember(Name = "cityTypeFull", EmitDefaultValue = false)]
        public string? CityTypeFull { get; set; }

        /// <summary>
        /// Glob. Unique Identifier - глобальный уникальный идентификатор из базы ФИАС
        /// </summary>
        /// <value>Glob. Unique Identifier - глобальный уникальный идентификатор из базы ФИАС</value>
        [DataMember(Name = "cityDistrictFiasGuid", EmitDefaultValue = false)]
        public Guid? CityDistrictFiasGuid { get; set; }

        /// <summary>
        /// Имя поля в базе КЛАДР
        /// </summary>
        /// <value>Имя поля в базе КЛАДР</value>
        [DataMember(Name = "cityDistrictName", EmitDefaultValue = false)]
        public string? CityDistrictName { get; set; }

        /// <summary>
        /// Тип поля в базе КЛАДР
        /// </summary>
        /// <value>Тип поля в базе КЛАДР</value>
        [DataMember(Name = "cityDistrictType", EmitDefaultValue = false)]
        public string? CityDistrictType { get; set; }

        /// <summary>
        /// Полное наименование с типом района города в базе ФИАС
        /// </summary>
        /// <value>Полное наименование с типом района города в базе ФИАС</value>
        [DataMember(Name = "cityDistrictWithType", EmitDefaultValue = false)]
        public string? CityDistrictWithType { get; set; }

        /// <summary>
        /// Полное наименование типа района города в базе ФИАС
        /// </summary>
        /// <value>Полное наименование типа района города в базе ФИАС</value>
        [DataMember(Name = "cityDistrictTypeFull", EmitDefaultValue = false)]
        public string? CityDistrictTypeFull { get; set; }

        /// <summary>
        /// Полное наименование с типом дома в базе ФИАС
        /// </summary>
        /// <value>Полное наименование с типом дома в базе ФИАС</value>
        [DataMember(Name = "houseWithType", EmitDefaultValue = false)]
        public string? HouseWithType { get; set; }

        /// <summary>
        /// Полное наименование типа дома в базе ФИАС
        /// </summary>
        /// <value>Полное наименование типа дома в базе ФИАС</value>
        [DataMember(Name = "houseTypeFull", EmitDefaultValue = false)]
        public string? HouseTypeFull { get; set; }

        /// <summary>
        /// Полное наименование с типом корпуса в базе ФИАС
        /// </summary>
        /// <value>Полное наименование с типом корпуса в базе ФИАС</value>
        [DataMember(Name = "blockWithType", EmitDefaultValue = false)]
        public string? BlockWithType { get; set; }

        /// <summary>
        /// Полное наименование типа корпуса в базе ФИАС
        /// </summary>
        /// <value>Полное наименование типа корпуса в базе ФИАС</value>
        [DataMember(Name = "blockTypeFull", EmitDefaultValue = false)]
        public string? BlockTypeFull { get; set; }

        /// <summary>
        /// Полное наименование с типом квартиры в базе ФИАС
        /// </summary>
        /// <value>Полное наименование с типом квартиры в базе ФИАС</value>
        [DataMember(Name = "flatWithType", EmitDefaultValue = false)]
        public string? FlatWithType { get; set; }

        /// <summary>
        /// Полное наименование типа квартиры в базе ФИАС
        /// </summary>
        /// <value>Полное наименование типа квартиры в базе ФИАС</value>
        [DataMember(Name = "flatTypeFull", EmitDefaultValue = false)]
        public string? FlatTypeFull { get; set; }

        /// <summary>
        /// Glob. Unique Identifier - глобальный уникальный идентификатор из базы ФИАС
        /// </summary>
        /// <value>Glob. Unique Identifier - глобальный уникальный идентификатор из базы ФИАС</value>
        [DataMember(Name = "roomFiasGuid", EmitDefaultValue = false)]
        public Guid? RoomFiasGuid { get; set; }

        /// <summary>
        /// Тип комнаты в базе КЛАДР
        /// </summary>
        /// <value>Тип комнаты в базе КЛАДР</value>
        [DataMember(Name = "roomType", EmitDefaultValue = false)]
        public string? RoomType { get; set; }

        /// <summary>
        /// Полное наименование типа комнаты в базе ФИАС
        /// </summary>
        /// <value>Полное наименование типа комнаты в базе ФИАС</value>
        [DataMember(Name = "roomTypeFull", EmitDefaultValue = false)]
        public string? RoomTypeFull { get; set; }

        /// <summary>
        /// Полное наименование с типом комнаты в базе ФИАС
        /// </summary>
        /// <value>Полное наименование с типом комнаты в базе ФИАС</value>
        [DataMember(Name = "roomWithType", EmitDefaultValue = false)]
        public string? RoomWithType { get; set; }

        /// <summary>
        /// Полное наименование типа населенного пункта в базе ФИАС
        /// </summary>
        /// <value>Полное наименование типа населенного пункта в базе ФИАС</value>
        [DataMember(Name = "settlementTypeFull", EmitDefaultValue = false)]
        public string? SettlementTypeFull { get; set; }

        /// <summary>
        /// Полное наименование с типом населенного пункта в базе ФИАС
        /// </summary>
        /// <value>Полное наименование с типом населенного пункта в базе ФИАС</value>
        [DataMember(Name = "settlementWithType", EmitDefaultValue = false)]
        public string? SettlementWithType { get; set; }

        /// <summary>
        /// Полное наименование типа улицы в базе ФИАС
        /// </summary>
        /// <value>Полное наименование типа улицы в базе ФИАС</value>
        [DataMember(Name = "streetTypeFull", EmitDefaultValue = false)]
        public string? StreetTypeFull { get; set; }

        /// <summary>
        /// Полное наименование с типом улицы в базе ФИАС
        /// </summary>
        /// <value>Полное наименование с типом улицы в базе ФИАС</value>
        [DataMember(Name = "streetWithType", EmitDefaultValue = false)]
        public string? StreetWithType { get; set; }

        /// <summary>
        /// Test for validation
        /// </summary>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Validate is an explicit interface implementation, so it can only be reached through
            // IValidatableObject, which is how Validator calls it. It yields nothing, and no
            // member has a validation attribute, so validating this type always succeeds for any
            // combination of values. Any rule for an address part must be checked by the caller
            // before saving.
            yield break;
        }
    }
}
