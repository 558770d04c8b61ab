/*
 * A filter editor over one column of a DataTable: it knows the column's name, whether the column
 * holds text, and puts the column's caption into a layout. IFilterEditor is the editor's side the
 * view reads: it renders the editor and builds its row-filter expression (null for none).
 */
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Annotations;

namespace App.Controls2;

public interface IFilterEditor
{
    void Render(LayoutContainer panel);
    string BuildValue();
}

public abstract class ColumnBinding
{
    private readonly DataTable table;
    private readonly string columnName;

    protected ColumnBinding(DataTable table, string columnName)
    {
        this.table = table;
        this.columnName = columnName;
    }

    public DataTable GetTable() => table;

    public string GetColumnName() => columnName;

    public bool IsTextColumn() => table.Columns[columnName].DataType == typeof(string);

    public void AddLabelTo(LayoutContainer panel)
        => panel.AddControl(new Label
        {
            Text = table.Columns[columnName].Caption,
            TextAlign = ContentAlignment.MiddleLeft
        }, 0);
}
