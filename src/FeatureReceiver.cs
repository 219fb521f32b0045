using System;
using System.Runtime.InteropServices;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Security;
using Microsoft.SharePoint.Workflow;

namespace welvizo.tvshowschedulesite
{
    /// <summary>
    /// This class handles events raised during feature activation, deactivation, installation, uninstallation, and upgrade.
    /// </summary>
    /// <remarks>
    /// The GUID attached to this class may be used during packaging and should not be modified.
    /// </remarks>

    [Guid("bf884712-9844-41fa-a37c-cfd2c4b68b90")]
    public class FeatureReceiver : SPFeatureReceiver
    {
        /// <summary>
        /// All four overrides are empty, so activating, deactivating, installing or uninstalling
        /// this feature runs none of this class's own code; SharePoint still calls each method at
        /// that step.
        /// </summary>
        public override void FeatureActivated(SPFeatureReceiverProperties properties)
        {
        }

        public override void FeatureDeactivating(SPFeatureReceiverProperties properties)
        {
        }

        public override void FeatureInstalled(SPFeatureReceiverProperties properties)
        {
        }

        public override void FeatureUninstalling(SPFeatureReceiverProperties properties)
        {
        }

    }
}
