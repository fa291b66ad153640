/*
 * Compiles the C# source in Code into a uniquely named temporary DLL, loads it into a collectible
 * load context and calls a static Execute method on the type
 * Sytadex.Nsi.Application.CSharpProtocolAct, passing it the protocol context. The compile
 * references are the non-dynamic assemblies already loaded that have a file location, minus paths
 * containing "xunit", plus the CsvHelper and code-pages encoding assemblies. Failed compilation
 * becomes an exception listing each diagnostic. Any exception is rethrown with the act name, and
 * the temporary file is deleted whether the run succeeds or fails.
 */
using CsvHelper.Configuration;

using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;

using System.IO;
using System.Reflection;
using System.Runtime.Loader;
using System.Text;

using MetadataReference = Microsoft.CodeAnalysis.MetadataReference;

namespace Sytadex.Nsi.Application.Protocol.Act;

public class CSharpProtocolAct : ProtocolActBase
{
    public string Code { get; set; }

    public override async Task ExecuteAsync(ProtocolContext context, CancellationToken cancellationToken)
    {
        // A GUID with its hyphens stripped gives each run its own assembly and file name, so
        // parallel runs do not overwrite one another's output.
        var dllName = Guid.NewGuid().ToString().Replace("-", "").Replace(" ", "") + ".dll";
        var tempFile = Path.Combine(Path.GetTempPath(), dllName);
        // Declared outside the try so the finally block can still reach them.
        SyntaxTree tree = null;
        CSharpCompilation compilation = null;

        try
        {
            tree = CSharpSyntaxTree.ParseText(Code, cancellationToken: cancellationToken);

            var references = AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => !a.IsDynamic)
                .Select(a => a.Location)
                .Where(s => !string.IsNullOrEmpty(s))
                .Where(s => !s.Contains("xunit"))
                .Select(s => MetadataReference.CreateFromFile(s))
                .ToList();
            var csvReferences = MetadataReference.CreateFromFile(typeof(CsvConfiguration).Assembly.Location);
            var encodingReferences = MetadataReference.CreateFromFile(typeof(CodePagesEncodingProvider).Assembly.Location);
            references.Add(csvReferences);
            references.Add(encodingReferences);

            compilation = CSharpCompilation.Create(dllName, [tree], references,
                new CSharpCompilationOptions(OutputKind.DynamicallyLinkedLibrary));

            var result = compilation.Emit(tempFile, cancellationToken: cancellationToken);

            if (result.Success)
            {
                // A collectible context lets the script assembly be unloaded after the call
                // instead of staying loaded for the life of the process.
                var alc = new AssemblyLoadContext(null, isCollectible: true);
                try
                {
                    // Loading from an in-memory copy instead of the path leaves the file free for
                    // the finally block to delete.
                    var asm = alc.LoadFromStream(new MemoryStream(File.ReadAllBytes(tempFile)));
                    // The script must declare exactly this type with a public static Execute
                    // taking one context argument. If either is missing, the lookup returns null
                    // and the call throws, and the catch rewraps that exception.
                    asm.GetType("Sytadex.Nsi.Application.CSharpProtocolAct")
                        .GetMethod("Execute")
                        .Invoke(null, [context]);
                }
                finally
                {
                    alc.Unload();
                }
            }
            else
            {
                var sb = new StringBuilder();
                foreach (var diagnostics in result.Diagnostics)
                    sb.AppendLine(
                        $"ID: {diagnostics.Id}, Message: {diagnostics.GetMessage()}, Location: {diagnostics.Location.GetLineSpan()}, Severity: {diagnostics.Severity}");

                throw new Exception(sb.ToString());
            }
        }
        catch (Exception e)
        {
            // Only the caught message and its first inner message are kept; the caught exception
            // is not attached as InnerException.
            throw new Exception(
                $"Ошибка при выполнении действия протокола '{Name}', {e.Message}, {e.InnerException?.Message}");
        }
        finally
        {
            if (!string.IsNullOrWhiteSpace(tempFile) && File.Exists(tempFile))
            {
                File.Delete(tempFile);

                if (tree != null && compilation != null)
                    compilation.RemoveSyntaxTrees(tree);
            }
        }
    }
}
