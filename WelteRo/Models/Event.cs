/*
 * Holds one event tied to a unit and a vehicle: its time, position, speed, direction, odometer and
 * driver key, seven numbered data values, and input and output status. It also carries the event
 * type with its description and map marker, the unit, vehicle and driver descriptions, and the
 * place entry and exit flags.
 */
using System;

namespace WelteRo.Models
{
    public class Event
    {
        /// <summary>
        /// A long, which Alert.Event_Id also uses.
        /// </summary>
        public long Id { get; set; }
        public System.DateTime UtcTimestamp { get; set; }
        public Nullable<decimal> Latitude { get; set; }
        public Nullable<decimal> Longitude { get; set; }
        public string LocationDescription { get; set; }
        public Nullable<decimal> Speed { get; set; }
        public Nullable<decimal> Direction { get; set; }
        public Nullable<int> Odometer { get; set; }
        public Nullable<int> DriverKeyCode { get; set; }
        public Nullable<int> Data1 { get; set; }
        public Nullable<int> Data2 { get; set; }
        public Nullable<int> Data3 { get; set; }
        public Nullable<int> Data4 { get; set; }
        public Nullable<int> Data5 { get; set; }
        public Nullable<int> Data6 { get; set; }
        public Nullable<int> Data7 { get; set; }
        public Nullable<int> InputStatus { get; set; }
        public Nullable<short> OutputStatus { get; set; }
        /// <summary>
        /// Looked up in Constants.AllExceptions by the IsException extension.
        /// </summary>
        public System.Guid EventType_Id { get; set; }
        public string EventType_Description { get; set; }
        public Nullable<byte> EventType_MapMarker { get; set; }
        public System.Guid Unit_Id { get; set; }
        public string Unit_Description { get; set; }
        public System.Guid Vehicle_Id { get; set; }
        public string Vehicle_Description { get; set; }
        public string Vehicle_Registration { get; set; }
        public Nullable<System.Guid> Driver_Id { get; set; }
        public string Driver_Description { get; set; }
        /// <summary>
        /// Two independent flags; nothing here stops both being set at once.
        /// </summary>
        public bool IsPlaceEntry { get; set; }
        public bool IsPlaceExit { get; set; }
    }
}
