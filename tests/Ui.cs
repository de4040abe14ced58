using System.Linq;
using System.Windows.Forms;

/// <summary>Works the host's modal selection dialog as a user would, once it is open.</summary>
static class Ui
{
    /// <summary>Picks the row at index (or cancels, with -1) in the next dialog with this title.</summary>
    public static void PickInNextDialog(string title, int index)
    {
        Timer timer = new Timer { Interval = 50 };
        timer.Tick += delegate
        {
            Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == title && f.Visible);
            if (dialog == null)
                return;
            timer.Dispose();
            if (index < 0)
            {
                dialog.CancelButton.PerformClick();
                return;
            }
            dialog.Controls.OfType<ListBox>().Single().SelectedIndex = index;
            dialog.AcceptButton.PerformClick();
        };
        timer.Start();
    }
}
