/*
 * Bindable record of a saved favorite: a fact, an optional vehicle id or vehicle group id, and
 * three description strings, each stored through SetField.
 */
using System;

namespace JaldeVia.Test.Models
{
    public class Favorite : ModelBase
    {
        private VehicleFact _fact;
        public VehicleFact Fact { get => _fact; set => SetField(ref _fact, value); }

        private Guid? _vehicleId;
        /// <summary>
        /// Nullable, so a favorite can leave either the vehicle id or the vehicle group id unset.
        /// </summary>
        public Guid? VehicleId { get => _vehicleId; set => SetField(ref _vehicleId, value); }

        private Guid? _vehicleGroupId;
        public Guid? VehicleGroupId { get => _vehicleGroupId; set => SetField(ref _vehicleGroupId, value); }

        private string _filterDescription;
        public string FilterDescription { get => _filterDescription; set => SetField(ref _filterDescription, value); }

        private string _filterDescription1;
        public string FilterDescription1 { get => _filterDescription1; set => SetField(ref _filterDescription1, value); }

        private string _filterDescription2;
        public string FilterDescription2 { get => _filterDescription2; set => SetField(ref _filterDescription2, value); }
    }
}
