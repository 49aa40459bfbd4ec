using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Data.Linq;
using System.Data.Linq.Mapping;


namespace SELTETEC.General.Entity
{


    /// <summary>
    /// The Entity which models <c>tbl_TreeBasicReference</c>, the relation between 2 <c>BasicReferences</c>
    /// objects a child with his parent.
    /// </summary>
    [Serializable()]
    [Table(Name = "seltetec_sso.TreeBasicReference")]
    [DataContract()]
    public class TreeBasicReference : IEquatable<TreeBasicReference>
    {
        /// <summary>
        /// The ID correspond to the identification of the reference in the database.
        /// </summary>
        [DataMember()]
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int? ID { get; set; }

        /// <summary>
        /// The ParentBasicReferenceID correspond to the <c>TreeBasicReference</c>
        /// to which this reference is related.
        /// </summary>
        [Column()]
        public int? ParentBasicReferenceID { get; set; }

        /// <summary>
        /// The record <c>BasicReference</c> related to the <c>ParentBasicReferenceID</c>
        /// </summary>
        [Association(Name = "FK_TreeParBasRef_BasRef", Storage = "_ParentBasicReference", IsForeignKey = true, ThisKey = "ParentBasicReferenceID")]
        public BasicReference Parent
        {
            // Reads go through the EntityRef, so LINQ to SQL may load the related BasicReference
            // on first access.
            get { return _ParentBasicReference.Entity; }
            set { _ParentBasicReference.Entity = value; }
        }

        /// <summary>
        /// The BasicReferenceID correspond to the the children <c>BasicReference</c>
        /// </summary>
        [Column()]
        public int? BasicReferenceID { get; set; }

        /// <summary>
        /// The record <c>BasicReference</c> related to the <c>BasicReferenceID</c>
        /// </summary>
        [Association(Name = "FK_TreeBasRef_BasRef", Storage = "_BasicReference", IsForeignKey = true, ThisKey = "BasicReferenceID")]
        public BasicReference Child
        {
            get { return _BasicReference.Entity; }
            set { _BasicReference.Entity = value; }
        }

        /// <summary>
        /// This property is used only by the TreeBasicRef
        /// </summary>
        [DataMember()]
        [Column()]
        public string Value { get; set; }

        /// <summary>
        /// Allows to make comparations.
        /// Is used for example in the methods: <c>IEnumerable&lt;T&gt;.Contains(T, IEqualityComparer&lt;T&gt;)</c> or 
        /// <c>Enumerable.SequenceEqual&lt;T&gt;(IEnumerable&lt;T&gt;, IEnumerable&lt; T &gt;, IEqualityComparer&lt;T&gt;)</c>) or 
        /// <c>Enumerable.ToDictionary &lt; TSource, TKey &gt;(this IEnumerable &lt; TSource &gt;, Func&lt; TSource, TKey &gt;, IEqualityComparer &lt; TKey &gt;)</c>.
        /// </summary>
        /// <param name="pOther">The object to compare to this object.</param>
        /// <returns><c>True</c> If both objects are considered equals; otherwise <c>False</c>.</returns>
        public bool Equals(TreeBasicReference pOther)
        {
            bool isEquals = false;

            if (pOther == null)
            {
                return false;
            }

            // When both sides have a database ID, only the IDs are compared and every other field
            // is ignored.
            if (this.ID != null && pOther.ID != null)
            {
                return this.ID == pOther.ID;
            }

            // Without both IDs, equality depends on the parents, using BasicReference.Equals. If
            // either Parent is null the result stays false.
            if (this.Parent != null && pOther.Parent != null)
            {
                isEquals = this.Parent.Equals(pOther.Parent);

                // With no child on either side, equal parents are enough.
                if (this.Child == null && pOther.Child == null)
                {
                    return isEquals;
                }

                // When both children are set, they must match as well as the parents.
                if (this.Child != null && pOther.Child != null)
                {
                    isEquals &= this.Child.Equals(pOther.Child);
                }
            }

            return isEquals;
        }

        /// <summary>
        /// These fields are the Storage targets named in the Association attributes, so renaming
        /// them breaks the mapping. Only ID and Value are DataMembers, so data contract
        /// serialization carries neither the foreign key IDs nor the Parent and Child references.
        /// </summary>
        private EntityRef<BasicReference> _ParentBasicReference = default(EntityRef<BasicReference>);
        private EntityRef<BasicReference> _BasicReference = default(EntityRef<BasicReference>);

    }












}
