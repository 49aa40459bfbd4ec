/*
 * Declares log destinations with implicit values numbered from zero.
 */
using System;

namespace SELTETEC.General.Util.General
{
    /// <summary>
    /// logging可以選擇五種不同的方式
    /// </summary>
    public enum LogType
    {
        /// <summary>
        /// Console is zero, so an unset LogType defaults to it.
        /// </summary>
        Console,
        File,
        EventLog,
        WebOutput,
        Trace
    }
}
