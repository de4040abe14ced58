using System;
using CMPNetModule;
using System.Drawing;
using System.IO;

namespace CopyDesign
{
    /// <summary>
    /// Resolves texts, configuration strings and icons through the host module.
    /// </summary>
    class ResourceManager : IResourceManager
    {
        private CCustomerNetModuleBase m_module;
        private string m_iconPath = string.Empty;

        public ResourceManager(CCustomerNetModuleBase module)
        {
            m_module = module;
            // Icons are read from the icons folder under the host program path, which is fixed
            // once when the manager is built.
            CMPVariable prgpath = m_module.GetVariable("PRGPATH");
            m_iconPath = Path.Combine(prgpath.Value, "icons");
        }

        #region Private Methods

        /// <summary>
        /// Returns an empty string when no module is set, so text lookups still yield a string.
        /// </summary>
        private string Substitute(string textTag)
        {
            if (m_module == null)
            {
                return string.Empty;
            }

            return m_module.Substitute(textTag);
        } 
        #endregion

        #region IResourceManager Members

        /// <summary>
        /// Gets the text.
        /// </summary>
        /// <param name="textNum">The text num. Such as 1002, not include speical code "#Tx"</param>
        /// <returns>The content of the text number. </returns>
        public string GetText(string textNum)
        {
            string textTag = "#Tx{0}";
            string ret = Substitute(string.Format(textTag, textNum));
            // The host stores line breaks in texts as a literal marker, which is turned into a
            // real newline here.
            return ret.Replace("@(\\n)", "\n");
        }

        /// <summary>
        /// Gets the icon.
        /// </summary>
        /// <param name="iconName">Name of the icon. Icon name should include extension.</param>
        /// <param name="size">The size.</param>
        /// <returns></returns>
        public Icon GetIcon(string iconName, Size size)
        {
            string path = Path.Combine(m_iconPath, iconName);
            // A missing icon file gives null rather than an exception, so callers must check for
            // null.
            if (!File.Exists(path))
            {
                return null;
            }

            Icon icon = new Icon(path, size);
            return icon;
        }


        /// <summary>
        /// Gets the icon path.
        /// </summary>
        /// <param name="iconName">Name of the icon.</param>
        /// <returns></returns>
        public string GetIcon(string iconName)
        {
            return Path.Combine(m_iconPath, iconName);
        }

        /// <summary>
        /// Gets the configuration text.
        /// </summary>
        /// <param name="textCfg">The text Cfg.</param>
        /// <returns>Text</returns>
        public string GetCfgText(string textCfg)
        {
            string ret = Substitute(textCfg);
            return ret;
        }

        /// <summary>
        /// Shows the user help documentation.
        /// </summary>
        public void ShowUserHelpDocumentation()
        {
            // Opens the help file named by the host variable through the host shell.
            m_module.CallFunction("___Shell", "Shellexecute(open '$HELPFILE_INV')");
        }

        #endregion
    }
}
