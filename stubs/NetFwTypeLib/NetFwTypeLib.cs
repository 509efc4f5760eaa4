// Stands in for NetFwTypeLib, the Windows Firewall COM type library (a COM reference that the dotnet
// build cannot resolve). Plain declarations of the types and members FirewallProfile uses, so that
// Program.cs compiles; they are not the COM interfaces, so a cast of a firewall COM object to them
// fails and FirewallProfile returns early, as it does wherever that COM object is missing.
namespace NetFwTypeLib
{
    public enum NET_FW_ACTION_
    {
        NET_FW_ACTION_ALLOW = 1
    }

    public enum NET_FW_IP_PROTOCOL_
    {
        NET_FW_IP_PROTOCOL_TCP = 6
    }

    public interface INetFwMgr
    {
    }

    public interface INetFwPolicy2
    {
        INetFwRules Rules { get; }
    }

    public interface INetFwRules
    {
        INetFwRule Item(string name);
        void Add(INetFwRule rule);
    }

    public interface INetFwRule
    {
        NET_FW_ACTION_ Action { get; set; }
        string Description { get; set; }
        bool Enabled { get; set; }
        string InterfaceTypes { get; set; }
        string Name { get; set; }
        int Protocol { get; set; }
        string LocalPorts { get; set; }
    }
}
