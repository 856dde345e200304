// Stand-in for NETCONLib's NetSharingManagerClass, the connection-sharing manager of the Windows COM
// library hnetcfg.dll. Its connections are this machine's network interfaces; each connection's
// sharing state is kept in memory for the life of the process, and changes no system setting.
namespace NETCONLib {
/// <summary>
/// Wraps each network interface the system reports in a NetConnection, which serves as both the
/// connection and its properties, so get_NetConnectionProps only casts it back. A connection from
/// anywhere else makes that cast throw. Sharing state sits in a static dictionary keyed by the
/// interface Id in braces and is created disabled on first request. Later requests for the same
/// interface therefore get the same object, even through a new manager.
/// </summary>
public class NetSharingManagerClass {
    // Shared by every manager, since the window creates a new one for each pass.
    private static readonly System.Collections.Generic.Dictionary<string, SharingConfiguration> sharingByGuid =
        new System.Collections.Generic.Dictionary<string, SharingConfiguration>();

    public System.Collections.IEnumerable EnumEveryConnection {
        get {
            foreach (System.Net.NetworkInformation.NetworkInterface networkInterface in System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces()) {
                yield return new NetConnection(networkInterface);
            }
        }
    }

    public INetConnectionProps get_NetConnectionProps(INetConnection connection) {
        return (NetConnection)connection;
    }

    public INetSharingConfiguration get_INetSharingConfigurationForINetConnection(INetConnection connection) {
        var guid = ((NetConnection)connection).Guid;
        if (!sharingByGuid.TryGetValue(guid, out var sharing)) {
            sharing = new SharingConfiguration();
            sharingByGuid.Add(guid, sharing);
        }

        return sharing;
    }

    private sealed class NetConnection : INetConnection, INetConnectionProps {
        private readonly System.Net.NetworkInformation.NetworkInterface networkInterface;

        public NetConnection(System.Net.NetworkInformation.NetworkInterface networkInterface) {
            this.networkInterface = networkInterface;
        }

        public string Guid {
            get { return this.networkInterface.Id.StartsWith("{") ? this.networkInterface.Id : "{" + this.networkInterface.Id + "}"; }
        }

        public string Name {
            get { return this.networkInterface.Name; }
        }

        public string DeviceName {
            get { return this.networkInterface.Description; }
        }

        /// <summary>
        /// Read anew on each call, as the window keeps one connection's properties and polls them.
        /// </summary>
        public tagNETCON_STATUS Status {
            get {
                foreach (System.Net.NetworkInformation.NetworkInterface current in System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces()) {
                    if (current.Id == this.networkInterface.Id) {
                        switch (current.OperationalStatus) {
                            case System.Net.NetworkInformation.OperationalStatus.Up:
                                return tagNETCON_STATUS.NCS_CONNECTED;
                            case System.Net.NetworkInformation.OperationalStatus.LowerLayerDown:
                            case System.Net.NetworkInformation.OperationalStatus.Dormant:
                                return tagNETCON_STATUS.NCS_MEDIA_DISCONNECTED;
                        }
                    }
                }

                return tagNETCON_STATUS.NCS_DISCONNECTED;
            }
        }

        public tagNETCON_MEDIATYPE MediaType {
            get {
                switch (this.networkInterface.NetworkInterfaceType) {
                    case System.Net.NetworkInformation.NetworkInterfaceType.Ethernet:
                    case System.Net.NetworkInformation.NetworkInterfaceType.Ethernet3Megabit:
                    case System.Net.NetworkInformation.NetworkInterfaceType.FastEthernetT:
                    case System.Net.NetworkInformation.NetworkInterfaceType.FastEthernetFx:
                    case System.Net.NetworkInformation.NetworkInterfaceType.GigabitEthernet:
                    case System.Net.NetworkInformation.NetworkInterfaceType.Wireless80211:
                    case System.Net.NetworkInformation.NetworkInterfaceType.TokenRing:
                    case System.Net.NetworkInformation.NetworkInterfaceType.Fddi:
                        return tagNETCON_MEDIATYPE.NCM_LAN;
                    case System.Net.NetworkInformation.NetworkInterfaceType.Isdn:
                    case System.Net.NetworkInformation.NetworkInterfaceType.BasicIsdn:
                    case System.Net.NetworkInformation.NetworkInterfaceType.PrimaryIsdn:
                        return tagNETCON_MEDIATYPE.NCM_ISDN;
                    case System.Net.NetworkInformation.NetworkInterfaceType.Ppp:
                        return tagNETCON_MEDIATYPE.NCM_PPPOE;
                    case System.Net.NetworkInformation.NetworkInterfaceType.GenericModem:
                        return tagNETCON_MEDIATYPE.NCM_PHONE;
                    case System.Net.NetworkInformation.NetworkInterfaceType.Tunnel:
                        return tagNETCON_MEDIATYPE.NCM_TUNNEL;
                    default:
                        return tagNETCON_MEDIATYPE.NCM_NONE;
                }
            }
        }
    }

    private sealed class SharingConfiguration : INetSharingConfiguration {
        public bool SharingEnabled { get; private set; }

        public tagSHARINGCONNECTIONTYPE SharingConnectionType { get; private set; }

        public void EnableSharing(tagSHARINGCONNECTIONTYPE type) {
            this.SharingEnabled = true;
            this.SharingConnectionType = type;
        }

        public void DisableSharing() {
            this.SharingEnabled = false;
        }
    }
}
}
