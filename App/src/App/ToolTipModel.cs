/*
 * Supplies cell tool tips for a SourceGrid DataGrid through one shared stateless Instance.
 */
using SourceGrid.Cells.Models;
using SourceGrid;
using System.Data;

namespace App
{
    class ToolTipModel : IToolTipText
    {
        public string GetToolTipText( CellContext context )
        {
            DataGrid grid = ( DataGrid )context.Grid;
            DataRowView row = ( DataRowView ) grid.Rows.IndexToDataSourceRow( context.Position.Row );
            // Positions that map to no data source row get no tool tip; data rows all show the
            // same hint.
            if( row == null )
            {
                return string.Empty;
            }

            return Strings.UseMouseRightButtonToCancel;
        }

        public static readonly ToolTipModel Instance = new ToolTipModel();
    }
}
