/*
 * Enumerates log destinations: console, file, event log, web output, trace.
 */
using System;

namespace SELTETEC.General.Utilities
{
    public enum LogType
    {
        Console,
        File,
        EventLog,
        WebOutput,
        Trace
    }
}
