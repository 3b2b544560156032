/*
 * Resolves assemblies the runtime cannot find by loading them from resources embedded in the
 * executing assembly. Once Attach hooks ResolveAssembly onto the current AppDomain's
 * AssemblyResolve event, each failed lookup goes through four steps: a cache of names already
 * known to be absent, a scan of the assemblies already loaded, a lookup in a static table that
 * maps a lowercase, culture-prefixed name to a resource name, and, if that lookup finds nothing, a
 * direct load for a retargetable name. Embedded resources whose names end in ".zip" are raw
 * deflate data and are decompressed into memory before Assembly.Load. The static constructor fills
 * the table before the handler can run.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Reflection;
namespace Costura
{
    /// <summary>
    /// All state is static and shared by every thread that triggers assembly resolution in the
    /// process.
    /// </summary>
    static class AssemblyLoader
    {
        /// <summary>
        /// Guards nullCache, because AssemblyResolve can be raised on several threads at once.
        /// </summary>
        static readonly object nullCacheLock = new object();
        /// <summary>
        /// Keys are the full display names passed in e.Name, and only their presence matters.
        /// Entries are never removed, so a name that failed once is not retried for the life of the
        /// AppDomain.
        /// </summary>
        static readonly Dictionary<string, bool> nullCache = new Dictionary<string, bool>();

        /// <summary>
        /// Keys are lowercase simple names, prefixed with the culture name and a dot for
        /// culture-specific assemblies. Values are manifest resource names, and a ".zip" suffix
        /// makes LoadStream decompress the resource.
        /// </summary>
        static Dictionary<string, string> assemblyNames = new Dictionary<string, string>();
        /// <summary>
        /// Uses the same key form as assemblyNames and maps to symbol resources. When a key has no
        /// entry here, the assembly is loaded without symbols.
        /// </summary>
        static Dictionary<string, string> symbolNames = new Dictionary<string, string>();

        /// <summary>
        /// The type initializer runs before the first use of the class, so the table is full before
        /// ResolveAssembly reads it. Dictionary.Add throws on a duplicate key, which would make the
        /// type initializer fail and leave the class unusable.
        /// </summary>
        static AssemblyLoader()
        {
            // Satellite entries follow the key pattern built in ReadFromEmbeddedResources: a
            // request for "Foo.resources" with culture "de" becomes the key "de.foo.resources".
            assemblyNames.Add("de.devexpress.data.v17.2.resources", "costura.de.devexpress.data.v17.2.resources.dll.zip");
            assemblyNames.Add("de.devexpress.office.v17.2.core.resources", "costura.de.devexpress.office.v17.2.core.resources.dll.zip");
            assemblyNames.Add("de.devexpress.pdf.v17.2.core.resources", "costura.de.devexpress.pdf.v17.2.core.resources.dll.zip");
            assemblyNames.Add("de.devexpress.printing.v17.2.core.resources", "costura.de.devexpress.printing.v17.2.core.resources.dll.zip");
            assemblyNames.Add("de.devexpress.richedit.v17.2.core.resources", "costura.de.devexpress.richedit.v17.2.core.resources.dll.zip");
            assemblyNames.Add("de.devexpress.sparkline.v17.2.core.resources", "costura.de.devexpress.sparkline.v17.2.core.resources.dll.zip");
            assemblyNames.Add("de.devexpress.utils.v17.2.resources", "costura.de.devexpress.utils.v17.2.resources.dll.zip");
            assemblyNames.Add("de.devexpress.xtrabars.v17.2.resources", "costura.de.devexpress.xtrabars.v17.2.resources.dll.zip");
            assemblyNames.Add("de.devexpress.xtraeditors.v17.2.resources", "costura.de.devexpress.xtraeditors.v17.2.resources.dll.zip");
            assemblyNames.Add("de.devexpress.xtragrid.v17.2.resources", "costura.de.devexpress.xtragrid.v17.2.resources.dll.zip");
            assemblyNames.Add("de.devexpress.xtralayout.v17.2.resources", "costura.de.devexpress.xtralayout.v17.2.resources.dll.zip");
            assemblyNames.Add("de.devexpress.xtranavbar.v17.2.resources", "costura.de.devexpress.xtranavbar.v17.2.resources.dll.zip");
            assemblyNames.Add("de.devexpress.xtraprinting.v17.2.resources", "costura.de.devexpress.xtraprinting.v17.2.resources.dll.zip");
            assemblyNames.Add("de.devexpress.xtrarichedit.v17.2.resources", "costura.de.devexpress.xtrarichedit.v17.2.resources.dll.zip");
            assemblyNames.Add("de.devexpress.xtratreelist.v17.2.resources", "costura.de.devexpress.xtratreelist.v17.2.resources.dll.zip");
            assemblyNames.Add("de.devexpress.xtraverticalgrid.v17.2.resources", "costura.de.devexpress.xtraverticalgrid.v17.2.resources.dll.zip");
            assemblyNames.Add("devexpress.codeparser.v17.2", "costura.devexpress.codeparser.v17.2.dll.zip");
            assemblyNames.Add("devexpress.data.v17.2", "costura.devexpress.data.v17.2.dll.zip");
            assemblyNames.Add("devexpress.demodata.v17.2.core", "costura.devexpress.demodata.v17.2.core.dll.zip");
            assemblyNames.Add("devexpress.demodata.v17.2", "costura.devexpress.demodata.v17.2.dll.zip");
            assemblyNames.Add("devexpress.images.v17.2", "costura.devexpress.images.v17.2.dll.zip");
            assemblyNames.Add("devexpress.office.v17.2.core", "costura.devexpress.office.v17.2.core.dll.zip");
            assemblyNames.Add("devexpress.pdf.v17.2.core", "costura.devexpress.pdf.v17.2.core.dll.zip");
            assemblyNames.Add("devexpress.printing.v17.2.core", "costura.devexpress.printing.v17.2.core.dll.zip");
            assemblyNames.Add("devexpress.richedit.v17.2.core", "costura.devexpress.richedit.v17.2.core.dll.zip");
            assemblyNames.Add("devexpress.sparkline.v17.2.core", "costura.devexpress.sparkline.v17.2.core.dll.zip");
            assemblyNames.Add("devexpress.tutorials.v17.2", "costura.devexpress.tutorials.v17.2.dll.zip");
            assemblyNames.Add("devexpress.utils.v17.2", "costura.devexpress.utils.v17.2.dll.zip");
            assemblyNames.Add("devexpress.xtrabars.v17.2", "costura.devexpress.xtrabars.v17.2.dll.zip");
            assemblyNames.Add("devexpress.xtraeditors.v17.2", "costura.devexpress.xtraeditors.v17.2.dll.zip");
            assemblyNames.Add("devexpress.xtragrid.v17.2", "costura.devexpress.xtragrid.v17.2.dll.zip");
            assemblyNames.Add("devexpress.xtralayout.v17.2", "costura.devexpress.xtralayout.v17.2.dll.zip");
            assemblyNames.Add("devexpress.xtranavbar.v17.2", "costura.devexpress.xtranavbar.v17.2.dll.zip");
            assemblyNames.Add("devexpress.xtraprinting.v17.2", "costura.devexpress.xtraprinting.v17.2.dll.zip");
            assemblyNames.Add("devexpress.xtrarichedit.v17.2", "costura.devexpress.xtrarichedit.v17.2.dll.zip");
            assemblyNames.Add("devexpress.xtratreelist.v17.2", "costura.devexpress.xtratreelist.v17.2.dll.zip");
            assemblyNames.Add("devexpress.xtraverticalgrid.v17.2", "costura.devexpress.xtraverticalgrid.v17.2.dll.zip");
            assemblyNames.Add("es.devexpress.data.v17.2.resources", "costura.es.devexpress.data.v17.2.resources.dll.zip");
            assemblyNames.Add("es.devexpress.office.v17.2.core.resources", "costura.es.devexpress.office.v17.2.core.resources.dll.zip");
            assemblyNames.Add("es.devexpress.pdf.v17.2.core.resources", "costura.es.devexpress.pdf.v17.2.core.resources.dll.zip");
            assemblyNames.Add("es.devexpress.printing.v17.2.core.resources", "costura.es.devexpress.printing.v17.2.core.resources.dll.zip");
            assemblyNames.Add("es.devexpress.richedit.v17.2.core.resources", "costura.es.devexpress.richedit.v17.2.core.resources.dll.zip");
            assemblyNames.Add("es.devexpress.sparkline.v17.2.core.resources", "costura.es.devexpress.sparkline.v17.2.core.resources.dll.zip");
            assemblyNames.Add("es.devexpress.utils.v17.2.resources", "costura.es.devexpress.utils.v17.2.resources.dll.zip");
            assemblyNames.Add("es.devexpress.xtrabars.v17.2.resources", "costura.es.devexpress.xtrabars.v17.2.resources.dll.zip");
            assemblyNames.Add("es.devexpress.xtraeditors.v17.2.resources", "costura.es.devexpress.xtraeditors.v17.2.resources.dll.zip");
            assemblyNames.Add("es.devexpress.xtragrid.v17.2.resources", "costura.es.devexpress.xtragrid.v17.2.resources.dll.zip");
            assemblyNames.Add("es.devexpress.xtralayout.v17.2.resources", "costura.es.devexpress.xtralayout.v17.2.resources.dll.zip");
            assemblyNames.Add("es.devexpress.xtranavbar.v17.2.resources", "costura.es.devexpress.xtranavbar.v17.2.resources.dll.zip");
            assemblyNames.Add("es.devexpress.xtraprinting.v17.2.resources", "costura.es.devexpress.xtraprinting.v17.2.resources.dll.zip");
            assemblyNames.Add("es.devexpress.xtrarichedit.v17.2.resources", "costura.es.devexpress.xtrarichedit.v17.2.resources.dll.zip");
            assemblyNames.Add("es.devexpress.xtratreelist.v17.2.resources", "costura.es.devexpress.xtratreelist.v17.2.resources.dll.zip");
            assemblyNames.Add("es.devexpress.xtraverticalgrid.v17.2.resources", "costura.es.devexpress.xtraverticalgrid.v17.2.resources.dll.zip");
            assemblyNames.Add("ja.devexpress.data.v17.2.resources", "costura.ja.devexpress.data.v17.2.resources.dll.zip");
            assemblyNames.Add("ja.devexpress.office.v17.2.core.resources", "costura.ja.devexpress.office.v17.2.core.resources.dll.zip");
            assemblyNames.Add("ja.devexpress.pdf.v17.2.core.resources", "costura.ja.devexpress.pdf.v17.2.core.resources.dll.zip");
            assemblyNames.Add("ja.devexpress.printing.v17.2.core.resources", "costura.ja.devexpress.printing.v17.2.core.resources.dll.zip");
            assemblyNames.Add("ja.devexpress.richedit.v17.2.core.resources", "costura.ja.devexpress.richedit.v17.2.core.resources.dll.zip");
            assemblyNames.Add("ja.devexpress.sparkline.v17.2.core.resources", "costura.ja.devexpress.sparkline.v17.2.core.resources.dll.zip");
            assemblyNames.Add("ja.devexpress.utils.v17.2.resources", "costura.ja.devexpress.utils.v17.2.resources.dll.zip");
            assemblyNames.Add("ja.devexpress.xtrabars.v17.2.resources", "costura.ja.devexpress.xtrabars.v17.2.resources.dll.zip");
            assemblyNames.Add("ja.devexpress.xtraeditors.v17.2.resources", "costura.ja.devexpress.xtraeditors.v17.2.resources.dll.zip");
            assemblyNames.Add("ja.devexpress.xtragrid.v17.2.resources", "costura.ja.devexpress.xtragrid.v17.2.resources.dll.zip");
            assemblyNames.Add("ja.devexpress.xtralayout.v17.2.resources", "costura.ja.devexpress.xtralayout.v17.2.resources.dll.zip");
            assemblyNames.Add("ja.devexpress.xtranavbar.v17.2.resources", "costura.ja.devexpress.xtranavbar.v17.2.resources.dll.zip");
            assemblyNames.Add("ja.devexpress.xtraprinting.v17.2.resources", "costura.ja.devexpress.xtraprinting.v17.2.resources.dll.zip");
            assemblyNames.Add("ja.devexpress.xtrarichedit.v17.2.resources", "costura.ja.devexpress.xtrarichedit.v17.2.resources.dll.zip");
            assemblyNames.Add("ja.devexpress.xtratreelist.v17.2.resources", "costura.ja.devexpress.xtratreelist.v17.2.resources.dll.zip");
            assemblyNames.Add("ja.devexpress.xtraverticalgrid.v17.2.resources", "costura.ja.devexpress.xtraverticalgrid.v17.2.resources.dll.zip");
            // Has no culture prefix, so it matches only requests whose culture is null or has an
            // empty name.
            assemblyNames.Add("newtonsoft.json", "costura.newtonsoft.json.dll.zip");
            assemblyNames.Add("ru.devexpress.data.v17.2.resources", "costura.ru.devexpress.data.v17.2.resources.dll.zip");
            assemblyNames.Add("ru.devexpress.office.v17.2.core.resources", "costura.ru.devexpress.office.v17.2.core.resources.dll.zip");
            assemblyNames.Add("ru.devexpress.pdf.v17.2.core.resources", "costura.ru.devexpress.pdf.v17.2.core.resources.dll.zip");
            assemblyNames.Add("ru.devexpress.printing.v17.2.core.resources", "costura.ru.devexpress.printing.v17.2.core.resources.dll.zip");
            assemblyNames.Add("ru.devexpress.richedit.v17.2.core.resources", "costura.ru.devexpress.richedit.v17.2.core.resources.dll.zip");
            assemblyNames.Add("ru.devexpress.sparkline.v17.2.core.resources", "costura.ru.devexpress.sparkline.v17.2.core.resources.dll.zip");
            assemblyNames.Add("ru.devexpress.utils.v17.2.resources", "costura.ru.devexpress.utils.v17.2.resources.dll.zip");
            assemblyNames.Add("ru.devexpress.xtrabars.v17.2.resources", "costura.ru.devexpress.xtrabars.v17.2.resources.dll.zip");
            assemblyNames.Add("ru.devexpress.xtraeditors.v17.2.resources", "costura.ru.devexpress.xtraeditors.v17.2.resources.dll.zip");
            assemblyNames.Add("ru.devexpress.xtragrid.v17.2.resources", "costura.ru.devexpress.xtragrid.v17.2.resources.dll.zip");
            assemblyNames.Add("ru.devexpress.xtralayout.v17.2.resources", "costura.ru.devexpress.xtralayout.v17.2.resources.dll.zip");
            assemblyNames.Add("ru.devexpress.xtranavbar.v17.2.resources", "costura.ru.devexpress.xtranavbar.v17.2.resources.dll.zip");
            assemblyNames.Add("ru.devexpress.xtraprinting.v17.2.resources", "costura.ru.devexpress.xtraprinting.v17.2.resources.dll.zip");
            assemblyNames.Add("ru.devexpress.xtrarichedit.v17.2.resources", "costura.ru.devexpress.xtrarichedit.v17.2.resources.dll.zip");
            assemblyNames.Add("ru.devexpress.xtratreelist.v17.2.resources", "costura.ru.devexpress.xtratreelist.v17.2.resources.dll.zip");
            assemblyNames.Add("ru.devexpress.xtraverticalgrid.v17.2.resources", "costura.ru.devexpress.xtraverticalgrid.v17.2.resources.dll.zip");
        }

        /// <summary>
        /// Maps null to "", and the invariant culture's Name is also "", so a missing culture and
        /// the neutral culture compare as equal.
        /// </summary>
        static string CultureToString(CultureInfo culture)
        {
            if (culture == null)
            {
                return "";
            }
            return culture.Name;
        }

        /// <summary>
        /// Does a linear scan of the loaded assemblies and returns the first one whose simple name
        /// and culture match, ignoring case. Version and public key token are not compared, so an
        /// already-loaded assembly of another version satisfies the request.
        /// </summary>
        static Assembly ReadExistingAssembly(AssemblyName name)
        {
            var currentDomain = AppDomain.CurrentDomain;
            var assemblies = currentDomain.GetAssemblies();

            foreach (var assembly in assemblies)
            {
                var assemblyName = assembly.GetName();

                if (string.Equals(assemblyName.Name, name.Name, StringComparison.InvariantCultureIgnoreCase)
                    && string.Equals(CultureToString(assemblyName.CultureInfo), CultureToString(name.CultureInfo), StringComparison.InvariantCultureIgnoreCase))
                {
                    return assembly;
                }
            }

            return null;
        }

        static void CopyTo(Stream source, Stream destination)
        {
            // A fixed 81920-byte chunk keeps memory use flat no matter how large the source is.
            var buffer = new byte[81920];
            int read;

            // Read returns 0 only at the end of the stream. It may return fewer bytes than asked,
            // so only the bytes actually read are written.
            while ((read = source.Read(buffer, 0, buffer.Length)) != 0)
            {
                destination.Write(buffer, 0, read);
            }
        }

        /// <summary>
        /// Resources ending in ".zip" hold raw deflate data, read through DeflateStream rather than
        /// as a zip archive. They are expanded into a MemoryStream that the caller owns and must
        /// dispose. The resource and deflate streams are disposed here by their using blocks.
        /// </summary>
        static Stream LoadStream(string fullname)
        {
            var executingAssembly = Assembly.GetExecutingAssembly();
            if (fullname.EndsWith(".zip"))
            {
                using (var stream = executingAssembly.GetManifestResourceStream(fullname))
                using (var compression = new DeflateStream(stream, CompressionMode.Decompress))
                {
                    var memStream = new MemoryStream();
                    CopyTo(compression, memStream);
                    // CopyTo leaves the position at the end, so it is reset to let ReadStream read
                    // from the first byte.
                    memStream.Position = 0;
                    return memStream;
                }
            }

            // Other resources are returned uncompressed as the manifest stream itself.
            return executingAssembly.GetManifestResourceStream(fullname);
        }

        /// <summary>
        /// A missing key returns null, which ReadFromEmbeddedResources treats as "not embedded".
        /// </summary>
        static Stream LoadStream(Dictionary<string, string> resourceNames, string name)
        {
            string resourceName;
            if (resourceNames.TryGetValue(name, out resourceName))
            {
                return LoadStream(resourceName);
            }

            return null;
        }

        /// <summary>
        /// Sizes the buffer from stream.Length, so the stream must report its length, as the
        /// decompressed MemoryStream does.
        /// </summary>
        static byte[] ReadStream(Stream stream)
        {
            var buffer = new byte[stream.Length];
            stream.Read(buffer, 0, buffer.Length);
            return buffer;
        }

        /// <summary>
        /// Builds the lookup key, loads the assembly bytes, then adds symbol bytes if a symbol
        /// resource exists under the same key. Returns null when no assembly resource is mapped.
        /// </summary>
        static Assembly ReadFromEmbeddedResources(Dictionary<string, string> assemblyNames, Dictionary<string, string> symbolNames, AssemblyName requestedAssemblyName)
        {
            // Lowercased to match the lowercase table keys. For example, "Foo.Resources" becomes
            // "foo.resources".
            var requestedAssemblyNameName = requestedAssemblyName.Name.ToLowerInvariant();
            // A neutral request (null culture or empty culture name) gets no prefix, so it uses
            // the bare key.
            if (requestedAssemblyName.CultureInfo != null && !string.IsNullOrEmpty(requestedAssemblyName.CultureInfo.Name))
            {
                // With culture "ja", "foo.resources" becomes "ja.foo.resources". The culture name
                // itself is used exactly as it appears in CultureInfo.Name.
                requestedAssemblyNameName = string.Format("{0}.{1}", requestedAssemblyName.CultureInfo.Name, requestedAssemblyNameName);
            }

            byte[] assemblyData;
            // The using statement accepts a null stream, and the null check inside returns before
            // any read.
            using (var stream = LoadStream(assemblyNames, requestedAssemblyNameName))
            {
                if (stream == null)
                {
                    return null;
                }
                assemblyData = ReadStream(stream);
            }

            // The symbol stream is optional. Its absence just leads to the single-argument
            // Assembly.Load below.
            using (var stream = LoadStream(symbolNames, requestedAssemblyNameName))
            {
                if (stream != null)
                {
                    var symbolData = ReadStream(stream);
                    return Assembly.Load(assemblyData, symbolData);
                }
            }

            // Each call to Assembly.Load with a byte array loads a new copy. Repeated loads are
            // avoided only because ReadExistingAssembly finds this copy on later requests.
            return Assembly.Load(assemblyData);
        }

        /// <summary>
        /// Returning null tells the runtime that this handler could not resolve the name.
        /// </summary>
        public static Assembly ResolveAssembly(object sender, ResolveEventArgs e)
        {
            lock (nullCacheLock)
            {
                // Names known to be absent exit early and skip the scan and the decompression. The
                // lock is released before the slow work, so two threads can both miss here and
                // resolve the same name at the same time.
                if (nullCache.ContainsKey(e.Name))
                {
                    return null;
                }
            }
            var requestedAssemblyName = new AssemblyName(e.Name);
            // Checking the loaded assemblies first reuses an assembly already loaded from bytes,
            // instead of loading a second copy with distinct types.
            var existingAssembly = ReadExistingAssembly(requestedAssemblyName);
            if (existingAssembly != null)
            {
                return existingAssembly;
            }

            var assembly = ReadFromEmbeddedResources(assemblyNames, symbolNames, requestedAssemblyName);
            if (assembly == null)
            {
                lock (nullCacheLock)
                {
                    // Keyed by the full e.Name, so a request for another version of the same name
                    // gets its own entry.
                    nullCache[e.Name] = true;
                }

                // The == comparison holds only when Retargetable is the sole flag set. If
                // Assembly.Load in turn raises AssemblyResolve for the same name, the cache entry
                // just added makes the nested call return null instead of recursing, and a failed
                // load throws out of this handler.
                if (requestedAssemblyName.Flags == AssemblyNameFlags.Retargetable)
                {
                    assembly = Assembly.Load(requestedAssemblyName);
                }
            }
            return assembly;
        }



        /// <summary>
        /// Must run before code first touches an embedded assembly, since AssemblyResolve fires
        /// only for references the runtime cannot find on its own. Each call adds another
        /// subscription.
        /// </summary>
        public static void Attach()
        {
            AppDomain.CurrentDomain.AssemblyResolve += ResolveAssembly;
        }
    }
}
