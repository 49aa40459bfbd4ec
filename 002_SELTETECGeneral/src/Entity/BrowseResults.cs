using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using SELTETEC.General.Entity;
using System.Data.Linq;
using System.Runtime.Serialization;


namespace SELTETEC.General.Entity
{

    /// <summary>
    /// The object returned in one Browse operation.
    /// It contains all the rows belonging to the request plus a <c>PagginInfo</c>
    /// </summary>
    /// <typeparam name="O">The type of object stored in the Results</typeparam>
    /// <example>
    /// <code>
    /// BrowseResults&lt;string&gt; lstBrowsecontainer = new BrowseResults&lt;string&gt;();
    /// lstBrowsecontainer.Results = new List&lt;string&gt; () {"1", "2", "3", "4", "5"} ;
    /// lstBrowsecontainer.PaggingInfo = new PaggingInfo(10,1);
    /// </code>
    /// </example>
    /// 
    [Serializable()]
    [DataContract()]
    public class BrowseResults<O>
    {
        
        /// <summary>
        /// Contains the data regarding pagination, which includes:
        /// total row found, total pages, index of current page.
        /// </summary>
        [DataMember()]
        public PaggingInfo PaggingInfo { get; set; }
        
        /// <summary>
        /// The collection of the objects returned in one browse operation.
        /// </summary>
        [DataMember()]
        public List<O> Results { get; set; }

        /// <summary>
        /// Factory method to create a new <c>BrowseResults</c> from a <c>Table</c>,
        /// order by a given colum and perform the pagination.
        /// </summary>
        /// <typeparam name="E">The schema of the table</typeparam>
        /// <typeparam name="TOrderbyType">The type of the column by which the results will be ordered</typeparam>
        /// <param name="pTable">The table to browse</param>
        /// <param name="pWhere">The conditions in order to select the rows</param>
        /// <param name="pOrderBy">The colum by which the results are going to be ordered</param>
        /// <param name="pPagInfo">The pagination data.</param>
        /// <returns>A <c>BrowseResults</c> containing the results of this search and the pagination data.</returns>
        public static BrowseResults<E> GetInstanceWithOrder<E, TOrderbyType>(Table<E> pTable, Expression<Func<E, bool>> pWhere, Expression<Func<E, TOrderbyType>> pOrderBy, PaggingInfo pPagInfo) where E : class
        {
            // The class parameter O plays no part here; the result type comes from E, and
            // BrowseResults is called as BrowseResults<E>.GetInstanceWithOrder<E, T>. The count
            // runs as its own query over the same filter. RowCount is written into the caller's
            // PaggingInfo, and the same instance is returned.
            pPagInfo.RowCount = pTable.Where(pWhere).Count();

            // PageIndex is zero-based. With PageSize 10 and PageIndex 2, the query skips 20 rows
            // and takes rows 21 to 30. A page past the end gives an empty list. ToList runs the
            // query before the method returns.
            return new BrowseResults<E>()
            {
                Results = pTable.Where(pWhere).OrderBy(pOrderBy).Skip(pPagInfo.PageSize * pPagInfo.PageIndex).Take(pPagInfo.PageSize).ToList(),
                PaggingInfo = pPagInfo
            };
        }
        /// <summary>
        /// Factory method to create a new <c>BrowseResults</c> from a <c>Table</c>,
        /// order DESCENDING by a given colum and perform the pagination.
        /// </summary>
        /// <typeparam name="E">The schema of the table</typeparam>
        /// <typeparam name="TOrderbyType">The type of the column by which the results will be ordered</typeparam>
        /// <param name="pTable">The table to browse</param>
        /// <param name="pWhere">The conditions in order to select the rows</param>
        /// <param name="pOrderBy">The colum by which the results are going to be ordered</param>
        /// <param name="pPagInfo">The pagination data.</param>
        /// <returns>A <c>BrowseResults</c> containing the results of this search and the pagination data.</returns>
        public static BrowseResults<E> GetInstanceWithOrderDesc<E, TOrderbyType>(Table<E> pTable, Expression<Func<E, bool>> pWhere, Expression<Func<E, TOrderbyType>> pOrderBy, PaggingInfo pPagInfo) where E : class
        {
            // Same as the ascending version, except that the order is reversed. RowCount is again
            // written into the caller's PaggingInfo.
            pPagInfo.RowCount = pTable.Where(pWhere).Count();

            return new BrowseResults<E>()
            {
                Results = pTable.Where(pWhere).OrderByDescending(pOrderBy).Skip(pPagInfo.PageSize * pPagInfo.PageIndex).Take(pPagInfo.PageSize).ToList(),
                PaggingInfo = pPagInfo
            };
        }


        /// <summary>
        /// Factory method to create a new <c>BrowseResults</c> from a <c>Table</c>,
        /// and perform the pagination.
        /// </summary>
        /// <typeparam name="E">The schema of the table</typeparam>
        /// <param name="pTable">The table to browse</param>
        /// <param name="pWhere">The conditions in order to select the rows</param>
        /// <param name="pPagInfo">The pagination data.</param>
        /// <returns>A <c>BrowseResults</c> containing the results of this search and the pagination data.</returns>
        public static BrowseResults<E> GetInstance<E>(Table<E> pTable, Expression<Func<E, bool>> pWhere, PaggingInfo pPagInfo) where E : class
        {
            // No ordering is applied, so which rows fall on each page follows whatever order the
            // query provider produces.
            pPagInfo.RowCount = pTable.Where(pWhere).Count();

            // PageSize times PageIndex rows are skipped, so PageIndex is zero-based here as well.
            return new BrowseResults<E>()
            { 
                Results = pTable.Where(pWhere).Skip(pPagInfo.PageSize * pPagInfo.PageIndex).Take(pPagInfo.PageSize).ToList(),
                PaggingInfo = pPagInfo
            };
        }

        


  }


}
