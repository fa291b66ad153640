/*
 * Builds CLR types at run time with Reflection.Emit so that each refbook's latest field list can
 * be described as request and response models, with Swagger descriptions and, for save models,
 * Required markers. Every public Get method first looks in cacheRefbookTypes under a name derived
 * from the refbook code and returns the cached type on a hit. On a miss it emits a record type
 * from the latest version's fields, wraps it in a list type where needed, and caches the outer
 * type. The page-list method reuses the record method, so building a page list also caches the
 * full record type. GetTypeBuilder and CreateProperty do the emitting for all of them.
 */
using Sytadex.Nsi.Application.Extensions;
using Sytadex.Nsi.Domain.Entities;
using Sytadex.Nsi.Dto;
using Swashbuckle.AspNetCore.Annotations;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Text.RegularExpressions;

namespace Sytadex.Nsi.Application.Service.Mis;

public class MisRefbookApiTypeFactory : IMisRefbookApiTypeFactory
{
    /// <summary>
    /// Emitted types keyed by the name given to the outermost type, so the bare code, PageList…,
    /// PageList…View, BaseList…Short and …Save keys for one refbook do not collide.
    /// </summary>
    protected Dictionary<string, Type> cacheRefbookTypes = new Dictionary<string, Type>();

    public Type GetPageListProduceResponseType(RefbookEntity refbook)
    {
        // A hit returns the type emitted earlier, so later calls for the same code get the same
        // Type even if the refbook's fields have changed since.
        if (this.cacheRefbookTypes.TryGetValue($"PageList{refbook.Code.ToPascalCase()}", out Type returnType))
        {
            return returnType;
        }
        // The record type must exist before the wrapper is emitted, because it is the element type
        // of the Items property.
        Type recordType = this.GetRecordProduceResponseType(refbook);
        TypeBuilder tb = this.GetTypeBuilder($"PageList{refbook.Code.ToPascalCase()}");
        tb.DefineDefaultConstructor(MethodAttributes.Public | MethodAttributes.SpecialName | MethodAttributes.RTSpecialName);
        // Page carries the PageListDetail paging data next to Items, which is declared as
        // IEnumerable of the record type.
        this.CreateProperty(tb, "Page", typeof(PageListDetail), "Дополнительные сведения");

        var listItemType = typeof(IEnumerable<>).MakeGenericType(recordType);
        this.CreateProperty(tb, "Items", listItemType, "Записи");

        var type = tb.CreateType();
        // Only the wrapper is stored under this key; the record type was cached by
        // GetRecordProduceResponseType.
        this.cacheRefbookTypes.Add($"PageList{refbook.Code.ToPascalCase()}", type);
        return type;
    }

    public Type GetBaseListShortProduceResponseType(RefbookEntity refbook)
    {
        if (this.cacheRefbookTypes.TryGetValue($"BaseList{refbook.Code.ToPascalCase()}Short", out Type returnType))
        {
            return returnType;
        }
        // The short record type is built here and not cached by itself; it is reached only through
        // the cached BaseList wrapper.
        TypeBuilder tbRecord = this.GetTypeBuilder($"{refbook.Code.ToPascalCase()}Short");
        tbRecord.DefineDefaultConstructor(MethodAttributes.Public | MethodAttributes.SpecialName | MethodAttributes.RTSpecialName);
        // The latest version is picked by scoring Major * 100000 + Minor, e.g. 2.3 scores 200003
        // and beats 1.7 at 100007; the refbook must have at least one version, since
        // FirstOrDefault on an empty list yields null before Fields is read.
        foreach (var field in refbook.Versions.OrderByDescending(x => x.Major * 100_000 + x.Minor)
            .FirstOrDefault().Fields)
        {
            // Keeps only fields named exactly '<code>_id', '<code>_guid', 'code' or 'name'; the
            // comparison is case-sensitive.
            if ((new[] { $"{refbook.Code}_id", $"{refbook.Code}_guid", "code", "name" }).Contains(field.Name))
            {
                // Removing the refbook code turns 'gender_id' into '_id' before camel-casing, so
                // short properties have names that do not depend on the refbook.
                string fieldName = field.Name.Replace(refbook.Code, "").ToCamelCase();
                this.CreateProperty(
                    tbRecord,
                    fieldName,
                    this.GetFieldType(field.DataType, field.IsRequired),
                    field.Description
                );
            }
        }
        var recordShortType = tbRecord.CreateType();

        // Unlike the page-list wrappers, the short list has no Page property, only Items.
        var tb = GetTypeBuilder($"BaseList{refbook.Code.ToPascalCase()}Short");
        tb.DefineDefaultConstructor(MethodAttributes.Public | MethodAttributes.SpecialName | MethodAttributes.RTSpecialName);
        var listItemType = typeof(IEnumerable<>).MakeGenericType(recordShortType);
        this.CreateProperty(tb, "Items", listItemType, "Записи");

        var type = tb.CreateType();
        this.cacheRefbookTypes.Add($"BaseList{refbook.Code.ToPascalCase()}Short", type);
        return type;
    }

    public Type GetPageListViewProduceResponseType(RefbookEntity refbook)
    {
        if (this.cacheRefbookTypes.TryGetValue($"PageList{refbook.Code.ToPascalCase()}View", out Type returnType))
        {
            return returnType;
        }
        TypeBuilder recordTb = this.GetTypeBuilder($"{refbook.Code.ToPascalCase()}View");
        recordTb.DefineDefaultConstructor(MethodAttributes.Public | MethodAttributes.SpecialName | MethodAttributes.RTSpecialName);
        // The View record names every field with Transform, like the full record, but adds no Guid
        // companions for foreign keys.
        foreach (var field in refbook.Versions.OrderByDescending(x => x.Major * 100_000 + x.Minor)
            .FirstOrDefault().Fields)
        {
            var fieldNameView = field.Name.Transform(refbook.Code);
            this.CreateProperty(
                recordTb,
                fieldNameView,
                this.GetFieldType(field.DataType, field.IsRequired),
                field.Description
            );
        }
        // CreateType must run on the record before it can be used as the generic argument of
        // Items.
        var recordType = recordTb.CreateType();

        var tb = this.GetTypeBuilder($"PageList{refbook.Code.ToPascalCase()}View");
        tb.DefineDefaultConstructor(MethodAttributes.Public | MethodAttributes.SpecialName | MethodAttributes.RTSpecialName);
        this.CreateProperty(tb, "Page", typeof(PageListDetail), "Дополнительные сведения");

        var listItemType = typeof(IEnumerable<>).MakeGenericType(recordType);
        this.CreateProperty(tb, "Items", listItemType, "Записи");

        var type = tb.CreateType();
        this.cacheRefbookTypes.Add($"PageList{refbook.Code.ToPascalCase()}View", type);
        return type;
    }

    public Type GetRecordProduceResponseType(RefbookEntity refbook)
    {
        if (this.cacheRefbookTypes.TryGetValue($"{refbook.Code.ToPascalCase()}" ?? "", out Type returnType))
        {
            return returnType;
        }
        TypeBuilder tb = this.GetTypeBuilder($"{refbook.Code.ToPascalCase()}" ?? "");
        tb.DefineDefaultConstructor(MethodAttributes.Public | MethodAttributes.SpecialName | MethodAttributes.RTSpecialName);
        foreach (var field in refbook.Versions.OrderByDescending(x => x.Major * 100_000 + x.Minor)
            .FirstOrDefault().Fields)
        {
            string fieldName = field.Name.Transform(refbook.Code);
            // Every field, the refbook's own id and guid included, gets a property typed by
            // GetFieldType.
            this.CreateProperty(
                tb,
                fieldName,
                this.GetFieldType(field.DataType, field.IsRequired),
                field.Description
            );
            // A foreign-key field gets a second Guid property beside its Id property; that
            // property is non-nullable Guid whatever IsRequired says.
            if (!string.IsNullOrWhiteSpace(field.ForeignTableName))
            {
                if (field.ForeignTableName == refbook.Code)
                {
                    // For a reference to the same refbook, a name ending in 'ParentId' adds a
                    // 'ParentGuid' property, e.g. 'regionParentId' adds 'regionParentGuid'.
                    if (fieldName.EndsWith("ParentId"))
                    {
                        this.CreateProperty(
                            tb,
                            Regex.Replace(fieldName, "ParentId$", "ParentGuid"),
                            typeof(Guid),
                            @$"Уникальный {field.Description}"
                        );
                    }
                    else
                    {
                        // A trailing 'Id' becomes 'Guid', e.g. 'regionId' adds 'regionGuid'; a
                        // name without a trailing 'Id' is left unchanged by the regex.
                        fieldName = Regex.Replace(field.Name.Transform(refbook.Code), "Id$", "Guid");
                        this.CreateProperty(
                            tb,
                            fieldName,
                            typeof(Guid),
                            @$"Уникальный {field.Description}"
                        );
                    }
                }
                else
                {
                    fieldName = Regex.Replace(field.Name.Transform(refbook.Code), "Id$", "Guid");
                    this.CreateProperty(
                        tb,
                        fieldName,
                        typeof(Guid),
                        @$"Уникальный {field.Description}"
                    );
                }
            }
        }

        var type = tb.CreateType();
        this.cacheRefbookTypes.Add($"{refbook.Code.ToPascalCase()}" ?? "", type);
        return type;
    }

    public Type GetSaveModelProduceResponseType(RefbookEntity refbook)
    {
        if (this.cacheRefbookTypes.TryGetValue($"{refbook.Code.ToPascalCase()}Save", out Type returnType))
        {
            return returnType;
        }
        TypeBuilder tb = this.GetTypeBuilder($"{refbook.Code.ToPascalCase()}Save");
        tb.DefineDefaultConstructor(MethodAttributes.Public | MethodAttributes.SpecialName | MethodAttributes.RTSpecialName);
        foreach (var field in refbook.Versions.OrderByDescending(x => x.Major * 100_000 + x.Minor)
            .FirstOrDefault().Fields)
        {
            // The refbook's own '<code>_id' and '<code>_guid' fields are left out of the save
            // model; every other field keeps its Transform name.
            if (!(new[] { $"{refbook.Code}_id", $"{refbook.Code}_guid" }).Contains(field.Name))
            {
                var fieldName = field.Name.Transform(refbook.Code);
                // IsRequired is passed on here, so CreateProperty adds RequiredAttribute, which
                // the save endpoint filter checks with Validator.
                this.CreateProperty(
                    tb,
                    fieldName,
                    this.GetFieldType(field.DataType, field.IsRequired),
                    field.Description,
                    field.IsRequired
                );
            }
        }

        var type = tb.CreateType();
        this.cacheRefbookTypes.Add($"{refbook.Code.ToPascalCase()}Save", type);
        return type;
    }

    /// <summary>
    /// Required fields map to plain value types and optional ones to their nullable forms, e.g.
    /// 'date' gives DateOnly or DateOnly?. 'bigint', 'smallint' and 'integer' all map to int, and
    /// 'text' and any unlisted type name, varchar or not, map to string in both cases.
    /// </summary>
    private Type GetFieldType(string dataType, bool isRequired)
    {
        if (isRequired)
        {
            return dataType switch
            {
                "bigint" or "smallint" or "integer" => typeof(int),
                "date" => typeof(DateOnly),
                "boolean" => typeof(bool),
                "uuid" => typeof(Guid),
                "text" => typeof(string),
                "numeric" => typeof(decimal),
                _ => dataType.Contains("varchar") ? typeof(string) : typeof(string)
            };
        }
        else
        {
            return dataType switch
            {
                "bigint" or "smallint" or "integer" => typeof(int?),
                "date" => typeof(DateOnly?),
                "boolean" => typeof(bool?),
                "uuid" => typeof(Guid?),
                "numeric" => typeof(decimal?),
                "text" => typeof(string),
                _ => dataType.Contains("varchar") ? typeof(string) : typeof(string)
            };
        }
    }

    /// <summary>
    /// Each call defines a new run-only dynamic assembly named '1' with one module, so every
    /// emitted type lives in an assembly of its own. Such assemblies cannot be unloaded, which is
    /// why the Get methods cache their results. The type is public, has no namespace and derives
    /// from object because its parent is null.
    /// </summary>
    private TypeBuilder GetTypeBuilder(string typeName)
    {
        var dyn = AssemblyBuilder.DefineDynamicAssembly(
            new AssemblyName("1"), AssemblyBuilderAccess.Run);
        var mod = dyn.DefineDynamicModule("MainModule");
        return mod.DefineType(typeName, TypeAttributes.Public | TypeAttributes.AutoClass
            | TypeAttributes.BeforeFieldInit, null);
    }

    /// <summary>
    /// Emits a property backed by a private field '_' + name, with a getter and setter that read
    /// and write that field, plus optional SwaggerSchema and Required attributes.
    /// </summary>
    private void CreateProperty(TypeBuilder tb, string propertyName, Type propertyType,
        string? propertyDescription = null, bool required = false)
    {
        var fieldBuilder = tb.DefineField(
            "_" + propertyName,
            propertyType,
            FieldAttributes.Private);

        var propertyBuilder = tb.DefineProperty(
            propertyName,
            PropertyAttributes.HasDefault,
            propertyType, null);

        var getMethodBuilder = tb.DefineMethod(
            "get_" + propertyName,
            MethodAttributes.FamANDAssem | MethodAttributes.Family | MethodAttributes.HideBySig | MethodAttributes.SpecialName
            , propertyType, Type.EmptyTypes);
        var getIl = getMethodBuilder.GetILGenerator();
        getIl.Emit(OpCodes.Ldarg_0);
        getIl.Emit(OpCodes.Ldfld, fieldBuilder);
        getIl.Emit(OpCodes.Ret);

        var setMethodBuilder = tb.DefineMethod(
            "set_" + propertyName,
            MethodAttributes.FamANDAssem | MethodAttributes.Family | MethodAttributes.HideBySig | MethodAttributes.SpecialName
            , null, new[] { propertyType });
        var setIl = setMethodBuilder.GetILGenerator();
        var modifyProperty = setIl.DefineLabel();
        var exitSet = setIl.DefineLabel();

        setIl.MarkLabel(modifyProperty);
        // Setter body: load this, load the incoming value and store it into the backing field,
        // then return.
        setIl.Emit(OpCodes.Ldarg_0);
        setIl.Emit(OpCodes.Ldarg_1);
        setIl.Emit(OpCodes.Stfld, fieldBuilder);
        setIl.Emit(OpCodes.Nop);

        setIl.MarkLabel(exitSet);
        setIl.Emit(OpCodes.Ret);

        // Linking the accessors to the property lets reflection-based serializers and Swagger see
        // an ordinary get/set property.
        propertyBuilder.SetGetMethod(getMethodBuilder);
        propertyBuilder.SetSetMethod(setMethodBuilder);

        // A null or empty description adds no attribute; otherwise the text goes to
        // SwaggerSchemaAttribute's single-string constructor as the schema description.
        if (!String.IsNullOrEmpty(propertyDescription))
        {
            // Устанавливаем аттрибуты Swagger
            var propertyDescriptionCtorParams = new Type[] { typeof(string) };
            var propertyDescriptionInfo = typeof(SwaggerSchemaAttribute)
                .GetConstructor(propertyDescriptionCtorParams);
            var propertyDescriptionAttributeBuilder = new CustomAttributeBuilder(
                propertyDescriptionInfo, new object[] { propertyDescription }
            );
            propertyBuilder.SetCustomAttribute(propertyDescriptionAttributeBuilder);
        }

        // Only the save model passes required as true; the other builders keep the default false.
        if (required)
        {
            // Устанавливаем аттрибуты Required
            var propertyRequiredCtorParams = new Type[] { };
            var propertyRequiredInfo = typeof(RequiredAttribute)
                .GetConstructor(propertyRequiredCtorParams);
            var propertyRequiredAttributeBuilder = new CustomAttributeBuilder(
                propertyRequiredInfo, new object[] { }
            );
            propertyBuilder.SetCustomAttribute(propertyRequiredAttributeBuilder);
        }
    }
}
