/*
 * Checks what ExtensionManager composes: each exported extension type is offered once with
 * distinct UIDs, and there is one handler for YouTube's host. It also checks that a constructor
 * exception in a part surfaces as CompositionException from the manager's constructor. A last test
 * checks that DynamicXml exposes attributes, child text and nested elements as dynamic members.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using SVD.Extensions;
using Xunit;

namespace Tests
{
    /// <summary>
    /// A plug-in part in the scanned folder that fails to load while Fail is set on the composing
    /// thread; otherwise it is disabled, so no list offers it.
    /// </summary>
    [Export(typeof(IExtensionContract))]
    public class FailingExtension : SVD.Exensions.Bofunk, IExtensionContract
    {
        /// <summary>
        /// The flag is thread-static, so only constructors running on the thread that set it see it
        /// as true, and composition on other threads builds the part normally.
        /// </summary>
        [ThreadStatic]
        internal static bool Fail;

        public FailingExtension()
        {
            if (Fail)
                throw new InvalidOperationException("The plug-in fails to load.");
        }

        public new ExtensionStatus ExtensionStatus { get { return ExtensionStatus.DISABLED; } }
    }

    public class PluginTests
    {
        [Fact]
        public void ExtensionManagerOffersEveryExportedExtensionOnce()
        {
            var manager = new ExtensionManager();
            // GetCustomAttributesData matches the attribute by its type name without constructing
            // it, and sorting lines these names up with the sorted names of the offered
            // extensions.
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
        public void APartThatFailsToLoadFailsTheManager()
        {
            // The finally clears the flag, so a later test that reuses this thread composes
            // normally.
            FailingExtension.Fail = true;
            try
            {
                Assert.Throws<CompositionException>(() => new ExtensionManager());
            }
            finally
            {
                FailingExtension.Fail = false;
            }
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
