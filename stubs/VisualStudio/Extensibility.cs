// Stand-in for Visual Studio's add-in interface (Extensibility): what the host calls on an add-in.
namespace Extensibility
{
    using System;

    public enum ext_ConnectMode
    {
        ext_cm_Startup,
    }

    public enum ext_DisconnectMode
    {
        ext_dm_HostShutdown,
    }

    public interface IDTExtensibility2
    {
        void OnConnection(object application, ext_ConnectMode connectMode, object addInInst, ref Array custom);

        void OnDisconnection(ext_DisconnectMode removeMode, ref Array custom);

        void OnAddInsUpdate(ref Array custom);

        void OnStartupComplete(ref Array custom);

        void OnBeginShutdown(ref Array custom);
    }
}
