/*
 * Restores from a zip archive through the manual archive expansion flow, supplying its own
 * instructions from embedded resources and starting with proceeding disabled.
 */
namespace Agilent.B1500.StaDaemon
{
    using System.Resources;

    public class ZipArchiveExpansionCoordinator :
        ManualArchiveExpansionCoordinatorBase
    {
        public ZipArchiveExpansionCoordinator(
            string currentDatabaseDrive,
            IManualArchiveExpansionCoordinatorUI gui)
            : base(currentDatabaseDrive, gui)
        {
            // Runs after the base constructor, so proceeding starts blocked whatever the base set.
            gui.AllowUserToProceed(false);
        }

        protected override string GetInstructions()
        {
            ResourceManager resources = new ResourceManager(
                typeof(ZipArchiveExpansionCoordinator));

            return resources.GetString("Agilent.B1500.StaDaemon.ZipArchiveExpansionCoordinator.Instructions");
        }
    }
}
