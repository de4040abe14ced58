/*
 * Immutable pair of an AimKey and its IDENT, used to hold a selected part or project.
 */
namespace CopyDesign
{
    public class Element
    {
        private string m_aimkey = string.Empty;//键值
        private string m_ident = string.Empty; //序列号 目录号

        public Element(string aimkey, string ident)
        {
            m_aimkey = aimkey;
            m_ident = ident;
        }

        public string Aimkey
        {
            get { return m_aimkey; }
        }
        public string Ident
        {
            get { return m_ident; }
        }
    }
}
