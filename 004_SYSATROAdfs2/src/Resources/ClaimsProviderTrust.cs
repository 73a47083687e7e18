/*
 * Property bag describing an ADFS claims provider trust. It keeps the trust's name, identifiers,
 * acceptance rules, endpoints, certificates and SAML settings in one object.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;

namespace SYSATRO.Adfs2.Resources
{
    /// <summary>
    /// A claims provider trust. TargetIdentifier names the trust to update when Identifier changes.
    /// </summary>
    public class ClaimsProviderTrust
    {
        /// <summary>
        /// ClaimsOffered and SamlEndpoints start as empty lists, so callers can add to them right
        /// away. TokenSigningCertificates gets no list here and stays null until it is set.
        /// </summary>
        public ClaimsProviderTrust()
        {
            ClaimsOffered = new List<ClaimDescription>();
            SamlEndpoints = new List<SamlEndpoint>();
        }

        public string Name { get; set; }
        public string Identifier { get; set; }
        public string TargetIdentifier { get; set; }
        public bool Enabled { get; set; }
        public string AcceptanceTransformRules { get; set; }
        public string AcceptanceTransformRulesFile { get; set; }
        public bool AllowCreate { get; set; }
        public bool AutoUpdateEnabled { get; set; }
        public List<ClaimDescription> ClaimsOffered { get; set; }
        public X509Certificate2 EncryptionCertificate { get; set; }
        public Uri MetadataUrl { get; set; }
        public bool MonitoringEnabled { get; set; }
        public string Notes { get; set; }
        public string ProtocolProfile { get; set; }
        public Uri RequiredNameIdFormat { get; set; }
        /// <summary>
        /// Nullable flags can also be null, unlike the plain bool settings.
        /// </summary>
        public bool? RequiresEncryptedNameId { get; set; }
        public bool? RequireSignedSamlRequests { get; set; }
        /// <summary>
        /// This is a plain int, so it is 0 unless it is set.
        /// </summary>
        public int SamlAuthenticationRequestIndex { get; set; }
        public string SamlAuthenticationRequestParameters { get; set; }
        public string SamlAuthenticationRequestProtocolBinding { get; set; }
        public List<SamlEndpoint> SamlEndpoints { get; set; }
        public string SignatureAlgorithm { get; set; }
        public string SigningCertificateRevocationCheck { get; set; }
        public List<X509Certificate2> TokenSigningCertificates { get; set; }
        public Uri WSFedEndpoint { get; set; }

        /// <summary>
        /// The same value as SigningCertificateRevocationCheck, under its shorter name.
        /// </summary>
        public string SigningCertRevocationCheck
        {
            get { return SigningCertificateRevocationCheck; }
            set { SigningCertificateRevocationCheck = value; }
        }
    }
}
