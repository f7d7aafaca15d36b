/*
 * One callout row: a label paired with its text value.
 */
namespace MapControl.Logic.Maps
{
    public class CalloutTextLine
    {
        public string Label { get; set; }

        public string Value { get; set; }
    }
}
