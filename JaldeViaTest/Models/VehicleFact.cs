/*
 * A described vehicle value with an item count and a loading flag. Every setter goes through
 * ModelBase's SetField, with the backing field passed by reference. A new fact starts as loading,
 * and ClearValues resets only the value part, leaving the fact's identity and loading flag as they
 * were.
 */
using System;

namespace JaldeVia.Test.Models
{
    public class VehicleFact : ModelBase
    {
        private Guid id;
        public Guid Id
        {
            get
            {
                return id;
            }

            set
            {
                SetField(ref id, value);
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

        private string valueDescription;
        public string ValueDescription
        {
            get
            {
                return valueDescription;
            }

            set
            {
                SetField(ref valueDescription, value);
            }
        }

        /// <summary>
        /// Declared as long, so counts beyond the int range fit.
        /// </summary>
        private long itemCount;
        public long ItemCount
        {
            get
            {
                return itemCount;
            }

            set
            {
                SetField(ref itemCount, value);
            }
        }

        /// <summary>
        /// Starts as true, so a new fact reads as loading until IsLoading is set to false.
        /// </summary>
        private bool isLoading = true;
        public bool IsLoading
        {
            get
            {
                return isLoading;
            }

            set
            {
                SetField(ref isLoading, value);
            }
        }



        public VehicleFact()
        {
        }

        /// <summary>
        /// Resets only ValueDescription and ItemCount; Id, Description and IsLoading keep their
        /// current values.
        /// </summary>
        public void ClearValues()
        {
            ValueDescription = null;
            ItemCount = 0;

        }
    }
}
