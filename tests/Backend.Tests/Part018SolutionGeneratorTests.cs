using System.Collections.Generic;
using SELTETEC.Object.SolutionGenerator;
using SELTETEC.Object.XmlRepresenter;
using Xunit;

namespace Backend.Tests
{
    public class Part018SolutionGeneratorTests
    {
        [Fact]
        public void SetsAreGeneratedAfterTheSetsTheyDependOn()
        {
            List<XmlObjectSet> sets = new List<XmlObjectSet>();
            foreach (string set in new[] { "CMS", "Seguridad", "General" })
                sets.Add(new XmlObjectSet(Part015ManagerServiceTests.Definition(set)));

            List<string> order = SolGenerator.SortObjectSetsByDependencies(sets).ConvertAll(s => s.Name);

            Assert.Equal(new[] { "General", "Seguridad", "CMS" }, order);
        }
    }
}
