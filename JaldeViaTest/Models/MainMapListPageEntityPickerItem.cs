/*
 * Bindable pairing of an entity Guid with its description text. Both setters go through
 * ModelBase's SetField, with the backing field passed by reference.
 */
using System;

namespace JaldeVia.Test.Models
{
    public class MainMapListPageEntityPickerItem : ModelBase
    {
        private Guid entityId;
        public Guid EntityId
        {
            get
            {
                return entityId;
            }

            set
            {
                SetField(ref entityId, value);
            }
        }

        private string description;
        public string Description
        {
            get
            {
                return description;
            }

            set
            {
                SetField(ref description, value);
            }
        }
    }
}
