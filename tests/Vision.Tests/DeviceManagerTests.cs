/*
 * Exercises the device manager's bookkeeping by address: adding a device, choosing the active one,
 * setting and clearing its connection flag, and removing it. The reported connection status is
 * that of the active device, so a connected device that is not active reads as disconnected.
 */
using System;
using ML_AWG_Manager;
using Vision;
using Xunit;

namespace Vision.Tests
{
    public class DeviceManagerTests
    {
        [Fact]
        public void AddedDeviceIsTrackedUntilRemoved()
        {
            var manager = new DeviceManager();
            manager.AddDevice("10.0.0.1");
            manager.SetActiveDevice("10.0.0.1");
            Assert.Equal("10.0.0.1", manager.GetActiveDevice());
            // A freshly added device starts out disconnected.
            Assert.False(manager.GetConnectionStatus());

            manager.SetConnectionStatus("10.0.0.1", true);
            Assert.True(manager.GetConnectionStatus());

            Assert.True(manager.Disconnect("10.0.0.1"));
            Assert.False(manager.GetConnectionStatus());

            manager.RemoveDevice("10.0.0.1");
            // Removing the active device resets the active address to an empty string.
            Assert.Equal("", manager.GetActiveDevice());
            Assert.False(manager.GetConnectionStatus());
        }

        [Fact]
        public void SecondAddOfOneAddressIsRefused()
        {
            var manager = new DeviceManager();
            manager.AddDevice("10.0.0.2");
            Assert.Throws<ArgumentException>(() => manager.AddDevice("10.0.0.2"));
        }

        [Fact]
        public void NoActiveDeviceMeansNotConnected()
        {
            var manager = new DeviceManager();
            manager.AddDevice("10.0.0.3");
            manager.SetConnectionStatus("10.0.0.3", true);
            // Only the active device's status is reported, and no device was made active here.
            Assert.False(manager.GetConnectionStatus());
        }

        [Fact]
        public void ClockOutUsesTheMasterClockModeUntilABoardIsKnown()
        {
            // With no board known to this manager, GetClockout uses master mode.
            var manager = new DeviceManager();
            // Master mode divides the sampling rate (60 x 1.5) by 16; dual-rate mode would give 11.25.
            Assert.Equal(5.625, manager.GetClockout(60, AWGMGR_OSR.HIGH));
        }
    }
}
