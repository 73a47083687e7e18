using System.Collections;

namespace SYSATRO.Adfs2.Resources
{
    /// <summary>
    /// An attribute store of the federation service.
    /// </summary>
    public class AttributeStore
    {
        public string Name { get; set; }
        public string StoreType { get; set; }
        public string TypeQualifiedName { get; set; }
        public Hashtable Configuration { get; set; }
    }
}
