/*
 * A tree node that holds one object and a list of child components, built with Add and Remove,
 * which keep each child's Parent pointing back to this node. Search and CustomSearch walk the tree
 * depth-first, checking a node before its children, and stop at the first composite whose object
 * matches. Display writes the same tree as an indented text outline.
 */
using System.Collections.Generic;
using System.Text;

namespace SELTETEC.General.Util.General.Factory
{
    public class FComposite<Obj> : FComponent<Obj> where Obj : System.IEquatable<Obj>
    {
        #region Declaración de Propiedades

        /// <summary>
        /// Components added straight to this list do not get the Parent link that Add sets.
        /// </summary>
        public List<FComponent<Obj>> Children;

        #endregion

        #region Constructores

        public FComposite()
        {
            Children = new List<FComponent<Obj>>();
        }

        public FComposite(Obj pobjObject)
            : base(pobjObject)
        {
            Children = new List<FComponent<Obj>>();
        }

        #endregion

        #region Métodos Sobrescritos

        public override void Add(FComponent<Obj> pobjComponent)
        {
            pobjComponent.Parent = this;

            Children.Add(pobjComponent);
        }

        public override void Remove(FComponent<Obj> pobjComponent)
        {
            pobjComponent.Parent = null;

            Children.Remove(pobjComponent);
        }

        #endregion

        #region Métodos de Búsqueda

        /// <summary>
        /// On a miss this returns false and leaves pobjComposite as it was.
        /// </summary>
        public bool Search(Obj pobjObject, ref FComposite<Obj> pobjComposite)
        {
            // A node with a null object never matches, but its children are still searched.
            if (Object != null && Object.Equals(pobjObject))
            {
                pobjComposite = this;
                return true;
            }

            foreach (var objComponent in Children)
            {
                // Only composites can be returned through pobjComposite, so leaves are passed over.
                var objComp = objComponent as FComposite<Obj>;

                if (objComp != null && objComp.Search(pobjObject, ref pobjComposite))
                    return true;
            }

            return false;
        }

        public bool CustomSearch(ref FComposite<Obj> pobjComposite, CustomComparator pdelComparator)
        {
            if (Object != null && pdelComparator(Object))
            {
                pobjComposite = this;
                return true;
            }

            foreach (var objComponent in Children)
            {
                var objComp = objComponent as FComposite<Obj>;

                if (objComp != null && objComp.CustomSearch(ref pobjComposite, pdelComparator))
                    return true;
            }

            return false;
        }

        #endregion

        #region Métodos Públicos

        /// <summary>
        /// Receives a node's non-null object and returns true when that node should be the result.
        /// </summary>
        public delegate bool CustomComparator(Obj pobjObject);

        public override void Display(int pintLevel, ref StringBuilder pstbResult)
        {
            if (Object != null)
            {
                // Each level adds two dashes. For example, a root at level 0 prints " A", and its
                // child prints "-- B".
                pstbResult.AppendFormat("{0} {1}\n", new string('-', pintLevel), Object);
            }

            foreach (FComponent<Obj> Component in Children)
            {
                Component.Display(pintLevel + 2, ref pstbResult);
            }
        }

        #endregion
    }
}
