/*
 * Loads each page through a real request, checks that the shared navigation is present, then
 * requests every script, stylesheet and image the HTML names to be sure each one is served.
 */
using System.Net;
using System.Text.RegularExpressions;

namespace DraroLio.Tests
{
    public class PagesTests : IDisposable
    {
        private readonly TestApp _app = new();

        public void Dispose() => _app.Dispose();

        [Theory]
        [InlineData("/Orderpad")]
        [InlineData("/GoodsIn")]
        public async Task PageComesThroughTheLayoutAndEveryFileItNamesIsServed(string path)
        {
            var client = _app.CreateClient();
            var html = await client.GetStringAsync(path);

            Assert.Contains("<li id=\"liOrderpad\">", html);
            Assert.Contains("<li id=\"liGoodsIn\">", html);
            // Picks src or href values ending in .js, .css or .png, with or without quotes or a
            // query string; HtmlDecode turns "&amp;" in a query back into "&".
            var files = Regex.Matches(html, "(?:src|href)=\"?([^\"\\s>]+\\.(?:js|css|png)[^\"\\s>]*)")
                .Select(m => WebUtility.HtmlDecode(m.Groups[1].Value)).ToList();
            Assert.Contains(files, f => f == "/js/jquery.dataTables.min.js");
            foreach (var file in files)
            {
                // Relative names resolve against the page's own URL, as a browser would.
                var response = await client.GetAsync(new Uri(new Uri(client.BaseAddress, path), file));
                Assert.True(response.StatusCode == HttpStatusCode.OK, $"{file}: {response.StatusCode}");
            }
        }
    }
}
