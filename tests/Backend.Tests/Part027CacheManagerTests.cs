/*
 * Checks the shared site's Default.aspx from two cookie sessions: the cached first-visit time must
 * be the same for every request, while the page count belongs to each session.
 */
using System.Net;
using System.Text.RegularExpressions;
using Xunit;

namespace Backend.Tests
{
    /// <summary>
    /// Sharing the collection keeps these tests from running in parallel with others that use the
    /// same site.
    /// </summary>
    [Collection("Part020Site")]
    public class Part027CacheManagerTests
    {
        // Default.aspx of 020's site adds the first visit's time with CacheManager.Add and reads it back with Get.
        [Fact]
        public void CacheManagerKeepsOneValueForEveryRequest()
        {
            string pattern = "First visit: (.+?)\\. Your pages: (\\d+)";
            // Each cookie container acts as a separate browser session.
            CookieContainer first = new CookieContainer(), second = new CookieContainer();
            Match one = Regex.Match(Part020Site.Get("Default.aspx", first).Text, pattern);
            Match two = Regex.Match(Part020Site.Get("Default.aspx", second).Text, pattern);
            Match three = Regex.Match(Part020Site.Get("Default.aspx", first).Text, pattern);
            Assert.True(one.Success);
            Assert.Equal(one.Groups[1].Value, two.Groups[1].Value);
            Assert.Equal(one.Groups[1].Value, three.Groups[1].Value);
            // The first session's second visit makes its count 2.
            Assert.Equal("2", three.Groups[2].Value);
        }
    }
}
