// Stands in for the fleet REST API's entity model: the entities, keys and navigations that the
// app's client (005 WelteRo) asks for, with the field names its JSON parsing expects. Properties
// marked [NotMapped] come from the data file only and are never served.
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Text.Json;
using Microsoft.OData.ModelBuilder;

namespace FleetApi
{
    public class User
    {
        public Guid Id { get; set; }
        public string Description { get; set; }
        public Guid? UserGroup_Id { get; set; }
        public string Username { get; set; }
        public string FirstName { get; set; }
        public string Surname { get; set; }
        public string EmailAddress { get; set; }
        public short? UtcOffset { get; set; }
        public string Language_Code { get; set; }
        public Guid? UnitOfMeasureDistance_Id { get; set; }
        public Guid? UnitOfMeasureFluid_Id { get; set; }
        public short? UtcDaylightSavingOffset { get; set; }
        public DateTimeOffset? UtcDaylightSavingStart { get; set; }
        public DateTimeOffset? UtcDaylightSavingEnd { get; set; }
        public decimal? DefaultTopLatitude { get; set; }
        public decimal? DefaultLeftLongitude { get; set; }
        public decimal? DefaultBottomLatitude { get; set; }
        public decimal? DefaultRightLongitude { get; set; }
        public bool IsUserGroupAdmin { get; set; }
        [NotMapped] public string Password { get; set; }
        [Contained] public UserGroup UserGroup { get; set; }
        [Contained] public Language Language { get; set; }
        [Contained] public UnitOfMeasureDistance UnitOfMeasureDistance { get; set; }
        [Contained] public UnitOfMeasureFluid UnitOfMeasureFluid { get; set; }
        [Contained] public List<UserSetting> Settings { get; set; } = new List<UserSetting>();
    }

    public class UserSetting
    {
        [Key] public string Key { get; set; }
        public string Value { get; set; }
    }

    public class UserGroup
    {
        public Guid Id { get; set; }
        public string Description { get; set; }
        public string Currency_Code { get; set; }
        public byte[] Logo { get; set; }
        [Contained] public List<UserGroupSetting> Settings { get; set; } = new List<UserGroupSetting>();
        [NotMapped] public List<Guid> Features { get; set; } = new List<Guid>();
        [NotMapped] public List<JsonElement> MenuItems { get; set; } = new List<JsonElement>();
    }

    public class UserGroupSetting
    {
        public Guid? UserGroup_Id { get; set; }
        [Key] public string Key { get; set; }
        public string Value { get; set; }
    }

    public class Language
    {
        [Key] public string Code { get; set; }
        public string Description { get; set; }
        public bool Supported { get; set; } = true;
        public bool RightToLeft { get; set; }
    }

    public class UnitOfMeasureDistance
    {
        public Guid Id { get; set; }
        public string Description { get; set; }
        public string Abbreviation { get; set; }
        public double Factor { get; set; }
        public string SpeedDescription { get; set; }
        public string SpeedAbbreviation { get; set; }
    }

    public class UnitOfMeasureFluid
    {
        public Guid Id { get; set; }
        public string Description { get; set; }
        public string Abbreviation { get; set; }
        public double Factor { get; set; }
    }

    public class VehicleGroup
    {
        public Guid Id { get; set; }
        public string Description { get; set; }
        public bool IsFavourite { get; set; }
        public bool IsAll { get; set; }
        public int VehicleCount { get; set; }
        /// <summary>The user group that sees this vehicle group; null: every user.</summary>
        [NotMapped] public Guid? UserGroup_Id { get; set; }
    }

    public class Vehicle
    {
        public Guid Id { get; set; }
        public string Description { get; set; }
        public Guid? Unit_Id { get; set; }
        public string Unit_Description { get; set; }
        public string Registration { get; set; }
        public string Vin { get; set; }
        public bool IgnitionOn { get; set; }
        public int? Odometer { get; set; }
        public int? VehicleIcon { get; set; }
        public bool IsMrmEnabled { get; set; }
        public bool CanDeactivateUnit { get; set; }
        public DateTimeOffset? LastKnownEventUtcTimestamp { get; set; }
        [NotMapped] public List<Guid> VehicleGroupIds { get; set; } = new List<Guid>();
        public List<VehicleGroup> VehicleGroups { get; set; } = new List<VehicleGroup>();
        [Contained] public List<OutputPort> OutputPorts { get; set; } = new List<OutputPort>();
        [Contained] public UsageStatistics UsageStatistics { get; set; }
        [Contained] public LastKnownDetail LastKnownDetail { get; set; }
    }

    public class OutputPort
    {
        public Guid? Vehicle_Id { get; set; }
        [Key] public byte PortNo { get; set; }
        public string Description { get; set; }
    }

    public class UsageStatistics
    {
        [Key] public Guid Vehicle_Id { get; set; }
        public int ComputedOdometer { get; set; }
        public int DeviceOdometer { get; set; }
        public int EngineSecondsPerDayPrediction { get; set; }
        public int OdometerPerDayPrediction { get; set; }
    }

    /// <summary>What the vehicle last reported: its input and output bits, and whether it is
    /// enabled and in recovery mode (both follow the commands sent to it).</summary>
    public class LastKnownDetail
    {
        [Key] public Guid Vehicle_Id { get; set; }
        public int? InputStatus { get; set; }
        public short? OutputStatus { get; set; }
        public DateTimeOffset? UtcTimestamp { get; set; }
        public bool IsEnabled { get; set; } = true;
        public bool IsRecoveryOn { get; set; }
    }

    public class OutputStyle
    {
        public Guid Id { get; set; }
        public string Description { get; set; }
        public string Signal { get; set; }
        public int? Order { get; set; }
    }

    public class OutputControl
    {
        public int Id { get; set; }
        public Guid? Vehicle_Id { get; set; }
        public string Vehicle_Description { get; set; }
        public byte? PortNo { get; set; }
        public bool State { get; set; }
        public string Style { get; set; }
        public DateTimeOffset? RequestUtcTimestamp { get; set; }
        public DateTimeOffset? ExpireUtcTimestamp { get; set; }
        public DateTimeOffset? ProcessUtcTimestamp { get; set; }
        public DateTimeOffset? DeliverUtcTimestamp { get; set; }
        public DateTimeOffset? ResponseUtcTimestamp { get; set; }
        public int Status { get; set; }
        public string StatusDescription { get; set; }
    }

    public class Poll
    {
        public int Id { get; set; }
        public Guid User_Id { get; set; }
        public Guid Vehicle_Id { get; set; }
        public int Status { get; set; }
        public string StatusDescription { get; set; }
        public DateTimeOffset RequestUtcTimestamp { get; set; }
        public DateTimeOffset? ResponseUtcTimestamp { get; set; }
    }

    public class LastKnownPosition
    {
        [Key] public Guid Vehicle_Id { get; set; }
        public string Vehicle_Description { get; set; }
        public DateTimeOffset UtcTimestamp { get; set; }
        public decimal? Latitude { get; set; }
        public decimal? Longitude { get; set; }
        public string LocationDescription { get; set; }
        public decimal? Speed { get; set; }
        public decimal? Direction { get; set; }
        public Guid EventType_Id { get; set; }
        public string EventType_Description { get; set; }
        public int? VehicleIcon { get; set; }
        public DateTimeOffset? UtcLastModified { get; set; }
        public Vehicle Vehicle { get; set; }
    }

    public class Trip
    {
        public long Id { get; set; }
        public DateTimeOffset StartUtcTimestamp { get; set; }
        public DateTimeOffset EndUtcTimestamp { get; set; }
        public decimal Distance { get; set; }
        public int? Duration { get; set; }
        public decimal? StartLatitude { get; set; }
        public decimal? StartLongitude { get; set; }
        public string StartLocationDescription { get; set; }
        public decimal? EndLatitude { get; set; }
        public decimal? EndLongitude { get; set; }
        public string EndLocationDescription { get; set; }
        public int NumberOfExceptions { get; set; }
        public int NumberOfDriverBehaviourExceptions { get; set; }
        public decimal MaxSpeed { get; set; }
        public Guid Unit_Id { get; set; }
        public string Unit_Description { get; set; }
        public Guid Vehicle_Id { get; set; }
        public string Vehicle_Description { get; set; }
        public string Vehicle_Registration { get; set; }
        [NotMapped] public List<int> LabelIds { get; set; } = new List<int>();
        public List<Event> Events { get; set; } = new List<Event>();
        public List<Label> Labels { get; set; } = new List<Label>();
    }

    public class Label
    {
        public int Id { get; set; }
        public string Description { get; set; }
        public bool IsSystemLabel { get; set; }
    }

    public class Event
    {
        public long Id { get; set; }
        public DateTimeOffset UtcTimestamp { get; set; }
        public decimal? Latitude { get; set; }
        public decimal? Longitude { get; set; }
        public string LocationDescription { get; set; }
        public decimal? Speed { get; set; }
        public decimal? Direction { get; set; }
        public int? Odometer { get; set; }
        public Guid EventType_Id { get; set; }
        public string EventType_Description { get; set; }
        public Guid Unit_Id { get; set; }
        public string Unit_Description { get; set; }
        public Guid Vehicle_Id { get; set; }
        public string Vehicle_Description { get; set; }
        public string Vehicle_Registration { get; set; }
    }

    public class Alert
    {
        public int Id { get; set; }
        public Guid Vehicle_Id { get; set; }
        public string Vehicle_Description { get; set; }
        public byte AlertLevel { get; set; }
        public DateTimeOffset ProcessUtcTimestamp { get; set; }
        public bool Processed { get; set; }
        public long Event_Id { get; set; }
        public Guid EventType_Id { get; set; }
        public string EventType_Description { get; set; }
        public DateTimeOffset EventUtcTimestamp { get; set; }
        public decimal? Latitude { get; set; }
        public decimal? Longitude { get; set; }
        public string LocationDescription { get; set; }
        public decimal? Speed { get; set; }
        public decimal? Direction { get; set; }
        public Vehicle Vehicle { get; set; }
    }

    public class GeofenceEntryExit
    {
        public int Id { get; set; }
        public Guid Vehicle_Id { get; set; }
        public string Vehicle_Description { get; set; }
        public Guid Place_Id { get; set; }
        public string Place_Description { get; set; }
        public DateTimeOffset EntryUtcTimestamp { get; set; }
        public decimal EntryLatitude { get; set; }
        public decimal EntryLongitude { get; set; }
        public long EntryEvent_Id { get; set; }
        public DateTimeOffset? ExitUtcTimestamp { get; set; }
        public decimal? ExitLatitude { get; set; }
        public decimal? ExitLongitude { get; set; }
        public long? ExitEvent_Id { get; set; }
        public int? Duration { get; set; }
        public Vehicle Vehicle { get; set; }
        public Place Place { get; set; }
        public Event EntryEvent { get; set; }
        public Event ExitEvent { get; set; }
    }

    public class Notification
    {
        public int Id { get; set; }
        public DateTimeOffset UtcTimestamp { get; set; }
        public DateTimeOffset? ReadUtcTimestamp { get; set; }
        public Guid NotificationTemplate_Id { get; set; }
        public string Description { get; set; }
        public string Message { get; set; }
        public bool Priority { get; set; }
        public Guid? Vehicle_Id { get; set; }
        public string Vehicle_Description { get; set; }
        public Guid? Place_Id { get; set; }
        public Vehicle Vehicle { get; set; }
        public Place Place { get; set; }
    }

    public class Place
    {
        public Guid Id { get; set; }
        public string Description { get; set; }
        /// <summary>WKT, "lon lat": POINT (circle, with Buffer in degrees), LINESTRING (corridor,
        /// with Buffer) or POLYGON.</summary>
        public string Geometry { get; set; }
        public double? Buffer { get; set; }
        public decimal LeftLongitude { get; set; }
        public decimal TopLatitude { get; set; }
        public decimal RightLongitude { get; set; }
        public decimal BottomLatitude { get; set; }
        public int? PlaceType { get; set; }
        public decimal? CenterLatitude { get; set; }
        public decimal? CenterLongitude { get; set; }
        public long? Color { get; set; }
        [NotMapped] public List<Guid> PlaceGroupIds { get; set; } = new List<Guid>();
        public List<PlaceGroup> PlaceGroups { get; set; } = new List<PlaceGroup>();
    }

    public class PlaceGroup
    {
        public Guid Id { get; set; }
        public string Description { get; set; }
        public int PlaceCount { get; set; }
    }

    public class CustomTheme
    {
        public Guid Id { get; set; }
        public string Description { get; set; }
        public string ThemeDefinition { get; set; }
        public DateTimeOffset UtcLastUpdate { get; set; }
        public bool IsSystemTheme { get; set; }
        [Contained] public List<CustomThemeAsset> Assets { get; set; } = new List<CustomThemeAsset>();
    }

    public class CustomThemeAsset
    {
        public Guid Id { get; set; }
        public Guid CustomTheme_Id { get; set; }
        public string Description { get; set; }
        public byte[] Contents { get; set; }
    }
}
