// Stand-in for the object types of the AD FS snap-in (Microsoft.IdentityServer.PowerShell.Resources):
// the properties that PropetiesMapper and PsAdfs2 read and write.
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Security.Cryptography.X509Certificates;

namespace Microsoft.IdentityServer.PowerShell.Resources
{
    public class ClaimDescription
    {
        public string ClaimType { get; set; }
        public bool IsAccepted { get; set; }
        public bool IsOffered { get; set; }
        public bool IsRequired { get; set; }
        public string Name { get; set; }
        public string Notes { get; set; }
    }

    public class SamlEndpoint
    {
        public SamlEndpoint()
        {
        }

        internal SamlEndpoint(string protocol, Uri location, Uri responseLocation, string binding, bool isDefault, int index)
        {
            Protocol = protocol;
            Location = location;
            ResponseLocation = responseLocation;
            Binding = binding;
            IsDefault = isDefault;
            Index = index;
        }

        public string Binding { get; set; }
        public Uri BindingUri { get; set; }
        public int Index { get; set; }
        public bool IsDefault { get; set; }
        public Uri Location { get; set; }
        public string Protocol { get; set; }
        public Uri ResponseLocation { get; set; }
    }

    public class ContactPerson
    {
        public string Company { get; set; }
        public string GivenName { get; set; }
        public string Surname { get; set; }
        public string[] EmailAddresses { get; set; }
    }

    public class Organization
    {
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public Uri OrganizationUrl { get; set; }
    }

    public class AttributeStore
    {
        public string Name { get; set; }
        public string StoreType { get; set; }
        public string TypeQualifiedName { get; set; }
        public Hashtable Configuration { get; set; }
    }

    public class ClaimsProviderTrust
    {
        public string Name { get; set; }
        public string Identifier { get; set; }
        public bool Enabled { get; set; }
        public string AcceptanceTransformRules { get; set; }
        public string AcceptanceTransformRulesFile { get; set; }
        public bool AllowCreate { get; set; }
        public bool AutoUpdateEnabled { get; set; }
        public ClaimDescription[] ClaimsOffered { get; set; }
        public X509Certificate2 EncryptionCertificate { get; set; }
        public Uri MetadataUrl { get; set; }
        public bool MonitoringEnabled { get; set; }
        public string Notes { get; set; }
        public string ProtocolProfile { get; set; }
        public Uri RequiredNameIdFormat { get; set; }
        public bool RequiresEncryptedNameId { get; set; }
        public bool RequireSignedSamlRequests { get; set; }
        public int SamlAuthenticationRequestIndex { get; set; }
        public string SamlAuthenticationRequestParameters { get; set; }
        public string SamlAuthenticationRequestProtocolBinding { get; set; }
        public SamlEndpoint[] SamlEndpoints { get; set; }
        public string SignatureAlgorithm { get; set; }
        public string SigningCertificateRevocationCheck { get; set; }
        public ReadOnlyCollection<X509Certificate2> TokenSigningCertificates { get; set; }
        public Uri WSFedEndpoint { get; set; }
    }

    public class RelyingPartyTrust
    {
        public string Name { get; set; }
        public ReadOnlyCollection<string> Identifier { get; set; }
        public bool Enabled { get; set; }
        public bool AutoUpdateEnabled { get; set; }
        public ClaimDescription[] ClaimsAccepted { get; set; }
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
        public ReadOnlyCollection<X509Certificate2> RequestSigningCertificate { get; set; }
        public bool RequiresEncryptedNameId { get; set; }
        public bool RequireSignedSamlRequests { get; set; }
        public SamlEndpoint[] SamlEndpoints { get; set; }
        public string SamlResponseSignature { get; set; }
        public string SignatureAlgorithm { get; set; }
        public string SigningCertificateRevocationCheck { get; set; }
        public int TokenLifetime { get; set; }
        public Uri WSFedEndpoint { get; set; }
    }

    /// <summary>
    /// What Get-ADFSProperties returns: the federation service's settings.
    /// </summary>
    public class ServiceProperties
    {
        public Uri[] AcceptableIdentifiers { get; set; }
        public string AddProxyAuthorizationRules { get; set; }
        public string ArtifactDbConnection { get; set; }
        public Uri[] AuthenticationContextOrder { get; set; }
        public bool AutoCertificateRollover { get; set; }
        public int CertificateCriticalThreshold { get; set; }
        public int CertificateDuration { get; set; }
        public int CertificateGenerationThreshold { get; set; }
        public int CertificatePromotionThreshold { get; set; }
        public int CertificateRolloverInterval { get; set; }
        public int CertificateThresholdMinutesMultiplier { get; set; }
        public ContactPerson ContactPerson { get; set; }
        public string EncryptionCertRevocationCheck { get; set; }
        public string ExtendedProtectionTokenCheck { get; set; }
        public string FederationPassiveAddress { get; set; }
        public string HostName { get; set; }
        public int HttpPort { get; set; }
        public int HttpsPort { get; set; }
        public string Identifier { get; set; }
        public string[] LogLevel { get; set; }
        public int MonitoringInterval { get; set; }
        public int NetTcpPort { get; set; }
        public bool NtlmOnlySupportedClientAtProxy { get; set; }
        public Organization OrganizationInfo { get; set; }
        public bool PreventTokenReplays { get; set; }
        public int ProxyTrustTokenLifetime { get; set; }
        public bool RequireSignedSamlRequests { get; set; }
        public int SamlMessageDeliveryWindow { get; set; }
        public string SigningCertRevocationCheck { get; set; }
        public bool SignSamlAuthnRequests { get; set; }
        public int SsoLifetime { get; set; }
    }
}
