/*
 * Empty settings holder; it has no members beyond its constructor.
 */
namespace MapControl.Models.Plotting
{
    public class PlottingProperties
    {
        public PlottingProperties()
        {
        }
    }
}
