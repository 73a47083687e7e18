/*
 * Adds OUName to the inherited distinguished name and attribute dictionary.
 */
namespace SYSATRO.ADToolBox
{
    public class OU: ADBaseObject
    {
        public string OUName { get; set; }
    }
}
