/*
 * Marks a property or field, at most one per member, with its position as a column plus optional
 * length, pattern, date, type and key settings. Instances sort by ColumnOrder through CompareTo.
 */
namespace SELTETEC.General.Text {
    using System;
    using System.Reflection;

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple=false)]
    public class ColumnAttribute : Attribute, IComparable<ColumnAttribute> {
        /// <summary>
        /// Delegates to the two-argument constructor, so Name starts as an empty string rather than
        /// null.
        /// </summary>
        public ColumnAttribute(int pColumnOrder)
            : this(pColumnOrder, String.Empty) {
        }

        public ColumnAttribute(int pColumnOrder, string pName) {
            this.ColumnOrder = pColumnOrder;
            this.Name = pName;
        }

        public int ColumnOrder {
            get;
            set;
        }

        public int? MaxLength {
            get;
            set;
        }

        public int? MinLength {
            get;
            set;
        }

        public String RegularExpression {
            get;
            set;
        }

        public String Name {
            get;
            set;
        }

        public String DateFormat {
            get;
            set;
        }

        public bool IsBool {
            get;
            set;
        }

        public bool IsInt {
            get;
            set;
        }

        public bool IsPK {
            get;
            set;
        }

        /// <summary>
        /// Public field with no initializer, so it stays null until some caller assigns it.
        /// </summary>
        public PropertyInfo SeteableProperty;

        #region IComparable Members

        public int CompareTo(ColumnAttribute pOther) {
            // A null other counts as equal, returning 0 instead of ordering before or after.
            if (pOther == null) { return 0; }

            // Orders ascending by ColumnOrder; for example, 2 against 5 gives a negative result,
            // so column 2 sorts first.
            return this.ColumnOrder.CompareTo(pOther.ColumnOrder);
        }

        #endregion
    }
}
