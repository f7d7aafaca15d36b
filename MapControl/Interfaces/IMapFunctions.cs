namespace MapControl.Interfaces
{
    /// <summary>
    /// Implemented by the map so its renderer can register itself.
    /// </summary>
    public interface IMapFunctions
    {
        void SetRenderer(IRendererFunctions renderer);
    }
}
