/*
 * Abstract base that gives each derived claim a readable and writable Guid identifier.
 */
using System;

namespace SYSATRO.AdfsGroupClaimImport
{
    public abstract class AdfsClaimBase
    {
        private Guid guid;
        public Guid Guid { get => guid; set => guid = value; }

        /// <summary>
        /// Protected, so only subclasses can call it.
        /// </summary>
        protected AdfsClaimBase()
        {
        }
    }
}
