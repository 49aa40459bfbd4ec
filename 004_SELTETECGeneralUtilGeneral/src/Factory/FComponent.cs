using System.Text;

namespace SELTETEC.General.Util.General.Factory
{
  /// <summary>
  /// A base node for a composite tree. Obj must be equatable so that nodes can be compared by
  /// value.
  /// </summary>
  public abstract class FComponent<Obj> where Obj : System.IEquatable<Obj>
  {
    /// Instancia del objeto que recibe la validación
    public Obj Object;

    public FComponent<Obj> Parent;

    // The Add method allows you to add a flyweight at some node in the chain.
    public abstract void Add(FComponent<Obj> pobjComponent);
    
    // The Remove method allows you to remove it at any given time.
    public abstract void Remove(FComponent<Obj> pobjComponent);

    public abstract void Display(int pintLevel, ref StringBuilder pstbResult);

    /// <summary>
    /// A node built this way holds default(Obj), which is null for reference types.
    /// </summary>
    public FComponent() : this(default(Obj)) { }
    public FComponent(Obj pobjObject)
    {
      this.Object = pobjObject;
      this.Parent = null;
    }

    /// <summary>
    /// Renders the whole subtree starting at depth 0 through Display.
    /// </summary>
    public override string ToString()
    {
      StringBuilder stbResult = new StringBuilder();
      this.Display(0, ref stbResult);
      return stbResult.ToString();
    }
  }
}
