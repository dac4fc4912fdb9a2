/*
 * A scrollable list that places child controls in a TableLayoutPanel with a fixed number of
 * equal-width columns. It fills each row from left to right and gives every row the absolute
 * height ElementHeight. A cell's flat position is row * ColumnCount + column. Adding at the front
 * shifts every control one cell forward, removing shifts the later ones one cell back, and a row
 * is added or dropped when the last row fills or empties. Wheel handlers are hooked onto each
 * added control and its descendants so the list scrolls from anywhere over its items.
 */
using System;
using System.Collections.Generic;
using Miyagi.Controls;

namespace Seltalia.Crazytv.MadGui
{
    public class ListPanel : Panel
    {
        private Panel sliderPanel;
        private Slider slider;
        private Button upArrow;
        private Button bottomArrow;
        private TableLayoutPanel listPanel;
        private int elementHeight;
        /// <summary>
        /// Built once in the constructor and called after adds, removes and resizes, so the
        /// scrollbar follows the current content height.
        /// </summary>
        private Action checkScrollbar;

        public ListPanel(string name) : this(name, 1)
        {
        }

        public ListPanel(string name, int columnCount)
            : this(name, "MiddlePanel", columnCount)
        {
        }

        protected ListPanel(string name, string material, int columnCount) : base(name, material)
        {
            sliderPanel = ScrollUtils.InitializeSliderPanel(name, out slider, out upArrow, out bottomArrow);
            listPanel = new TableLayoutPanel(name + "_ScrollPanel");
            listPanel.ColumnCount = columnCount;
            // Each column gets an equal relative share; for example, 3 columns get 33.3 each.
            // columnCount must be positive, because with 0 the later integer % ColumnCount
            // operations would throw.
            float columnWidth = 100f / columnCount;
            for (int i = 0; i < columnCount; i++)
            {
                listPanel.ColumnStyles.Add(new Miyagi.Layout.TableLayoutStyle(Miyagi.Core.SizeType.Relative, columnWidth));
            }
            listPanel.RowCount = 0;
            Controls.Add(listPanel);
            Controls.Add(sliderPanel);
            // Starts hidden. From then on its visibility is left to checkScrollbar.
            sliderPanel.Visible = false;

            ScrollUtils.EnableScrolling(slider, upArrow, bottomArrow, listPanel);
            // The lambdas are evaluated on each call, so the check always sees the current row
            // count, element height and client height. Example: 12 rows of 20 give 240 against a
            // client height of 160.
            checkScrollbar = ScrollUtils.GetCheckScrollbarFunc(sliderPanel, slider, listPanel, () => listPanel.RowCount * ElementHeight, () => ClientSize.Height);
            MouseWheelMoved += Control_MouseWheel;
        }

        public int ElementHeight
        {
            get { return elementHeight; }
            set
            {
                // Existing rows carry absolute styles of the old height, so the height can only
                // change while the list holds no controls.
                if (listPanel.Controls.Count != 0)
                {
                    throw new ArgumentException("ElementHeight", "Can't change the height of the elements while there are items in the panel");
                }
                if (value != elementHeight)
                {
                    elementHeight = value;
                    // A small scroll step moves the list by exactly one row.
                    slider.SmallChange = elementHeight;
                }
            }
        }

        public int ElementWidth
        {
            // Measures the table's client area, which OnClientSizeChanged narrows so it ends where
            // the slider panel begins.
            get { return listPanel.ClientRectangle.Width; }
        }

        public Slider Slider
        {
            get { return slider; }
        }

        public void AddFirstControl(BaseControl control)
        {
            int row;
            int column;
            GetFirstFreePosition(listPanel.Controls.Count, out row, out column);
            listPanel.SuspendLayout();
            // Moves every existing control one cell forward, from index 0 to Count - 1, and opens
            // a row when needed, which frees cell (0,0) for the new control.
            ShiftRight(0, listPanel.Controls.Count - 1);
            listPanel.AddControl(control, 0, 0);
            SetMouseWheel(control);
            listPanel.ResumeLayout();
            checkScrollbar();
        }

        public void AddControl(BaseControl control)
        {
            int row;
            int column;
            GetFirstFreePosition(listPanel.Controls.Count, out row, out column);
            listPanel.SuspendLayout();
            // Column 0 means the last row is full or the list is empty, so a new row is opened.
            // Example: with 2 columns and 3 controls in 2 rows, the result is column 1 and row 1,
            // so the control fills the free cell of row 1 with no new row.
            if (column == 0)
            {
                listPanel.RowCount += 1;
                listPanel.RowStyles.Add(new Miyagi.Layout.TableLayoutStyle(Miyagi.Core.SizeType.Absolute, ElementHeight));
            }
            listPanel.AddControl(control, row, column);
            SetMouseWheel(control);
            listPanel.ResumeLayout();
            checkScrollbar();
        }

        public BaseControl GetItem(int index)
        {
            return listPanel.Controls[index];
        }

        public BaseControl GetItem(string name)
        {
            return listPanel.Controls[name];
        }

        public IEnumerable<BaseControl> GetItems()
        {
            foreach (BaseControl item in listPanel.Controls)
            {
                yield return item;
            }
        }

        public BaseControl GetFirst()
        {
            if (listPanel.Controls.Count == 0)
            {
                throw new ArgumentOutOfRangeException("Count", "There are no elements in the list");
            }
            // Scans every control for the one at cell (0,0). It returns null only when no control
            // occupies that cell.
            foreach (BaseControl control in listPanel.Controls)
            {
                int row;
                int column;
                listPanel.LayoutSettings.GetCell(control, out row, out column);
                if (row == 0 && column == 0)
                {
                    return control;
                }
            }
            return null;
        }

        public int GetCount()
        {
            return listPanel.Controls.Count;
        }

        public BaseControl GetLast()
        {
            if (listPanel.Controls.Count == 0)
            {
                throw new ArgumentOutOfRangeException("Count", "There are no elements in the list");
            }
            // Picks the control by its collection index, not by its cell position.
            return listPanel.Controls[listPanel.Controls.Count - 1];
        }

        public void RemoveControl(BaseControl control)
        {
            if (control == null)
            {
                throw new ArgumentNullException("control", "BaseControl cannot be null");
            }
            listPanel.SuspendLayout();
            // Controls in cells after this one are shifted back one cell to close the gap.
            int removedRow;
            int removedColumn;
            listPanel.LayoutSettings.GetCell(control, out removedRow, out removedColumn);
            // Example: with 3 columns, removing the control at row 1, column 0 gives position 3. A
            // control at position 5 (row 1, column 2) then moves to position 4, which is (5 - 1) /
            // 3 = row 1 and (5 - 1) % 3 = column 1.
            int removedPosition = removedRow * listPanel.ColumnCount + removedColumn;
            foreach (BaseControl other in listPanel.Controls)
            {
                int row;
                int column;
                listPanel.LayoutSettings.GetCell(other, out row, out column);
                int position = row * listPanel.ColumnCount + column;
                if (position > removedPosition)
                {
                    listPanel.LayoutSettings.SetCell(other, (position - 1) / listPanel.ColumnCount, (position - 1) % listPanel.ColumnCount);
                }
            }
            // An empty range only drops the last row when it has become empty.
            ShiftLeft(0, -1);
            // The handlers are unhooked from the whole subtree so a removed control no longer
            // scrolls this list.
            RemoveMouseWheel(control);
            listPanel.RemoveControl(control);
            listPanel.ResumeLayout();
            checkScrollbar();
        }

        public void RemoveLast(bool disposeElement)
        {
            BaseControl control = GetLast();
            // The control is removed before it is disposed, so RemoveControl can still read the
            // control's cell to close the gap.
            RemoveControl(control);
            if (disposeElement)
            {
                control.Dispose();
            }
        }

        public override void Clear(bool disposeElements)
        {
            SuspendLayout();
            // The row count and row styles are reset along with the controls, so the next
            // AddControl starts again at row 0 with column 0.
            listPanel.Clear(disposeElements);
            listPanel.RowCount = 0;
            listPanel.RowStyles.Clear();
            ResumeLayout();
        }

        protected override void OnClientSizeChanged(EventArgs e)
        {
            base.OnClientSizeChanged(e);
            SuspendLayout();
            int right = ClientSize.Width;
            int bottom = ClientSize.Height;
            // Pins the slider panel to the right edge at the full client height, then sets the
            // table's width to the slider panel's left coordinate. Example: a client width of 300
            // with a slider width of 16 puts the slider at 284, and the table becomes 284 wide.
            sliderPanel.SetBounds(right - sliderPanel.Width, sliderPanel.Top, sliderPanel.Width, bottom, Miyagi.Core.BoundsSpecified.Left | Miyagi.Core.BoundsSpecified.Height);
            listPanel.SetBounds(listPanel.Left, listPanel.Top, sliderPanel.Left, listPanel.Height, Miyagi.Core.BoundsSpecified.Width);
            ResumeLayout();
            checkScrollbar();
        }

        private void GetFirstFreePosition(int elementCount, out int row, out int column)
        {
            // Example: with 3 columns, 7 controls give column 1 and row RowCount - 1, the partly
            // filled last row. Six controls give column 0 and row RowCount, a row that does not
            // exist yet.
            column = elementCount % listPanel.ColumnCount;
            row = column == 0 ? listPanel.RowCount : listPanel.RowCount - 1;
        }

        private void ShiftLeft(int startIndex, int endIndex)
        {
            //shift elements one position back
            for (int index = startIndex; index <= endIndex; index++)
            {
                // The loop bounds are collection indices, not cell positions.
                BaseControl control = listPanel.Controls[index];
                int row;
                int column;
                listPanel.LayoutSettings.GetCell(control, out row, out column);
                if (column == 0)
                {
                    //move to end of the previous row
                    listPanel.LayoutSettings.SetCell(control, row - 1, listPanel.ColumnStyles.Count - 1);
                }
                else
                {
                    // Within a row, only the column changes.
                    listPanel.LayoutSettings.SetColumn(control, column - 1);
                }
            }
            //remove row if there is no more element in the row, also if the list is empty
            if (listPanel.ColumnCount == 1 ||
                (listPanel.Controls.Count - 1) % listPanel.ColumnCount == 0)
            {
                // The row and its style are removed together, so RowStyles keeps one entry per
                // row.
                listPanel.RowCount -= 1;
                listPanel.RowStyles.RemoveAt(listPanel.RowStyles.Count - 1);
            }
        }

        private void ShiftRight(int startIndex, int endIndex)
        {
            for (int index = startIndex; index <= endIndex; index++)
            {
                BaseControl control = listPanel.Controls[index];
                int row;
                int column;
                listPanel.LayoutSettings.GetCell(control, out row, out column);
                // A control in the last column wraps to column 0 of the next row.
                if (column == listPanel.ColumnCount - 1)
                {
                    //move to start of the next row
                    listPanel.LayoutSettings.SetCell(control, row + 1, 0);
                }
                else
                {
                    listPanel.LayoutSettings.SetColumn(control, column + 1);
                }
            }
            // Called before the new control is added, so Count is the count before insertion; a
            // full last row or an empty list needs a new row.
            if (listPanel.ColumnCount == 1 ||
                listPanel.Controls.Count % listPanel.ColumnCount == 0)
            {
                listPanel.RowCount += 1;
                listPanel.RowStyles.Add(new Miyagi.Layout.TableLayoutStyle(Miyagi.Core.SizeType.Absolute, ElementHeight));
            }
        }

        private void SetMouseWheel(BaseControl control)
        {
            control.MouseWheelMoved += Control_MouseWheel;
            // Recurses into every descendant so the wheel scrolls the list whichever child is
            // under the cursor.
            control.Controls.ForEach(child => SetMouseWheel(child));
        }

        private void RemoveMouseWheel(BaseControl control)
        {
            control.MouseWheelMoved -= Control_MouseWheel;
            // Mirrors SetMouseWheel over the same subtree.
            control.Controls.ForEach(child => RemoveMouseWheel(child));
        }

        private void Control_MouseWheel(object sender, Miyagi.Events.MouseEventArgs e)
        {
            // Wheel input moves the slider only while the slider is visible.
            if (slider.Visible)
            {
                slider.MoveWheel((int)e.Data);
            }
        }
    }
}
