using System;
using System.Collections.Generic;
using Xamarin.Forms.Maps;

namespace MapControl.Interfaces
{
    /// <summary>
    /// Camera and callout functions the platform renderer offers to the map; the renderer hands
    /// itself over through IMapFunctions.SetRenderer.
    /// </summary>
    public interface IRendererFunctions
    {
        /// <summary>
        /// Fits the view to the box around the positions, with padding in pixels.
        /// </summary>
        void FitMapRegionToPositions(List<Position> positions, bool animate = false, int padding = 0);

        /// <summary>
        /// Moves the view's center to the middle of the positions without changing the zoom.
        /// </summary>
        void CenterMapRegionToPositions(IEnumerable<Position> positions, bool animate = false);

        void HideCallout();

        /// <summary>
        /// Whether the callout of the pin with this related object id is open.
        /// </summary>
        bool GetIsCalloutShown(Guid relatedObjectId);
    }
}
