/*
 * Declares the mapped core of the reference entity: key, code, name, description, three free text
 * columns, an enabled flag and audit fields. Every instance Equals overload passes both sides to
 * the static Equals, which compares on the first key present on both sides: ID, then Code, then
 * Name. A null side, or no key shared by both sides, gives false.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;


using System.Runtime.Serialization;



using System.Xml.Serialization;

namespace SELTETEC.General.Entity
{
	/// <summary>
	/// Referencia básica
	/// </summary>
	[Serializable()]
	[Table( Name = "seltetec_sso.BasicReference" )]
	[DataContract]	
	public partial class BasicReference 
	: IBasicReference
	, IEquatable<IBasicReference>
	, IAuditableEntity
	, IEquatable<BasicReference>
	, IPagginableInfo
		{

		#region Propiedades

        /// <summary>
        /// Null until the database generates it on insert, and Equals then falls back to Code.
        /// </summary>
        [DataMember]
		[Column( IsPrimaryKey = true, IsDbGenerated = true )]
		public int?				ID										{ get; set; }

        [DataMember]
		[Column]
		public string			Code									{ get; set; }

        [DataMember]
		[Column]
		public string			Name									{ get; set; }

        [DataMember]
		[Column]
		public string			Description								{ get; set; }

        /// <summary>
        /// Nullable in the table, though the constructor sets it to true.
        /// </summary>
        [DataMember]
		[Column]
		public bool?			IsEnabled								{ get; set; }

        [DataMember]
		[Column]
		public string			Extra_I									{ get; set; }

        [DataMember]
		[Column]
		public string			Extra_II								{ get; set; }

        [DataMember]
		[Column]
		public string			Extra_III								{ get; set; }

        [DataMember]
		[Column]
		public DateTime?		CreationDateTime						{ get; set; }

        [DataMember]
		[Column]
		public DateTime?		LastUpdateDateTime						{ get; set; }

        [DataMember]
		[Column]
		public string			UserCreationAlias						{ get; set; }

        [DataMember]
		[Column]
		public string			UserLastUpdateAlias						{ get; set; }
		#endregion

		#region Metodos

		/// <summary>
		/// Every entry hashes to 0: Equals takes whichever key both sides have, so an entry with an
		/// ID can equal one without it by Code or Name, and no hash of the keys would agree with it.
		/// </summary>
		public override int GetHashCode( )
		{
			return 0;
		}

		public bool Equals(BasicReference pOther)
		{
			return Equals(this, pOther);
		}

		public override bool Equals(object pOther)
		{
			// The as cast yields null for any object that is not an IBasicReference, so such
			// objects compare unequal.
			return Equals(this, pOther as IBasicReference );
		}

		public bool Equals(IBasicReference pOther)
		{
			return Equals(this, pOther);
		}

		public static bool Equals(IBasicReference pA, IBasicReference pB)
		{
			if (pA == null || pB == null)
				return false;			
			// ID decides first: ID 5 against ID 7 is unequal even when both Codes are "X"; ID 5
			// against a null ID with matching Codes is equal.
			if (pA.ID != null && pB.ID != null)
				return pA.ID.Value == pB.ID.Value;
			else if (pA.Code != null && pB.Code != null)
				return pA.Code == pB.Code;
			else if (pA.Name != null && pB.Name != null)
				return pA.Name == pB.Name;
			// Reached when no key is set on both sides, including an instance compared with itself
			// whose ID, Code and Name are all null.
			return false;
		}
		#endregion
	}
}
