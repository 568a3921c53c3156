using System.Linq;
using SVD.Extensions;
using Xunit;

namespace Tests
{
    public class PluginTests
    {
        [Fact]
        public void ExtensionManagerOffersEveryExportedExtensionOnce()
        {
            var manager = new ExtensionManager();
            var exported = typeof(SelriRex.DynamicXml).Assembly.GetTypes()
                .Where(t => t.GetCustomAttributesData().Any(a => a.AttributeType.Name == "ExportAttribute"))
                .Select(t => t.FullName).OrderBy(n => n).ToList();
            var offered = manager.Extensions.ToList();

            Assert.Equal(34, exported.Count);
            Assert.Equal(exported, offered.Select(e => e.GetType().FullName).OrderBy(n => n));
            Assert.Equal(offered.Count, offered.Select(e => e.UID).Distinct().Count());
            Assert.IsType<SVD.Exensions.YouTube>(manager.ExtensionsThatCanHandle("www.youtube.com").Single());
        }

        [Fact]
        public void DynamicXmlReadsAttributesChildTextAndNestedElements()
        {
            dynamic xml = SelriRex.DynamicXml.Parse("<config version=\"2\"><file>http://m/a.mp4</file><image><src>i.jpg</src></image></config>");
            Assert.Equal("http://m/a.mp4", (string)xml.file);
            Assert.Equal("2", (string)xml.version);
            Assert.Equal("i.jpg", (string)xml.image.src);
        }
    }
}
