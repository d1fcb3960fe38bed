using System;

namespace MetadataResolver
{
    /// <summary>
    /// Metadata-token lookup of the obfuscation runtime: turns a type token of this assembly's
    /// first module into its handle.
    /// </summary>
    internal class TokenResolver
    {
        internal static ModuleHandle moduleHandle = typeof(TokenResolver).Assembly.GetModules()[0].ModuleHandle;

        internal static RuntimeTypeHandle ResolveTypeHandle(int token)
        {
            return moduleHandle.GetRuntimeTypeHandleFromMetadataToken(token);
        }
    }
}
