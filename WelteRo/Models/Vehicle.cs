/*
 * Holds the full description of one vehicle: identity and registration, its unit, dates, and a
 * long list of optional Guid links to customer and depot rules, state event type groups, and
 * arrival and departure actions. It also carries maintenance notification settings, fuel, make and
 * model Ids, and group membership Ids. Attached objects for the last known detail and position,
 * output ports and usage statistics complete it.
 */
using System;
using System.Collections.Generic;

namespace WelteRo.Models
{
	public partial class Vehicle
	{
		public System.Guid? User_Id { get; set; }

		public System.Guid Id { get; set; }

		public string Description { get; set; }

		public System.Guid? Unit_Id { get; set; }

		public string Unit_Description { get; set; }

		public System.Guid? UnitType_Id { get; set; }

		public System.Guid? VehicleType_Id { get; set; }

		public string Registration { get; set; }

		public string Vin { get; set; }

		/// <summary>
		/// IgnitionOn is a plain bool, so it reads false when it has never been set.
		/// </summary>
		public bool IgnitionOn { get; set; }

		public int? Odometer { get; set; }

		public System.Guid? VehicleTimeProfile_Id { get; set; }

		public System.DateTime? UtcStartDate { get; set; }

		public System.DateTime? UtcEndDate { get; set; }

		public short? ModelYear { get; set; }

		public System.DateTime? CofDueDate { get; set; }

		public System.DateTime? PurchaseDate { get; set; }

		public System.Guid? Depot_Id { get; set; }

		public string Notes { get; set; }

		public System.DateTime? UtcLastModified { get; set; }

		public System.Guid? EventTypeGroup_Id { get; set; }

		public bool IsMrmEnabled { get; set; }

		public int? VehicleIcon { get; set; }

		public decimal? MonthlyDistanceLimit { get; set; }

		/// <summary>
		/// These rule, event type group and action links are all nullable Guids, and a null leaves
		/// that slot unset.
		/// </summary>
		public System.Guid? CustomerArrivalRule_Id { get; set; }

		public System.Guid? CustomerDepartureRule_Id { get; set; }

		public System.Guid? CustomerExecutionStateEventTypeGroup_Id { get; set; }

		public System.Guid? CustomerSetupStateEventTypeGroup_Id { get; set; }

		public System.Guid? DepotArrivalRule_Id { get; set; }

		public System.Guid? DepotDepartureRule_Id { get; set; }

		public System.Guid? DepotExecutionStateEventTypeGroup_Id { get; set; }

		public System.Guid? DepotSetupStateEventTypeGroup_Id { get; set; }

		public System.Guid? JobCompleteRule_Id { get; set; }

		public System.Guid? JobIncompleteRule_Id { get; set; }

		/// <summary>
		/// The action Ids form a grid: customer or depot, arrival or departure, and early, late or
		/// on time, plus one non-arrival action for each side.
		/// </summary>
		public System.Guid? OnCustomerArrivalEarlyAction_Id { get; set; }

		public System.Guid? OnCustomerArrivalLateAction_Id { get; set; }

		public System.Guid? OnCustomerArrivalOnTimeAction_Id { get; set; }

		public System.Guid? OnCustomerDepartureEarlyAction_Id { get; set; }

		public System.Guid? OnCustomerDepartureLateAction_Id { get; set; }

		public System.Guid? OnCustomerDepartureOnTimeAction_Id { get; set; }

		public System.Guid? OnCustomerNonArrivalAction_Id { get; set; }

		public System.Guid? OnDepotArrivalEarlyAction_Id { get; set; }

		public System.Guid? OnDepotArrivalLateAction_Id { get; set; }

		public System.Guid? OnDepotArrivalOnTimeAction_Id { get; set; }

		public System.Guid? OnDepotDepartureEarlyAction_Id { get; set; }

		public System.Guid? OnDepotDepartureLateAction_Id { get; set; }

		public System.Guid? OnDepotDepartureOnTimeAction_Id { get; set; }

		public System.Guid? OnDepotNonArrivalAction_Id { get; set; }

		public System.Guid? JobCompleteAction_Id { get; set; }

		public System.Guid? JobIncompleteAction_Id { get; set; }

		/// <summary>
		/// NotificationPeriod and MaintenanceNotificationPeriodHours are bytes, limited to 0 to
		/// 255, while the odometer and engine-hours thresholds are ints.
		/// </summary>
		public byte NotificationPeriod { get; set; }

		public int NotificationOdometer { get; set; }

		public int NotificationEngineHours { get; set; }

		public byte MaintenanceNotificationPeriodHours { get; set; }

		public bool IsFuelReportingEnabled { get; set; }

		public System.Nullable<int> DefaultFuelType_Id { get; set; }

		public System.Nullable<int> FuelSubtype_Id { get; set; }

		/// <summary>
		/// Make_Id is a non-nullable int, unlike Model_Id, Trim_Id and the fuel Ids, so every
		/// vehicle carries a make value, which is 0 if it has never been set.
		/// </summary>
		public int Make_Id { get; set; }

		public System.Nullable<int> Model_Id { get; set; }

		public System.Nullable<int> Trim_Id { get; set; }

		public System.Nullable<int> ServicePlanType_Id { get; set; }

		public bool CanDeactivateUnit { get; set; }

		public System.Nullable<System.Guid> VehicleShare_Id { get; set; }

		public System.DateTime? LastKnownEventUtcTimestamp { get; set; }

		public IEnumerable<Guid> VehicleGroupIds { get; set; }

		/// <summary>
		/// These attached objects are plain properties without the virtual keyword, unlike the
		/// navigation references on types such as Notification.
		/// </summary>
		public LastKnownDetail LastKnownDetail { get; set; }
		public LastKnownPosition LastKnownPosition { get; set; }
		public List<OutputPort> OutputPorts { get; set; }
		public UsageStatistics UsageStatistics { get; set; }
	}
}
