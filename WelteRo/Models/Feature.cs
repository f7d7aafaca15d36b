/*
 * Defines a fixed catalogue of named identifiers: every member of Feature is a public const string
 * whose value is a GUID, written as uppercase hexadecimal digits in hyphen-separated groups of
 * 8-4-4-4-12. The class has no fields besides these constants and no methods, so nothing here
 * links, checks or lists the values; callers refer to a constant by name and compare or pass on
 * its string. Names run in alphabetical order ignoring case and fall into prefix families such as
 * Maintenance, Mrm, Report and Workspace, plus Add/Delete pairs, but any grouping exists only in
 * the names, never in the values.
 */
namespace WelteRo.Models
{
    /// <summary>
    /// Each member is const, so it is implicitly static and is read as Feature.Name without an
    /// instance. The compiler copies each literal into every assembly that uses it: if a value here
    /// changes, an assembly built against the old value keeps the old string until it is rebuilt.
    /// Because they are compile-time constants, these strings may also appear where C# requires
    /// one, such as switch case labels and attribute arguments, which a static readonly field could
    /// not do.
    /// </summary>
    public class Feature
    {
        /// <summary>
        /// The values are plain strings, not System.Guid instances, so equality through == or
        /// string.Equals is ordinal and case-sensitive. The lowercase spelling of this same GUID
        /// would not equal AccidentAddEdit, while Guid.Parse applied to both spellings gives equal
        /// Guid values; Guid.Parse also accepts a braced form, which a string comparison would not
        /// match. Code matching these constants against identifiers that may arrive in another case
        /// or format has to bring both sides to one form first.
        /// </summary>
        public const string AccidentAddEdit = "BD254991-BF29-4DCE-943D-00DF597E43A1";
        public const string AccidentAnalize = "EA63F103-DE95-4BDF-8EFA-A99529BAEC39";
        /// <summary>
        /// The order ignores case: AccidentAddEdit comes before AccidentAnalize because after the
        /// shared "AccidentA" the letter d precedes n, and AccidentReconstructionDetail comes
        /// before AccidentsOverview because R precedes s once case is set aside.
        /// </summary>
        public const string AccidentReconstructionDetail = "7215808D-C176-4416-A3DA-B55A5920FE59";
        public const string AccidentsOverview = "FD5C41C2-4F00-4789-97B4-7593B92C6D1A";
        /// <summary>
        /// ActionAdd and ActionDelete hold unrelated values, as does every other Add and Delete
        /// pair below. Neither value can be derived from its partner, so a comparison against one
        /// never matches the other.
        /// </summary>
        public const string ActionAdd = "00A22425-2ED0-4AC6-A0F8-72AFC0A81098";
        public const string ActionDelete = "0E238298-5119-47C0-AFE2-5A972DD1B33C";
        public const string AlertPlot = "C78569EC-7A36-4845-B351-0E4318789906";
        public const string AlertProcess = "DAB0D4DE-6C92-44FC-AF23-FF21525601D6";
        public const string AnnotationAddEdit = "7182600B-8930-4B21-A7B8-4C47F5415B77";
        /// <summary>
        /// The three AnnotationAttachment constants give delete, download and upload distinct
        /// values despite the shared prefix. A caller holding AnnotationAttachmentUpload has
        /// nothing here that equals AnnotationAttachmentDownload or AnnotationAttachmentDelete.
        /// </summary>
        public const string AnnotationAttachmentDelete = "13F54118-5E06-4D2F-8A9C-A27DC335B548";
        public const string AnnotationAttachmentDownload = "0F634A45-6A62-41E9-8D6D-AD23BC279A03";
        public const string AnnotationAttachmentUpload = "B0394C7A-8EF6-47DA-A01D-D9BCD6095F69";
        public const string AnnotationDelete = "80C62A13-7B50-4AA1-8A4F-4C1B75B0EB5B";
        public const string AnnotationTypeAddEdit = "4EEED853-931E-4E81-B325-C4940014315B";
        public const string AssetWorkspace = "1616734C-B499-4BE8-8395-7F914492A907";
        /// <summary>
        /// AssignmentAddEdit, like AccidentAddEdit and AnnotationAddEdit above, is one value whose
        /// name joins Add and Edit. This class has no separate AssignmentEdit or AssignmentAdd
        /// constant, so any check for either action by name can only compare against this single
        /// string.
        /// </summary>
        public const string AssignmentAddEdit = "002CDBBF-3088-4D5D-8EF3-5F2D66E0083B";
        public const string CostAdd = "14F38B91-5948-42DA-8B17-FCC6B5628F96";
        /// <summary>
        /// Sorting by name places CostCentreAddEdit and CostCentreDelete between CostAdd and
        /// CostDelete, because "CostC" precedes "CostD". Constants that share a prefix are
        /// therefore not always next to the partner that shares their last word.
        /// </summary>
        public const string CostCentreAddEdit = "79C00E0C-E1BC-4F0A-85E1-C9DA95F4B517";
        public const string CostCentreDelete = "C9C821D6-F8A6-45C1-8DF8-CDE23BAC7E26";
        public const string CostDelete = "BC31A272-495D-429F-8C55-80E435045EC4";
        public const string CustomerActivityPP = "6D1AAE18-068E-4D70-8AC5-43F191E6A1FC";
        public const string CustomerAdd = "6DD4D6F9-1BCF-4B45-8E53-44B77F7BEFBF";
        public const string CustomerDelete = "3EC18DB7-8ED8-4DFD-A117-6FAB092614DB";
        public const string CustomerGroupAdd = "C0B6D955-DA11-4B93-B680-C958EC853921";
        public const string CustomerGroupDelete = "DE8500C5-5710-46C9-90C0-E8B7EAFB2398";
        /// <summary>
        /// CustomReports follows CustomerGroupDelete rather than preceding CustomerActivityPP.
        /// Ignoring case, "customr" and "custome" differ at the seventh letter, and r sorts after
        /// e.
        /// </summary>
        public const string CustomReports = "767CA3D5-844C-48C7-AB91-99C420A1AB71";
        public const string Dashboard = "85631011-4C5E-4E61-97ED-625D8BB0EAE9";
        public const string DepotAdd = "FBC85757-3207-48AF-9D39-D800249EB921";
        public const string DepotDelete = "3E9A6BC6-4704-45B9-BC95-38083CC3D105";
        public const string DepotGroupAdd = "BAAED9A0-FDAF-4754-871B-23B3ACDD30FC";
        public const string DepotGroupDelete = "4A56CC59-3F8B-4794-8C77-5790FCAE7AFF";
        /// <summary>
        /// Dispatcher has its own value, unrelated to WorkspaceDispatcher and the
        /// WorkspaceDispatcher-prefixed constants near the end of the class. A shared word in two
        /// names does not make their strings related or comparable.
        /// </summary>
        public const string Dispatcher = "6145B299-0C06-40E3-B355-792C987FF256";
        public const string DriverAdd = "0310370E-6432-493E-8668-594E29DF435B";
        public const string DriverDelete = "2BACFF5B-8413-4628-B88B-AF9B225B30E4";
        public const string DriverGroupAdd = "4CD1A235-9F6F-426C-8337-927A4AD50586";
        public const string DriverGroupDelete = "B8652442-A89C-4462-80C7-24E0EE21B980";
        public const string DriverPlot = "031A5A1D-1EDF-4ADF-850C-15E5132D0542";
        public const string DriverProfileAdd = "CD1CD57A-EE53-4945-959F-97B0623DC851";
        public const string DriverProfileDelete = "E6C4DFF4-8EB3-4E30-972E-45310DDDC587";
        public const string DriverStatusAdd = "7D8C95A8-5894-41A9-9826-8D05A0BA4702";
        public const string DriverStatusDelete = "823B62C8-AA66-416D-AD6D-BFF8885F2949";
        public const string DriverTimeProfileAdd = "4076A88C-E3BA-46BD-9F9A-1AA0E5C5A4C5";
        public const string DriverTimeProfileDelete = "0A1B11FC-AA2F-438E-BFD0-A178A47C14CC";
        public const string DriverVehiclesDrivenDetail = "3B9259F0-E230-41DF-86C8-B586F96B98EB";
        /// <summary>
        /// DRPConfigurationAdd sorts after DriverVehiclesDrivenDetail because, ignoring case, "drp"
        /// and "dri" differ at the third letter and p follows i. The capitalised prefix is used
        /// here as it stands.
        /// </summary>
        public const string DRPConfigurationAdd = "59975ED8-2503-4C12-99D1-B71335E24009";
        public const string DRPConfigurationDelete = "941171C8-F79C-4429-A297-40B972EED10A";
        public const string EditFuelBatchUploadFileSettings = "CF180979-8A5E-433D-9BA9-B0A49154188A";
        /// <summary>
        /// EditFuelBatchUploadFileSettings and EditUserGroupParent put the verb first, unlike the
        /// many names that end in Add or Delete. That is why they sort under E here and not beside
        /// the FuelBatch or UserGroup constants.
        /// </summary>
        public const string EditUserGroupParent = "D40A2777-693D-46C0-B77D-C1FB4954D657";
        public const string EventTypeEdit = "FE899CE6-47D0-420E-8077-47BBCBABA208";
        public const string EventTypeGroupAdd = "35B46045-6EAD-4B82-847B-226EBC4CBE51";
        public const string EventTypeGroupDelete = "92016FDC-0B17-4A4D-948E-D90BB0CCBF5A";
        public const string ExchangeConfigurationAdd = "C87DA41F-5AF2-46D4-B4BF-3C801A2C0C3C";
        public const string ExchangeConfigurationDelete = "5C169691-E88E-400E-85C6-2C5E4F9BDB7B";
        public const string FuelBatchAdd = "F9B9CAF8-3D66-4CE1-9025-D10C23C439C4";
        /// <summary>
        /// FuelBI is a prefix of FuelBIDataPP, yet the two values share nothing. Prefix matching
        /// makes sense on these names but not on their values.
        /// </summary>
        public const string FuelBI = "D1477708-EA31-4257-83F6-EFE5765303CC";
        public const string FuelBIDataPP = "6FD8CE23-938F-4595-A09F-9BDE6F742369";
        public const string FuelConsumptionPerVehicleGroupDetail = "D3271F4B-A3EC-4E6E-BF39-A2EC932F0081";
        public const string FuelEntryAdd = "D3E00836-6278-433C-9F3F-DEE936ABE4C1";
        public const string FuelEntryDelete = "102C0A4D-82E4-489B-8922-A323784548A9";
        public const string FuelSubTypeAdd = "E5A2BD35-6AF5-4106-8218-CAE8EF1C9911";
        public const string FuelSubTypeDelete = "318047DB-3D2D-4068-AFB5-9DD4A286B67C";
        public const string FuelTypeAdd = "90A74E0E-CDAF-41BA-979B-7FFD80B4EBB0";
        public const string GeofenceAssignmentAdd = "71E0BE21-9CCF-485A-A4A6-4952589D5C40";
        public const string GeofenceAssignmentDelete = "63DF3AC3-2A70-4A2C-A93B-70293BB24AB3";
        public const string GeofenceStatusUpdate = "8D2DBDF2-EF8A-4FB2-993B-F384EC0D883D";
        public const string GeofenceTypeAdd = "D523EEA5-5CB7-465C-8A87-8A7F5ACDEFC0";
        public const string GeofenceTypeDelete = "D34BECF0-E4C9-4B12-A0D4-1C2CD54305B7";
        /// <summary>
        /// The Inbox names nest up to three levels, for example Inbox, InboxMessages and
        /// InboxMessagesInbox, but the class stores no parent or child link. Each value stands
        /// alone, so a caller that holds InboxMessagesInbox cannot reach InboxMessages or Inbox
        /// through anything defined here.
        /// </summary>
        public const string Inbox = "D6E89487-C46F-423E-8C57-B48C1F74B9C1";
        public const string InboxAlerts = "2111ED9E-993D-4EE6-B329-C5EA9F74B262";
        public const string InboxMessages = "66834968-FCFB-4157-984A-F94275F31E8B";
        public const string InboxMessagesInbox = "5FF1DD12-F928-4401-A7D6-7552CBA58CC5";
        public const string InboxMessagesOutbox = "BD6F3CE1-07E8-4B1F-9728-58B970E7186C";
        public const string InboxMessagesSent = "3810D0EC-BD8C-410F-9487-9ABC4B2C1A64";
        public const string InboxMessagesTemplates = "69F60D24-1C3A-4CAB-9834-46909FA2FF33";
        public const string InboxNotifications = "F05C19E6-94E2-423B-8626-037CC07226C0";
        public const string InboxNotificationsArchive = "F1E05216-3667-4DF8-B43E-F4026873EC7A";
        public const string InboxNotificationsInbox = "287523C6-AACD-4D47-92BF-688ADD103EE1";
        public const string InboxNotificationsSubscriptions = "BEEFC56C-5438-45A3-AC39-F96EDAB3C4E9";
        /// <summary>
        /// IncomingProcessingStatusView follows the whole Inbox family because "inc" sorts after
        /// "inb". As a result it is not adjacent to any other name containing Processing or Status.
        /// </summary>
        public const string IncomingProcessingStatusView = "E29348E1-AA3C-44DE-A8D2-0CA867D233B0";
        public const string JobAdd = "98844E63-94B5-4C1D-9151-5ACB5C9F45D0";
        public const string JobCategoryAdd = "7E6564B6-ACB3-447C-9FE3-6DEF35FF1CF6";
        public const string JobCategoryDelete = "605FB2B6-D248-486E-A216-5F514E658D21";
        public const string JobDelete = "7754701E-48A2-4DB3-9467-D325B5225657";
        public const string JobMessageSend = "A731B2CC-817E-41B1-AFAC-424C4D84D278";
        public const string JobRouteAdd = "A04342D4-D522-4DA3-B3CC-1DF39E77776C";
        public const string JobRouteDelete = "724ADF4E-1C02-4579-995D-C46A60D22822";
        public const string JobRouteScheduleAdd = "664D0EE1-B095-43BA-9DEE-00CC897E6AB1";
        public const string JobRouteScheduleDelete = "450EB5AA-B673-46DE-81F7-217E09B1D248";
        public const string LocationFinderPlot = "99BC5FF5-8BC9-4C03-B72A-9790CAC5B115";
        /// <summary>
        /// The Maintenance block repeats the two-level pattern seen under Inbox: a bare section
        /// name such as MaintenanceDrivers, followed by longer names that extend it, such as
        /// MaintenanceDriversDriverGroups. Those longer names are distinct strings and cannot be
        /// derived from the shorter one.
        /// </summary>
        public const string Maintenance = "7C208C4F-E03C-42F9-9D9C-FDDF16A34FD4";
        public const string MaintenanceDrivers = "8F239D41-66A4-453B-866C-927905969467";
        public const string MaintenanceDriversDriverGroups = "0E8A7F31-9A33-45FD-B379-2A2B74693C9D";
        public const string MaintenanceDriversDriverRatingProfiles = "B35E57BD-2640-4482-95B5-71FB806FD91C";
        public const string MaintenanceDriversDrivers = "EEF5BA88-8D1E-4A95-8604-B13AE1212558";
        public const string MaintenanceDriversDriverStatuses = "62C991D2-A756-4018-959F-2B8733F79020";
        public const string MaintenanceDriversDriverTimeProfiles = "43FD4718-CBD7-43D8-A3A2-65B9198BB842";
        public const string MaintenanceEvents = "BCECFB74-F11E-469F-8611-CE189BD02F8D";
        public const string MaintenanceEventsEventTypeGroups = "92A9BA5F-879E-45EC-B445-E91735E78964";
        public const string MaintenanceEventsEventTypes = "399B01BE-21DE-470D-9EF9-55CF82F0AE2D";
        public const string MaintenanceFuel = "F8134B00-B548-4EC5-A5DD-FD7BFDEDE739";
        public const string MaintenanceFuelFuelEntries = "D09252A6-F1BD-48EA-9C0F-F3E52D5D46C1";
        public const string MaintenanceFuelFuelEntryBatches = "8715C4FE-7D73-4697-911B-4BAA53C86A67";
        public const string MaintenanceFuelFuelTypes = "DD633A5E-F941-4419-ADA0-B135AD5D04C5";
        public const string MaintenanceItemAddEdit = "BB2D8AEC-DDBA-4B42-8B9E-BCF754524550";
        public const string MaintenanceItemDelete = "F78EA4AA-AC1A-4D96-A2D1-C4A550AC4E99";
        public const string MaintenanceMisc = "D9BF9D2D-C8ED-4632-84D4-76FBE32220C2";
        public const string MaintenanceMiscTimeProfiles = "29C25E81-4EF3-4104-A04F-CDBEC5C7FB88";
        public const string MaintenanceMiscTranslations = "54EEFF25-C5AB-42D7-90A4-4D0C57DD6F67";
        public const string MaintenanceMiscTripLabels = "D25961FB-53A5-44C7-9BC5-000FC67B9916";
        /// <summary>
        /// MaintenanceMRM spells its suffix in capitals, while the later family is spelled Mrm. C#
        /// identifiers are case-sensitive, so Feature.MaintenanceMrm or Feature.MRM would not
        /// compile; each name must be written exactly as declared.
        /// </summary>
        public const string MaintenanceMRM = "15194FC0-6115-4BB4-9016-0883A51C723F";
        public const string MaintenanceMRMCustomerGroups = "26D72DE1-3856-47D7-A9F0-E43B7B0CAE1E";
        public const string MaintenanceMRMCustomers = "5B8AD32E-5A95-4F14-94EC-C12BC7D4B1B4";
        public const string MaintenanceMRMDepotGroups = "141A255D-9284-407D-A122-A46D506659CD";
        public const string MaintenanceMRMDepots = "432E1684-2FFF-42D9-8C90-100E0DAA65F1";
        public const string MaintenanceMRMJobCategories = "F2AF4651-8D57-4ACD-BE6E-F3D8924B2FCA";
        public const string MaintenanceMRMJobs = "063F4749-628D-4E97-B871-1E50711DC895";
        public const string MaintenanceMRMOperatingHours = "B334DE12-F8F5-4D06-ABD1-00796F8B44EF";
        public const string MaintenancePlaces = "3A186CF1-AEA0-4EE0-8D8D-DAC632FF4F25";
        public const string MaintenancePlacesGeofenceTypes = "59B48FDC-A767-45CC-8516-9FF3391E4705";
        public const string MaintenancePlacesPlaceGroups = "3820D3B3-FCD0-47FE-8822-041D9CE7DA61";
        public const string MaintenancePlacesPlaces = "523062A0-66D3-46B5-A083-77A83B2D8042";
        public const string MaintenancePlacesVehicleGeofenceStatus = "DD28E441-B46E-41DA-A691-DAEB391CD15B";
        public const string MaintenanceRulesEngine = "BEEB2924-52EF-4C7F-9131-8EB1A061A2C3";
        public const string MaintenanceRulesEngineActions = "238EAFDF-D82C-4E2E-802B-50FCAD6F0DB5";
        public const string MaintenanceRulesEngineAssignmentOverview = "BC2A664C-D38E-4EA4-ABA7-FA6182E1682F";
        public const string MaintenanceRulesEngineRules = "B5F7DCE5-ED3D-4EF5-812D-771B01D3F5CF";
        public const string MaintenanceScheduleAddEdit = "71812561-C7D9-4715-A472-A354F470CAA5";
        public const string MaintenanceScheduleDelete = "8210940D-2FA1-453E-9B58-BB64341F3F01";
        public const string MaintenanceSecurity = "DC05900F-8E25-4060-9BB2-BAD8A1238B59";
        public const string MaintenanceSecurityRoles = "F4B13DBA-D524-466F-86B7-858D1AD0CEAF";
        public const string MaintenanceSecuritySecurityGroups = "B2553BFB-2C0C-44AD-8FC2-2BBDE93CEFD9";
        public const string MaintenanceTypeAddEdit = "18833DB6-AA54-4A63-8412-8721D4E9A291";
        public const string MaintenanceTypeDelete = "ACE4605D-D370-4128-8A58-812497437DF7";
        public const string MaintenanceUsers = "8B943CD8-9259-4441-ACA6-046DD0703C67";
        public const string MaintenanceUsersDRPConfiguration = "B80600DD-700C-47A5-B89A-BC802C3EEDD5";
        public const string MaintenanceUsersExchangeAccounts = "3A2CB455-226F-4320-A067-629F681F9505";
        public const string MaintenanceUsersUserGroups = "6340D427-C264-400E-8D7F-A6791F07F710";
        public const string MaintenanceUsersUsers = "E67C2241-A208-4FDE-A692-E5E3E73B8D30";
        /// <summary>
        /// MaintenanceVehicleMaintenance and its longer forms come before MaintenanceVehicles
        /// because, after the shared "MaintenanceVehicle", the letter M precedes s when case is
        /// ignored.
        /// </summary>
        public const string MaintenanceVehicleMaintenance = "4763BFB8-CBDB-4F0B-8BE4-3F3FB413FF58";
        public const string MaintenanceVehicleMaintenanceCostCentres = "97AFAB2C-E181-4EDA-BB18-644ED65421DB";
        public const string MaintenanceVehicleMaintenanceMaintenanceItems = "3B37EFC5-4A83-4F49-B573-3267C2AC4294";
        public const string MaintenanceVehicleMaintenanceMaintenanceSchedules = "781C7C72-6113-4B5C-A360-3CD0E1EB6CB2";
        public const string MaintenanceVehicleMaintenanceMaintenanceTypes = "6C4091B6-143F-4BDA-A506-265117BDA798";
        public const string MaintenanceVehicleMaintenanceWorkshops = "E4C9F66A-BB8C-4F17-BA3E-E56CC0CABA48";
        public const string MaintenanceVehicles = "C162EAC3-F37E-4C51-A2D0-41508C5AF7F8";
        public const string MaintenanceVehiclesVehicleEventTypes = "DDBFCD68-24E2-4359-8E0C-A81DDF74C5B5";
        public const string MaintenanceVehiclesVehicleGroups = "34D5EA2A-E0EA-4ADD-BE16-6D6DF5C3E291";
        public const string MaintenanceVehiclesVehicles = "44738A4E-0064-4AAB-BB32-97318D8D5FA0";
        public const string MaintenanceVehiclesVehicleShares = "D022C76F-BF48-47AC-AFAB-70CDEB3A35D6";
        public const string MaintenanceVehiclesVehicleStatuses = "ADA3FF45-5010-4E79-9B38-6F923F90A51C";
        public const string MaintenanceVehiclesVehicleTimeProfiles = "F2E2B6E6-C76B-4C23-BE1D-72D896C3B4BC";
        public const string MaintenanceVehiclesVehicleTypes = "F0C8C9A3-9F8F-422B-AD21-58AAB980FEA7";
        /// <summary>
        /// ManageCustomThemes and ManageTranslationAccess follow the entire Maintenance range
        /// because "man" sorts after "mai".
        /// </summary>
        public const string ManageCustomThemes = "5ABEB0D3-AFC4-4ECE-89ED-3769D7E56C5C";
        public const string ManageTranslationAccess = "47A12AB9-741C-4C6D-B0CA-6A7072CEEE41";
        public const string MapsetEdit = "05615F41-9749-4940-A741-49C8534AB8BA";
        /// <summary>
        /// MaxMRMRuleCount and MaxSecurityRuleCount are GUID strings like the rest, not numbers.
        /// int.Parse on either value throws FormatException, and int.TryParse returns false with
        /// the out value 0, so nothing in these constants can serve as a count.
        /// </summary>
        public const string MaxMRMRuleCount = "1B46426A-3C06-4CC4-AA81-62ADD0C9994E";
        public const string MaxSecurityRuleCount = "8936E2C1-B5A5-487C-BD3F-DA5A0E8F428B";
        /// <summary>
        /// MDTMessaging sorts after MaxSecurityRuleCount because, ignoring case, "md" follows "ma".
        /// It comes before MessageAdd because d precedes e.
        /// </summary>
        public const string MDTMessaging = "767AEE18-DA2B-4227-88C5-E32E91129140";
        public const string MessageAdd = "A56B4C79-EE29-4DB7-82E7-88848E4D7EB9";
        public const string MessageDelete = "2ADBEC79-79D2-49F8-9506-CA0967F6820D";
        public const string MessageMarkAsRead = "521B4DE3-BADB-42DD-8396-78BB78C73E89";
        public const string MessageTemplateAdd = "DF3C2170-E6D0-407E-9EA4-7F81D7A6CA76";
        public const string MessageTemplateDelete = "94EED3FB-BFEE-4FDC-A705-C929839FC415";
        /// <summary>
        /// The Mrm family mirrors the Maintenance layout: a bare Mrm name, then section names such
        /// as MrmCustomers, then longer names such as MrmCustomersCustomers and MrmCustomersJobs.
        /// Each of these is again a separate value.
        /// </summary>
        public const string Mrm = "DD2DABCB-9A5F-4132-B523-D4A0368CF336";
        public const string MrmCustomers = "4A67FD62-F6A2-4AFD-B415-CFFE03184366";
        public const string MrmCustomersCustomers = "8B86E966-777D-4F8F-AC39-78840842080E";
        public const string MrmCustomersJobs = "7679A141-F713-4B14-9335-BFB66658F6AE";
        public const string MrmDepots = "1E0CCD20-6421-4FDA-86F5-F242F66D9894";
        public const string MrmDepotsDepotJobs = "48ED346D-1B3C-4DF3-BB2E-8DC74FE03680";
        public const string MrmDepotsDepots = "1709A468-12F7-4435-99E2-38E2011AB5CA";
        public const string MrmDepotsDrivers = "0A98ABAE-78A5-4A14-A672-55B8F8E46C1F";
        public const string MrmDepotsVehicles = "904D2811-058D-4B65-A51A-A11DF9D4DF11";
        public const string MrmDrivers = "889A0321-D29B-43F9-9A0A-9C0AE04BEB1C";
        public const string MrmDriversDrivers = "05582BEC-C633-429F-9CD4-E2C24FC303E5";
        public const string MrmDriversJobs = "59D97F6C-25F3-4E71-9CF8-72CAF13B7F84";
        public const string MrmDriversVehicles = "C1F5390C-F976-427E-8BD5-2EB805BB3441";
        public const string MrmJobRoutes = "DD127609-2DD5-4BFE-94EA-621A0D07022A";
        public const string MrmJobRoutesJobRoutes = "1E99CEA7-68C1-47A3-A984-5ABA6C3F583A";
        public const string MrmJobRoutesRecurringJobRoutes = "BEBF128D-D615-4FFD-B2BE-A1EB9ACDD3DF";
        public const string MrmJobs = "111ECB14-6A06-45ED-9E63-44BB893C3E85";
        public const string MrmJobsCustomerJobs = "DDAB81FF-44E6-41B9-A507-BE08E389C468";
        public const string MrmJobsDepotJobs = "FBC588BF-7DF9-4C75-B9BC-A102CB5AD780";
        public const string MrmJobsRecurringJobs = "04D31A87-D263-4ED2-9963-7596F77CC47C";
        public const string MrmScheduler = "42017CA0-8834-4B44-A294-4DD2DD116145";
        public const string MrmVehicles = "2B6D2BB0-C1CF-4897-B301-F67FB3F23C1C";
        public const string MrmVehiclesDrivers = "62BC5376-C076-4EED-B10B-FEB6BCA92A80";
        public const string MrmVehiclesJobs = "DE81F3B2-A763-4889-83E7-B83E69586FF8";
        public const string MrmVehiclesVehicles = "558A27C7-AA67-44BE-AF60-6389B33B62A0";
        public const string MrmWorkspace = "EBAADE8F-2AB9-4379-8F03-12E6698140D9";
        public const string NotificationMarkAsRead = "EABBAD5E-6013-46F6-A0FA-E130C242A72A";
        public const string NotificationSend = "882CCC03-55EA-49FA-A2EF-97389FEFB4F3";
        public const string NotificationWorkspace = "16039355-51FA-49F0-B367-9C7C2DEB1BD3";
        /// <summary>
        /// NotifyJobChanges sorts after NotificationWorkspace because, once the shared "Notif" is
        /// passed, i precedes y. Related-sounding notification names can therefore be separated by
        /// unrelated ones.
        /// </summary>
        public const string NotifyJobChanges = "AEADD7E1-15E1-4AD2-BD9C-A57E6D42DF35";
        public const string OperatingHoursAdd = "25BC53DE-3EA8-459C-8704-86AE8F1510E8";
        public const string PasswordReset = "105F5FE4-963D-4E46-9337-37E870D726F6";
        public const string PlaceAdd = "17B093A9-C377-4C3D-AD6D-36DEE88AD597";
        public const string PlaceDelete = "864BEF23-4E0C-4716-B140-0F7BD130BB2E";
        public const string PlaceGroupAdd = "64044B87-1F5E-4EB0-8F39-64850916A0F5";
        public const string PlaceGroupDelete = "82225146-7E4D-4E9F-9595-108C1CD52DA5";
        public const string PlacePlot = "386F3A0A-FE40-498B-9156-99542CD115DB";
        public const string PlaceVehicleEntryExitDetail = "FD44AD0C-441D-48F5-8531-353755F38904";
        /// <summary>
        /// POIDurationSummary follows PlaceVehicleEntryExitDetail because, ignoring case, "po"
        /// sorts after "pl". The POI-named report constants appear later among the Report names and
        /// are unrelated to this value.
        /// </summary>
        public const string POIDurationSummary = "B8CFE5AE-B81A-4D5F-8984-06E4525A12EE";
        public const string RecklessDrivingDetail = "D3CF2201-C3B8-430E-835B-4AFCBAA1106A";
        public const string RecklessDrivingSummary = "815F09CD-2E8C-42DD-902F-8DCC5B9AB4BC";
        public const string ReportCustomerOperation = "887460BE-781E-4E0D-B835-85ACDFCA6CDF";
        public const string ReportDailyTachograph = "262ADA7B-6B3E-4725-B1AB-0DD03622AC81";
        public const string ReportDistanceException = "2C5FA756-69C9-4BD9-994D-59924BA26897";
        public const string ReportDriverActivitySummary = "72B6CE13-EA3E-4AC9-B070-39F460106713";
        public const string ReportDriverDebriefing = "0EEFCE8C-063A-4A49-8143-CCDD3E06259A";
        public const string ReportDriverEvent = "A5088738-6AE0-434A-AB8B-2788FEF1F75F";
        public const string ReportDriverExceptionDetail = "D4BD6867-7F46-4458-BECF-8917713E14CD";
        public const string ReportDriverList = "21367221-AA7F-496C-A2C9-3DE5E54D0AC7";
        public const string ReportDriverRating = "376C7C92-2A56-459D-A9EA-5E579BC401B0";
        public const string ReportDriverRatingSimplified = "D0D26621-1C76-4805-B2F4-1A4C9559A076";
        public const string ReportDriverRatingSummary = "58B68370-2DB8-4339-8519-816F737D0B16";
        public const string ReportDriverRatingTrend = "C6ADAC08-FC35-4351-94AC-1781B3DD9E9F";
        public const string ReportDriverScoreRankRAG = "E867113F-3B63-4BE3-96B6-BDF55A2619D4";
        public const string ReportDriverTripDetail = "A724C1EA-646A-4272-929B-E1242E683C81";
        public const string ReportFMSDetail = "F9CAF19A-3693-4C40-B283-6D75A04FBDFB";
        public const string ReportFMSSummary = "8F064EEF-6C02-4A99-8A40-2DBEE23980F8";
        public const string ReportFuelConsumptionSummary = "B173F94D-15B5-41AE-8040-DA23ECD717EF";
        public const string ReportFuelConsumptionSummaryPulseEvent = "51D664B7-6CC8-4456-B0A0-5A1FE5D4C014";
        public const string ReportFuelConsumptionTrends = "0D9E34AC-B05F-42EC-A2C0-192ECEA9030C";
        public const string ReportFuelDistance = "C41C0B9A-A524-4F7D-9123-71BA80D4B7F1";
        public const string ReportFuelEntryDetail = "BBEFDB2C-9990-448D-AA3C-C05618453A1F";
        public const string ReportFuelEntrySummary = "CEEB0FF4-57D2-4125-879A-C449D45D0F30";
        public const string ReportGreenBandSummary = "037DA70F-4D6D-4BCE-9181-6BF252692098";
        public const string ReportPOIActivity = "B8ADBEA3-3995-4BF4-8390-E749FAE32EF5";
        public const string ReportPOIAnalysisDriverPerPlace = "3AC34E27-108D-40C5-883F-38B96431012D";
        public const string ReportPOIAnalysisPerDriver = "C4BD8E8E-B2BD-4772-A6CA-5C702729C39F";
        public const string ReportPOIAnalysisPerVehicle = "8EDE15C9-5DE4-4236-9AC9-F8E68C4D55D7";
        public const string ReportRouteSummary = "982038FF-62FC-473D-81B1-B35A848B8316";
        /// <summary>
        /// Reports and ReportsScheduledReports fall inside the Report block rather than before it.
        /// Comparing "reports" with "reportr" from ReportRouteSummary places s after r, and
        /// comparing "reportss" with "reportst" from ReportStopAnalysis places s before t.
        /// </summary>
        public const string Reports = "E3476331-595D-4369-99ED-7330EEC750BC";
        public const string ReportsScheduledReports = "9FB50BC0-5D90-468D-A6D5-7E5F54BD6CF4";
        public const string ReportStopAnalysis = "EDA601B1-9B6E-4335-BA02-75163E102F74";
        public const string ReportTemperatureDetail = "8BF4C2CA-9C32-42EE-AFAD-6166B8C15737";
        public const string ReportTemperatureException = "9146E502-B581-4722-A286-D32E0A45FCCB";
        public const string ReportTemperatureSummary = "0AB8F6BD-E50E-49A9-8869-05D6C7703FB2";
        public const string ReportVehicleActivitySummary = "4168ED36-B503-4DFB-B966-249E3B478C9F";
        public const string ReportVehicleAlertDetail = "8F91F0F4-4F79-4C38-AAA2-AEA41FB58362";
        public const string ReportVehicleAlertSummary = "E9991FDF-F4D1-43AD-BD20-7C7F4771FD1F";
        public const string ReportVehicleCommunication = "3CF6B518-72D0-4988-885C-1FA7BE6CD023";
        public const string ReportVehicleDailyTripSummary = "D3D947C4-D771-4EFE-A9C7-0E1FC00FD579";
        public const string ReportVehicleDTCHistory = "39984F43-D2EF-468E-B02B-6BA472ADD90B";
        public const string ReportVehicleEvent = "431B2891-82CC-4342-9299-917E607F0009";
        public const string ReportVehicleExceptionDetail = "6A168E5E-7ACA-4A27-82A1-A450481C60BA";
        public const string ReportVehicleExceptionSummary = "5FA6A8C1-1ED0-4FCE-AD6D-17A8A42EFCD0";
        public const string ReportVehicleItinerary = "33CC1A0C-9FAE-44E6-8B3B-FD521FA9E808";
        public const string ReportVehicleLastKnownDTC = "4B96C289-38DC-4D9D-BA8B-D52902077160";
        public const string ReportVehicleList = "9C341990-DFAE-4F9B-A099-F89C345BF6B1";
        public const string ReportVehicleOperation = "75A77BBF-5B97-47B4-AEA4-491D53342AB2";
        public const string ReportVehicleTimeUtilizationSimplified = "9F94B70E-9E20-4A2D-97FE-01826B15EC8A";
        public const string ReportVehicleTripDetail = "87993247-0C17-4C40-8D1D-AA423C9E8974";
        public const string ReportVehicleTripOverview = "9E8E741A-A90B-4982-85A3-A1A9A24BB96F";
        public const string ReportVehicleTripSummary = "DADAC49F-F378-491A-9528-8AAFDB97FA84";
        public const string ReportVehicleUtilizationSimplified = "89A585C4-5A47-4EB7-B9C8-785D1421C8D4";
        /// <summary>
        /// RoleAssignUser sits between RoleAdd and RoleDelete in letter order, and the three values
        /// are unrelated to one another and to the MaintenanceSecurityRoles value above.
        /// </summary>
        public const string RoleAdd = "FDADB0BB-C4C2-4A85-9172-506B7E42A109";
        public const string RoleAssignUser = "E276C779-D424-4DFC-8D25-17C1B6361AB9";
        public const string RoleDelete = "C99EF6B5-DB85-424B-AECB-D659F1CB8BCF";
        public const string RouteAnalysis = "942B2316-EFDC-4A5D-98FC-80F71528BB26";
        public const string RuleAdd = "52FF7F17-7578-4D98-9601-9E613FD00E2A";
        public const string RuleDelete = "3578B244-454C-48BB-936C-4E87D0246CDC";
        public const string RulesEngine = "1E454122-C7CF-484B-AC53-F607CE121BD1";
        public const string ScheduledReportAdd = "F758080F-0884-4E18-A446-A2A17B0DFB38";
        public const string ScheduledReportDelete = "F8C737B1-D47A-4FC3-8F02-A34A32F78057";
        public const string SecurityGroupAdd = "A064C694-CEC4-4822-961C-7CEC3C8962CF";
        public const string SecurityGroupDelete = "32D3B029-05D1-4B6B-BADC-93ED981BBEB9";
        public const string TimeProfileAdd = "2B84D637-AE6F-44C2-BB9C-F61ED9A53608";
        public const string TranslationAddEdit = "39D509EC-90CB-4653-8FDF-7C0D640A7AE2";
        public const string TripLabelAdd = "3524D0C7-B8D4-4963-8128-1A56B2D8B9D2";
        public const string TripLabelDelete = "A64C6BC9-1147-4DE1-976C-CDB10133BDBF";
        public const string TripLabeling = "67EEC68B-28AE-4B14-B60D-7C235819F176";
        public const string UnitController = "4A3FFB0A-7A81-4777-9D14-D9AB5EEA4D4C";
        public const string UnitView = "92CBEEE8-3A6C-491A-BF24-51C0EAC29481";
        /// <summary>
        /// UseGoogleMaps holds a GUID string like every other member, not a boolean. It sorts
        /// before UserAdd because, ignoring case, "useg" precedes "user".
        /// </summary>
        public const string UseGoogleMaps = "8560716D-75EB-414F-8721-E90D3C0C81B0";
        public const string UserAdd = "7493C1AC-3E3C-4E2B-AC35-7DC72186AFC9";
        public const string UserCanAccessAdminPortal = "2459CA46-F239-4D16-8254-092A77EEA5E0";
        public const string UserCanImpersonateAnotherUserGroup = "BEB87ABE-136F-4146-9736-D8742D3F52F6";
        /// <summary>
        /// UserCanImpersonateAnotherUserGroup and UserCanImpersonateSameUserGroup are two distinct
        /// strings. Matching one of them never implies the other.
        /// </summary>
        public const string UserCanImpersonateSameUserGroup = "D8A20B1E-3B80-4B27-ABCA-7118E7B5FE78";
        public const string UserCanManageFuelReporting = "11107F04-9007-4622-A29B-7EC322B50AC3";
        public const string UserCanPreviewNextVersion = "816030D6-2B97-4FB0-9B1B-E719A044905D";
        public const string UserGroupAdd = "41D2EC77-797F-4E64-BEAB-4A6AF478B10A";
        /// <summary>
        /// UserGroupPlaceLimit and UserGroupUserLimit are GUID strings, not numeric limits. Parsing
        /// either as an integer fails in the same way as the Max constants above.
        /// </summary>
        public const string UserGroupPlaceLimit = "496ADD12-2BAE-41A7-80F9-6A2401E50784";
        public const string UserGroupUserLimit = "A8C95F99-A913-4E71-A6CA-6CB9781A60BA";
        public const string UserNotificationTemplateAdd = "044EE2CB-B2B1-4032-8260-3667D8933376";
        public const string UserNotRestrictedBySecurityGroups = "9023D7D7-8305-4E1F-8113-054E088FB48E";
        public const string VehicleActiveTrack = "92A3CFB5-640B-4F38-9B0E-350BB6EA48B0";
        public const string VehicleAdd = "0D171EBC-8FEC-47F4-8110-21B84707541C";
        public const string VehicleDelete = "FFB55787-5FEC-4C2A-9952-EF1C51DFBD14";
        public const string VehicleDriverAssignmentAdd = "66850AB9-EEF6-49C7-A318-E167B6F8FDE1";
        public const string VehicleDriverAssignmentDelete = "2458491E-41D8-4DDB-8F16-5221EC09D1D5";
        public const string VehicleEnablement = "166DCF41-CB7B-48C5-ACFF-5D649C511892";
        public const string VehicleEventDetail = "9354B1A8-315A-4D40-A35F-4C743DBDC788";
        public const string VehicleEventTypeAdd = "07BD356E-D3F0-4FC1-929E-4C6FE8F380F5";
        public const string VehicleEventTypeDelete = "26334381-0EC1-4DEC-9BFD-62F008ACEF2A";
        public const string VehicleFuelConsumptionDetail = "BBEFF3E2-4DC5-432E-8A9B-9D281FB8957B";
        /// <summary>
        /// The PulseEvent names, such as VehicleFuelConsumptionDetailPulseEvent and
        /// ReportFuelConsumptionSummaryPulseEvent, hold values unrelated to the same names without
        /// that suffix. A comparison against one form never matches the other.
        /// </summary>
        public const string VehicleFuelConsumptionDetailPulseEvent = "25A5D074-89CF-43AF-821F-0BA81CBD13C1";
        public const string VehicleFuelConsumptionTrendPulseEvent = "F4DFD7E1-52D0-4786-B420-3CB19D641D66";
        public const string VehicleGroupAdd = "23C1E33A-D78A-432B-A3A3-F3F3654E4C97";
        public const string VehicleGroupDelete = "09C0842B-4319-4D8F-9632-07D2377654BF";
        public const string VehicleGroupPoll = "8FB36655-AC9D-4EC4-BB64-8E1E869C8261";
        public const string VehicleGroupSpeedingReport = "A92C8DC8-3154-4E7B-9B59-97B9C34C4F48";
        public const string VehicleMaintenanceAdd = "71C61F04-6A18-4BB4-8D49-48D5901DB7B1";
        public const string VehicleMaintenanceDelete = "81BF1424-CA55-46AA-AB36-654DB00BC3AA";
        public const string VehicleMaintenanceOverview = "F7A930F0-EF10-4F96-93C0-0C4AD90548F1";
        public const string VehiclePlaceEntryExitDetail = "AED23B3A-40DD-432E-A774-0FA6E8DBB1B8";
        public const string VehiclePlot = "94C3D327-0FA9-4671-A0BE-2C5E7C7386C2";
        public const string VehiclePoll = "1FEAD233-E4BC-4E4A-9016-59AA1D3672FE";
        public const string VehicleRecovery = "7F3BAEDE-750B-4F55-A1D8-F1CB285935FD";
        public const string VehicleShareAdd = "240B863F-11EC-424D-BF7F-772058018425";
        public const string VehicleShareDelete = "A7A99B5F-12EF-4539-ADBA-A97C888F9A3A";
        public const string VehicleStatusAdd = "AC6DAA77-374D-4EE5-9416-F32E049CF29D";
        public const string VehicleStatusDelete = "81858CC6-08DF-449A-BB3E-1E793C500AE0";
        public const string VehicleStatusDetail = "DFD246D8-806C-4031-AA4F-FE9031435427";
        public const string VehicleTimeProfileAdd = "91B2983E-0F7B-4120-9040-F6CBF1FDFAE9";
        public const string VehicleTimeProfileDelete = "F34D76DF-AAA7-47F1-99AF-3041D04DD2E7";
        public const string VehicleTripDetail = "7F599583-84A6-497F-ABC5-829F5EA657D4";
        public const string VehicleTypeAdd = "F23A8C73-D22E-4C10-81DF-1D1F1A395ECD";
        public const string VehicleTypeDelete = "865F0830-1279-48B8-929D-BC700CE12AC4";
        /// <summary>
        /// ViewDtc uses the spelling Dtc, while ReportVehicleDTCHistory and WorkspaceVehiclesDTC
        /// use DTC. Each identifier must be written with its own casing.
        /// </summary>
        public const string ViewDtc = "B9E4D29F-A15B-43C1-BABC-8E8F117EF72D";
        public const string ViewEvents = "9A3E27D0-B96E-46DD-919B-73C18D66D1F9";
        public const string ViewTrips = "90623FBC-2E9D-4531-8084-8FC6EF7AB4F3";
        public const string WorkshopAdd = "590CA581-43EB-4CCA-B42C-C564EF2D2976";
        public const string WorkshopChainAdd = "D612275F-9A42-4E56-A6EB-2E15D9D6B773";
        public const string WorkshopChainDelete = "AE495708-5480-46EE-9CF8-D00F54A02EC7";
        public const string WorkshopDelete = "02488A8E-0B71-4DCC-AC03-6C9301E7A26B";
        public const string WorkshopTypeAdd = "30F51ED5-7737-4E59-9D9E-3B1DB29DA3F8";
        public const string WorkshopTypeDelete = "946BF79B-FC51-4D53-9046-3AC857D91FC9";
        /// <summary>
        /// Workspace and its longer names come last because, after the shared "Works", p sorts
        /// after h in the Workshop names. The Workspace-prefixed names then follow the same
        /// section-and-subsection pattern as Maintenance and Mrm.
        /// </summary>
        public const string Workspace = "E92F997B-8A93-4A78-A3E4-4058B9B9953B";
        public const string WorkspaceDispatcher = "6EDFC451-D778-4B01-BC1A-1DBF8FA0E24B";
        public const string WorkspaceDispatcherLocationFinder = "E4ADE507-3AD1-4EA8-95FB-D3D9839684D9";
        public const string WorkspaceDispatcherPoiPlace = "FF96EEDD-72E0-4765-983D-BDE829F38A4B";
        public const string WorkspaceDispatcherPosition = "397E988C-5664-48A6-B071-48DEB0B63379";
        public const string WorkspaceDrivers = "51575008-93A6-4453-AF0D-EC8CE81B1CB4";
        public const string WorkspaceFacilities = "5B89689D-CA28-4C66-819B-8023F3510039";
        public const string WorkspaceFacilitiesFacilities = "6608A1B8-91A9-4505-AD08-16592576BE60";
        public const string WorkspaceFacilitiesPoll = "EBC03961-2FFF-4A25-A1CB-D0148B62B26B";
        public const string WorkspaceFacilitiesUnitController = "2A505732-AE59-4FE1-BD82-580509D5822C";
        public const string WorkspaceFuel = "93332C1E-4DCB-49B4-83D2-BDC511E84A28";
        public const string WorkspaceFuelOverview = "15C292B7-6F36-4996-AA45-B3C9AC2ADBE1";
        public const string WorkspaceFuelVehicleGroups = "EA331218-904C-41F3-82AE-B5FECE989EAD";
        public const string WorkspaceGeofencing = "8D5E8884-51FA-42FE-A6C8-73A35BC7FA29";
        public const string WorkspaceLocations = "C2E74A68-AB2E-4190-A8AF-0524AB0F30EF";
        public const string WorkspacePlaces = "FD964EA1-2C30-4279-A58E-D084C7046AB8";
        public const string WorkspacePlacesAssignments = "732FD234-B3A1-4AB0-A755-5EF786638F1D";
        public const string WorkspacePlacesGeofences = "9B6018BA-1FCF-479D-96A0-087E22EA02E4";
        public const string WorkspacePlacesPlaces = "00BD3C0E-78FB-4016-9E8D-CFBB2AFFE6FB";
        public const string WorkspaceVehicleMaintenance = "E0807177-F7FD-4E40-A005-5EAEE8A3EE8D";
        public const string WorkspaceVehicleMaintenanceMaintenanceList = "7631CE1F-951B-40BD-8A0A-9DA86349BFCB";
        public const string WorkspaceVehicleMaintenanceOverview = "50737B13-1911-41EF-A5D5-7876EBA92B00";
        public const string WorkspaceVehicles = "0BDA843B-4457-4AFE-9CF3-A6998896AC29";
        public const string WorkspaceVehiclesAlerts = "A1FAA2F0-352C-4829-866D-A57DA5F1F18C";
        public const string WorkspaceVehiclesCosts = "FAFD629D-76EB-4284-B807-71E6EA957445";
        public const string WorkspaceVehiclesDTC = "02AD16B5-8037-43FE-BC80-89B64A4CCFD1";
        public const string WorkspaceVehiclesEvents = "7D943CC7-6D41-4112-889B-A58BF3E38255";
        public const string WorkspaceVehiclesPoll = "F4A290BD-DCB3-45BD-8FC4-69145B600482";
        public const string WorkspaceVehiclesTrips = "5C6B7916-E751-4DB5-B832-B1A2C73E4B3C";
        public const string WorkspaceVehiclesUnitController = "3E3731CC-F9BB-437C-925C-0296C1082D35";
        /// <summary>
        /// Final member. Since every member is a public literal field, reflection can list them
        /// all, for example typeof(Feature).GetFields(BindingFlags.Public | BindingFlags.Static)
        /// filtered on FieldInfo.IsLiteral, with GetRawConstantValue returning each string.
        /// </summary>
        public const string WorkspaceVehiclesVehicles = "C993C3EC-7D4B-4F71-B972-1344DCA9A587";
    }
}
