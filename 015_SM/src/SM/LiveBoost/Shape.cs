/*
 * Represents one grid cell. Row and Column set its position and raise no change events, while
 * Percent notifies bound views only when its value actually changes.
 */
namespace SM.LiveBoost
{
    using Microsoft.Practices.Prism.ViewModel;

    public class Shape : NotificationObject
    {
        public int Row { get; set; }

        public int Column { get; set; }

        private uint percent;

        public uint Percent
        {
            get
            {
                return this.percent;
            }

            set
            {
                if (this.percent != value)
                {
                    this.percent = value;
                    base.RaisePropertyChanged(() => this.Percent);
                }
            }
        }
    }
}
