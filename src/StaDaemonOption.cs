/*
 * Holds the daemon's settings: whether it runs in desktop mode and the options passed to the
 * service. Clone gives a deep copy, because the private copy constructor also clones the
 * StaServiceOption, so changing the copy leaves the original untouched.
 */
using System;

namespace Agilent.B1500.StaDaemon
{
    /// <summary>
    /// Summary description for StaDaemonOption
    /// </summary>
    public class StaDaemonOption : ICloneable
    {
        private bool desktop;
        private StaServiceOption staServiceOption;
        
        public StaDaemonOption()
        {
            this.desktop = false;
            this.staServiceOption = new StaServiceOption();
        }
        
        private StaDaemonOption( StaDaemonOption x )
        {
            this.desktop = x.desktop;
            // Cloning the nested option keeps the copy from sharing it with the source.
            this.staServiceOption = (StaServiceOption) x.staServiceOption.Clone();
        }
        
        public bool Desktop
        {
            get
            {
                return desktop;
            }
            set
            {
                desktop = value;
            }
        }
        
        public StaServiceOption StaServiceOption
        {
            get
            {
                return staServiceOption;
            }
            set
            {
                // A null value is replaced by a default instance, so the getter never returns
                // null.
                staServiceOption = ( value==null ) ? new StaServiceOption() : value;
            }
        }
        
        // implement System.ICloneable
        public object Clone()
        {
            return new StaDaemonOption( this );
        }
    }
}
