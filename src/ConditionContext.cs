/*
 * Holds one copy-condition flag, which starts as true until a caller sets it.
 */
namespace CopyDesign
{
    /// <summary>
    /// Copy Condition. 
    /// </summary>
    public class ConditionContext
    {
        public bool Value
        {
            get { return m_bValue; }
            set { m_bValue = value; }
        }
        private bool m_bValue = true; //default
    }
}
