// Stand-in for the commercial grid control suite (DevExpress) on plain Windows Forms: not the
// suite itself. Editors, repository items, tool tips, look and feel.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.Utils
{
    public enum HorzAlignment { Default, Near, Center, Far }

    public class AppearanceOptions
    {
        public bool UseBackColor { get; set; }
    }

    public class AppearanceObject
    {
        private readonly AppearanceOptions m_options = new AppearanceOptions();
        public Color BackColor { get; set; }
        public AppearanceOptions Options { get { return m_options; } }
    }

    public class ToolTipControlInfo
    {
        public ToolTipControlInfo(object obj, string text) { Object = obj; Text = text; }
        public object Object { get; private set; }
        public string Text { get; private set; }
    }

    public class ToolTipControllerGetActiveObjectInfoEventArgs : EventArgs
    {
        public ToolTipControllerGetActiveObjectInfoEventArgs(Point position) { ControlMousePosition = position; }
        public Point ControlMousePosition { get; private set; }
        public ToolTipControlInfo Info { get; set; }
    }

    public delegate void ToolTipControllerGetActiveObjectInfoEventHandler(object sender, ToolTipControllerGetActiveObjectInfoEventArgs e);

    /// <summary>Asks its owner for the object under the mouse and shows that object's text.</summary>
    public class ToolTipController : Component
    {
        private readonly ToolTip m_toolTip = new ToolTip();
        private object m_shownObject;
        private string m_shownText;

        public ToolTipController(IContainer container) { container.Add(this); }

        public event ToolTipControllerGetActiveObjectInfoEventHandler GetActiveObjectInfo;

        /// <summary>A super tip replaces the plain tool tip of a control; null takes it away.</summary>
        public void SetSuperTip(Control control, object superTip)
        {
            // The stub shows the super tip's ToString text as a plain Windows Forms tool tip,
            // where the suite draws the super tip itself.
            m_toolTip.SetToolTip(control, superTip == null ? null : superTip.ToString());
        }

        internal void SetToolTip(Control control, string text) { m_toolTip.SetToolTip(control, text); }

        internal void MouseMoved(Control control, Point position)
        {
            ToolTipControllerGetActiveObjectInfoEventArgs e = new ToolTipControllerGetActiveObjectInfoEventArgs(position);
            if (GetActiveObjectInfo != null)
                GetActiveObjectInfo(control, e);
            if (e.Info == null)
            {
                if (m_shownText != null)
                    m_toolTip.Hide(control);
                m_shownObject = m_shownText = null;
            }
            else if (e.Info.Object != m_shownObject || e.Info.Text != m_shownText)
            {
                m_shownObject = e.Info.Object;
                m_shownText = e.Info.Text;
                m_toolTip.Show(m_shownText, control, position.X + 12, position.Y + 18, 5000);
            }
        }
    }
}

namespace DevExpress.LookAndFeel
{
    public enum LookAndFeelStyle { Flat, UltraFlat, Style3D, Office2003, Skin }

    /// <summary>
    /// Style and the theme flag are only stored in this stub, so no control looks any different; in
    /// the suite they set how its controls are painted.
    /// </summary>
    public class UserLookAndFeel
    {
        public LookAndFeelStyle Style { get; set; }
        public bool UseWindowsXPTheme { get; set; }
    }

    public class DefaultLookAndFeel : Component
    {
        private readonly UserLookAndFeel m_lookAndFeel = new UserLookAndFeel();
        public UserLookAndFeel LookAndFeel { get { return m_lookAndFeel; } }
    }
}

namespace DevExpress.Skins
{
    /// <summary>Skins are not drawn here; the namespace only exists.</summary>
    internal static class SkinsNamespace { }
}

namespace DevExpress.XtraEditors.Controls
{
    public enum TextEditStyles { Standard, DisableTextEditor, HideTextEditor }

    public class EditorButton { }

    public class ButtonPressedEventArgs : EventArgs
    {
        public ButtonPressedEventArgs(EditorButton button) { Button = button; }
        public EditorButton Button { get; private set; }
    }

    public delegate void ButtonPressedEventHandler(object sender, ButtonPressedEventArgs e);

    public class ChangingEventArgs : CancelEventArgs
    {
        public ChangingEventArgs(object oldValue, object newValue) { OldValue = oldValue; NewValue = newValue; }
        public object OldValue { get; private set; }
        public object NewValue { get; set; }
    }

    public delegate void ChangingEventHandler(object sender, ChangingEventArgs e);
}

namespace DevExpress.XtraEditors.Repository
{
    /// <summary>Settings of a cell editor; the tree list makes the editor from them.</summary>
    public class RepositoryItem : Component, ISupportInitialize
    {
        public string Name { get; set; }
        public bool AutoHeight { get; set; }
        public event ChangingEventHandler EditValueChanging;

        /// <summary>Gives the handlers the change; answers the value to take, or null when refused.</summary>
        internal bool Changing(object sender, object oldValue, ref object newValue)
        {
            ChangingEventArgs e = new ChangingEventArgs(oldValue, newValue);
            if (EditValueChanging != null)
                EditValueChanging(sender, e);
            newValue = e.NewValue;
            return !e.Cancel && !Equals(oldValue, newValue);
        }

        public void BeginInit() { }
        public void EndInit() { }
    }

    public class RepositoryItemTextEdit : RepositoryItem
    {
        public int MaxLength { get; set; }
    }

    public class RepositoryItemCheckEdit : RepositoryItem
    {
        private readonly AppearanceObject m_appearance = new AppearanceObject();
        public AppearanceObject Appearance { get { return m_appearance; } }
        public string Caption { get; set; }
        public HorzAlignment GlyphAlignment { get; set; }
        public bool UseParentBackground { get; set; }
        public event EventHandler CheckedChanged;

        internal void RaiseCheckedChanged(CheckEdit editor)
        {
            if (CheckedChanged != null)
                CheckedChanged(editor, EventArgs.Empty);
        }
    }

    public class RepositoryItemButtonEdit : RepositoryItemTextEdit
    {
        private readonly List<EditorButton> m_buttons = new List<EditorButton>();
        public List<EditorButton> Buttons { get { return m_buttons; } }
        public TextEditStyles TextEditStyle { get; set; }
        public event ButtonPressedEventHandler ButtonClick;

        internal void RaiseButtonClick(object editor)
        {
            // The event always names the first button, or null when Buttons is empty; the suite
            // names the button that was pressed.
            if (ButtonClick != null)
                ButtonClick(editor, new ButtonPressedEventArgs(m_buttons.Count > 0 ? m_buttons[0] : null));
        }
    }
}

namespace DevExpress.XtraEditors
{
    public class BaseEdit : Control { }

    /// <summary>A check box control.</summary>
    public class CheckEdit : BaseEdit
    {
        /// <summary>
        /// The box keeps no text, so Properties.Caption is never shown, unlike the suite, which
        /// draws the caption beside the check.
        /// </summary>
        private readonly CheckBox m_box = new CheckBox { Dock = DockStyle.Fill, Text = string.Empty };
        private readonly RepositoryItemCheckEdit m_properties = new RepositoryItemCheckEdit();
        private string m_toolTip;
        private ToolTipController m_toolTipController;

        public CheckEdit()
        {
            Controls.Add(m_box);
            m_box.CheckedChanged += delegate { if (CheckedChanged != null) CheckedChanged(this, EventArgs.Empty); };
        }

        public RepositoryItemCheckEdit Properties { get { return m_properties; } }

        public bool Checked
        {
            get { return m_box.Checked; }
            set { m_box.Checked = value; }
        }

        public event EventHandler CheckedChanged;

        public string ToolTip
        {
            get { return m_toolTip; }
            set { m_toolTip = value; ShowToolTip(); }
        }

        public ToolTipController ToolTipController
        {
            get { return m_toolTipController; }
            set { m_toolTipController = value; ShowToolTip(); }
        }

        private void ShowToolTip()
        {
            if (m_toolTipController != null)
                m_toolTipController.SetToolTip(m_box, m_toolTip);
        }
    }

    /// <summary>The text editor, with a button when its item is a button edit.</summary>
    internal class TextEditor : BaseEdit
    {
        internal readonly TextBox Box = new EditBox { Dock = DockStyle.Fill, BorderStyle = BorderStyle.None };

        /// <summary>Keeps Enter and Escape for the editor, so the grid and the form do not take them.</summary>
        private class EditBox : TextBox
        {
            protected override bool IsInputKey(Keys keyData)
            {
                return keyData == Keys.Enter || keyData == Keys.Escape || base.IsInputKey(keyData);
            }
        }

        /// <summary>What pressing the button does; the tree list sets it.</summary>
        internal Action Pressed;

        public TextEditor(RepositoryItemTextEdit item, string text, bool readOnly)
        {
            Box.Text = text;
            // A MaxLength of 0 gives the TextBox default of 32767 characters here, while in the
            // suite 0 means no limit.
            Box.MaxLength = item.MaxLength > 0 ? item.MaxLength : 32767;
            Box.ReadOnly = readOnly;
            RepositoryItemButtonEdit buttonItem = item as RepositoryItemButtonEdit;
            if (buttonItem != null)
            {
                Button button = new Button { Dock = DockStyle.Right, Width = 22, Text = "..." };
                button.Click += delegate { Pressed(); };
                Controls.Add(button);
                // Only HideTextEditor changes the box; DisableTextEditor leaves it open to typing
                // here, while in the suite it blocks typing into the text part.
                Box.Visible = buttonItem.TextEditStyle != TextEditStyles.HideTextEditor;
            }
            Controls.Add(Box);
        }
    }
}
