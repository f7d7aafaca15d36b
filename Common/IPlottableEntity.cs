namespace Common
{
    /// <summary>
    /// Marks a model that can be plotted on a map (trips, alerts, places, positions, event lists).
    /// </summary>
    public interface IPlottableEntity
    {
    }
}
