/*
 * Directory group that adds Name to the inherited distinguished name and attributes.
 */
namespace SYSATRO.ADToolBox
{
    public class Group: ADBaseObject
    {
        public string Name { get; set; }

      
    }
}
