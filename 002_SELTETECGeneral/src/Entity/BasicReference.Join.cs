/*
 * Maps the optional link from a reference to its type: a nullable foreign-key column and a LINQ to
 * SQL association whose EntityRef field holds the loaded type object.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;


using System.Runtime.Serialization;

namespace SELTETEC.General.Entity
{
	public partial class BasicReference
	{
		#region Joins

        [DataMember]
		[Column]
		public int? BasicReferenceTypeID { get; set; }
		
        [IgnoreDataMember]
		[Association( Name = "FK_BasRef_BasRefType_Type", IsForeignKey = true, Storage = "_BasicReferenceType", ThisKey = "BasicReferenceTypeID" )]
		public BasicReferenceType BasicReferenceType 
		{ 
			// Reads through the EntityRef, which LINQ to SQL can fill on first access.
			get { return _BasicReferenceType.Entity ; }
			set { this._BasicReferenceType.Entity = value; }
		}

        /// <summary>
        /// Has no Column or DataMember attribute, so it is neither mapped to the table nor written
        /// by the data contract serializer.
        /// </summary>
        public int[] filBasicReferenceTypeIDs { get; set; }

		/// <summary>
		/// Keeps the EntityRef out of binary serialization of this Serializable class.
		/// </summary>
		[NonSerialized]
		[IgnoreDataMember]
		private EntityRef<BasicReferenceType> _BasicReferenceType = default(EntityRef<BasicReferenceType>);
		#endregion
	}
}
