/*
 * A DataGrid text column that does no drawing of its own. Each Paint call is passed, with
 * unchanged arguments, to whoever subscribes to OnPaint. The subscriber is then responsible for
 * filling the cell background and drawing its text.
 */
using System.Drawing;
using System.Windows.Forms;

namespace SCAN
{
    #region " DataGridTextBoxColumnStyle "
    /// <summary>
    /// DataGridTextBoxColumnStyle
    /// </summary>
    class DataGridTextBoxColumnStyle : DataGridTextBoxColumn
    {

        #region " Public Functions "

        #region " OnPaint Event "

        /// <summary>
        /// The delegate mirrors the Paint override's parameters one for one, so a handler receives
        /// exactly what the grid supplied.
        /// </summary>
        public delegate void PaintEventHandler(Graphics g, Rectangle Bounds, CurrencyManager Source, int RowNum, Brush BackBrush, Brush ForeBrush, bool AlignToRight);
        public event PaintEventHandler OnPaint;

        /// <summary>
        /// Paint
        /// </summary>
        /// <param name="g"></param>
        /// <param name="Bounds"></param>
        /// <param name="Source"></param>
        /// <param name="RowNum"></param>
        /// <param name="BackBrush"></param>
        /// <param name="ForeBrush"></param>
        /// <param name="AlignToRight"></param>
        protected override void Paint(Graphics g, Rectangle Bounds, CurrencyManager Source, int RowNum, Brush BackBrush, Brush ForeBrush, bool AlignToRight)
        {
            // base.Paint is not called. A handler must be attached before the grid paints; with
            // none, the event is null and this invocation throws NullReferenceException.
            this.OnPaint(g, Bounds, Source, RowNum, BackBrush, ForeBrush, AlignToRight);
        }
        #endregion " OnPaint Event "

        #endregion " Public Functions "
    }
    #endregion " DataGridTextBoxColumnStyle "
}
