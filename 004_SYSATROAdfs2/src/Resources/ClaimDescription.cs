using System;

namespace SYSATRO.Adfs2.Resources
{
    /// <summary>
    /// A claim description of the federation service.
    /// </summary>
    public class ClaimDescription
    {
        public Uri ClaimType { get; set; }
        public bool IsAccepted { get; set; }
        public bool IsOffered { get; set; }
        public bool IsRequired { get; set; }
        public string Name { get; set; }
        public string Notes { get; set; }
    }
}
