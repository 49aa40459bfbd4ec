using System;
using System.Runtime.Serialization;
using System.Collections.Generic;
using System.Text;

namespace SELTETEC.General.Entity
{
    /// <summary>
    /// Elemtos arbol padre-hijo
    /// </summary>
    [Serializable]
    [DataContract]
    public class LeafTreeItem<O>
        where O : IEquatable<O>
    {
        /// <summary>
        /// Contenido del elemento de arbol
        /// </summary>
        public O Content;
        /// <summary>
        /// Listado de Elementos Hijos del elemento del árbol
        /// </summary>
        public List<LeafTreeItem<O>> Children;

        /// <summary>
        /// Número de Elementos Hijos en todo el arbol
        /// </summary>
        public int AllChildrenCount
        {
            // Counts every descendant but not this node. For example, two children, one with three
            // children of its own, give 5. The null check covers instances built by the private
            // constructor.
            get
            {
                int res = 0;
                if (this.Children != null)
                {
                    foreach (LeafTreeItem<O> child in this.Children)
                    {
                        res += 1 + child.AllChildrenCount;
                    }
                }
                return res;
            }
        }

        /// <summary>
        /// Inicializa una instancia de la clase <see cref="LeafTreeItem&lt;O&gt;"/>.
        /// </summary>
        private LeafTreeItem()
        {

        }

        /// <summary>
        /// Inicializa una instancia de la clase <see cref="LeafTreeItem&lt;O&gt;"/>.
        /// </summary>
        /// <param name="pContent">Content element</param>
        public LeafTreeItem(O pContent)
        {
            this.Content = pContent;
            this.Children = new List<LeafTreeItem<O>>();
        }

        /// <summary>
        /// Obtiene el listado de todos los hijos
        /// </summary>
        /// <returns></returns>
        public List<O> GetAllChildren()
        {
            List<O> res = new List<O>();
            if (this.Children == null || this.Children.Count == 0)
            {
                return res;
            }

            // Order is post-order: each child's descendants come before the child itself.
            this.AddChildren(ref res);
            return res;
        }

        private void AddChildren(ref List<O> results)
        {
            foreach (LeafTreeItem<O> item in this.Children)
            {
                item.AddChildren(ref results);
                results.Add(item.Content);
            }
        }

        /// <summary>
        /// Muestra la estructura
        /// </summary>
        /// <param name="pintLevel"></param>
        /// <param name="pstbResult"></param>
        public void Display(int pintLevel, ref StringBuilder pstbResult)
        {
            if (object.ReferenceEquals(this.Content, null))
                return;
            // Writes this node with pintLevel dashes as indentation, then its children two dashes
            // deeper.
            pstbResult.AppendFormat("{0} {1}\n", new string('-', pintLevel), this.Content);
            foreach (LeafTreeItem<O> item in this.Children)
                item.Display(pintLevel + 2, ref pstbResult);
        }

        /// <summary>
        /// Adiciona un Elemento como hijo en el elemento padre
        /// </summary>
        public void Add(O pObject)
        {
            this.Children.Add(new LeafTreeItem<O>(pObject));
        }

        /// <summary>
        /// Remueve/Elimina un hijo del elemento padre
        /// </summary>
        public void Remove(O pObject)
        {
            // Only the first direct child with equal content is removed, together with its whole
            // subtree.
            int index = this.Children.FindIndex(c => EqualityComparer<O>.Default.Equals(c.Content, pObject));
            if (index >= 0)
                this.Children.RemoveAt(index);
        }
    }
}
