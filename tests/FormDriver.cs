using System;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using CMPNetModule;
using CopyDesign;
using DevExpress.XtraTreeList;

/// <summary>Drives a shown Copy Design form with real mouse and keyboard input (xdotool) and reads
/// what its controls show. Outside a modal loop each input is followed by pumping the events.</summary>
public class FormDriver
{
    public CopyDesignForm Form { get; private set; }
    public TreeList Tree { get; private set; }
    public DataGridView Grid { get; private set; }
    private readonly bool m_pump;

    public FormDriver(CopyDesignForm form, bool pump) : this(pump)
    {
        Attach(form);
    }

    protected FormDriver(bool pump) { m_pump = pump; }

    protected void Attach(CopyDesignForm form)
    {
        Form = form;
        Tree = form.TreeGrid.Controls.OfType<TreeList>().Single();
        Grid = Tree.Controls.OfType<DataGridView>().Single();
    }

    /// <summary>Runs the message loop for a while: a real loop, since Mono hands keys to an open
    /// menu only there.</summary>
    public static void Pump(int milliseconds)
    {
        using (ApplicationContext context = new ApplicationContext())
        using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = milliseconds })
        {
            timer.Tick += delegate { timer.Stop(); context.ExitThread(); };
            timer.Start();
            Application.Run(context);
        }
    }

    public void X(string arguments)
    {
        using (Process xdotool = Process.Start(new ProcessStartInfo("xdotool", arguments) { UseShellExecute = false }))
            xdotool.WaitForExit();
        if (m_pump)
            Pump(350);
    }

    public T Control<T>(string name) where T : Control { return (T)Form.Controls.Find(name, true).Single(); }

    public int Row(string ident, int occurrence = 0)
    {
        return Enumerable.Range(0, Grid.Rows.Count).Where(r => (string)Grid.Rows[r].Cells[0].Value == ident).ElementAt(occurrence);
    }

    public string Cell(string ident, int column, int occurrence = 0)
    {
        return Convert.ToString(Grid.Rows[Row(ident, occurrence)].Cells[column].Value);
    }

    public string Statuses(params string[] idents) { return string.Join(" ", idents.Select(i => Cell(i, 4))); }

    /// <summary>A point of a cell on the screen: its middle, or x pixels in from its left (from its
    /// right when x is negative).</summary>
    public Point CellPoint(string ident, int column, int x = int.MinValue, int occurrence = 0)
    {
        Rectangle cell = Grid.GetCellDisplayRectangle(column, Shown(ident, occurrence), false);
        int dx = x == int.MinValue ? cell.Width / 2 : x < 0 ? cell.Width + x : x;
        return Grid.PointToScreen(new Point(cell.X + dx, cell.Y + cell.Height / 2));
    }

    /// <summary>The row's index, once the scroll bar's arrows (down, then up) have brought it
    /// fully into view.</summary>
    private int Shown(string ident, int occurrence)
    {
        int row = Row(ident, occurrence);
        foreach (int arrowY in new[] { Grid.Height - 8, 8 })
        {
            Point arrow = Grid.PointToScreen(new Point(Grid.Width - 8, arrowY));
            for (int i = 0; i < 40 && !FullyShown(row); i++)
                X(string.Format("mousemove {0} {1} click 1", arrow.X, arrow.Y));
        }
        return row;
    }

    private bool FullyShown(int row)
    {
        Rectangle cell = Grid.GetCellDisplayRectangle(0, row, true);
        return cell.Height == Grid.Rows[row].Height && cell.Y >= Grid.ColumnHeadersHeight && cell.Bottom <= Grid.ClientSize.Height;
    }

    /// <summary>A click; Ctrl stays down until the click has been handled.</summary>
    public void Click(Point screen, int button = 1, bool ctrl = false)
    {
        if (ctrl)
            X("keydown ctrl");
        X(string.Format("mousemove {0} {1} sleep 0.1 click {2}", screen.X, screen.Y, button));
        if (ctrl)
            X("keyup ctrl");
    }

    public void Click(Control control) { Click(control.PointToScreen(new Point(control.Width / 2, control.Height / 2))); }

    public void ClickCell(string ident, int column, int x = int.MinValue) { Click(CellPoint(ident, column, x)); }

    /// <summary>Where the row's state icon is: found by the tree's own hit test along the row.</summary>
    public Point StateIconPoint(string ident, int occurrence = 0)
    {
        Rectangle cell = Grid.GetCellDisplayRectangle(0, Shown(ident, occurrence), false);
        int y = cell.Y + cell.Height / 2;
        int x = Enumerable.Range(cell.X, cell.Width).First(px => Tree.CalcHitInfo(new Point(px, y)).HitInfoType == HitInfoType.StateImage);
        return Grid.PointToScreen(new Point(x + 6, y));
    }

    public void ClickStateIcon(string ident, bool ctrl = false) { Click(StateIconPoint(ident), 1, ctrl); }

    public void HoverStateIcon(string ident)
    {
        Point icon = StateIconPoint(ident);
        X(string.Format("mousemove {0} {1}", icon.X, icon.Y));
    }

    /// <summary>Opens the row's context menu and picks the item at this place (disabled ones count).</summary>
    public void Menu(string ident, int place)
    {
        Click(CellPoint(ident, 3), 3);
        for (int i = 0; i < place; i++)
            Key("Down");
        Key("Return");
    }

    public void Key(string key) { X("key " + key); }

    public void Type(string text) { X("type --delay 20 \"" + text + "\""); }

    /// <summary>Selects the cell's text editor content and types over it, then Return.</summary>
    public void Edit(string ident, int column, string text)
    {
        ClickCell(ident, column);
        Key("ctrl+a");
        Type(text);
        Key("Return");
    }
}

/// <summary>The Copy Design dialog as the start joins it, shown without blocking over a fresh host.</summary>
public class Dialog : FormDriver, IDisposable
{
    public readonly CopyDesignModule Module;
    public readonly PdmHost Host;
    public readonly CopyDesignData Data;

    public Dialog(Action<PdmHost> configure = null) : base(true)
    {
        Module = new CopyDesignModule();
        Host = Pdm.Start(Module);
        if (configure != null)
            configure(Host);
        Data = Module.LoadData();
        CopyDesignForm form = new CopyDesignForm(new ResourceManager(Module));
        form.CopyDesignDataHandler = Data;
        form.Show();
        Pump(600);
        Attach(form);
    }

    public void Dispose()
    {
        X("mousemove 0 0");
        Form.Close();
        Form.Dispose();
        Pump(100);
    }
}
