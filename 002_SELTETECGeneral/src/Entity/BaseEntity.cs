using System;
using System.Runtime.Serialization;

namespace SELTETEC.General.Entity
{
    /// <summary>
    /// The Base Entity for all database entities.
    /// </summary>
    [Serializable()]
    [DataContractAttribute()]
    public class BaseEntity : IPagginableInfo
    {
        /// <summary>
        /// get/set the virtual row id for this record in a result set built by using the page and n-offset 
        /// formula
        /// </summary>
        [DataMember()]
        public int calVirtualRowCount { get; set; }
        
        
    }



}
