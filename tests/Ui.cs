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

/// <summary>Works the Copy Design form that the start shows modally: one step per tick, while no
/// other dialog is open over it.</summary>
static class Script
{
    public static void OnDialog(params System.Action<FormDriver>[] steps)
    {
        int next = 0;
        Timer timer = new Timer { Interval = 400 };
        timer.Tick += delegate
        {
            CopyDesign.CopyDesignForm form = Application.OpenForms.OfType<CopyDesign.CopyDesignForm>().FirstOrDefault(f => f.Visible);
            if (form == null || Application.OpenForms.Count > 1)
                return;
            if (next == steps.Length)
            {
                timer.Dispose();
                return;
            }
            steps[next++](new FormDriver(form, false));
        };
        timer.Start();
    }
}
