/*
 * Lists XML object transformations; DeleteTables is the only member and has value zero.
 */
namespace SELTETEC.Object.Services.Manager {
	public enum XmlObjectTransformations {
		DeleteTables
	};
}
