/*
 * Links the service option model to its setup dialog: when the dialog loads it receives the stored
 * line state, and when it is committed the choice is written back. The constructor also builds
 * three sub-coordinators (GPIB, depot location, model info) sharing the same option object.
 * CreateArgumentList turns the current options into the array that StaServiceDomainThread's
 * string[] constructor expects: directory, executable, then the service arguments.
 */
using System;
using System.Collections.Specialized;

namespace Agilent.B1500.StaDaemon
{
    /// <summary>
    /// Represents the daemon option.
    /// </summary>
    public class StaServiceOptionCoordinator
    {
        private IStaServiceOption staServiceOption;
        private IStaServiceOptionSetupUI gui;
        private GpibConfigurationSetupCoordinator gpibConfigurationOption;
        private DepotLocationSetupCoordinator depotLocationOption;
        private ModelInfoSetupCoordinator modelInfoOption;
        
        public StaServiceOptionCoordinator( IStaServiceOption staServiceOption,
                                            IStaServiceOptionSetupUI staServiceOptionSetupUI,
                                            IGpibConfigurationSetupUI gpibConfigurationSetupUI,
                                            IModelInfoSetupUI modelInfoSetupUI,
                                            IDepotLocationSetupUI depotLocationSetupUI )
        {
            // All five collaborators are required; any null throws ArgumentNullException before
            // any event is hooked.
            if ( staServiceOption==null || staServiceOptionSetupUI==null
                || gpibConfigurationSetupUI==null || modelInfoSetupUI==null
                || depotLocationSetupUI==null )
            {
                throw new ArgumentNullException();
            }
            
            this.staServiceOption = staServiceOption;
            this.gui = staServiceOptionSetupUI;
            // The handlers stay attached for the UI's lifetime, keeping this coordinator reachable
            // from it.
            this.gui.Loaded += new EventHandler( Gui_Loaded );
            this.gui.Committed += new EventHandler( Gui_OkClicked );
            
            gpibConfigurationOption = new GpibConfigurationSetupCoordinator( staServiceOption, gpibConfigurationSetupUI );
            depotLocationOption = new DepotLocationSetupCoordinator( staServiceOption, depotLocationSetupUI );
            modelInfoOption = new ModelInfoSetupCoordinator( staServiceOption, modelInfoSetupUI );
        }
        
        public GpibConfigurationSetupCoordinator GpibConfigurationOption
        {
            get
            {
                return gpibConfigurationOption;
            }
        }
        
        public DepotLocationSetupCoordinator DepotLocationOption
        {
            get
            {
                return depotLocationOption;
            }
        }

        public ModelInfoSetupCoordinator ModelInfo
        {
            get
            {
                return modelInfoOption;
            }
        }
        
        /// <summary>
        /// StringCollection collects a variable number of entries; it is copied to an exact-size
        /// array.
        /// </summary>
        public string[] CreateArgumentList()
        {
            StringCollection args = new StringCollection();
            AssembleArguments( args );
            string[] result = new string[ args.Count ];
            args.CopyTo( result, 0 );
            return result;
        }
        
        /// <summary>
        /// The order matters: entries 0 and 1 become the directory and executable of
        /// StaServiceDomainThread, and the rest go to the service.
        /// </summary>
        private void AssembleArguments( StringCollection arguments )
        {
            arguments.Add( StaServiceDomainThread.Default.Directory );
            arguments.Add( StaServiceDomainThread.Default.Executable );
            string argument = depotLocationOption.CreateArgument();
            // The depot argument is left out entirely when empty.
            if ( argument != string.Empty )
            {
                arguments.Add( argument );
            }
            argument = gpibConfigurationOption.CreateArgument();
            // The GPIB argument is sent only when online and non-empty; otherwise the literal
            // "offline" fills that position. Example: Online with an empty GPIB argument still
            // yields "offline".
            if ( staServiceOption.LineState == LineState.Online && argument != string.Empty )
            {
                arguments.Add( argument );
            }
            else
            {
                arguments.Add( "offline" );
            }
            // The model-info argument is always added, even if empty.
            arguments.Add( modelInfoOption.CreateArgument() );
        }
        
        #region private
        private void SetLineState()
        {
            // Copies model to UI on load; UpdateLineState copies the other way on commit.
            gui.LineState = staServiceOption.LineState;
        }

        private void UpdateLineState()
        {
            staServiceOption.LineState = gui.LineState;
        }

        #region SetupUIEventHandler
        private void Gui_Loaded( object sender, EventArgs args )
        {
            SetLineState();
        }
        
        private void Gui_OkClicked( object sender, EventArgs args )
        {
            UpdateLineState();
        }
        #endregion

        private static void Fallback( object sender, EventArgs args )
        {
        }
        #endregion
    }
}
