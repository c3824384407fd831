/*
 * Stand-in for the Windows Firewall COM interop types (NetFwTypeLib) that SolroNix.FireWall uses, so
 * that it compiles here. The COM objects behind them exist only on Windows.
 */
using System.Collections;

namespace NetFwTypeLib
{
    public enum NET_FW_ACTION_
    {
        NET_FW_ACTION_BLOCK = 0,
        NET_FW_ACTION_ALLOW = 1
    }

    public enum NET_FW_IP_PROTOCOL_
    {
        NET_FW_IP_PROTOCOL_TCP = 6
    }

    public enum NET_FW_PROFILE_TYPE2_
    {
        NET_FW_PROFILE2_DOMAIN = 1,
        NET_FW_PROFILE2_PRIVATE = 2,
        NET_FW_PROFILE2_PUBLIC = 4
    }

    public interface INetFwProfile
    {
    }

    public interface INetFwRule
    {
        string Name { get; set; }
        string LocalPorts { get; set; }
        string RemoteAddresses { get; set; }
        bool Enabled { get; set; }
        NET_FW_ACTION_ Action { get; set; }
        int Protocol { get; set; }
        string Grouping { get; set; }
        int Profiles { get; set; }
    }

    public interface INetFwRule2 : INetFwRule
    {
    }

    public interface INetFwRules : IEnumerable
    {
        void Add(INetFwRule rule);
        void Remove(string name);
    }

    public interface INetFwPolicy2
    {
        INetFwRules Rules { get; }
        NET_FW_PROFILE_TYPE2_ CurrentProfileTypes { get; }
    }
}
