/*
 * Reads and writes a named module variable. The getter substitutes the name with a $ prefix, and
 * the setter calls ___Environment with name=value, so nothing is cached here.
 */
using CMPNetModule;

namespace CopyDesign
{
    public class Variable
    {
        private CCustomerNetModuleBase m_module;
        private string m_name;

        public string Name
        {
            get { return m_name; }
        }

        public string Value
        {
            get { return m_module.Substitute("$" + m_name); }
            set
            {
                m_module.CallFunction("___Environment", m_name +"="+ value);
            }
        }


        public Variable(string name, CCustomerNetModuleBase module)
        {
            m_module = module;
            m_name = name;
        }
    }
}
