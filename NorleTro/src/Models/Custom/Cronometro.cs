/*
 * Before calling Start, set EndDate. On every interval the timer sets RemainTime to the current
 * time minus EndDate, which raises a property change for bindings, and then fires Ticked or
 * Completed.
 */
using System;
using NorleTro.ViewModels;
using Xamarin.Forms;

namespace NorleTro.Models.Custom
{
    public class Cronometro : BindableObject
    {
        TimeSpan _remainTime;
        public event Action Completed;
        public event Action Ticked;

        public DateTime EndDate { get; set; }

        public TimeSpan RemainTime
        {
            get { return _remainTime; }
            private set { _remainTime = value; OnPropertyChanged(nameof(RemainTime)); }
        }

        public void Start(int seconds=1)
        {
            Device.StartTimer(TimeSpan.FromSeconds(seconds), () =>
            {
                RemainTime = DateTime.Now - EndDate;

                if (RemainTime.TotalSeconds > 1)
                {
                    Ticked?.Invoke();
                }
                else
                {
                    Completed?.Invoke();
                }

                // Device.StartTimer repeats while this returns true, so the tick that fires
                // Completed also stops the timer.
                return RemainTime.TotalSeconds > 1;
            });
        }
    }
}
