#pragma warning disable 1591

namespace LiveLocationLib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    /// <summary>
    /// Runtime-callable wrapper class for the native access point object. Every member is extern
    /// and implemented explicitly, so the data can only be reached after casting an instance to
    /// IWiFiAccessPointTest or IObservationBeacon. Each such cast makes the runtime query the
    /// native object for that interface.
    /// </summary>
    [ComImport()]
    [Guid("8F2ED335-E541-48A1-B032-50A5B13BE47B")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ClassInterface(ClassInterfaceType.None)]
    public class WiFiAccessPointClass : IWiFiAccessPoint, WiFiAccessPoint, IWiFiAccessPointTest, IObservationBeacon
    {
        
        /// <summary>
        /// Arrives as a BSTR and is turned into a managed string by the marshaler; SSID, RadioInfo
        /// and BeaconID below work the same way.
        /// </summary>
        extern string IWiFiAccessPointTest.BSSID
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        
        extern string IWiFiAccessPointTest.SSID
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        
        extern int IWiFiAccessPointTest.SignalStrength
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            get;
        }
        
        /// <summary>
        /// The enum-typed getters receive raw integers from the native side. A number outside the
        /// declared members still arrives as a cast enum value rather than failing.
        /// </summary>
        extern ACCESS_POINT_SECURITY_MODE IWiFiAccessPointTest.SecurityMode
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            get;
        }
        
        extern WIFI_NETWORK_INFRASTRUCTURE IWiFiAccessPointTest.NetworkInfrastructure
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            get;
        }
        
        extern WIFI_ENCRYPTION_STATUS IWiFiAccessPointTest.EncryptionStatus
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            get;
        }
        
        extern string IWiFiAccessPointTest.RadioInfo
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        
        extern uint IWiFiAccessPointTest.ChannelFrequency
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            get;
        }
        /// <summary>
        /// These members come from a second interface on the same native object. Code that works
        /// with IObservationBeacon can therefore read an access point without using the Wi-Fi
        /// specific members.
        /// </summary>
        extern int IObservationBeacon.ObservationID
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            get;
        }
        
        
        extern BEACON_TYPE IObservationBeacon.BeaconType
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            get;
        }
        
        extern string IObservationBeacon.BeaconID
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        
        extern int IObservationBeacon.BeaconRSSI
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            get;
        }
        
        extern long IObservationBeacon.BeaconHash
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            get;
        }
    }

    /// <summary>
    /// Wrapper class for the native access point collection. Unlike the single access point class,
    /// Reset, AddAccessPoint and GetAccessPoint are public and can be called without a cast.
    /// ScanTime and Count still need a cast to IWiFiAccessPointsTest.
    /// </summary>
    [ComImport()]
    [Guid("66120D2B-26E1-45AB-8380-C16F21F71AD0")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComConversionLoss()]
    public class WiFiAccessPointsClass : IWiFiAccessPoints, WiFiAccessPoints, IWiFiAccessPointsTest
    {
        
        /// <summary>
        /// Returned by value as a _SYSTEMTIME, so that struct's field order must match the native
        /// layout.
        /// </summary>
        extern _SYSTEMTIME IWiFiAccessPointsTest.ScanTime
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            get;
        }
        
        extern uint IWiFiAccessPointsTest.Count
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            get;
        }
        
        /// <summary>
        /// The explicit and the public GetAccessPoint both take the same uint index. The explicit
        /// one serves callers holding IWiFiAccessPointsTest; the public one serves the class itself
        /// and IWiFiAccessPoints.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        extern WiFiAccessPoint IWiFiAccessPointsTest.GetAccessPoint([In()] uint nIndex);
        
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public extern virtual void Reset();
        
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public extern virtual void AddAccessPoint([MarshalAs(UnmanagedType.Interface)] [In] WiFiAccessPoint pWiFiAccessPoint);
        
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public extern virtual WiFiAccessPoint GetAccessPoint([In()] uint nIndex);
    }

    /// <summary>
    /// Base access point interface with no members of its own. It acts only as an identity type,
    /// and reading any property needs a cast to an interface that declares it.
    /// </summary>
    [ComImport()]
    [Guid("727FD2E1-ABF1-47F1-8BBE-DD0B886FAE07")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IWiFiAccessPoint
    {
    }

    /// <summary>
    /// Shares the GUID of IWiFiAccessPoint, so both name the same COM interface. The CoClass
    /// attribute lets C# code write new WiFiAccessPoint(), which creates a WiFiAccessPointClass and
    /// returns it typed as this interface.
    /// </summary>
    [ComImport()]
    [Guid("727FD2E1-ABF1-47F1-8BBE-DD0B886FAE07")]
    [CoClass(typeof(WiFiAccessPointClass))]
    public interface WiFiAccessPoint : IWiFiAccessPoint
    {
    }

    /// <summary>
    /// Read-only view of one access point. For an IUnknown-based interface the runtime binds calls
    /// by vtable slot, in declaration order. The DispId values do not choose the member, so
    /// reordering these properties would send every call to the wrong native method.
    /// </summary>
    [ComImport()]
    [Guid("E1D01E86-E719-42AC-A05E-78A584AB45C1")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IWiFiAccessPointTest : IWiFiAccessPoint
    {
        
        [DispId(1610678272)]
        string BSSID
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        
        [DispId(1610678273)]
        string SSID
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        
        [DispId(1610678274)]
        int SignalStrength
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            get;
        }
        
        [DispId(1610678275)]
        ACCESS_POINT_SECURITY_MODE SecurityMode
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            get;
        }
        
        [DispId(1610678276)]
        WIFI_NETWORK_INFRASTRUCTURE NetworkInfrastructure
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            get;
        }
        
        [DispId(1610678277)]
        WIFI_ENCRYPTION_STATUS EncryptionStatus
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            get;
        }
        
        [DispId(1610678278)]
        string RadioInfo
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        
        [DispId(1610678279)]
        uint ChannelFrequency
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            get;
        }
    }

    /// <summary>
    /// Collection interface whose only member is the indexed lookup. Its GUID is shared with
    /// WiFiAccessPoints, in the same way as the single access point pair above.
    /// </summary>
    [ComImport()]
    [Guid("5CFCACBC-A43B-4017-8D34-A5246FF7C8DA")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IWiFiAccessPoints
    {
        
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        WiFiAccessPoint GetAccessPoint([In()] uint nIndex);
    }

    /// <summary>
    /// Through this CoClass link, new WiFiAccessPoints() creates a WiFiAccessPointsClass.
    /// </summary>
    [ComImport()]
    [Guid("5CFCACBC-A43B-4017-8D34-A5246FF7C8DA")]
    [CoClass(typeof(WiFiAccessPointsClass))]
    public interface WiFiAccessPoints : IWiFiAccessPoints
    {
    }

    /// <summary>
    /// Extends the collection with scan time, size and mutation. GetAccessPoint is declared here
    /// again because an interop interface's vtable is laid out only from its own declarations. The
    /// order written here fixes the slots and must not be changed.
    /// </summary>
    [ComImport()]
    [Guid("5CBE5DDD-3BD1-461B-8339-11364A2AA69D")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComConversionLoss()]
    public interface IWiFiAccessPointsTest : IWiFiAccessPoints
    {
        
        [DispId(1610678272)]
        _SYSTEMTIME ScanTime
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            get;
        }
        
        [DispId(1610678273)]
        uint Count
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            get;
        }
        
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        WiFiAccessPoint GetAccessPoint([In()] uint nIndex);
        
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Reset();
        
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void AddAccessPoint([MarshalAs(UnmanagedType.Interface)] [In()] WiFiAccessPoint pWiFiAccessPoint);
    }

    /// <summary>
    /// Provider control interface whose three methods take the first three native slots after
    /// IUnknown. The two uint arguments of RequestAccessPoints pass through unchanged, and the
    /// AUTOPOWER_WIFI_STATE value crosses as an integer.
    /// </summary>
    [ComImport()]
    [Guid("D3F18CA8-9A33-4AA2-9B78-86D352C01655")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IWiFiProvider
    {
        
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Open();
        
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Close();
        
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void RequestAccessPoints([In()] uint ulScanDuration, [In()] uint ulMaxAge, [In()] AUTOPOWER_WIFI_STATE eAutoPowerWifiState);
    }

    /// <summary>
    /// Repeats the three IWiFiProvider methods first so they keep the same leading slots, then adds
    /// State, AccessPoints and PowerStatus after them. Dropping the repeated methods would move
    /// State into the slot that belongs to Open.
    /// </summary>
    [ComImport()]
    [Guid("2F33409E-7EF0-46A5-8FDC-25C290D142DD")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IWiFiProviderTest : IWiFiProvider
    {
        
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Open();
        
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Close();
        
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void RequestAccessPoints([In()] uint ulScanDuration, [In()] uint ulMaxAge, [In()] AUTOPOWER_WIFI_STATE eAutoPowerWifiState);
        
        /// <summary>
        /// Returns a PROVIDER_STATE, the same enum that the StateChange callback delivers.
        /// </summary>
        PROVIDER_STATE State
        {
            [DispId(1610678275)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            get;
        }
        
        /// <summary>
        /// Returned as a COM interface pointer. Its scan time and count are read by casting it to
        /// IWiFiAccessPointsTest.
        /// </summary>
        WiFiAccessPoints AccessPoints
        {
            [DispId(1610678276)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        
        /// <summary>
        /// The getter and setter take two adjacent slots, getter first, in the order declared here.
        /// </summary>
        WIFI_POWER_STATUS PowerStatus
        {
            [DispId(1610678277)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            get;
            [DispId(1610678277)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [param: In()]
            set;
        }
    }

    /// <summary>
    /// Outgoing event interface that the native source calls. Because it is IDispatch-based,
    /// callbacks arrive through Invoke and are matched by these DispId values, 1, 2 and 3. Here the
    /// numbers, not the declaration order, must agree with the source.
    /// </summary>
    [ComImport()]
    [Guid("DABFC57A-B90D-413A-9878-757B8CD91501")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [TypeLibType(TypeLibTypeFlags.FDispatchable)]
    public interface DProviderEvents
    {
        
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(1)]
        void StateChange([In()] PROVIDER_STATE eProviderState);
        
        /// <summary>
        /// pUnknown arrives as an untyped COM object. The sink passes it on unchanged, so handlers
        /// must cast it to whatever interface they expect.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(2)]
        void Update([In()] UPDATE_TYPE eUpdateType, [MarshalAs(UnmanagedType.IUnknown)] [In()] object pUnknown);
        
        /// <summary>
        /// MarshalAs Error marks hrError as an HRESULT, which is delivered as a plain int rather
        /// than thrown.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(3)]
        void Error([MarshalAs(UnmanagedType.Error)] [In()] int hrError, [MarshalAs(UnmanagedType.BStr)] [In()] string bstrMethodName, [MarshalAs(UnmanagedType.BStr)] [In()] string bstrDescription);
    }

    /// <summary>
    /// Generic beacon data, also implemented by the access point class. Every property here is
    /// read-only.
    /// </summary>
    [ComImport()]
    [Guid("7C6EF3A1-EC38-4438-9991-9913C58D2186")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IObservationBeacon
    {
        
        int ObservationID
        {
            [DispId(1610678272)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            get;
        }
        
        BEACON_TYPE BeaconType
        {
            [DispId(1610678273)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            get;
        }
        
        string BeaconID
        {
            [DispId(1610678274)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        
        int BeaconRSSI
        {
            [DispId(1610678275)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            get;
        }
        
        long BeaconHash
        {
            [DispId(1610678276)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            get;
        }
    }

    /// <summary>
    /// Repeats the five getters first to keep their slots, then adds setters as separate _2
    /// properties. Each setter has its own name so that it lands in a slot after all the getters.
    /// Folding a setter into its getter would place the two side by side and shift every later
    /// slot. BeaconHash gets no setter.
    /// </summary>
    [ComImport()]
    [Guid("28DD195B-D100-4ADA-977C-57B3B5580312")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IObservationBeaconTest : IObservationBeacon
    {
        
        int ObservationID
        {
            [DispId(1610678272)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            get;
        }
        
        BEACON_TYPE BeaconType
        {
            [DispId(1610678273)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            get;
        }
        
        string BeaconID
        {
            [DispId(1610678274)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        
        int BeaconRSSI
        {
            [DispId(1610678275)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            get;
        }
        
        long BeaconHash
        {
            [DispId(1610678276)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            get;
        }
        
        int ObservationID_2
        {
            [DispId(1610743808)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [param: In()]
            set;
        }
        
        BEACON_TYPE BeaconType_2
        {
            [DispId(1610743809)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [param: In()]
            set;
        }
        
        string BeaconID_2
        {
            [DispId(1610743810)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [param: MarshalAs(UnmanagedType.BStr)]
            [param: In()]
            set;
        }
        
        int BeaconRSSI_2
        {
            [DispId(1610743811)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [param: In()]
            set;
        }
    }

    /// <summary>
    /// Matches the Win32 SYSTEMTIME layout: eight 16-bit fields in this exact order, 16 bytes in
    /// total with no padding. Reordering the fields or changing any field type would scramble
    /// ScanTime.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct _SYSTEMTIME
    {
        public ushort wYear;
        public ushort wMonth;
        public ushort wDayOfWeek;
        public ushort wDay;
        public ushort wHour;
        public ushort wMinute;
        public ushort wSecond;
        public ushort wMilliseconds;
    }

    /// <summary>
    /// Enum values cross COM as integers, so every number here and in the enums below must equal
    /// its native counterpart.
    /// </summary>
    public enum PROVIDER_STATE
    {
        
        PROVIDER_STATE_UNKNOWN = 0,
        
        PROVIDER_STATE_RESET = 1,
        
        PROVIDER_STATE_OPENING = 2,
        
        PROVIDER_STATE_READY = 3,
        
        PROVIDER_STATE_REQUESTING = 4,
        
        PROVIDER_STATE_CLOSING = 5,
        
        PROVIDER_STATE_CLOSED = 6,
        
        PROVIDER_STATE_ZOMBIE = 7,
    }

    public enum UPDATE_TYPE
    {
        
        UPDATE_TYPE_NONE = 0,
        
        UPDATE_TYPE_REPORT = 1,
        
        UPDATE_TYPE_NO_REPORT = 2,
        
        UPDATE_TYPE_TIME_ELAPSED = 3,
        
        UPDATE_TYPE_ERROR = 4,
        
        UPDATE_TYPE_POST_OBSRV = 5,
        
        UPDATE_TYPE_POST_NONE = 6,
        
        UPDATE_TYPE_POST_ERROR = 7,
    }

    /// <summary>
    /// WIFI_AUTH_MODE_MAX sits one past the last other member (8 after 0 through 7).
    /// WIFI_INFRASTRUCTURE_MAX below likewise follows 0 through 2 with 3.
    /// </summary>
    public enum ACCESS_POINT_SECURITY_MODE
    {
        
        WIFI_AUTH_MODE_OPEN = 0,
        
        WIFI_AUTH_MODE_SHARED = 1,
        
        WIFI_AUTH_MODE_AUTO_SWITCH = 2,
        
        WIFI_AUTH_MODE_WPA = 3,
        
        WIFI_AUTH_MODE_WPA_PSK = 4,
        
        WIFI_AUTH_MODE_WPA_NONE = 5,
        
        WIFI_AUTH_MODE_WPA2 = 6,
        
        WIFI_AUTH_MODE_WPA2_PSK = 7,
        
        WIFI_AUTH_MODE_MAX = 8,
    }

    public enum WIFI_NETWORK_INFRASTRUCTURE
    {
        
        WIFI_IBSS_MODE = 0,
        
        WIFI_INFRASTRUCTURE_MODE = 1,
        
        WIFI_AUTO_UNKNOWN_MODE = 2,
        
        WIFI_INFRASTRUCTURE_MAX = 3,
    }

    public enum WIFI_ENCRYPTION_STATUS
    {
        
        WIFI_WEP_ENABLED = 0,
        
        WIFI_WEP_DISABLED = 1,
        
        WIFI_WEP_KEY_ABSENT = 2,
        
        WIFI_WEP_NOT_SUPPORTED = 3,
        
        WIFI_ENCRYPTION2_ENABLED = 4,
        
        WIFI_ENCRYPTION2_KEY_ABSENT = 5,
        
        WIFI_ENCRYPTION3_ENABLED = 6,
        
        WIFI_ENCRYPTION3_KEY_ABSENT = 7,
    }

    public enum WIFI_POWER_STATUS
    {
        
        WIFI_POWER_STATUS_OFF = 0,
        
        WIFI_POWER_STATUS_ON = 1,
    }

    /// <summary>
    /// Has no member for 0, so default(AUTOPOWER_WIFI_STATE) is an unnamed value. Pass ENABLED (1)
    /// or DISABLED (2) to RequestAccessPoints explicitly.
    /// </summary>
    public enum AUTOPOWER_WIFI_STATE
    {
        
        AUTOPOWER_WIFI_STATE_ENABLED = 1,
        
        AUTOPOWER_WIFI_STATE_DISABLED = 2,
    }

    public enum BEACON_TYPE
    {
        
        BEACON_TYPE_NONE = 0,
        
        BEACON_TYPE_WIFI = 1,
        
        BEACON_TYPE_CELL_GSM = 2,
        
        BEACON_TYPE_CELL_UMTS = 3,
        
        BEACON_TYPE_CELL_CDMA = 4,
    }

    /// <summary>
    /// Managed handler types for the three DProviderEvents callbacks, each mirroring its callback's
    /// parameters. ComVisible(false) keeps them out of what COM sees.
    /// </summary>
    [ComVisible(false)]
    public delegate void DProviderEvents_StateChangeEventHandler([In()] PROVIDER_STATE eProviderState);

    [ComVisible(false)]
    public delegate void DProviderEvents_UpdateEventHandler([In()] UPDATE_TYPE eUpdateType, [MarshalAs(UnmanagedType.IUnknown)] [In()] object pUnknown);

    [ComVisible(false)]
    public delegate void DProviderEvents_ErrorEventHandler([MarshalAs(UnmanagedType.Error)] [In()] int hrError, [MarshalAs(UnmanagedType.BStr)] [In()] string bstrMethodName, [MarshalAs(UnmanagedType.BStr)] [In()] string bstrDescription);

    /// <summary>
    /// Event view of DProviderEvents for .NET code. ComEventInterface pairs it with
    /// DProviderEvents_EventProvider, which turns each += and -= into a connection point Advise or
    /// Unadvise.
    /// </summary>
    [ComEventInterface(typeof(DProviderEvents), typeof(DProviderEvents_EventProvider))]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    [ComVisible(false)]
    public interface DProviderEvents_Event
    {
        event DProviderEvents_StateChangeEventHandler StateChange;
        event DProviderEvents_UpdateEventHandler Update;
        event DProviderEvents_ErrorEventHandler Error;
    }

    /// <summary>
    /// Sink object that the native source calls. One instance is made per subscribed handler and
    /// holds at most one non-null delegate. Every advised sink receives every callback, so the null
    /// checks make each sink act only for its own event. Example: subscribe h1 to StateChange and
    /// h2 to Update. An Update callback then reaches both sinks; the first has no update delegate
    /// and returns, while the second calls h2 once.
    /// </summary>
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class DProviderEvents_SinkHelper : DProviderEvents
    {
        /// <summary>
        /// Cookie returned by Advise; removal passes it to Unadvise to end this sink's connection.
        /// It stays 0 until Advise succeeds.
        /// </summary>
        public int m_dwCookie;
        public DProviderEvents_StateChangeEventHandler m_StateChangeDelegate;
        public DProviderEvents_UpdateEventHandler m_UpdateDelegate;
        public DProviderEvents_ErrorEventHandler m_ErrorDelegate;

        public void StateChange(PROVIDER_STATE eProviderState)
        {
            if (m_StateChangeDelegate != null)
                m_StateChangeDelegate(eProviderState);
        }
        public void Update(UPDATE_TYPE eUpdateType, object pUnknown)
        {
            if (m_UpdateDelegate != null)
                m_UpdateDelegate(eUpdateType, pUnknown);
        }
        public void Error(int hrError, string bstrMethodName, string bstrDescription)
        {
            if (m_ErrorDelegate != null)
                m_ErrorDelegate(hrError, bstrMethodName, bstrDescription);
        }

        /// <summary>
        /// Internal, so only code in this assembly, such as the event provider, creates sinks.
        /// Fields start empty and are filled once Advise has run.
        /// </summary>
        internal DProviderEvents_SinkHelper()
        {
            m_dwCookie = 0;
            m_StateChangeDelegate = null;
            m_UpdateDelegate = null;
            m_ErrorDelegate = null;
        }
    }

    internal sealed partial class DProviderEvents_EventProvider : DProviderEvents_Event, IDisposable
    {
        /// <summary>
        /// One sink per active subscription across all three events, in the order they were added.
        /// Init sets it together with m_ConnectionPoint, and the last removal clears both together.
        /// </summary>
        private System.Collections.ArrayList m_aEventSinkHelpers;
        /// <summary>
        /// Connection point for DProviderEvents on the container, found by Init when the first
        /// subscription is added.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;
        /// <summary>
        /// The COM source object given to the constructor. It is kept for the object's lifetime so
        /// that Init can run again after the connection has been released.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;

        /// <summary>
        /// Looks up the connection point by the GUID of DProviderEvents and starts an empty sink
        /// list. It runs whenever a handler is added while no connection is held, including after
        /// the last removal released one.
        /// </summary>
        private void Init()
        {
            Guid eventsIid = typeof(DProviderEvents).GUID;
            m_ConnectionPointContainer.FindConnectionPoint(ref eventsIid, out this.m_ConnectionPoint);
            this.m_aEventSinkHelpers = new System.Collections.ArrayList();
        }

        /// <summary>
        /// Each call creates and advises a new sink under the lock, even if the same handler is
        /// already subscribed. Adding h twice therefore gives two sinks, and h runs twice per
        /// event.
        /// </summary>
        public void add_StateChange(DProviderEvents_StateChangeEventHandler handler)
        {
            lock (this)
            {
                if (null == m_ConnectionPoint)
                    Init();

                DProviderEvents_SinkHelper sinkHelper = new DProviderEvents_SinkHelper();
                int dwCookie = 0;
                // Advise runs before the sink is stored. If it throws, nothing is added to the
                // list and no cookie is recorded.
                m_ConnectionPoint.Advise(sinkHelper, out dwCookie);
                sinkHelper.m_dwCookie = dwCookie;
                sinkHelper.m_StateChangeDelegate = handler;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
        }

        /// <summary>
        /// Removes one subscription: the first sink whose StateChange delegate equals handler under
        /// delegate equality (same target and method). A handler that was never added, or a null
        /// handler, matches nothing and the call has no effect.
        /// </summary>
        public void remove_StateChange(DProviderEvents_StateChangeEventHandler handler)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    // nCount is the list size before removal. The break after a match stops the
                    // loop from running on with this stale count once RemoveAt has shifted the
                    // list.
                    int nCount = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < nCount; i++)
                    {
                        DProviderEvents_SinkHelper sinkHelper = (DProviderEvents_SinkHelper)m_aEventSinkHelpers[i];
                        if (sinkHelper.m_StateChangeDelegate != null && sinkHelper.m_StateChangeDelegate.Equals(handler))
                        {
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            // A count of 1 means the list is now empty. The connection point is
                            // then released and both fields are cleared, so the next add calls
                            // Init again. Example: with sinks [S1 StateChange, S2 Update],
                            // removing the Update handler finds S2 at i = 1 and unadvises it. The
                            // connection stays because nCount was 2.
                            if (nCount == 1)
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same steps as add_StateChange, with the handler stored in m_UpdateDelegate.
        /// </summary>
        public void add_Update(DProviderEvents_UpdateEventHandler handler)
        {
            lock (this)
            {
                if (null == m_ConnectionPoint)
                    Init();

                DProviderEvents_SinkHelper sinkHelper = new DProviderEvents_SinkHelper();
                int dwCookie = 0;
                m_ConnectionPoint.Advise(sinkHelper, out dwCookie);
                sinkHelper.m_dwCookie = dwCookie;
                sinkHelper.m_UpdateDelegate = handler;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
        }

        /// <summary>
        /// Same steps as remove_StateChange, matching on m_UpdateDelegate. The list is shared, so
        /// removing the last Update handler keeps the connection while sinks for other events
        /// remain.
        /// </summary>
        public void remove_Update(DProviderEvents_UpdateEventHandler handler)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    int nCount = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < nCount; i++)
                    {
                        DProviderEvents_SinkHelper sinkHelper = (DProviderEvents_SinkHelper)m_aEventSinkHelpers[i];
                        if (sinkHelper.m_UpdateDelegate != null && sinkHelper.m_UpdateDelegate.Equals(handler))
                        {
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            if (nCount == 1)
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same steps as add_StateChange, with the handler stored in m_ErrorDelegate.
        /// </summary>
        public void add_Error(DProviderEvents_ErrorEventHandler handler)
        {
            lock (this)
            {
                if (null == m_ConnectionPoint)
                    Init();

                DProviderEvents_SinkHelper sinkHelper = new DProviderEvents_SinkHelper();
                int dwCookie = 0;
                m_ConnectionPoint.Advise(sinkHelper, out dwCookie);
                sinkHelper.m_dwCookie = dwCookie;
                sinkHelper.m_ErrorDelegate = handler;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
        }

        /// <summary>
        /// Same steps as remove_StateChange, matching on m_ErrorDelegate.
        /// </summary>
        public void remove_Error(DProviderEvents_ErrorEventHandler handler)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    int nCount = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < nCount; i++)
                    {
                        DProviderEvents_SinkHelper sinkHelper = (DProviderEvents_SinkHelper)m_aEventSinkHelpers[i];
                        if (sinkHelper.m_ErrorDelegate != null && sinkHelper.m_ErrorDelegate.Equals(handler))
                        {
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            if (nCount == 1)
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only stores the container cast to IConnectionPointContainer. An object without that
        /// interface makes the cast throw InvalidCastException here. No connection is made until
        /// the first handler is added.
        /// </summary>
        public DProviderEvents_EventProvider(object container)
        {
            m_ConnectionPointContainer = (System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)container;
        }

        /// <summary>
        /// Ends all connections through Finalize, then tells the garbage collector not to finalize
        /// this object.
        /// </summary>
        public void Dispose()
        {
            Finalize();
            System.GC.SuppressFinalize(this);
        }
    }

    internal sealed partial class DProviderEvents_EventProvider
    {
        /// <summary>
        /// Explicit event implementations, reachable only through DProviderEvents_Event. Each
        /// accessor forwards to the matching add_ or remove_ method, which takes the lock.
        /// </summary>
        event DProviderEvents_StateChangeEventHandler DProviderEvents_Event.StateChange
        {
            add { add_StateChange(value); }
            remove { remove_StateChange(value); }
        }

        event DProviderEvents_UpdateEventHandler DProviderEvents_Event.Update
        {
            add { add_Update(value); }
            remove { remove_Update(value); }
        }

        event DProviderEvents_ErrorEventHandler DProviderEvents_Event.Error
        {
            add { add_Error(value); }
            remove { remove_Error(value); }
        }

        /// <summary>
        /// Ends every connection still held, as the last removal does. Being a finalizer, it lets
        /// no exception out.
        /// </summary>
        public void Finalize()
        {
            lock (this)
            {
                try
                {
                    // Null means no subscription is active, either because none was ever added or
                    // because the last removal ended it, so there is nothing to undo.
                    if (m_ConnectionPoint != null)
                    {
                        int nCount = m_aEventSinkHelpers.Count;
                        // Unadvises every sink in the list, whichever event it serves.
                        for (int i = 0; i < nCount; i++)
                        {
                            DProviderEvents_SinkHelper sinkHelper = (DProviderEvents_SinkHelper)m_aEventSinkHelpers[i];
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                        }
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                    }
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
#pragma warning restore 1591
