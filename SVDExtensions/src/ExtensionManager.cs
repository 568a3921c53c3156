using System;
using System.Reflection;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.IO;

namespace SVD.Extensions {
  /// <summary>
  /// Handles user defined extensions
  /// </summary>
  public class ExtensionManager {

    /// <summary>
    /// The MEF container that holds a collection 
    /// of enabled extensions
    /// </summary>
    [ImportMany(typeof(IExtensionContract))]
    private IEnumerable<IExtensionContract> extensions;

    /// <summary>
    /// Property returning the enabled extensions as a 
    /// strongly typed <see cref="IExtensionContract"/> collection.
    /// </summary>
    public IEnumerable<IExtensionContract> Extensions {
      get {
        // The query is deferred, so each enumeration re-reads ExtensionStatus and reflects status
        // changes made after construction.
        return from e in this.extensions where e.ExtensionStatus == ExtensionStatus.ENABLED select e;
      }
    }

    /// <summary>
    /// Returns all enabled extension handlers that can handle a 
    /// specified data Domain.
    /// </summary>
    public IEnumerable<IExtensionContract> ExtensionsThatCanHandle(string domain) {
      // Builds on Extensions, so only enabled extensions are tested against the domain.
      return from e in this.Extensions where e.Domains.Contains(domain) select e;
    }

    /// <summary>
    /// Constructor that loads the MEF catalog through
    /// the ComposeParts method.
    /// </summary>
    public ExtensionManager() {
      try {
        AggregateCatalog aggregateCatalog = new AggregateCatalog();
        // Scans the folder holding this assembly rather than the working directory, so discovery
        // does not depend on where the process was started.
        aggregateCatalog.Catalogs.Add(new DirectoryCatalog(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)));

        var container = new CompositionContainer(aggregateCatalog);
        // Fills the ImportMany field with every exported IExtensionContract found in the catalog.
        container.ComposeParts(this);
      }
      catch (Exception) {
        throw;
      }
    }
  }
}
