/*
 * Builds one exception and passes it to Log.Error, then exits.
 */
using System;
using SELTETEC.General.Util.General;
namespace ConsoleApplication
{
    class Program
    {
        static void Main(string[] args)
        {
            Log.Error(new Exception("Caca"));
        }
    }
}
