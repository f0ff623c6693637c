#pragma warning disable CS1591, CS0612, CS3021, IDE1006
namespace Fcmxcore
{

    [global::ProtoBuf.ProtoContract()]
    public class FcmxData : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Extension slot for unread fields; with createIfMissing false, GetExtensionObject returns
        /// what exists, which may be null.
        /// </summary>
        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
          => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        /// <summary>
        /// The DefaultValue attribute matches the initializer, so an empty Data counts as the
        /// default and is left off the wire, and a message without field 1 reads back as empty.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, Name = @"data"), global::System.ComponentModel.DefaultValue("")]
        public string Data { get; set; } = "";

    }

    /// <summary>
    /// Pairs a header sub-message with the layer tree; the field numbers, not the names, identify
    /// each member on the wire.
    /// </summary>
    [global::ProtoBuf.ProtoContract()]
    public class CutDataSection : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
          => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        /// <summary>
        /// Either section is null on a new instance and stays null when its field is absent from
        /// the message.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, Name = @"cut_data_header_section")]
        public CutDataHeaderSection CutDataHeaderSection { get; set; }

        [global::ProtoBuf.ProtoMember(2, Name = @"layer_section")]
        public LayerSection LayerSection { get; set; }

    }

    [global::ProtoBuf.ProtoContract()]
    public class LayerSection : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
          => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        /// <summary>
        /// A plain int with no link to the Layers list, so nothing here checks that a layer with
        /// this id exists.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, Name = @"selected_layer_id")]
        public int SelectedLayerId { get; set; }

        /// <summary>
        /// Stored as written and never computed from Layers, so it can differ from Layers.Count.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, Name = @"total_number_of_layers")]
        public int TotalNumberOfLayers { get; set; }

        /// <summary>
        /// Repeated field 3 writes each element as its own entry, and reading appends to this list,
        /// so deserializing into an instance that already has layers adds to them rather than
        /// replacing them.
        /// </summary>
        [global::ProtoBuf.ProtoMember(3, Name = @"layer")]
        public global::System.Collections.Generic.List<LayerDataSection> Layers { get; } = new global::System.Collections.Generic.List<LayerDataSection>();

    }

    /// <summary>
    /// One layer with its name, id, two flags and the piece table it owns.
    /// </summary>
    [global::ProtoBuf.ProtoContract()]
    public class LayerDataSection : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
          => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        [global::ProtoBuf.ProtoMember(1, Name = @"name"), global::System.ComponentModel.DefaultValue("")]
        public string Name { get; set; } = "";

        [global::ProtoBuf.ProtoMember(2, Name = @"layer_id")]
        public int LayerId { get; set; }

        /// <summary>
        /// Visible and Locked default to false, so a message that omits them yields a layer with
        /// both false.
        /// </summary>
        [global::ProtoBuf.ProtoMember(3, Name = @"visible")]
        public bool Visible { get; set; }

        [global::ProtoBuf.ProtoMember(4, Name = @"locked")]
        public bool Locked { get; set; }

        [global::ProtoBuf.ProtoMember(5, Name = @"piece_table")]
        public PieceTable PieceTable { get; set; }

    }

    [global::ProtoBuf.ProtoContract()]
    public class PieceTable : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
          => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        /// <summary>
        /// Stored independently of Pieces; nothing here keeps the two in step.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, Name = @"piece_count")]
        public int PieceCount { get; set; }

        /// <summary>
        /// One GroupSection holds every group of the piece table; it stays null when field 2 is
        /// missing.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, Name = @"group")]
        public GroupSection Group { get; set; }

        [global::ProtoBuf.ProtoMember(3, Name = @"piece")]
        public global::System.Collections.Generic.List<PieceSection> Pieces { get; } = new global::System.Collections.Generic.List<PieceSection>();

    }

    [global::ProtoBuf.ProtoContract()]
    public class GroupSection : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
          => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        /// <summary>
        /// Three independent lists, one per group kind; ParentGroupId on RhinestoneGroup and
        /// SpecialGroup entries is a plain int, and nothing here checks that the parent exists.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, Name = @"group")]
        public global::System.Collections.Generic.List<Group> Groups { get; } = new global::System.Collections.Generic.List<Group>();

        [global::ProtoBuf.ProtoMember(2, Name = @"rhinestone_group")]
        public global::System.Collections.Generic.List<RhinestoneGroup> RhinestoneGroups { get; } = new global::System.Collections.Generic.List<RhinestoneGroup>();

        [global::ProtoBuf.ProtoMember(3, Name = @"special_group")]
        public global::System.Collections.Generic.List<SpecialGroup> SpecialGroups { get; } = new global::System.Collections.Generic.List<SpecialGroup>();

    }

    /// <summary>
    /// Fields 1 to 7 match SpecialGroup in number and order; the two differ only from field 8 on.
    /// </summary>
    [global::ProtoBuf.ProtoContract()]
    public class RhinestoneGroup : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
          => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        /// <summary>
        /// Every spacing and angle field below is written regardless of ArrangeType, so switching
        /// the pattern keeps the values stored for the others.
        /// </summary>
        [global::ProtoBuf.ProtoContract()]
        public class RhinestoneArrrangementParam : global::ProtoBuf.IExtensible
        {
            private global::ProtoBuf.IExtension __pbn__extensionData;
            global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
              => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

            [global::ProtoBuf.ProtoContract()]
            public enum ArrangementPatterns
            {
                /// <summary>
                /// ProtoEnum names give the schema spelling, but the numbers are what is written,
                /// so renumbering a member changes how stored data reads.
                /// </summary>
                [global::ProtoBuf.ProtoEnum(Name = @"NONE")]
                None = 0,
                [global::ProtoBuf.ProtoEnum(Name = @"ALONG_LINE")]
                AlongLine = 1,
                [global::ProtoBuf.ProtoEnum(Name = @"LATTICE_FILL")]
                LatticeFill = 2,
                [global::ProtoBuf.ProtoEnum(Name = @"CONTOUR_FILL")]
                ContourFill = 3,
                [global::ProtoBuf.ProtoEnum(Name = @"CIRCULAR_FILL")]
                CircularFill = 4,
                [global::ProtoBuf.ProtoEnum(Name = @"FIT_FILL")]
                FitFill = 5,
            }

            /// <summary>
            /// Non-nullable, so a message without field 1 reads as None, value 0.
            /// </summary>
            [global::ProtoBuf.ProtoMember(1, Name = @"arrange_type")]
            public RhinestoneGroup.RhinestoneArrrangementParam.ArrangementPatterns ArrangeType { get; set; }

            [global::ProtoBuf.ProtoMember(2, Name = @"rhinestone_size_ss")]
            public int RhinestoneSizeSS { get; set; }

            /// <summary>
            /// The double fields are stored as 64-bit floating-point values with no range checks; a
            /// missing field reads as 0.
            /// </summary>
            [global::ProtoBuf.ProtoMember(3, Name = @"along_line_spacing")]
            public double AlongLineSpacing { get; set; }

            [global::ProtoBuf.ProtoMember(4, Name = @"lattice_fill_x_spacing")]
            public double LatticeFillXSpacing { get; set; }

            [global::ProtoBuf.ProtoMember(5, Name = @"lattice_fill_y_spacing")]
            public double LatticeFillYSpacing { get; set; }

            [global::ProtoBuf.ProtoMember(6, Name = @"lattice_fill_dir_angle")]
            public double LatticeFillDirAngle { get; set; }

            [global::ProtoBuf.ProtoMember(7, Name = @"lattice_fill_slant_angle")]
            public double LatticeFillSlantAngle { get; set; }

            [global::ProtoBuf.ProtoMember(8, Name = @"cont_fill_x_spacing")]
            public double ContFillXSpacing { get; set; }

            [global::ProtoBuf.ProtoMember(9, Name = @"cont_fill_y_spacing")]
            public double ContFillYSpacing { get; set; }

            [global::ProtoBuf.ProtoMember(10, Name = @"circle_fill_spacing")]
            public double CircleFillSpacing { get; set; }

            /// <summary>
            /// Zero is the default and is what a missing field yields; nothing here rejects zero or
            /// negative steps.
            /// </summary>
            [global::ProtoBuf.ProtoMember(11, Name = @"circle_fill_step")]
            public int CircleFillStep { get; set; }

            [global::ProtoBuf.ProtoMember(12, Name = @"circle_fill_start_angle")]
            public double CircleFillStartAngle { get; set; }

            [global::ProtoBuf.ProtoMember(13, Name = @"fit_fill_x_spacing")]
            public double FitFillXSpacing { get; set; }

            [global::ProtoBuf.ProtoMember(14, Name = @"fit_fill_y_spacing")]
            public double FitFillYSpacing { get; set; }

            [global::ProtoBuf.ProtoMember(15, Name = @"fit_fill_dir_angle")]
            public double FitFillDirAngle { get; set; }

        }

        /// <summary>
        /// With no ProtoEnum names, the lowercase member names serve as the schema names;
        /// readymade, value 0, is what a missing field 9 yields.
        /// </summary>
        [global::ProtoBuf.ProtoContract()]
        public enum RhinestoneType
        {
            readymade = 0,
            order = 1,
        }

        [global::ProtoBuf.ProtoMember(1, Name = @"group_id")]
        public int GroupId { get; set; }

        [global::ProtoBuf.ProtoMember(2, Name = @"parent_group_id")]
        public int ParentGroupId { get; set; }

        [global::ProtoBuf.ProtoMember(3, Name = @"name"), global::System.ComponentModel.DefaultValue("")]
        public string Name { get; set; } = "";

        [global::ProtoBuf.ProtoMember(4, Name = @"rotation_angle")]
        public double RotationAngle { get; set; }

        [global::ProtoBuf.ProtoMember(5, Name = @"lock")]
        public bool Lock { get; set; }

        [global::ProtoBuf.ProtoMember(6, Name = @"visible")]
        public bool Visible { get; set; }

        [global::ProtoBuf.ProtoMember(7, Name = @"asset")]
        public bool Asset { get; set; }

        /// <summary>
        /// Null on a new instance and when field 8 is absent, so code reading placement settings
        /// can get null.
        /// </summary>
        [global::ProtoBuf.ProtoMember(8, Name = @"arrangement_param")]
        public RhinestoneGroup.RhinestoneArrrangementParam ArrangementParam { get; set; }

        /// <summary>
        /// No Name is given, so the member name rhinestone_type is itself the schema name; its
        /// snake_case spelling is the kind IDE1006 would otherwise flag.
        /// </summary>
        [global::ProtoBuf.ProtoMember(9)]
        public RhinestoneGroup.RhinestoneType rhinestone_type { get; set; }

    }

    [global::ProtoBuf.ProtoContract()]
    public class SpecialGroup : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
          => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        /// <summary>
        /// Prim is value 0, so a SpecialGroup without field 8 reads as Prim.
        /// </summary>
        [global::ProtoBuf.ProtoContract()]
        public enum GroupType
        {
            [global::ProtoBuf.ProtoEnum(Name = @"PRIM")]
            Prim = 0,
            [global::ProtoBuf.ProtoEnum(Name = @"PATH_FITTING")]
            PathFitting = 1,
        }

        [global::ProtoBuf.ProtoMember(1, Name = @"group_id")]
        public int GroupId { get; set; }

        [global::ProtoBuf.ProtoMember(2, Name = @"parent_group_id")]
        public int ParentGroupId { get; set; }

        [global::ProtoBuf.ProtoMember(3, Name = @"name"), global::System.ComponentModel.DefaultValue("")]
        public string Name { get; set; } = "";

        [global::ProtoBuf.ProtoMember(4, Name = @"rotation_angle")]
        public double RotationAngle { get; set; }

        [global::ProtoBuf.ProtoMember(5, Name = @"lock")]
        public bool Lock { get; set; }

        [global::ProtoBuf.ProtoMember(6, Name = @"visible")]
        public bool Visible { get; set; }

        [global::ProtoBuf.ProtoMember(7, Name = @"asset")]
        public bool Asset { get; set; }

        /// <summary>
        /// Like rhinestone_type, this has no Name, so group_type serves as the schema name.
        /// </summary>
        [global::ProtoBuf.ProtoMember(8)]
        public SpecialGroup.GroupType group_type { get; set; }

    }

    [global::ProtoBuf.ProtoContract()]
    public class EditorSection : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
          => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        /// <summary>
        /// Each editor part is an optional sub-message and reads as null when absent.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, Name = @"selection")]
        public EditorSelectionSection Selection { get; set; }

        [global::ProtoBuf.ProtoMember(2, Name = @"group")]
        public EditorGroupSelection Group { get; set; }

        [global::ProtoBuf.ProtoMember(3, Name = @"canvas")]
        public EditorCanvasSection Canvas { get; set; }

    }

    [global::ProtoBuf.ProtoContract()]
    public class EditorCanvasSection : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
          => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        /// <summary>
        /// A missing field reads as 0, the default for a double, and nothing here substitutes
        /// another starting scale.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, Name = @"scale_percent")]
        public double ScalePercent { get; set; }

        [global::ProtoBuf.ProtoMember(2, Name = @"grid_visible")]
        public bool GridVisible { get; set; }

        [global::ProtoBuf.ProtoMember(3, Name = @"cut_area_visible")]
        public bool CutAreaVisible { get; set; }

        [global::ProtoBuf.ProtoMember(4, Name = @"mat_visible")]
        public bool MatVisible { get; set; }

        [global::ProtoBuf.ProtoMember(5, Name = @"grid_size")]
        public double GridSize { get; set; }

        [global::ProtoBuf.ProtoMember(6, Name = @"grid_size_unit")]
        public int GridSizeUnit { get; set; }

        /// <summary>
        /// Kept as one 64-bit integer; nothing here splits it into channels.
        /// </summary>
        [global::ProtoBuf.ProtoMember(7, Name = @"grid_color")]
        public long GridColor { get; set; }

        [global::ProtoBuf.ProtoMember(8, Name = @"need_adjust_position")]
        public bool NeedAdjustPosition { get; set; }

        [global::ProtoBuf.ProtoMember(9, Name = @"align_mark_visible")]
        public bool AlignMarkVisible { get; set; }

    }

    [global::ProtoBuf.ProtoContract()]
    public class EditorSelectionSection : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
          => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        /// <summary>
        /// Packed encoding writes all ids as one length-prefixed block of varints instead of one
        /// tagged entry per id; with no initializer, the array is null on a new instance.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, Name = @"ids", IsPacked = true)]
        public int[] Ids { get; set; }

        /// <summary>
        /// One angle for the whole selection, not one per id.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, Name = @"angle")]
        public double Angle { get; set; }

    }

    [global::ProtoBuf.ProtoContract()]
    public class EditorGroupSelection : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
          => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        /// <summary>
        /// Only an int id is stored; a missing field gives 0.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, Name = @"group_id")]
        public int GroupId { get; set; }

    }

}

#pragma warning restore CS1591, CS0612, CS3021, IDE1006
