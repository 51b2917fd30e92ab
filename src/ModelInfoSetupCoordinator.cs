/*
 * Keeps a model-info object and its setup dialog in step. On Loaded the dialog gets the list of
 * known model names and the stored name; on Committed the name chosen in the dialog is written
 * back. CreateArgument turns the stored name into a command-line switch.
 */
using System;

namespace Agilent.B1500.StaDaemon
{
    public class ModelInfoSetupCoordinator
    {
        private const string argumentPrefix = "/model:";

        private IModelInfo info;
        private IModelInfoSetupUI gui;

        public ModelInfoSetupCoordinator(IModelInfo info, IModelInfoSetupUI gui)
        {
            if (info == null || gui == null)
            {
                throw new ArgumentNullException();
            }

            this.info = info;
            this.gui = gui;
            this.gui.Loaded += new EventHandler(SetUpGui);
            this.gui.Committed += new EventHandler(UpdateInfo);
        }

        public string CreateArgument()
        {
            // With the name B1500A this gives "/model:B1500A"; the name is not quoted.
            return argumentPrefix + this.info.ModelName;
        }

        private void SetUpGui(object sender, EventArgs args)
        {
            this.gui.SetModelNameList(ModelNames.Enumerate());
            this.gui.ModelName = this.info.ModelName;
        }

        private void UpdateInfo(object sender, EventArgs args)
        {
            this.info.ModelName = this.gui.ModelName;
        }
    }
}
