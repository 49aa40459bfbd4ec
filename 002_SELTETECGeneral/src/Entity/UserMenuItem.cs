using System;
using System.Runtime.Serialization;

namespace SELTETEC.General.Entity
{
    /// <summary>
    /// 角色菜单关系
    /// </summary>
    [Serializable]
    [DataContract]
    public class UserMenuItem : BasicReference, IEquatable<UserMenuItem>
    {
        
        /// <summary>
        /// URL
        /// </summary>
        [DataMember]
        public string URL { get; set; }

        /// <summary>
        /// 父节点
        /// </summary>
        [DataMember]
        public UserMenuItem Parent { get; set; }

        /// <summary>
        /// 权限
        /// </summary>
        [DataMember]
        public BasicReference Application { get; set; }

        /// <summary>
        /// Has no DataMember, so the data contract serializer leaves it out and it comes back
        /// false.
        /// </summary>
        public bool calMarked { get; set; }

        public int? ParentID 
        {
            get { return Parent == null ? new int?() : Parent.ID; }
        }

        public string ParentCode 
        {
            get { return Parent == null ? null : Parent.Code; }
        }

        public int? ApplicationID
        {
            get { return Application == null ? new int?() : Application.ID; }
        }

        public string ApplicationCode
        {
            get { return Application == null ? null : Application.Code; }
        }

        /// <summary>
        /// Hashes on ID first, then Code, in the order Equals checks them; entries with neither
        /// hash to 0.
        /// </summary>
        public override int GetHashCode()
        {
            if (this.ID != null)
            {
                return this.ID.GetHashCode();
            }
            else if (this.Code != null)
            {
                return this.Code.GetHashCode();
            }
            else
            {
                return 0;
            }
        }

        public override bool Equals(object pObj)
        {
            return pObj is UserMenuItem && Equals(pObj as UserMenuItem);
        }

        public bool Equals(UserMenuItem pOther)
        {
            if (pOther == null)
            {
                return false;
            }
            // Once either entry has an ID, only IDs decide, so entries sharing a Code but holding
            // different IDs, or an ID on one side only, are unequal.
            if (this.ID.HasValue || pOther.ID.HasValue)
            {
                return pOther.ID == this.ID;
            }
            else
            {
                // With no ID on either side, entries match by Code only; an entry whose Code is
                // also null equals no entry, not even itself.
                return this.Code != null && pOther.Code == this.Code;
            }
        }
    }
}
