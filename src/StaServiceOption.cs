using System;

namespace Agilent.B1500.StaDaemon
{
    /// <summary>
    /// Indicates the StaService option.
    /// </summary>
    public class StaServiceOption : ICloneable
    {
        private LineState lineState;
        private GpibConfiguration gpibConfiguration;
        private DepotLocation depotLocation;
        private ModelInfo modelInfo;
    
        /// <summary>
        /// Default constructor.
        /// </summary>
        /// <remarks>
        /// Creates a <c>StaServiceOption</c> instance
        /// which has the default values.
        /// </remarks>
        public StaServiceOption()
        {
            // A new option starts offline, and each part starts with its own default instance.
            this.lineState = LineState.Offline;
            this.gpibConfiguration = new GpibConfiguration();
            this.depotLocation = new DepotLocation();
            this.modelInfo = new ModelInfo();
        }
        
        /// <summary>
        /// Copy constructor.
        /// </summary>
        /// <param name="x">
        /// the instance to copy.
        /// </param>
        /// <remarks>
        /// This constructor copies members from <c>x</c>
        /// to the new instance.
        /// </remarks>
        private StaServiceOption( StaServiceOption x )
        {
            // Each part is cloned, so the copy shares no mutable state with the source.
            this.lineState = x.lineState;
            this.gpibConfiguration = (GpibConfiguration) x.gpibConfiguration.Clone();
            this.depotLocation = (DepotLocation) x.depotLocation.Clone();
            this.modelInfo = (ModelInfo) x.modelInfo.Clone();
        }

        /// <summary>
        /// Gets or sets the <c>LineState</c> member.
        /// </summary>
        public LineState LineState
        {
            get
            {
                return lineState;
            }
            set
            {
                lineState = value;
            }
        }

        /// <summary>
        /// Gets or sets the <c>GpibConfiguration</c> member.
        /// </summary>
        /// <remarks>
        /// If the value fed is <c>null</c>,
        /// it creates a new instance
        /// and sets it to this member.
        /// </remarks>
        public GpibConfiguration GpibConfiguration
        {
            get
            {
                return gpibConfiguration;
            }
            set
            {
                // The GpibConfiguration, DepotLocation and ModelInfo setters all turn null into a
                // default instance, so Clone can always clone every part without a null check.
                gpibConfiguration = ( value==null ) ? new GpibConfiguration() : value;
            }
        }
        
        /// <summary>
        /// Gets or sets the <c>DepotLocation</c> member.
        /// </summary>
        /// <remarks>
        /// If the value fed is <c>null</c>,
        /// it creates a new instance
        /// and sets it to this member.
        /// </remarks>
        public DepotLocation DepotLocation
        {
            get
            {
                return depotLocation;
            }
            set
            {
                depotLocation = ( value==null ) ? new DepotLocation() : value;
            }
        }

        /// <summary>
        /// Gets or sets the <c>ModelInfo</c> member.
        /// </summary>
        /// <remarks>
        /// If the value fed is <c>null</c>,
        /// it creates a new instance
        /// and sets it to this member.
        /// </remarks>
        public ModelInfo ModelInfo
        {
            get
            {
                return modelInfo;
            }
            set
            {
                modelInfo = ( value==null ) ? new ModelInfo() : value;
            }
        }
        
        // implement System.ICloneable
        public object Clone()
        {
            return new StaServiceOption( this );
        }
    }
}
