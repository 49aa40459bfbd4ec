using System;
using System.Diagnostics;

namespace SELTETEC.General
{
    /// <summary>
    /// Ayudante del proceso actual.
    /// </summary>
    public static class ProcessHelper
    {
        /// <summary>
        /// Limita el proceso a los núcleos que da ReadConfig.PercentageProcessorCoreLimit100
        /// (al menos uno); con 100 o más no cambia nada.
        /// </summary>
        public static void SetProcessorCoreLimit()
        {
            int limit100 = ReadConfig.PercentageProcessorCoreLimit100;
            if (limit100 >= 100 || Environment.ProcessorCount < 2)
                return;

            int cores = Math.Max(1, Environment.ProcessorCount * limit100 / 100);
            Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)((1L << cores) - 1);
        }

        /// <summary>
        /// Porcentaje de avance (0 a 100) de pReadyWorkCount sobre pTotalWorkCount; 0 si no hay trabajo.
        /// </summary>
        public static double GetAdvancePercentage100(int pTotalWorkCount, int pReadyWorkCount)
        {
            if (pTotalWorkCount <= 0)
                return 0;
            return pReadyWorkCount * 100D / pTotalWorkCount;
        }
    }
}
