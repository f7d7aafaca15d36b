using System.Threading.Tasks;

namespace JaldeVia.Test.Interfaces
{
    /// <summary>
    /// One entity list of the main-map list page (trips, vehicles, exceptions, alerts, places),
    /// driven by the page's selection toolbar.
    /// </summary>
    public interface IMainMapListNestedViewModel
    {
        bool IsSelectionModeEnabled { get; set; }

        void SelectAllItems();

        void DeselectAllItems();

        Task RemoveSelectedItems();
    }
}
