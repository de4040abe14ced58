/*
 * Declares lookups for texts, configured texts and icons, plus a call that shows user help.
 */
using System.Windows.Forms ;
using System.Drawing ;

namespace CopyDesign
{
    public interface IResourceManager
    {
        // Text
        string GetText(string textNum );
        string GetCfgText(string textCfg);

        // System icons
        Icon GetIcon(string iconName, Size size);
        string GetIcon(string iconName);

        // Document
        void ShowUserHelpDocumentation();
    }
}
