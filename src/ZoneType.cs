/*
 * A fixed set of zone kinds. Each has an id, a localization key for its description, and an
 * optional staff type. The private constructor limits instances to the sixteen static fields.
 * ALL_MAP indexes them by id, so a stored id string can be turned back into its shared instance
 * with ConvertFromId.
 */
using System.Collections.Generic;

namespace Game {

    public class ZoneType {

        /// <summary>
        /// A null staff type means no staff kind is tied to the zone; only CLASS, KITCHEN and
        /// CLINIC name one.
        /// </summary>
        public static readonly ZoneType WORKERS_QUARTERS = new ZoneType("WorkersQuartersZone", "WorkersQuarters", null);
        public static readonly ZoneType CLASS = new ZoneType("ClassZone", "Classroom", StaffType.TEACHER);
        public static readonly ZoneType CAFETERIA = new ZoneType("CafeteriaZone", "Cafeteria", null);
        public static readonly ZoneType TOILET = new ZoneType("ToiletZone", "Toilet", null);
        public static readonly ZoneType ENTER_EXIT = new ZoneType("EnterExitZone", "EnterExit", null);
        public static readonly ZoneType FACULTY = new ZoneType("FacultyZone", "FacultyRoom", null);
        public static readonly ZoneType KITCHEN = new ZoneType("KitchenZone", "Kitchen", StaffType.COOK);
        public static readonly ZoneType DELIVERY = new ZoneType("DeliveryZone", "Delivery", null);
        public static readonly ZoneType JANITORS_ROOM = new ZoneType("JanitorsRoomZone", "JanitorsRoom", null);
        public static readonly ZoneType CLINIC = new ZoneType("ClinicZone", "Clinic", StaffType.NURSE);
        public static readonly ZoneType GARBAGE = new ZoneType("GarbageZone", "Garbage", null);
        public static readonly ZoneType LIBRARY = new ZoneType("LibraryZone", "Library", null);
        public static readonly ZoneType COMPUTER_LAB = new ZoneType("ComputerLabZone", "ComputerLab", null);
        public static readonly ZoneType CLUB = new ZoneType("ClubZone", "Club", null);
        public static readonly ZoneType COMMON_AREA = new ZoneType("CommonAreaZone", "CommonArea", null);
        public static readonly ZoneType OFFICE = new ZoneType("OfficeZone", "Office", null);

        /// <summary>
        /// This must stay below the instances. Static fields initialize in text order, so placing
        /// it earlier would read Id from null references and type initialization would fail. A
        /// duplicate id would make the collection initializer throw as well.
        /// </summary>
        public static readonly Dictionary<string, ZoneType> ALL_MAP = new Dictionary<string, ZoneType>() {
            { WORKERS_QUARTERS.Id, WORKERS_QUARTERS },
            { CLASS.Id, CLASS },
            { CAFETERIA.Id, CAFETERIA },
            { TOILET.Id, TOILET },
            { ENTER_EXIT.Id, ENTER_EXIT },
            { FACULTY.Id, FACULTY },
            { KITCHEN.Id, KITCHEN },
            { DELIVERY.Id, DELIVERY },
            { JANITORS_ROOM.Id, JANITORS_ROOM },
            { CLINIC.Id, CLINIC },
            { GARBAGE.Id, GARBAGE },
            { LIBRARY.Id, LIBRARY },
            { COMPUTER_LAB.Id, COMPUTER_LAB },
            { CLUB.Id, CLUB },
            { COMMON_AREA.Id, COMMON_AREA },
            { OFFICE.Id, OFFICE },
        };

        private readonly string id;
        private readonly string descriptionId;
        private readonly StaffType assignedStaff;

        private ZoneType(string id, string descriptionId, StaffType assignedStaff) {
            this.id = id;
            this.descriptionId = descriptionId;
            this.assignedStaff = assignedStaff;
        }

        /// <summary>
        /// Indexing a Dictionary throws KeyNotFoundException for an unknown id and
        /// ArgumentNullException for null.
        /// </summary>
        public static ZoneType ConvertFromId(string id) {
            return ALL_MAP[id];
        }

        public string Id { get {
            return id;
        } }

        public string DescriptionId { get {
            return descriptionId;
        } }

        /// <summary>
        /// Translated on every read rather than stored, through LocalizationCenter with
        /// descriptionId as the key.
        /// </summary>
        public string LocalizedDescription { get {
            return LocalizationCenter.GetTranslation(descriptionId);
        } }

        public StaffType AssignedStaff { get {
            return assignedStaff;
        } }

    }
}
