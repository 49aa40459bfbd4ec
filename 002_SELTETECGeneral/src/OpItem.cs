using System.Diagnostics;

namespace SELTETEC.General
{
    /// <summary>
    /// Operación medida por Log.CurrentStep: su nombre y su cronómetro.
    /// </summary>
    public class OpItem
    {
        public string Name { get; set; }

        public Stopwatch StopWatch { get; set; } = new Stopwatch();
    }
}
