/*
 * Pairs an entity type name with the module used for lookups. CurrentEntityType builds one from
 * the module's substitution of an Etype expression given no argument.
 */
using CMPNetModule;

namespace CopyDesign
{
    public class EntityType
    {
        public static EntityType CurrentEntityType(CCustomerNetModuleBase module)
        {
            string currentEntityTypeName = module.Substitute("#(Etype )");
            EntityType currentEntityType = new EntityType(currentEntityTypeName, module);
            return currentEntityType;
        }

        private CCustomerNetModuleBase m_module;
        private string m_name;

        public string Name
        {
            get { return m_name; }
        }

        /// <summary>
        /// Stores the name as given; nothing is looked up or checked here.
        /// </summary>
        public EntityType(string name, CCustomerNetModuleBase module)
        {
            m_module = module;
            m_name = name;
        }
        
    }
}
