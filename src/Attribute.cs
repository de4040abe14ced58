/*
 * Wraps an attribute name together with its module; GetEntityType passes an Etype expression for
 * that name to the module's Substitute and wraps the returned text as an EntityType.
 */
using System;
using CMPNetModule;

namespace CopyDesign
{
    public class Attribute { 

        private CCustomerNetModuleBase m_module;
        private string m_name;

        public string Name
        {
            get { return m_name; }
        }


        public Attribute(string name, CCustomerNetModuleBase module)
        {
            m_module = module;
            m_name = name;

        }

        public EntityType GetEntityType()
        {
            string etypeName = m_module.Substitute("#(Etype " + m_name + ")");
            EntityType type = new EntityType(etypeName, m_module);
            return type;
        }

    }
}
