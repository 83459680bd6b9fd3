/*
 * Keeps a stub whose Obsolete error flag makes any call fail to compile, pointing callers to
 * Helper.
 */
using System;

namespace LibSolteria.Windows
{
    public static class Common
    {
        [Obsolete("The AppPathWithSlash function has been moved to the Helper class", true)]
        public static string AppPathWithSlash(string folder)
        {
            return "";
        }
    }
}
