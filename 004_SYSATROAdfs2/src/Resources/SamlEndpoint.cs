using System;

namespace SYSATRO.Adfs2.Resources
{
    /// <summary>
    /// A SAML protocol endpoint of a trust.
    /// </summary>
    public class SamlEndpoint
    {
        public string Binding { get; set; }
        public Uri BindingUri { get; set; }
        public int Index { get; set; }
        public bool IsDefault { get; set; }
        public Uri Location { get; set; }
        public string Protocol { get; set; }
        public Uri ResponseLocation { get; set; }
    }
}
