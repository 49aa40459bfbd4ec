using System;
using System.Text;

namespace SELTETEC.General.Util.General.Factory
{
  /// <summary>
  /// A terminal node: it holds one object and rejects children.
  /// </summary>
  public class FLeaf<Obj> : FComponent<Obj> where Obj : System.IEquatable<Obj>
  {
    public delegate bool CustomComparator(Obj pobjObject);

    public FLeaf( Obj pobjObject ) : base( pobjObject ) { }

    // A leaf can't have any children.  Should a client attempt to add something to a leaf, we will simply throw
    public override void Add( FComponent<Obj> pobjComponent )
    {
      // Adding or removing on a leaf always throws, so callers must know a node's kind before
      // changing it.
      throw new NotImplementedException( "No se puede adicionar una hoja" );
    }

    // A leaf can't have any children. Should a client attempt to remove something from a leaf, we will simply throw
    public override void Remove( FComponent<Obj> pobjComponent )
    {
      throw new NotImplementedException( "No se puede eliminar una hoja" );
    }

    public override void Display( int pintLevel, ref StringBuilder pstbResult )
    {
      // A leaf holding null prints nothing. Otherwise it prints one dash per level, so level 2
      // gives "-- value".
      if (this.Object != null)
      {
        pstbResult.AppendFormat("{0} {1}\n", new string('-', pintLevel), this.Object);
      }
    }
  }
}
