/*
 * Writes C# source for one entity class described by an XmlObject. GenerateClass walks the
 * object's members once and appends each member's generated lines to separate StringBuilder
 * regions. It then writes those regions in a fixed order inside a namespace and class header.
 * Custom members whose referenced object is an array get only a list field and a null check. Other
 * members also get a use flag, and only non-custom members get a comparison type.
 */
using System.IO;
using System.Text;

using SELTETEC.Object.XmlRepresenter;

namespace SELTETEC.Object.SolutionGenerator.Services.Core
{
    internal static class EntityGenerator
    {
        /// <summary>
        /// The class name is pstrBaseClassName followed by pobjObject.Name, e.g. "Ent" and "Person"
        /// give EntPerson.
        /// </summary>
        internal static void GenerateClass(TextWriter ptxtWriter, string pstrBaseNamespace, string pstrBaseClassName, XmlObject pobjObject)
        {
            XmlObject objReferencedObject;

            // Each builder holds one region of the class body, so a single pass over the members
            // can feed every region before they are joined at the end.
            StringBuilder strStructuredMembers = new StringBuilder();
            StringBuilder strSimpleMembers = new StringBuilder();
            StringBuilder strUsesMethods = new StringBuilder();
            StringBuilder strUses = new StringBuilder();
            StringBuilder strUsesProperties = new StringBuilder();
            StringBuilder strUsesIsNull = new StringBuilder();
            StringBuilder strComparisonTypes = new StringBuilder();

            strUsesIsNull.AppendLine("#region Properties of IsNull Member");

            strStructuredMembers.Append("\n\t\t");
            strStructuredMembers.AppendLine("#region Member Arrays");

            strSimpleMembers.Append("\n\t\t");
            strSimpleMembers.AppendLine("#region Member Basics");

            strUsesProperties.Append("\n\t\t");
            strUsesProperties.AppendLine("#region Use Member Marks");
            strUses.Append("\n\t\t");
            strUses.AppendLine("#region Properties of Use Marks");

            strUses.Append("\n\t\t");
            strUses.AppendLine("public void EnableUses () { this.SetUses (true); }");
            strUses.Append("\n\t\t");
            strUses.AppendLine("public void DisableUses () { this.SetUses (false); }");
            strUses.Append("\n\t\t");
            // SetUses is left open here. The loop adds one assignment per flagged member, and the
            // brace is closed after the loop.
            strUses.Append("private void SetUses (bool pblnValue)");
            strUses.Append("\n\t\t{\n\t\t\t");

            strComparisonTypes.Append("\n\t\t");
            strComparisonTypes.AppendLine("#region Properties of Comparison Types (no arrays)");

            ptxtWriter.WriteLine("#region Libraries");
            ptxtWriter.WriteLine();

            ptxtWriter.WriteLine("using System;");
            ptxtWriter.WriteLine("using System.Collections.Generic;");

            ptxtWriter.WriteLine();

            ptxtWriter.WriteLine("using SELTETEC.General.Util.General;");
            SolGenerator.AddEntitiesUsings(ref ptxtWriter, pstrBaseNamespace, pobjObject.Members);
            ptxtWriter.WriteLine();

            ptxtWriter.WriteLine("#endregion");

            ptxtWriter.WriteLine();
            ptxtWriter.WriteLine();

            // Base "App" with SetName "Sales" gives namespace App.Sales.Entities.
            ptxtWriter.Write("namespace {0}.{1}.Entities", pstrBaseNamespace, pobjObject.SetName);

            ptxtWriter.Write("\n{\n\t");
            ptxtWriter.Write("public class {0}{1}", pstrBaseClassName, pobjObject.Name);
            ptxtWriter.Write("\n\t{\n\t\t");

            strSimpleMembers.Append("\n\t\t");
            // The ID field always comes first among basic members, and its type is converted from
            // IDType rather than taken from a member.
            strSimpleMembers.AppendFormat("public {0} ID;", SolGenerator.GetDotNETType(pobjObject.IDType));
            strSimpleMembers.AppendLine();

            foreach (XmlMember objMember in pobjObject.Members)
            {
                // Every member gets this property, e.g. for Age: public bool IsNull_Age { get {
                // return (this.Age == null); } }.
                strUsesIsNull.Append("\n\t\t");
                strUsesIsNull.AppendFormat("public bool IsNull_{0} ", objMember.Name);
                strUsesIsNull.Append("{ get { return (this.");
                strUsesIsNull.Append(objMember.Name);
                strUsesIsNull.Append(" == null); } }");

                if (objMember.IsCustom)
                {
                    objReferencedObject = SolGenerator.GetObjectBy(objMember);
                    // Here a member Tags that refers to an array object of Type Tag becomes public
                    // List<Tag> Tags. The continue skips its basic field, use flag and SetUses
                    // line.
                    if (objReferencedObject.IsArray)
                    {
                        strStructuredMembers.Append("\n\t\t");
                        strStructuredMembers.AppendFormat("public List<{0}> {1};", objReferencedObject.Type, objMember.Name);
                        continue;
                    }
                }
                else
                {
                    // Comparison types default to Equals. Custom non-array members fall through
                    // without one.
                    strComparisonTypes.Append("\n\t\t");
                    strComparisonTypes.AppendFormat("public ComparisonTypes ComparisonType_{0} = ComparisonTypes.Equals;", objMember.Name);
                }

                // Reached by non-custom members and by custom members whose referenced object is
                // not an array.
                strSimpleMembers.Append("\n\t\t");
                strSimpleMembers.AppendFormat("public {0} {1};", objMember.ApplicableDotNETType, objMember.Name);

                strUsesProperties.Append("\n\t\t");
                strUsesProperties.AppendFormat("public bool Use_{0} = true;", objMember.Name);

                strUses.AppendFormat("this.Use_{0} = pblnValue;", objMember.Name);
                strUses.Append("\n\t\t\t");
            }

            // If no member reaches the loop's end, SetUses stays an empty method.
            strUses.Append("\n\t\t}\n");
            strUsesIsNull.AppendLine();

            strUsesIsNull.Append("\n\t\t");
            strUsesIsNull.AppendLine("#endregion");
            strStructuredMembers.AppendLine();
            strStructuredMembers.Append("\n\t\t");
            strStructuredMembers.AppendLine("#endregion");
            strSimpleMembers.AppendLine();
            strSimpleMembers.Append("\n\t\t");
            strSimpleMembers.AppendLine("#endregion");
            strUses.AppendLine();
            strUses.Append("\n\t\t");
            strUses.AppendLine("#endregion");
            strUsesProperties.AppendLine();
            strUsesProperties.Append("\n\t\t");
            strUsesProperties.AppendLine("#endregion");
            strComparisonTypes.AppendLine();
            strComparisonTypes.Append("\n\t\t");
            strComparisonTypes.AppendLine("#endregion");

            // The regions come out in this order whatever the member order was, and members keep
            // their input order within each region.
            ptxtWriter.WriteLine(strUsesIsNull.ToString());
            ptxtWriter.WriteLine(strStructuredMembers.ToString());
            ptxtWriter.WriteLine(strSimpleMembers.ToString());
            ptxtWriter.WriteLine(strUses.ToString());
            ptxtWriter.WriteLine(strUsesProperties.ToString());
            ptxtWriter.WriteLine(strComparisonTypes.ToString());

            ptxtWriter.Write("\n\t}\n");

            ptxtWriter.Write("\n}\n");

            // This closes the caller's writer, so it cannot be written to after this call.
            ptxtWriter.Close();
        }
    }
}
