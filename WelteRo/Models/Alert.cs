/*
 * Holds one alert tied to a vehicle and an event. It carries the event's type, timestamp,
 * position, speed, direction and driver details as flat fields beside the alert's level, processed
 * flag, user, action time and notes, plus virtual references to the Vehicle and User.
 */
using System;

using Common;

namespace WelteRo.Models
{
    public class Alert : IPlottableEntity
    {
        public Nullable<System.Guid> CurrentUser_Id { get; set; }
        public int Id { get; set; }
        public System.Guid Vehicle_Id { get; set; }
        public string Vehicle_Description { get; set; }
        /// <summary>
        /// A byte, so alert levels range from 0 to 255.
        /// </summary>
        public byte AlertLevel { get; set; }
        public System.DateTime ProcessUtcTimestamp { get; set; }
        public bool Processed { get; set; }
        public Nullable<System.Guid> User_Id { get; set; }
        public Nullable<System.DateTime> ActionUtcTimestamp { get; set; }
        public string Notes { get; set; }
        /// <summary>
        /// Typed long to match Event.Id.
        /// </summary>
        public long Event_Id { get; set; }
        public System.Guid EventType_Id { get; set; }
        public string EventType_Description { get; set; }
        public System.DateTime EventUtcTimestamp { get; set; }
        /// <summary>
        /// Nullable, so an alert may have no coordinates; read Value only after checking HasValue.
        /// </summary>
        public Nullable<decimal> Latitude { get; set; }
        public Nullable<decimal> Longitude { get; set; }
        public string LocationDescription { get; set; }
        public Nullable<decimal> Speed { get; set; }
        public Nullable<decimal> Direction { get; set; }
        public Nullable<int> DriverKeyCode { get; set; }
        public Nullable<System.Guid> Driver_Id { get; set; }
        public string Driver_Description { get; set; }
        public string Driver_Notes { get; set; }

        public virtual Vehicle Vehicle { get; set; }
        public virtual User User { get; set; }
    }
}
