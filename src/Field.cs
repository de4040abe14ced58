/*
 * Reads a named field on demand. Value is never cached: each read substitutes the field expression
 * through the module, so it reflects the module's state at that moment.
 */
using CMPNetModule;

namespace CopyDesign
{
    public class Field {

        private CCustomerNetModuleBase m_module;
        private string m_name;

        public string Name
        {
            get { return m_name; }
        }

        public string Value
        {
            get { return m_module.Substitute("#(" + m_name + ")"); }
        }

        public Field(string name, CCustomerNetModuleBase module)
        {
            m_module = module;
            m_name = name;

        }

    }
}
