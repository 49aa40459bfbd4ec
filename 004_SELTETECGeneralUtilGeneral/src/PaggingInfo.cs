/*
 * Holds paging state; only PageOffSet is computed here, from the page size and the zero-based page
 * index.
 */
namespace SELTETEC.General.Util.General
{
    public class PaggingInfo
    {
        public uint PageRowCount;
        public uint PageIndex;

        public uint? TotalRowCount;
        public uint TotalPageCount;
        public bool IsThereNext;
        public bool IsTherePrevious;

        public bool MustBeAtStartPage;

        public uint PageOffSet
        {
            get
            {
                if( this.PageIndex == 0 )
                    return 0;
                // Example: 20 rows per page at index 3 gives offset 60.
                return this.PageRowCount * this.PageIndex; 
            }
        }
    }
}
