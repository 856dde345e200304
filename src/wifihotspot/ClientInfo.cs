namespace wifihotspot {
/// <summary>
/// One client of the hosted network, as OnRefreshClientsClick finds it: its MAC address from netsh
/// and its IP address from the ARP table. The clients view binds to both properties.
/// </summary>
public class ClientInfo {
    public string ClientMac { get; set; }

    public string ClientIp { get; set; }
}
}
