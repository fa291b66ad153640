// Стенд внешних реестров, из которых программа загружает справочники: ФРНСИ (/frnsi), ФФОМС и его
// портал (/ffoms, /ffoms-portal). Каждый реестр отвечает под своим префиксом пути и строит ответы из
// файла данных, заданного в командной строке: --frnsi <файл.json> --ffoms <файл.json>.
// ЕСНСИ (/esnsi), открытые данные Росстата (/rosstat), ЕСКЛП (/esklp и файлы через прокси): --esnsi, --rosstat, --esklp.
// Сервер входа Keycloak (/keycloak) для любой области, с ключом, созданным при запуске.
// Адрес задаётся ключом --urls (порт 0 — любой свободный) и печатается после запуска.
using ExternalHosts;

var builder = WebApplication.CreateBuilder(args);
builder.Logging.SetMinimumLevel(LogLevel.Warning);
var app = builder.Build();
KeycloakHost.Map(app);

if (app.Configuration["frnsi"] is { } frnsiFile)
    FrnsiHost.Map(app, frnsiFile);
if (app.Configuration["ffoms"] is { } ffomsFile)
    FfomsHost.Map(app, ffomsFile);
if (app.Configuration["esnsi"] is { } esnsiFile) EsnsiHost.Map(app, esnsiFile);
if (app.Configuration["rosstat"] is { } rosstatFile) RosstatHost.Map(app, rosstatFile);
if (app.Configuration["esklp"] is { } esklpFile) EsklpHost.Map(app, esklpFile);

await app.StartAsync();
Console.WriteLine(string.Join(" ", app.Urls));
await app.WaitForShutdownAsync();
