/*
 * Common base for directory objects: a distinguished name plus a string-keyed attribute
 * dictionary.
 */
using System;
using System.Collections.Generic;

namespace SYSATRO.ADToolBox
{
    public class ADBaseObject
    {
        public string DistinguishedName { get; set; }
        public Dictionary<string, Object> Attributes { get; set; }
    }
}
