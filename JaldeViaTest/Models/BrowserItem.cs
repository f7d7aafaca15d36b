/*
 * Bindable item that pairs a Guid identifier with a display description, both stored through the
 * inherited SetField.
 */
namespace JaldeVia.Test.Models
{
    public class BrowserItem: ModelBase
    {
        private System.Guid id;
        public System.Guid Id { get => id; set => SetField(ref id, value); }

        private string description;
        public string Description { get => description; set => SetField(ref description, value); }
    }
}
