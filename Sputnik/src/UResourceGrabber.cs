using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;


namespace Sputnik
{
    /// <summary>
    /// Grabs resources embedded into the Sputnik executable
    /// </summary>
    public static class UResourceGrabber
    {
        /// <summary>
        /// The Assembly class. Can be set to other (external) assemblies
        /// </summary>
        public static Assembly SputnikAssembly = Assembly.GetExecutingAssembly();

        /// <summary>
        /// Byte and text results are cached separately, so ignoreCache on one getter leaves the
        /// other cache untouched. Keys are the path exactly as passed in, before any normalisation.
        /// </summary>
        static readonly Dictionary<string, byte[]> CachedResources = new Dictionary<string, byte[]>();
        static readonly Dictionary<string, string> CachedResourceText = new Dictionary<string, string>();



        /// <summary>
        /// Returns a list of all resource names
        /// </summary>
        /// <returns>The resource names.</returns>
        public static string[] GetResourceNames()
        {
            return SputnikAssembly.GetManifestResourceNames();
        }


        /// <summary>
        /// Gets a resource as a byte array using the resource path(filename)
        /// </summary>
        /// <returns>The resource as a byte array</returns>
        /// <param name="resourcePath">Resource path</param>
        /// <param name="nullOnError">If true, return null on error, else exit the program with exit code 1</param>
        /// <param name="ignoreCache">If true, ignores cache and creates a new one. Else get the cached resource</param>
        public static byte[] GetResource(string resourcePath, bool nullOnError = false, bool ignoreCache = false)
        {
            // A null namespace makes the overload below use "Sputnik." as the prefix.
            return GetResource(null, resourcePath, nullOnError, ignoreCache);
        }


        /// <summary>
        /// Gets a resource as a byte array using the resource path(filename)
        /// </summary>
        /// <returns>The resource as a byte array</returns>
        /// <param name="baseNamespace">The base namespace, if null use Sputnik.</param>
        /// <param name="resourcePath">Resource path</param>
        /// <param name="nullOnError">If true, return null on error, else exit the program with exit code 1</param>
        /// <param name="ignoreCache">If true, ignores cache and creates a new one. Else get the cached resource</param>
        public static byte[] GetResource(string baseNamespace, string resourcePath, bool nullOnError = false, bool ignoreCache = false)
        {
            // Assign the base namespace
            if (string.IsNullOrEmpty(baseNamespace))
                baseNamespace = "Sputnik.";


            // Ignore cache, remove the cached resource
            if(ignoreCache)
                if(CachedResources.ContainsKey(resourcePath))
                    CachedResources.Remove(resourcePath);


            // Store to later on cache the value with the original path
            var origResourcePath = resourcePath;


            // Lookup order is cache, then a file on disk, then the embedded resource, so a disk
            // file with the same path shadows the embedded one.
            try
            {
                // Return from cache, if it exists
                if(CachedResources.ContainsKey(resourcePath))
                    return CachedResources[resourcePath];


                // Is this a normal file? Read and return it
                if(File.Exists(resourcePath))
                {
                    // Disk files are keyed by the unmodified path, which is the same key the cache
                    // check above uses.
                    CachedResources.Add(resourcePath, File.ReadAllBytes(resourcePath));
                    return CachedResources[resourcePath];
                }


                // Remove ./ from paths like ./myres.txt
                if(resourcePath.StartsWith("./"))
                    resourcePath = resourcePath.Substring(2);


                // Replace / with .
                resourcePath = resourcePath.Replace('\\', '.');
                // Manifest names use dots as separators. For example, "./LSource/a.spk" becomes
                // "LSource.a.spk", which is looked up as "Sputnik.LSource.a.spk".
                resourcePath = resourcePath.Replace('/', '.');


                // Get the resource from the assembly
                using(var resStream = SputnikAssembly.GetManifestResourceStream($"{baseNamespace}{resourcePath}"))
                {
                    // A missing resource yields a null stream; throwing sends it to the same catch
                    // path as any other read failure.
                    if(resStream == null)
                        throw new NullReferenceException();


                    // The buffer is sized from the stream length, so an empty resource caches a
                    // zero-length array rather than null.
                    var data = new byte[resStream.Length];
                    resStream.Read(data, 0, data.Length);


                    // Cache the result
                    CachedResources.Add(origResourcePath, data);


                    // Return the cached result
                    return CachedResources[origResourcePath];
                }
            }
            catch
            {
                // With nullOnError the caller gets null and nothing is cached, so the next call
                // retries the lookup.
                if(nullOnError)
                    return null;


                Console.WriteLine($"Error accessing resources! ({origResourcePath})");
                Environment.Exit(1);
            }


            // Reached only if Environment.Exit returns; every path must still yield a value.
            return null;
        }

        /// <summary>
        /// Gets a resource as a string using the resource path(filename)
        /// </summary>
        /// <returns>The resource as a string</returns>
        /// <param name="baseNamespace">The base namespace, if null use Sputnik.</param>
        /// <param name="resourcePath">Resource path</param>
        /// <param name="nullOnError">If true, return null on error, else exit the program with exit code 1</param>
        /// <param name="ignoreCache">If true, ignores cache and creates a new one. Else get the cached resource</param>
        public static string GetResourceText(string baseNamespace, string resourcePath, bool nullOnError = false, bool ignoreCache = false)
        {
            // Assign the base namespace
            if (string.IsNullOrEmpty(baseNamespace))
                baseNamespace = "Sputnik.";


            // Ignore cache, remove the cached resource
            if(ignoreCache)
                if(CachedResourceText.ContainsKey(resourcePath))
                    CachedResourceText.Remove(resourcePath);


            // Store to later on cache the value with the original path
            var origResourcePath = resourcePath;


            // Same lookup order and key rules as GetResource, but backed by the text cache.
            try
            {
                // Return from cache, if it exists
                if(CachedResourceText.ContainsKey(resourcePath))
                    return CachedResourceText[resourcePath];


                // Is this a normal file? Read and return it
                if(File.Exists(resourcePath))
                {
                    // The text is decoded by File.ReadAllText and stored under the unmodified
                    // path.
                    CachedResourceText.Add(resourcePath, File.ReadAllText(resourcePath));
                    return CachedResourceText[resourcePath];
                }


                // Remove ./ from paths like ./myres.txt
                if(resourcePath.StartsWith("./"))
                    resourcePath = resourcePath.Substring(2);


                // Replace / with .
                resourcePath = resourcePath.Replace('\\', '.');
                resourcePath = resourcePath.Replace('/', '.');


                // Get the resource from the assembly
                using(var resStream = SputnikAssembly.GetManifestResourceStream($"{baseNamespace}{resourcePath}"))
                {
                    if(resStream == null)
                        throw new NullReferenceException();


                    // StreamReader decodes as UTF-8 unless a byte order mark selects another
                    // encoding.
                    using(var stream = new StreamReader(resStream))
                    {
                        // Cache the string
                        CachedResourceText.Add(origResourcePath, stream.ReadToEnd());


                        // Return the cached result
                        return CachedResourceText[origResourcePath];
                    }
                }
            }
            catch
            {
                // Any failure, including a missing resource, ends the process with code 1 unless
                // nullOnError is set.
                if(nullOnError)
                    return null;


                Console.WriteLine($"Error accessing resources! ({origResourcePath})");
                Environment.Exit(1);
            }


            return null;
        }
    }
}
