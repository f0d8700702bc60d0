/*
 * Carries a pan-tilt control request to event handlers. Direction and speed are fixed in the
 * constructor and cannot be changed afterwards, because both setters are private.
 */
using System;
using FenroRen;

namespace SolteVan.Ctrl
{
    /// <summary>
    /// 云台控制事件参数：控制方向与速度
    /// </summary>
    public class PTZControlEventArgs : EventArgs
    {
        public PTZControlEventArgs(ControlType controlType, int controlSpeed)
        {
            this.ControlType = controlType;
            this.ControlSpeed = controlSpeed;
        }

        /// <summary>
        /// 控制方向
        /// </summary>
        public ControlType ControlType { get; private set; }

        /// <summary>
        /// 控制速度
        /// </summary>
        public int ControlSpeed { get; private set; }
    }
}
