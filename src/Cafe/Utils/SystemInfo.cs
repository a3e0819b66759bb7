/*
 * Reads processor, machine, operating system and runtime details once, in the static constructor,
 * into read-only fields that stay fixed for the life of the process; the two architecture flags
 * are derived from the PROCESSOR_ARCHITECTURE environment variable.
 */
using System;

namespace Garvirel.Cafe.Utils
{
    public static class SystemInfo
    {
        public static readonly int ProcessorCount;
        public static readonly string ProcessorArchitecture;
        public static readonly bool ProcessorArchitecture_x86;
        public static readonly bool ProcessorArchitecture_x64;
        public static readonly string MachineName;
        public static readonly string OSVersion;
        public static readonly string CLRVersion;

        static SystemInfo() {
            ProcessorCount = Environment.ProcessorCount;
            // An unset variable yields null here, which leaves both architecture flags false.
            ProcessorArchitecture = Environment.GetEnvironmentVariable("PROCESSOR_ARCHITECTURE");
            // Windows reports AMD64 on 64-bit x86 machines; other values such as ARM64 leave both
            // flags false.
            ProcessorArchitecture_x86 = (ProcessorArchitecture == "x86" || ProcessorArchitecture == "X86");
            // String comparisons are exact and case-sensitive, so only the listed spellings set a
            // flag.
            ProcessorArchitecture_x64 = (ProcessorArchitecture == "x64" || ProcessorArchitecture == "X64" || ProcessorArchitecture == "AMD64");
            MachineName = Environment.MachineName;
            OSVersion = Environment.OSVersion.ToString();
            CLRVersion = Environment.Version.ToString();
        }

    }
}
