/*
 * Holds the settings of one relying party trust as plain get/set properties, with no checks on any
 * value. Only the constructor does any work: it gives ClaimsAccepted and SamlEndpoints empty
 * lists, so callers can add to them at once. Every other reference-type property, including
 * Identifier and RequestSigningCertificate, starts as null, the bools start false and the ints
 * start at zero.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;

namespace SYSATRO.Adfs2.Resources
{
    /// <summary>
    /// A relying party trust; the first Identifier names it when it is updated.
    /// </summary>
    public class RelyingPartyTrust
    {
        public RelyingPartyTrust()
        {
            ClaimsAccepted = new List<ClaimDescription>();
            SamlEndpoints = new List<SamlEndpoint>();
        }

        public string Name { get; set; }
        /// <summary>
        /// Left null by the constructor, so code that reads its first element, as the class summary
        /// describes, needs a non-empty array to have been set first.
        /// </summary>
        public string[] Identifier { get; set; }
        public bool Enabled { get; set; }
        public bool AutoUpdateEnabled { get; set; }
        public List<ClaimDescription> ClaimsAccepted { get; set; }
        public string DelegationAuthorizationRules { get; set; }
        public string DelegationAuthorizationRulesFile { get; set; }
        public bool EncryptClaims { get; set; }
        public X509Certificate2 EncryptionCertificate { get; set; }
        public string EncryptionCertificateRevocationCheck { get; set; }
        public string ImpersonationAuthorizationRules { get; set; }
        public string ImpersonationAuthorizationRulesFile { get; set; }
        public string IssuanceAuthorizationRules { get; set; }
        public string IssuanceAuthorizationRulesFile { get; set; }
        public string IssuanceTransformRules { get; set; }
        public string IssuanceTransformRulesFile { get; set; }
        public Uri MetadataUrl { get; set; }
        public bool MonitoringEnabled { get; set; }
        public int NotBeforeSkew { get; set; }
        public string Notes { get; set; }
        public string ProtocolProfile { get; set; }
        public List<X509Certificate2> RequestSigningCertificate { get; set; }
        /// <summary>
        /// Nullable, unlike the other flags here, so it has three states: true, false, or null when
        /// nothing has set it.
        /// </summary>
        public bool? RequiresEncryptedNameId { get; set; }
        public bool? RequireSignedSamlRequests { get; set; }
        public List<SamlEndpoint> SamlEndpoints { get; set; }
        public string SamlResponseSignature { get; set; }
        public string SignatureAlgorithm { get; set; }
        public string SigningCertificateRevocationCheck { get; set; }
        public int TokenLifetime { get; set; }
        public Uri WSFedEndpoint { get; set; }
    }
}
