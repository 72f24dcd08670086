/*
 * Runs the WiFi provider through one session the way a COM host would, with scans read from the
 * file named by the first argument. It builds the event provider that the event interface's
 * attribute names and attaches console handlers for state changes, updates and errors. It then
 * opens the provider and asks for a scan with WiFi powered. Next it switches power off and asks
 * again with auto-power disabled. With the provider in stubs that second request raises Error
 * (0x80070015) instead of Update. Finally it detaches Update, closes the provider and disposes the
 * event provider.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using LiveLocationLib;
using LiveLocationStandIn;

namespace LiveLocationExample
{
    /// <summary>
    /// Does what the client's location code does, with the stand-in of the native component reading
    /// its scans from the file named by the first argument.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            // args[0] must be given; with no arguments this line throws IndexOutOfRangeException
            // before anything is printed.
            IWiFiProviderTest provider = new WiFiProviderStandIn(args[0]);

            // The host's part, as the runtime does it for a COM object: the event provider that the
            // event interface's ComEventInterface attribute names, created for the provider object.
            ComEventInterfaceAttribute attribute = (ComEventInterfaceAttribute)Attribute.GetCustomAttribute(typeof(DProviderEvents_Event), typeof(ComEventInterfaceAttribute));
            // NonPublic is in the flags so that a constructor that is not public is still found;
            // the provider is passed as its one argument, and subscribing to an event on it is
            // what advises a sink on the provider's connection point.
            DProviderEvents_Event events = (DProviderEvents_Event)Activator.CreateInstance(attribute.EventProvider, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { provider }, null);

            // Kept in a variable so that the very same delegate can be removed from Update later;
            // the other two handlers are anonymous and stay attached until the event provider is
            // disposed.
            DProviderEvents_UpdateEventHandler updateHandler = PrintUpdate;
            events.StateChange += delegate(PROVIDER_STATE eProviderState) { Console.WriteLine("StateChange " + eProviderState); };
            events.Update += updateHandler;
            events.Error += delegate(int hrError, string bstrMethodName, string bstrDescription)
            {
                Console.WriteLine("Error 0x{0:X8} in {1}: {2}", hrError, bstrMethodName, bstrDescription);
            };

            // Open raises StateChange twice, so the console shows the opening and then the ready
            // state before any scan.
            provider.Open();
            provider.RequestAccessPoints(1000, 0, AUTOPOWER_WIFI_STATE.AUTOPOWER_WIFI_STATE_ENABLED);
            provider.PowerStatus = WIFI_POWER_STATUS.WIFI_POWER_STATUS_OFF;
            provider.RequestAccessPoints(1000, 0, AUTOPOWER_WIFI_STATE.AUTOPOWER_WIFI_STATE_DISABLED);
            // Update is detached before Close, so that nothing after this point prints access
            // points.
            events.Update -= updateHandler;
            provider.Close();
            ((IDisposable)events).Dispose();
        }

        private static void PrintUpdate(UPDATE_TYPE eUpdateType, object pUnknown)
        {
            // pUnknown is the provider's access-point collection; in the stubs provider it is the
            // same object on every update, refilled for each scan.
            IWiFiAccessPointsTest accessPoints = (IWiFiAccessPointsTest)pUnknown;
            _SYSTEMTIME scanTime = accessPoints.ScanTime;
            Console.WriteLine("Update {0}: {1} access points, scanned {2:0000}-{3:00}-{4:00} {5:00}:{6:00}:{7:00}", eUpdateType, accessPoints.Count, scanTime.wYear, scanTime.wMonth, scanTime.wDay, scanTime.wHour, scanTime.wMinute, scanTime.wSecond);
            // Count is a uint, so the index is a uint too; an empty scan (UPDATE_TYPE_NO_REPORT)
            // prints only the header line.
            for (uint i = 0; i < accessPoints.Count; i++)
            {
                IWiFiAccessPointTest accessPoint = (IWiFiAccessPointTest)accessPoints.GetAccessPoint(i);
                // The same object is read both as an access point and as an observation beacon, so
                // both lines describe one scan-file entry.
                IObservationBeacon beacon = (IObservationBeacon)accessPoint;
                Console.WriteLine("    {0} \"{1}\" signal {2}, {3}, {4}, {5}, {6}, {7} MHz", accessPoint.BSSID, accessPoint.SSID, accessPoint.SignalStrength, accessPoint.SecurityMode, accessPoint.NetworkInfrastructure, accessPoint.EncryptionStatus, accessPoint.RadioInfo, accessPoint.ChannelFrequency);
                Console.WriteLine("      observation {0}: {1} {2}, RSSI {3}, hash {4}", beacon.ObservationID, beacon.BeaconType, beacon.BeaconID, beacon.BeaconRSSI, beacon.BeaconHash);
            }
        }
    }
}
