/*
 * Declares a delegate for drawing one row with given bounds, source and brushes.
 */
using System.Drawing;
using System.Windows.Forms;

namespace SCAN
{
    public delegate void PaintEventHandler(Graphics g, Rectangle Bounds, CurrencyManager Source, int RowNum, Brush BackBrush, Brush ForeBrush, bool AlignToRight);
}
