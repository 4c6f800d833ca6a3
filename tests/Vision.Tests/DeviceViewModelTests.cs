/*
 * Tests the device list view model, whose nodes are DeviceModel objects and where the active one
 * carries the suffix " [ Active ]" in its name. Name lookups allow for that suffix, and
 * deactivating clears both the suffix and the IsActive flag, after which there is no connected
 * active device and monitoring is disabled.
 */
using Vision;
using Xunit;

namespace Vision.Tests
{
    public class DeviceViewModelTests
    {
        /// <summary>
        /// Builds a device with only its name and address set, so IsActive and ConnectionStatus
        /// keep their defaults.
        /// </summary>
        private static DeviceModel Device(string name, string ip) => new DeviceModel { DeviceName = name, IP = ip };

        [Fact]
        public void FirstNodeIsNullUntilADeviceIsAdded()
        {
            var list = new DeviceViewModel();
            Assert.Null(list.GetFirstNode());
            var first = Device("Board", "10.0.0.1");
            list.AddNode(first);
            list.AddNode(Device("Other", "10.0.0.2"));
            Assert.Same(first, list.GetFirstNode());
            Assert.Equal(2, list.CountNode());
        }

        [Fact]
        public void RenameCheckMatchesNameWithActiveSuffixOrAddress()
        {
            var list = new DeviceViewModel();
            list.AddNode(Device("Board [ Active ]", "10.0.0.1"));
            // A plain name matches a stored name that has the active suffix, and any name matches
            // when the address is already listed; a prefix of the name alone does not match.
            Assert.True(list.Contains("Board"));
            Assert.True(list.Contains("New", "10.0.0.1"));
            Assert.False(list.Contains("New", "10.0.0.9"));
            Assert.False(list.Contains("Boa"));
        }

        [Fact]
        public void ReplaceFindsTheActiveDeviceByItsPlainName()
        {
            var list = new DeviceViewModel();
            list.AddNode(Device("Board [ Active ]", "10.0.0.1"));
            var replacement = Device("Board", "10.0.0.2");
            list.ReplaceNode(replacement);
            Assert.Same(replacement, list.GetFirstNode());
            Assert.Equal(1, list.CountNode());
        }

        [Fact]
        public void DeactivateAllClearsFlagAndSuffix()
        {
            var list = new DeviceViewModel();
            var device = Device("Board [ Active ]", "10.0.0.1");
            device.IsActive = true;
            device.ConnectionStatus = true;
            list.AddNode(device);
            Assert.Same(device, list.GetConnectedActiveDevice());
            Assert.True(list.EnableMonitor());

            list.DeactivateAll();

            Assert.Equal("Board", device.DeviceName);
            Assert.False(device.IsActive);
            Assert.Null(list.GetConnectedActiveDevice());
            Assert.False(list.EnableMonitor());
        }
    }
}
