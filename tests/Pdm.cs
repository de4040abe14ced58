using System;
using System.Collections.Generic;
using System.IO;
using CMPNetModule;

/// <summary>Loads a fresh host stand-in with its sample data and attaches a module to it.</summary>
static class Pdm
{
    public static PdmHost Start(CCustomerNetModuleBase module, string ident = "ASM-1000")
    {
        PdmHost host = PdmHost.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "pdm-data.txt"));
        host.Open(ident);
        host.Attach(module);
        return host;
    }
}

/// <summary>A module whose one callback records the record current at each call.</summary>
public class Probe : CCustomerNetModuleBase
{
    public readonly List<string> Seen = new List<string>();

    public int Visit(string parameter)
    {
        Seen.Add(Substitute("#(IDENT)") + Substitute("#(CHILD)") + (parameter.Length > 0 ? ":" + parameter : ""));
        return 0;
    }
}
