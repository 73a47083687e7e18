// Stand-in for ADSI's COM interop assembly ActiveDs: only the declarations that LDAPHelper names,
// so it compiles. There is no COM here, and Mono's DirectoryEntry.NativeObject throws before
// these are reached.
namespace ActiveDs
{
    public enum ADS_SECURITY_INFO_ENUM
    {
        ADS_SECURITY_INFO_OWNER = 0x1,
        ADS_SECURITY_INFO_GROUP = 0x2,
        ADS_SECURITY_INFO_DACL = 0x4,
        ADS_SECURITY_INFO_SACL = 0x8
    }

    public interface IADsObjectOptions
    {
        object GetOption(int lnOption);
        void SetOption(int lnOption, object vValue);
    }
}
