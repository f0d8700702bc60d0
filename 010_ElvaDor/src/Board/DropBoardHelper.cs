/*
 * Wires drag and drop of mete rows from data grids onto a board area. RegisterDragObject hooks
 * mouse-down and mouse-move on each grid. The mouse-down position is kept in dragStartPoint. Once
 * a left-button move passes the system minimum distance, the selected row's
 * VMObjBase<MeteInstance> is dragged as a copy. RegisterDropObject enables drops on a target, and
 * its handler raises DropBoardEvent with the dropped mete.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using FenroRen.ObjM.Model;
using GARNOVIA.Common;

namespace ElvaDor.Board
{
    /// <summary>
    /// 测点拖到面板区
    /// </summary>
    public class DropBoardEventArgs : EventArgs
    {
        public DropBoardEventArgs(VMObjBase<MeteInstance> meteInstance)
        {
            this.MeteInstance = meteInstance;
        }

        /// <summary>
        /// 拖入的测点
        /// </summary>
        public VMObjBase<MeteInstance> MeteInstance { get; private set; }
    }

    /// <summary>
    /// 从测点列表拖出测点，放到面板区时触发 DropBoardEvent
    /// </summary>
    public class DropBoardHelper
    {
        /// <summary>
        /// Null when no drag can start. It is set on left button down and cleared once a drag
        /// begins, so one press cannot start a second drag.
        /// </summary>
        private Point? dragStartPoint;

        /// <summary>
        /// 测点放到了面板区
        /// </summary>
        public event EventHandler<DropBoardEventArgs> DropBoardEvent;

        /// <summary>
        /// 注册放置区
        /// </summary>
        public void RegisterDropObject(UIElement dropTarget)
        {
            dropTarget.AllowDrop = true;
            dropTarget.Drop += this.DropTarget_Drop;
        }

        /// <summary>
        /// 注册可拖出测点的列表；拖出的是选中行的测点
        /// </summary>
        public void RegisterDragObject(params DataGrid[] dataGrids)
        {
            foreach (DataGrid dataGrid in dataGrids)
            {
                dataGrid.PreviewMouseLeftButtonDown += this.DataGrid_PreviewMouseLeftButtonDown;
                dataGrid.PreviewMouseMove += this.DataGrid_PreviewMouseMove;
            }
        }

        private void DataGrid_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.dragStartPoint = e.GetPosition(null);
        }

        private void DataGrid_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton != MouseButtonState.Pressed || !this.dragStartPoint.HasValue)
            {
                return;
            }
            Vector diff = this.dragStartPoint.Value - e.GetPosition(null);
            // The drag is cancelled only while both axes stay within the thresholds, so passing
            // either one starts it. For example, a 10 px horizontal move with a 4 px threshold
            // starts the drag even with no vertical movement.
            if (Math.Abs(diff.X) <= SystemParameters.MinimumHorizontalDragDistance
                && Math.Abs(diff.Y) <= SystemParameters.MinimumVerticalDragDistance)
            {
                return;
            }
            DataGrid dataGrid = (DataGrid)sender;
            VMObjBase<MeteInstance> mete = dataGrid.SelectedItem as VMObjBase<MeteInstance>;
            this.dragStartPoint = null;
            if (mete != null)
            {
                DragDrop.DoDragDrop(dataGrid, new DataObject(typeof(VMObjBase<MeteInstance>), mete), DragDropEffects.Copy);
            }
        }

        private void DropTarget_Drop(object sender, DragEventArgs e)
        {
            // Data of any other type yields null through the as cast. The event is raised only for
            // a mete and only when someone has subscribed.
            VMObjBase<MeteInstance> mete = e.Data.GetData(typeof(VMObjBase<MeteInstance>)) as VMObjBase<MeteInstance>;
            if (mete != null && this.DropBoardEvent != null)
            {
                this.DropBoardEvent(sender, new DropBoardEventArgs(mete));
            }
        }
    }
}
