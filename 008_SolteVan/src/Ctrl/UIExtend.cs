/*
 * Shows short messages in the WPF UI in two ways. On a single control, a ToolTip opens below it
 * and a 5000 ms countdown closes it. On a window, a TipsControl is placed in a Grid found inside
 * the window. The window overloads find the active or main window, run their work on the UI
 * thread, and fall back to a message box when no window or Grid is available. OnCountDownTimerTick
 * finishes the control path: once the countdown reaches zero it closes the tooltip and clears the
 * control's ToolTip.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows;
using TelsaFen.Common;
using System.Windows.Input;
using TelsaFen.Thread;
using System.Windows.Threading;
using SolteVan.Windows;

namespace SolteVan.Ctrl
{
    /// <summary>
    /// UI扩展
    /// </summary>
    public static class UIExtend
    {
        /// <summary>
        /// 5秒后提示消失时间
        /// </summary>
        private const double TipsDelayTime = 5000;

        /// <summary>
        /// 给单个控件Tip提示
        /// </summary>
        /// <param name="ctrl"></param>
        /// <param name="msg"></param>
        public static void Tips(this FrameworkElement ctrl, string msg)
        {
            // A ToolTip object already on the control is reused. Any other ToolTip value, such as
            // a plain string, is replaced by a new ToolTip placed at the bottom that stays open.
            ToolTip tip = ctrl.ToolTip as ToolTip;
            if (tip == null)
            {
                tip = new ToolTip
                {
                    StaysOpen = true,
                    Placement = PlacementMode.Bottom,
                    PlacementTarget = ctrl
                };
                ToolTipService.SetToolTip(ctrl, tip);
                ToolTipService.SetPlacement(ctrl, PlacementMode.Bottom);
            }
            tip.Content = msg;
            // Closing before opening makes a tip that is already showing open again with the new
            // message.
            tip.IsOpen = false;
            tip.IsOpen = true;
            //5秒之后将提示消失
            TimerRegister.RegisterCountDownTimer(ctrl, OnCountDownTimerTick, TipsDelayTime);
        }
        /// <summary>
        /// 给多个控件Tip提示
        /// </summary>
        /// <param name="dicCtrlTips"></param>
        public static void Tips(Dictionary<FrameworkElement, string> dicCtrlTips)
        {
            // Each control gets its own tip and its own countdown.
            foreach (KeyValuePair<FrameworkElement, string> kvp in dicCtrlTips)
            {
                Tips(kvp.Key, kvp.Value);
            }
        }

        /// <summary>
        /// 给当前活动窗体顶层提示(弹出父窗体中间)
        /// </summary>
        /// <param name="message"></param>
        public static void Tips(string message)
        {
            // The active window is looked up when the action runs, on the UI thread. Without one,
            // the message falls back to a message box.
            Action<string> actionTips = msg =>
            {
                Window win = ControlExtend.GetCurrentActiveWindow();
                if (win != null)
                {
                    Tips(win, msg);
                }
                else
                {
                    MsgBox.Information(msg);
                }
            };
            // On the UI thread the action runs at once. Otherwise Dispatcher.Invoke runs it on the
            // UI thread and blocks the caller until it finishes.
            if (Application.Current.CheckAccess())
            {
                actionTips(message);
            }
            else
            {
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    actionTips(message);
                }));
            }
        }

        /// <summary>
        /// 在主窗体上提示(弹出父窗体中间)
        /// </summary>
        /// <param name="message"></param>
        public static void TipsMain(string message)
        {
            // Same as the active-window overload, but always targets the application's main
            // window.
            Action<string> actionTips = msg =>
            {
                Window win = Application.Current.MainWindow;
                if (win != null)
                {
                    Tips(win, msg);
                }
                else
                {
                    MsgBox.Information(msg);
                }
            };
            if (Application.Current.CheckAccess())
            {
                actionTips(message);
            }
            else
            {
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    actionTips(message);
                }));
            }
        }

        /// <summary>
        /// 给窗体Tip提示(弹出父窗体中间)
        /// </summary>
        /// <param name="win"></param>
        /// <param name="message"></param>
        public static void Tips(this Window win, string message)
        {
            // The message goes into a Grid found inside the window. A window without one gets a
            // message box instead.
            Action<string> actionTips = msg =>
            {
                Grid panel = VisualDependency.FindVisualChildren<Grid>(win);
                if (panel == null)
                {
                    MsgBox.Information(msg);
                    return;
                }
                TipsControl tipCtrl = new TipsControl();
                //判读是否已经存在提示消息框，存在先移除
                foreach (UIElement ctrl in panel.Children)
                {
                    if (ctrl is TipsControl)
                    {
                        panel.Children.Remove(ctrl);
                        break;
                    }
                }
                // The control is added to the panel first, then told to show the message.
                panel.Children.Add(tipCtrl);
                tipCtrl.Show(msg);
            };
            if (Application.Current.CheckAccess())
            {
                actionTips(message);
            }
            else
            {
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    actionTips(message);
                }));
            }
        }

        #region 多线程操作
        /// <summary>
        /// 定时器事件
        /// </summary>
        /// <param name="timerObj"></param>
        private static void OnCountDownTimerTick(TimerObject timerObj)
        {
            //表明倒计时结束了
            if (timerObj.CountDownRemainTime <= 0)
            {
                // After the countdown ends, the tooltip belongs to the source control.
                FrameworkElement ctrl = timerObj.ObjSource as FrameworkElement;
                if (ctrl != null)
                {
                    // The close is queued on the control's own dispatcher with BeginInvoke, so it
                    // works whichever thread the tick arrives on and does not block the timer.
                    ctrl.Dispatcher.BeginInvoke(new Action(() => 
                    {
                        ToolTip tooltip = ctrl.ToolTip as ToolTip;
                        if (tooltip != null)
                        {
                            tooltip.IsOpen = false;
                        }
                        // Clearing ToolTip makes the next Tips call on this control create a fresh
                        // ToolTip.
                        ctrl.ToolTip = null;
                    }));
                }
            }
        }
        #endregion
    }
}
