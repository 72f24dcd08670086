// Stand-in for the native WiFi location component that LiveLocationLib reaches through COM, since
// these machines have neither COM nor a WiFi device. Its provider reads each scan from a text file,
// one access point a line, and sends the provider's events to the sinks advised on its connection
// point. Members that nothing calls throw NotSupportedException.

namespace LiveLocationStandIn
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using LiveLocationLib;

    /// <summary>
    /// The provider and its one connection point, for DProviderEvents.
    /// </summary>
    public class WiFiProviderStandIn : IWiFiProviderTest, IConnectionPointContainer, IConnectionPoint
    {
        private const int CONNECT_E_NOCONNECTION = unchecked((int)0x80040200);
        /// <summary>
        /// HRESULT_FROM_WIN32(ERROR_NOT_READY).
        /// </summary>
        private const int E_NOT_READY = unchecked((int)0x80070015);

        private readonly string m_strScanFile;
        private readonly Dictionary<int, DProviderEvents> m_sinks = new Dictionary<int, DProviderEvents>();
        private readonly WiFiAccessPointsStandIn m_accessPoints = new WiFiAccessPointsStandIn();
        private int m_nLastCookie;
        private PROVIDER_STATE m_eState = PROVIDER_STATE.PROVIDER_STATE_UNKNOWN;

        /// <summary>
        /// The scan file holds one access point a line, tab-separated: BSSID, SSID, signal
        /// strength, security mode, infrastructure, encryption status (by enum member name), radio
        /// info, channel frequency.
        /// </summary>
        public WiFiProviderStandIn(string strScanFile)
        {
            m_strScanFile = strScanFile;
            PowerStatus = WIFI_POWER_STATUS.WIFI_POWER_STATUS_ON;
        }

        #region IWiFiProviderTest

        public void Open()
        {
            SetState(PROVIDER_STATE.PROVIDER_STATE_OPENING);
            SetState(PROVIDER_STATE.PROVIDER_STATE_READY);
        }

        public void Close()
        {
            SetState(PROVIDER_STATE.PROVIDER_STATE_CLOSING);
            SetState(PROVIDER_STATE.PROVIDER_STATE_CLOSED);
        }

        public void RequestAccessPoints(uint ulScanDuration, uint ulMaxAge, AUTOPOWER_WIFI_STATE eAutoPowerWifiState)
        {
            if (PowerStatus == WIFI_POWER_STATUS.WIFI_POWER_STATUS_OFF && eAutoPowerWifiState == AUTOPOWER_WIFI_STATE.AUTOPOWER_WIFI_STATE_DISABLED)
            {
                foreach (DProviderEvents sink in Sinks())
                {
                    sink.Error(E_NOT_READY, "RequestAccessPoints", "WiFi power is off and auto-power is disabled");
                }
                return;
            }

            SetState(PROVIDER_STATE.PROVIDER_STATE_REQUESTING);
            m_accessPoints.Reset();
            m_accessPoints.SetScanTime(DateTime.Now);
            string[] astrLines = File.ReadAllLines(m_strScanFile);
            for (int i = 0; i < astrLines.Length; i++)
            {
                if (astrLines[i].Trim().Length > 0)
                {
                    m_accessPoints.AddAccessPoint(new WiFiAccessPointStandIn(astrLines[i].Split('\t'), i + 1));
                }
            }

            UPDATE_TYPE eUpdateType = m_accessPoints.Count > 0 ? UPDATE_TYPE.UPDATE_TYPE_REPORT : UPDATE_TYPE.UPDATE_TYPE_NO_REPORT;
            foreach (DProviderEvents sink in Sinks())
            {
                sink.Update(eUpdateType, m_accessPoints);
            }
            SetState(PROVIDER_STATE.PROVIDER_STATE_READY);
        }

        public PROVIDER_STATE State
        {
            get { return m_eState; }
        }

        public WiFiAccessPoints AccessPoints
        {
            get { return m_accessPoints; }
        }

        public WIFI_POWER_STATUS PowerStatus { get; set; }

        #endregion

        #region IConnectionPointContainer, IConnectionPoint

        public void FindConnectionPoint(ref Guid riid, out IConnectionPoint ppCP)
        {
            if (riid != typeof(DProviderEvents).GUID)
            {
                throw new COMException("The provider has no connection point for " + riid, CONNECT_E_NOCONNECTION);
            }
            ppCP = this;
        }

        /// <summary>
        /// A sink that lacks DProviderEvents makes this cast throw InvalidCastException, whereas a
        /// COM connection point refuses it with CONNECT_E_CANNOTCONNECT.
        /// </summary>
        public void Advise(object pUnkSink, out int pdwCookie)
        {
            pdwCookie = ++m_nLastCookie;
            m_sinks.Add(pdwCookie, (DProviderEvents)pUnkSink);
        }

        /// <summary>
        /// An unknown cookie is silently ignored here, because Dictionary.Remove just returns
        /// false; a COM connection point returns CONNECT_E_NOCONNECTION instead.
        /// </summary>
        public void Unadvise(int dwCookie)
        {
            m_sinks.Remove(dwCookie);
        }

        public void EnumConnectionPoints(out IEnumConnectionPoints ppEnum)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// A COM connection point gives back the IID of its outgoing interface here, which would be
        /// DProviderEvents; this stub throws instead.
        /// </summary>
        public void GetConnectionInterface(out Guid pIID)
        {
            throw new NotSupportedException();
        }

        public void GetConnectionPointContainer(out IConnectionPointContainer ppCPC)
        {
            throw new NotSupportedException();
        }

        public void EnumConnections(out IEnumConnections ppEnum)
        {
            throw new NotSupportedException();
        }

        #endregion

        /// <summary>
        /// A copy, so that a handler may add or remove handlers while an event is sent.
        /// </summary>
        private List<DProviderEvents> Sinks()
        {
            return new List<DProviderEvents>(m_sinks.Values);
        }

        private void SetState(PROVIDER_STATE eState)
        {
            m_eState = eState;
            foreach (DProviderEvents sink in Sinks())
            {
                sink.StateChange(eState);
            }
        }
    }

    public class WiFiAccessPointsStandIn : WiFiAccessPoints, IWiFiAccessPointsTest
    {
        private readonly List<WiFiAccessPoint> m_accessPoints = new List<WiFiAccessPoint>();
        private _SYSTEMTIME m_scanTime;

        internal void SetScanTime(DateTime time)
        {
            m_scanTime.wYear = (ushort)time.Year;
            m_scanTime.wMonth = (ushort)time.Month;
            m_scanTime.wDayOfWeek = (ushort)time.DayOfWeek;
            m_scanTime.wDay = (ushort)time.Day;
            m_scanTime.wHour = (ushort)time.Hour;
            m_scanTime.wMinute = (ushort)time.Minute;
            m_scanTime.wSecond = (ushort)time.Second;
            m_scanTime.wMilliseconds = (ushort)time.Millisecond;
        }

        public _SYSTEMTIME ScanTime
        {
            get { return m_scanTime; }
        }

        public uint Count
        {
            get { return (uint)m_accessPoints.Count; }
        }

        public WiFiAccessPoint GetAccessPoint(uint nIndex)
        {
            return m_accessPoints[(int)nIndex];
        }

        public void Reset()
        {
            m_accessPoints.Clear();
        }

        public void AddAccessPoint(WiFiAccessPoint pWiFiAccessPoint)
        {
            m_accessPoints.Add(pWiFiAccessPoint);
        }
    }

    /// <summary>
    /// One line of the scan file; as a beacon it is a WiFi beacon whose id is the BSSID.
    /// </summary>
    public class WiFiAccessPointStandIn : WiFiAccessPoint, IWiFiAccessPointTest, IObservationBeaconTest
    {
        private readonly string[] m_astrFields;
        private readonly int m_nLine;

        internal WiFiAccessPointStandIn(string[] astrFields, int nLine)
        {
            m_astrFields = astrFields;
            m_nLine = nLine;
        }

        #region IWiFiAccessPointTest

        public string BSSID
        {
            get { return m_astrFields[0]; }
        }

        public string SSID
        {
            get { return m_astrFields[1]; }
        }

        public int SignalStrength
        {
            get { return int.Parse(m_astrFields[2]); }
        }

        public ACCESS_POINT_SECURITY_MODE SecurityMode
        {
            get { return Enum.Parse<ACCESS_POINT_SECURITY_MODE>(m_astrFields[3]); }
        }

        public WIFI_NETWORK_INFRASTRUCTURE NetworkInfrastructure
        {
            get { return Enum.Parse<WIFI_NETWORK_INFRASTRUCTURE>(m_astrFields[4]); }
        }

        public WIFI_ENCRYPTION_STATUS EncryptionStatus
        {
            get { return Enum.Parse<WIFI_ENCRYPTION_STATUS>(m_astrFields[5]); }
        }

        public string RadioInfo
        {
            get { return m_astrFields[6]; }
        }

        public uint ChannelFrequency
        {
            get { return uint.Parse(m_astrFields[7]); }
        }

        #endregion

        #region IObservationBeaconTest

        public int ObservationID
        {
            get { return m_nLine; }
        }

        public BEACON_TYPE BeaconType
        {
            get { return BEACON_TYPE.BEACON_TYPE_WIFI; }
        }

        public string BeaconID
        {
            get { return BSSID; }
        }

        public int BeaconRSSI
        {
            get { return SignalStrength; }
        }

        /// <summary>
        /// The BSSID's six bytes read as one number.
        /// </summary>
        public long BeaconHash
        {
            get { return Convert.ToInt64(BSSID.Replace(":", string.Empty), 16); }
        }

        public int ObservationID_2
        {
            set { throw new NotSupportedException(); }
        }

        public BEACON_TYPE BeaconType_2
        {
            set { throw new NotSupportedException(); }
        }

        public string BeaconID_2
        {
            set { throw new NotSupportedException(); }
        }

        public int BeaconRSSI_2
        {
            set { throw new NotSupportedException(); }
        }

        #endregion
    }
}
