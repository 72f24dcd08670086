/*
 * Checks how the live location provider and its event interface fit together. Each test gets a
 * provider that reads a two-row scan file, plus an event object built the way the runtime builds
 * one for a COM event interface, wrapping that provider. Handlers are attached through the event
 * object and append to a shared log. The tests then drive the provider (Open, power changes,
 * RequestAccessPoints, Close) and compare the log's order against the events each handler kind
 * should have seen. Disposing the event object unadvises every handler still attached.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using LiveLocationLib;
using LiveLocationStandIn;
using Xunit;

namespace Tests
{
    public class LiveLocationTests
    {
        /// <summary>
        /// Records each handler call in arrival order, so one assertion checks both which events
        /// fired and their sequence. xUnit builds a new instance per test, so the log starts empty
        /// each time.
        /// </summary>
        private readonly List<string> m_log = new List<string>();
        private readonly WiFiProviderStandIn m_provider;
        private readonly DProviderEvents_Event m_events;

        public LiveLocationTests()
        {
            string scanFile = Path.GetTempFileName();
            // Each tab-separated row holds eight fields, in the order the last test reads them
            // back: BSSID, SSID, signal strength, security mode, infrastructure, encryption
            // status, radio info and channel frequency in MHz.
            File.WriteAllLines(scanFile, new[]
            {
                "00:1a:2b:3c:4d:5e\tCafeNet\t-48\tWIFI_AUTH_MODE_WPA2_PSK\tWIFI_INFRASTRUCTURE_MODE\tWIFI_ENCRYPTION3_ENABLED\t802.11n\t2437",
                "02:11:22:33:44:55\tPhoneHotspot\t-80\tWIFI_AUTH_MODE_WPA_PSK\tWIFI_IBSS_MODE\tWIFI_ENCRYPTION2_ENABLED\t802.11ac\t5180",
            });
            m_provider = new WiFiProviderStandIn(scanFile);

            // As the runtime does for a COM object: the event provider that the event interface's
            // ComEventInterface attribute names, created for the provider object.
            ComEventInterfaceAttribute attribute = (ComEventInterfaceAttribute)Attribute.GetCustomAttribute(typeof(DProviderEvents_Event), typeof(ComEventInterfaceAttribute));
            // The provider object is passed as the only constructor argument. Non-public
            // constructors are allowed because an event provider type need not expose a public
            // one.
            m_events = (DProviderEvents_Event)Activator.CreateInstance(attribute.EventProvider, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null, new object[] { m_provider }, null);
        }

        private void LogState(PROVIDER_STATE eProviderState)
        {
            m_log.Add("state " + eProviderState);
        }

        private void LogUpdate(UPDATE_TYPE eUpdateType, object pUnknown)
        {
            m_log.Add("update " + eUpdateType);
        }

        private void LogError(int hrError, string bstrMethodName, string bstrDescription)
        {
            // Only the method name is kept, so an assertion does not depend on the HRESULT or the
            // description text.
            m_log.Add("error " + bstrMethodName);
        }

        private void LogOtherState(PROVIDER_STATE eProviderState)
        {
            m_log.Add("other " + eProviderState);
        }

        [Fact]
        public void AnEventReachesTheHandlersOfItsOwnKindOnly()
        {
            m_events.StateChange += LogState;
            m_events.Update += LogUpdate;
            m_events.Error += LogError;

            m_provider.Open();
            // With power off, the request fails. It must report only an error naming
            // RequestAccessPoints, with no state change and no update.
            m_provider.PowerStatus = WIFI_POWER_STATUS.WIFI_POWER_STATUS_OFF;
            m_provider.RequestAccessPoints(0, 0, AUTOPOWER_WIFI_STATE.AUTOPOWER_WIFI_STATE_DISABLED);
            // Once power is back on, the same request runs the full cycle: REQUESTING, a REPORT
            // update, then READY again.
            m_provider.PowerStatus = WIFI_POWER_STATUS.WIFI_POWER_STATUS_ON;
            m_provider.RequestAccessPoints(0, 0, AUTOPOWER_WIFI_STATE.AUTOPOWER_WIFI_STATE_DISABLED);
            ((IDisposable)m_events).Dispose();

            Assert.Equal(new[] { "state PROVIDER_STATE_OPENING", "state PROVIDER_STATE_READY", "error RequestAccessPoints", "state PROVIDER_STATE_REQUESTING", "update UPDATE_TYPE_REPORT", "state PROVIDER_STATE_READY" }, m_log);
        }

        [Fact]
        public void RemovingAHandlerUnadvisesOneOfItsSinksAndNothingElse()
        {
            m_events.StateChange += LogState;
            // Adding the same handler twice advises two sinks, so one removal must leave the other
            // in place.
            m_events.StateChange += LogState;
            m_events.StateChange += LogOtherState;

            m_events.StateChange -= LogState;
            // Removing an Error handler that was never added must neither throw nor disturb the
            // StateChange sinks.
            m_events.Error -= LogError;
            m_provider.Close();
            // Close raises CLOSING then CLOSED. Each reaches the one remaining LogState sink and
            // LogOtherState exactly once, in the order they were added.
            Assert.Equal(new[] { "state PROVIDER_STATE_CLOSING", "other PROVIDER_STATE_CLOSING", "state PROVIDER_STATE_CLOSED", "other PROVIDER_STATE_CLOSED" }, m_log);

            m_log.Clear();
            m_events.StateChange -= LogState;
            m_provider.Open();
            ((IDisposable)m_events).Dispose();
            Assert.Equal(new[] { "other PROVIDER_STATE_OPENING", "other PROVIDER_STATE_READY" }, m_log);
        }

        [Fact]
        public void DisposeUnadvisesEverySinkLeft()
        {
            m_events.StateChange += LogState;
            m_events.Update += LogUpdate;

            ((IDisposable)m_events).Dispose();
            m_provider.Open();
            m_provider.RequestAccessPoints(0, 0, AUTOPOWER_WIFI_STATE.AUTOPOWER_WIFI_STATE_ENABLED);
            // After Dispose, neither Open nor a scan request may reach any handler that was
            // attached earlier.
            Assert.Empty(m_log);
        }

        [Fact]
        public void AScanUpdateCarriesTheAccessPointsOfTheScanFile()
        {
            IWiFiAccessPointsTest accessPoints = null;
            UPDATE_TYPE eReceived = UPDATE_TYPE.UPDATE_TYPE_NONE;
            m_events.Update += delegate(UPDATE_TYPE eUpdateType, object pUnknown)
            {
                eReceived = eUpdateType;
                accessPoints = (IWiFiAccessPointsTest)pUnknown;
            };
            IWiFiProviderTest provider = m_provider;
            provider.Open();
            provider.RequestAccessPoints(0, 0, AUTOPOWER_WIFI_STATE.AUTOPOWER_WIFI_STATE_ENABLED);
            ((IDisposable)m_events).Dispose();

            Assert.Equal(UPDATE_TYPE.UPDATE_TYPE_REPORT, eReceived);
            Assert.Equal(PROVIDER_STATE.PROVIDER_STATE_READY, provider.State);
            Assert.Equal(2u, accessPoints.Count);
            _SYSTEMTIME scanTime = accessPoints.ScanTime;
            // Both dates are local, and the scan time's seconds are truncated, so the difference
            // should lie between zero and one minute.
            Assert.InRange(DateTime.Now - new DateTime(scanTime.wYear, scanTime.wMonth, scanTime.wDay, scanTime.wHour, scanTime.wMinute, scanTime.wSecond), TimeSpan.Zero, TimeSpan.FromMinutes(1));

            // Index 1 is the second row of the scan file.
            IWiFiAccessPointTest accessPoint = (IWiFiAccessPointTest)accessPoints.GetAccessPoint(1);
            Assert.Equal(new object[] { "02:11:22:33:44:55", "PhoneHotspot", -80, ACCESS_POINT_SECURITY_MODE.WIFI_AUTH_MODE_WPA_PSK, WIFI_NETWORK_INFRASTRUCTURE.WIFI_IBSS_MODE, WIFI_ENCRYPTION_STATUS.WIFI_ENCRYPTION2_ENABLED, "802.11ac", 5180u },
                new object[] { accessPoint.BSSID, accessPoint.SSID, accessPoint.SignalStrength, accessPoint.SecurityMode, accessPoint.NetworkInfrastructure, accessPoint.EncryptionStatus, accessPoint.RadioInfo, accessPoint.ChannelFrequency });
            IObservationBeacon beacon = (IObservationBeacon)accessPoint;
            // The test expects ObservationID 2 for the entry at index 1, and a beacon hash equal
            // to the six BSSID bytes read as one number.
            Assert.Equal(new object[] { 2, BEACON_TYPE.BEACON_TYPE_WIFI, "02:11:22:33:44:55", -80, 0x021122334455L },
                new object[] { beacon.ObservationID, beacon.BeaconType, beacon.BeaconID, beacon.BeaconRSSI, beacon.BeaconHash });
        }
    }
}
