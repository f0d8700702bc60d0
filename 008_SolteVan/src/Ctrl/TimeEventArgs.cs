/*
 * Event data that carries three DateTime values, each of which can be set again after
 * construction.
 */
using System;

namespace SolteVan.Ctrl
{
    public class TimeEventArgs : EventArgs
    {
        /// <summary>
        /// Assigns bg, eg and rbg in that order to the three properties, without comparing them.
        /// </summary>
        public TimeEventArgs(DateTime bg, DateTime eg, DateTime rbg)
        {
            beginTime = bg;
            EndTime = eg;
            RealBeginTime = rbg;
        }
        public DateTime beginTime { get; set; }
        public DateTime EndTime { get; set; }
        public DateTime RealBeginTime { get; set; }
    }
}
