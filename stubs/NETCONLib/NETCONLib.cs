// Stand-in for part of NETCONLib, the Windows connection-sharing COM library (hnetcfg.dll), which no
// package registry serves and which needs COM. Only the interfaces and enum members that
// MainWindow.xaml.cs uses; NetSharingManagerClass.cs implements them.
namespace NETCONLib {
public interface INetConnection {
}

public interface INetConnectionProps {
    string Guid { get; }

    string Name { get; }

    string DeviceName { get; }

    tagNETCON_STATUS Status { get; }

    tagNETCON_MEDIATYPE MediaType { get; }
}

public interface INetSharingConfiguration {
    bool SharingEnabled { get; }

    tagSHARINGCONNECTIONTYPE SharingConnectionType { get; }

    void EnableSharing(tagSHARINGCONNECTIONTYPE type);

    void DisableSharing();
}

public enum tagNETCON_STATUS {
    NCS_DISCONNECTED,
    NCS_CONNECTED,
    NCS_MEDIA_DISCONNECTED
}

public enum tagNETCON_MEDIATYPE {
    // Any interface of a kind that none of the others names.
    NCM_NONE,
    NCM_DIRECT,
    NCM_ISDN,
    NCM_LAN,
    NCM_PHONE,
    NCM_TUNNEL,
    NCM_PPPOE,
    NCM_BRIDGE
}

public enum tagSHARINGCONNECTIONTYPE {
    ICSSHARINGTYPE_PUBLIC,
    ICSSHARINGTYPE_PRIVATE
}
}
