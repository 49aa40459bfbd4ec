/*
 * Names two compiler choices, Mono and MSdotNET, as enum values.
 */
using System;
using System.Resources;

namespace SELTETEC.Object.SolutionGenerator
{
    public enum CompilerTypes
    {
        Mono,
        MSdotNET
    }
}
