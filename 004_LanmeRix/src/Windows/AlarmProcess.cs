/*
 * Holds batch progress for binding: SetTotal resets the counters, then each IncreaseProcess call
 * adds to CurrentValue and recomputes PercentageValue, with every setter raising Notify.
 */
namespace LanmeRix.Windows
{
    using System;
    using GARNOVIA.Common;

    public class AlarmProcess : CanNotifyPropertyChanged
    {
        private double percentageValue;
        public double PercentageValue
        {
            get { return percentageValue; }
            set
            {
                percentageValue = value;
                this.Notify("PercentageValue");
            }
        }

        private int currentValue;
        public int CurrentValue
        {
            get { return currentValue; }
            set
            {
                currentValue = value;
                this.Notify("CurrentValue");
            }
        }

        private int totalValue;
        public int TotalValue
        {
            get { return totalValue; }
            set
            {
                totalValue = value;
                this.Notify("TotalValue");
            }
        }

        public void SetTotal(int total)
        {
            this.TotalValue = total;
            this.PercentageValue = 0;
            this.CurrentValue = 0;
        }

        public void IncreaseProcess(int value)
        {
            this.CurrentValue += value;
            // The clamp keeps CurrentValue at or below TotalValue, so with a positive total the
            // percentage stops at 100.
            if (this.CurrentValue >= this.TotalValue)
            {
                this.CurrentValue = this.TotalValue;
            }
            // The double cast avoids integer division: a total of 3 and current of 1 gives 100 /
            // 3.0, rounded to 33.33; a total of 0 gives NaN.
            this.PercentageValue = Math.Round(this.CurrentValue * 100 / (double)this.TotalValue, 2);
        }
    }
}
