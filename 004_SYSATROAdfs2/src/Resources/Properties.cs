/*
 * Property bag holding the federation service's settings: identifiers, certificate thresholds,
 * ports, revocation checks, logging, organization and contact details.
 */
using System;
using System.Collections.Generic;
using Microsoft.IdentityServer.PowerShell.Resources;

namespace SYSATRO.Adfs2.Resources
{
    /// <summary>
    /// The federation service's properties (Get-ADFSProperties).
    /// </summary>
    public class Properties
    {
        public List<Uri> AcceptableIdentifiers { get; set; }
        public string AddProxyAuthorizationRules { get; set; }
        public string ArtifactDbConnection { get; set; }
        public List<Uri> AuthenticationContextOrder { get; set; }
        public bool AutoCertificateRollover { get; set; }
        public int CertificateCriticalThreshold { get; set; }
        public int CertificateDuration { get; set; }
        public int CertificateGenerationThreshold { get; set; }
        public int CertificatePromotionThreshold { get; set; }
        public int CertificateRolloverInterval { get; set; }
        public int CertificateThresholdMinutesMultiplier { get; set; }
        /// <summary>
        /// ContactPerson and Organization are the types imported from
        /// Microsoft.IdentityServer.PowerShell.Resources.
        /// </summary>
        public ContactPerson ContactPerson { get; set; }
        public string EncryptionCertRevocationCheck { get; set; }
        public string ExtendedProtectionTokenCheck { get; set; }
        public string FederationPassiveAddress { get; set; }
        public string HostName { get; set; }
        public int HttpPort { get; set; }
        public int HttpsPort { get; set; }
        public Uri Identifier { get; set; }
        public List<string> LogLevel { get; set; }
        public int MonitoringInterval { get; set; }
        public int NetTcpPort { get; set; }
        public bool NtlmOnlySupportedClientAtProxy { get; set; }
        public Organization OrganizationInfo { get; set; }
        /// <summary>
        /// The bool? properties also allow null in addition to true and false, while the plain bool
        /// settings always hold a value.
        /// </summary>
        public bool? PreventTokenReplays { get; set; }
        public int ProxyTrustTokenLifetime { get; set; }
        public bool? RequireSignedSamlRequests { get; set; }
        public int SamlMessageDeliveryWindow { get; set; }
        public string SigningCertRevocationCheck { get; set; }
        public bool? SignSamlAuthnRequests { get; set; }
        public int SsoLifetime { get; set; }
    }
}
