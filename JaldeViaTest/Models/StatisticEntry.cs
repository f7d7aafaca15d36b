/*
 * One labelled value of a Statistic. Its OrderNumber decides its place when Statistic.SortEntries
 * orders the entries. X and Y are plain auto-properties that do not go through SetField.
 */
namespace JaldeVia.Test.Models
{
    public class StatisticEntry : ModelBase
    {
        private string label;
        public string Label
        {
            get
            {
                return label;
            }

            set
            {
                SetField(ref label, value);
            }
        }

        private double value;
        public double Value
        {
            get
            {
                return value;
            }

            set
            {
                // The "this." is needed because the setter's implicit value parameter hides the
                // field of the same name.
                SetField(ref this.value, value);
            }
        }

        private int orderNumber;
        public int OrderNumber
        {
            get
            {
                return orderNumber;
            }

            set
            {
                SetField(ref orderNumber, value);
            }
        }

        public float X { get; set; }
        public float Y { get; set; }

        public StatisticEntry()
        {
        }
    }
}
