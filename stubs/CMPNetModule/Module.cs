// Stand-in for the PDM host's module API (CMPNetModule): not the real host. The calls go to the
// in-memory PDM in PdmHost.cs.
namespace CMPNetModule
{
    /// <summary>Base class of a host module; the host attaches itself with PdmHost.Attach.</summary>
    public class CCustomerNetModuleBase
    {
        public PdmHost Host { get; internal set; }

        public string Substitute(string text) { return Host.Substitute(text); }

        public int CallFunction(string function, string args) { return Host.CallFunction(function, args); }

        public CMPVariable GetVariable(string name) { return new CMPVariable(Host, name); }

        public CMPRecordBuffer GetRecordBuffer(string name) { return new CMPRecordBuffer(Host, name); }
    }

    /// <summary>A host variable, read or cleared as it is at the moment of the call.</summary>
    public class CMPVariable
    {
        private readonly PdmHost m_host;
        private readonly string m_name;

        internal CMPVariable(PdmHost host, string name) { m_host = host; m_name = name; }

        public string Value { get { return m_host.GetVariable(m_name); } }

        public void Clear() { m_host.SetVariable(m_name, string.Empty); }

        public bool IsEmpty() { return Value.Length == 0; }
    }

    /// <summary>A named record buffer of the host.</summary>
    public class CMPRecordBuffer
    {
        private readonly PdmHost m_host;
        private readonly string m_name;

        internal CMPRecordBuffer(PdmHost host, string name) { m_host = host; m_name = name; }

        public void Create() { m_host.CallFunction("___RecordBuffer", "create " + m_name); }

        public void Set(params string[] assignments)
        {
            foreach (string assignment in assignments)
                m_host.CallFunction("___RecordBuffer", "set " + m_name + " \"" + assignment + "\"");
        }

        public int Call(string function, string args) { return m_host.CallInBuffer(m_name, function, args); }

        public void Destroy() { m_host.CallFunction("___RecordBuffer", "destroy " + m_name); }
    }
}
