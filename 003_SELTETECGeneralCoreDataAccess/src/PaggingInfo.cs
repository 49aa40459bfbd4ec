/*
 * Plain mutable holder for paging state; nothing here keeps its counts and flags consistent with
 * each other.
 */
namespace SELTETEC.General.Core.DataAccess
{
    public class PaggingInfo
    {
        public uint PageRowCount;
        public uint PageIndex;
        public uint TotalRowCount;
        public uint TotalPageCount;
        public bool IsThereNext;
        public bool IsTherePrevious;
        public bool MustBeAtStartPage;
    }
}
