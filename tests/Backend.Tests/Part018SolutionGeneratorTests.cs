/*
 * Checks two things on SolGenerator: the order of object sets by dependency, and the choice of
 * Mono tools folders.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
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

            // The sets go in as CMS, Seguridad, General and must come out reversed, each after the
            // sets it depends on.
            List<string> order = SolGenerator.SortObjectSetsByDependencies(sets).ConvertAll(s => s.Name);

            Assert.Equal(new[] { "General", "Seguridad", "CMS" }, order);
        }

        [Fact]
        public void MonoOfTheMinimumMajorVersionIsSupported()
        {
            // MonoVersion is static, so it is saved and restored in finally to keep the change
            // from leaking into other tests.
            double minimum = SolGenerator.MonoVersion;
            // With runtime major 4 this sets 4.4, a minor version above the major that must still
            // count as supported.
            SolGenerator.MonoVersion = Environment.Version.Major + 0.4;
            try
            {
                object[] folders = new object[2];
                // The private static method fills its two out parameters through the array that
                // reflection passes in.
                typeof(SolGenerator).GetMethod("GetRuntimeToolsFolders", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, folders);
                Assert.Equal(SolGenerator.MonoBinPath, folders[1]);
            }
            finally
            {
                SolGenerator.MonoVersion = minimum;
            }
        }
    }
}
