/*
 * Directory user that adds SAMAccountName and PrimarySMTPAddress to the inherited base fields.
 */
namespace SYSATRO.ADToolBox
{
    public class User: ADBaseObject
    {
        public string SAMAccountName { get; set; }

        public string PrimarySMTPAddress { get; set; }
       
    
    }
}
