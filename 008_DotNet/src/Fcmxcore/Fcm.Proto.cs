/*
 * Defines the protobuf-net message contracts for a design document: file and cut-area headers,
 * pieces, paths, outlines built from line and Bezier segments, and groups. Data nests downward. A
 * PieceSection holds an OriginalPieceHeaderSection plus either an ImageElement or a list of
 * OriginalPathSection. Each path holds a PathHeaderSection plus either a LineSegmentSection or a
 * RhinestoneSegmentSection, and those hold Outline lists of SegmentLineOrBezier. The serializer
 * matches members by their ProtoMember numbers, not by property names, so those numbers must stay
 * fixed for stored data to keep reading. Each class keeps unrecognised fields in a private
 * extension slot, and each oneof choice is a single DiscriminatedUnionObject field shared by
 * paired properties.
 */
#pragma warning disable CS1591, CS0612, CS3021, IDE1006
namespace Fcmxcore
{

    /// <summary>
    /// String fields start as "" and carry DefaultValue(""), so protobuf-net treats an empty string
    /// as the default and does not write it. A missing field reads back as "", not null, because
    /// the initializer runs when the object is constructed.
    /// </summary>
    [global::ProtoBuf.ProtoContract()]
    public class FileHeaderSection : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Holds fields read from input whose numbers match no member of this class. protobuf-net
        /// writes them back when the object is serialized again, so unknown data survives a
        /// read-modify-write round trip. Every class in this file has the same slot.
        /// </summary>
        private global::ProtoBuf.IExtension __pbn__extensionData;
        /// <summary>
        /// Explicit IExtensible implementation called by the serializer. With createIfMissing false
        /// it returns whatever slot exists, which can be null if nothing unknown was read. With
        /// true it allocates the slot on first use through the ref field.
        /// </summary>
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
          => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        [global::ProtoBuf.ProtoMember(1, Name = @"file_version"), global::System.ComponentModel.DefaultValue("")]
        public string FileVersion { get; set; } = "";

        [global::ProtoBuf.ProtoMember(2, Name = @"select_label_name"), global::System.ComponentModel.DefaultValue("")]
        public string SelectLabelName { get; set; } = "";

        [global::ProtoBuf.ProtoMember(3, Name = @"design_name"), global::System.ComponentModel.DefaultValue("")]
        public string DesignName { get; set; } = "";

        [global::ProtoBuf.ProtoMember(4, Name = @"author_name"), global::System.ComponentModel.DefaultValue("")]
        public string AuthorName { get; set; } = "";

        [global::ProtoBuf.ProtoMember(5, Name = @"copyright_notice"), global::System.ComponentModel.DefaultValue("")]
        public string CopyrightNotice { get; set; } = "";

        /// <summary>
        /// Thumbnail sizes are plain ints with no DefaultValue attribute, so an absent field leaves
        /// 0 after reading.
        /// </summary>
        [global::ProtoBuf.ProtoMember(6, Name = @"thumbnail_block_size_width")]
        public int ThumbnailBlockSizeWidth { get; set; }

        [global::ProtoBuf.ProtoMember(7, Name = @"thumbnail_block_size_height")]
        public int ThumbnailBlockSizeHeight { get; set; }

        [global::ProtoBuf.ProtoMember(8, Name = @"thumbnail_image"), global::System.ComponentModel.DefaultValue("")]
        public string ThumbnailImage { get; set; } = "";

        [global::ProtoBuf.ProtoMember(9, Name = @"storage_machine_model_id"), global::System.ComponentModel.DefaultValue("")]
        public string StorageMachineModelId { get; set; } = "";

        /// <summary>
        /// Read as uint, so values above int.MaxValue round-trip without going negative; an absent
        /// field leaves 0.
        /// </summary>
        [global::ProtoBuf.ProtoMember(10, Name = @"save_machine_ver")]
        public uint SaveMachineVer { get; set; }

        [global::ProtoBuf.ProtoMember(11, Name = @"save_os_ver"), global::System.ComponentModel.DefaultValue("")]
        public string SaveOsVer { get; set; } = "";

    }

    /// <summary>
    /// Carries one int mat id and two double sizes for the cutting area. This class checks no unit
    /// or range, and each value is 0 after construction or when its field is absent.
    /// </summary>
    [global::ProtoBuf.ProtoContract()]
    public class CutDataHeaderSection : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
          => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        [global::ProtoBuf.ProtoMember(1, Name = @"cutting_mat_id")]
        public int CuttingMatId { get; set; }

        [global::ProtoBuf.ProtoMember(2, Name = @"cutting_area_width")]
        public double CuttingAreaWidth { get; set; }

        [global::ProtoBuf.ProtoMember(3, Name = @"cutting_area_height")]
        public double CuttingAreaHeight { get; set; }

    }

    /// <summary>
    /// Carries a single point (X, Y) and no start point. The only start coordinates in these
    /// contracts are the StartPointCoordinates fields on the two segment sections.
    /// </summary>
    [global::ProtoBuf.ProtoContract()]
    public class SegmentLine : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
          => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        [global::ProtoBuf.ProtoMember(1, Name = @"x")]
        public double X { get; set; }

        [global::ProtoBuf.ProtoMember(2, Name = @"y")]
        public double Y { get; set; }

    }

    /// <summary>
    /// Two control points and an end point, six doubles in all. A cubic Bezier needs four points,
    /// so the start point is not stored here and must come from the surrounding data, as with
    /// SegmentLine.
    /// </summary>
    [global::ProtoBuf.ProtoContract()]
    public class SegmentBezier : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
          => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        [global::ProtoBuf.ProtoMember(1, Name = @"control1_x")]
        public double Control1X { get; set; }

        [global::ProtoBuf.ProtoMember(2, Name = @"control1_y")]
        public double Control1Y { get; set; }

        [global::ProtoBuf.ProtoMember(3, Name = @"control2_x")]
        public double Control2X { get; set; }

        [global::ProtoBuf.ProtoMember(4, Name = @"control2_y")]
        public double Control2Y { get; set; }

        [global::ProtoBuf.ProtoMember(5, Name = @"end_x")]
        public double EndX { get; set; }

        [global::ProtoBuf.ProtoMember(6, Name = @"end_y")]
        public double EndY { get; set; }

    }

    /// <summary>
    /// Holds at most one of SegmentLine or SegmentBezier as a protobuf oneof. Both properties read
    /// and write the same __pbn__segment field, so assigning one replaces the other.
    /// </summary>
    [global::ProtoBuf.ProtoContract()]
    public class SegmentLineOrBezier : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
          => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        /// <summary>
        /// Stores the active case as its field number, 1 or 2, together with the object. A default
        /// instance matches neither case, so both Line and Bezier read null on a new object.
        /// </summary>
        private global::ProtoBuf.DiscriminatedUnionObject __pbn__segment;
        [global::ProtoBuf.ProtoMember(1, Name = @"line")]
        public SegmentLine Line
        {
            // Returns null unless case 1 is active. Example: after Bezier = b, Line reads null and
            // Bezier reads b; after a later Line = l, Bezier reads null.
            get => __pbn__segment.Is(1) ? ((SegmentLine)__pbn__segment.Object) : null;
            // Replaces whatever case was held, including a Bezier, with case 1 holding the given
            // value.
            set => __pbn__segment = new global::ProtoBuf.DiscriminatedUnionObject(1, value);
        }
        /// <summary>
        /// protobuf-net finds ShouldSerializeLine by naming convention and writes field 1 only
        /// while it returns true. Because only one case can be active, at most one of fields 1 and
        /// 2 is written.
        /// </summary>
        public bool ShouldSerializeLine() => __pbn__segment.Is(1);
        /// <summary>
        /// Clears the union only when case 1 is the active one. If a Bezier is held, this call
        /// leaves it in place; ResetBezier works the same way for case 2.
        /// </summary>
        public void ResetLine() => global::ProtoBuf.DiscriminatedUnionObject.Reset(ref __pbn__segment, 1);

        [global::ProtoBuf.ProtoMember(2, Name = @"bezier")]
        public SegmentBezier Bezier
        {
            get => __pbn__segment.Is(2) ? ((SegmentBezier)__pbn__segment.Object) : null;
            set => __pbn__segment = new global::ProtoBuf.DiscriminatedUnionObject(2, value);
        }
        public bool ShouldSerializeBezier() => __pbn__segment.Is(2);
        public void ResetBezier() => global::ProtoBuf.DiscriminatedUnionObject.Reset(ref __pbn__segment, 2);

    }

    /// <summary>
    /// The list property is get-only and created at construction. Deserialization appends into the
    /// existing list, and callers add or clear items instead of assigning a new list.
    /// </summary>
    [global::ProtoBuf.ProtoContract()]
    public class SegmentList : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
          => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        /// <summary>
        /// A repeated field with one entry per element. An empty list writes nothing and reads back
        /// as an empty list, never null.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, Name = @"line_or_bezier")]
        public global::System.Collections.Generic.List<SegmentLineOrBezier> LineOrBeziers { get; } = new global::System.Collections.Generic.List<SegmentLineOrBezier>();

    }

    /// <summary>
    /// One outline: a LineType tag plus its ordered segments. The tag and the oneof case inside
    /// each segment are stored as separate fields.
    /// </summary>
    [global::ProtoBuf.ProtoContract()]
    public class Outline : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
          => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        /// <summary>
        /// Nested type, so its full name is Outline.LineType, which is separate from
        /// OriginalPieceHeaderSection.LineType. Line = 0 is what a new Outline holds, and also what
        /// one holds when field 1 is absent.
        /// </summary>
        [global::ProtoBuf.ProtoContract()]
        public enum LineType
        {
            [global::ProtoBuf.ProtoEnum(Name = @"LINE")]
            Line = 0,
            [global::ProtoBuf.ProtoEnum(Name = @"BEZIER")]
            Bezier = 1,
        }

        [global::ProtoBuf.ProtoMember(1, Name = @"outline_control_code")]
        public Outline.LineType OutlineControlCode { get; set; }

        /// <summary>
        /// Field 2 here uses the same schema name as SegmentList's field 1. Elements keep the order
        /// in which they were read from the wire.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, Name = @"line_or_bezier")]
        public global::System.Collections.Generic.List<SegmentLineOrBezier> LineOrBeziers { get; } = new global::System.Collections.Generic.List<SegmentLineOrBezier>();

    }

    /// <summary>
    /// Field numbers differ from RhinestoneSegmentSection. Here Closed is 1 and the start point is
    /// 2 and 3, while there StoneSize takes 1 and the rest shift up by one. Bytes from one message
    /// therefore decode wrongly as the other.
    /// </summary>
    [global::ProtoBuf.ProtoContract()]
    public class LineSegmentSection : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
          => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        [global::ProtoBuf.ProtoMember(1, Name = @"closed")]
        public bool Closed { get; set; }

        [global::ProtoBuf.ProtoMember(2, Name = @"start_point_coordinates_x")]
        public double StartPointCoordinatesX { get; set; }

        [global::ProtoBuf.ProtoMember(3, Name = @"start_point_coordinates_y")]
        public double StartPointCoordinatesY { get; set; }

        [global::ProtoBuf.ProtoMember(4, Name = @"outline")]
        public global::System.Collections.Generic.List<Outline> Outlines { get; } = new global::System.Collections.Generic.List<Outline>();

    }

    [global::ProtoBuf.ProtoContract()]
    public class RhinestoneSegmentSection : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
          => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        /// <summary>
        /// Plain int with no unit or range checked; 0 when the field is absent.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, Name = @"stone_size")]
        public int StoneSize { get; set; }

        [global::ProtoBuf.ProtoMember(2, Name = @"closed")]
        public bool Closed { get; set; }

        [global::ProtoBuf.ProtoMember(3, Name = @"start_point_coordinates_x")]
        public double StartPointCoordinatesX { get; set; }

        [global::ProtoBuf.ProtoMember(4, Name = @"start_point_coordinates_y")]
        public double StartPointCoordinatesY { get; set; }

        [global::ProtoBuf.ProtoMember(5, Name = @"outline")]
        public global::System.Collections.Generic.List<Outline> Outlines { get; } = new global::System.Collections.Generic.List<Outline>();

    }

    /// <summary>
    /// Field numbers 4 and 5 have no member. If input has such fields, they are kept in the
    /// extension data rather than read into a property.
    /// </summary>
    [global::ProtoBuf.ProtoContract()]
    public class PathHeaderSection : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
          => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        /// <summary>
        /// Values 0 to 9 carry ProtoEnum schema names. The last line adds aliases that reuse
        /// existing values; for example, Pofo is 5, the same as Perforating.
        /// </summary>
        [global::ProtoBuf.ProtoContract()]
        public enum CutDrawType
        {
            [global::ProtoBuf.ProtoEnum(Name = @"NONE")]
            None = 0,
            [global::ProtoBuf.ProtoEnum(Name = @"CUT")]
            Cut = 1,
            [global::ProtoBuf.ProtoEnum(Name = @"DRAW")]
            Draw = 2,
            [global::ProtoBuf.ProtoEnum(Name = @"EMBOSS")]
            Emboss = 3,
            [global::ProtoBuf.ProtoEnum(Name = @"FOIL")]
            Foil = 4,
            [global::ProtoBuf.ProtoEnum(Name = @"PERFORATING")]
            Perforating = 5,
            [global::ProtoBuf.ProtoEnum(Name = @"GUIDELINE")]
            Guideline = 6,
            [global::ProtoBuf.ProtoEnum(Name = @"CUTDRAW")]
            Cutdraw = 7,
            [global::ProtoBuf.ProtoEnum(Name = @"PRINT")]
            Print = 8,
            [global::ProtoBuf.ProtoEnum(Name = @"EMBROIDERY")]
            Embroidery = 9,
            /// <summary>
            /// Aliases add no new values, so they serialize exactly like the names they alias.
            /// Enum.ToString on a shared value such as 2 may print either Draw or Line, so compare
            /// values rather than names.
            /// </summary>
            Guide = Guideline, Line = Draw, Pofo = Perforating,
        }

        /// <summary>
        /// None = 0 is the value of a new header and of one whose field 1 was absent.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, Name = @"cut_draw")]
        public PathHeaderSection.CutDrawType CutDraw { get; set; }

        [global::ProtoBuf.ProtoMember(2, Name = @"closed")]
        public bool Closed { get; set; }

        /// <summary>
        /// Stored as its own field, separate from which segment case OriginalPathSection holds.
        /// </summary>
        [global::ProtoBuf.ProtoMember(3, Name = @"rhinestone")]
        public bool Rhinestone { get; set; }

        [global::ProtoBuf.ProtoMember(6, Name = @"paint_the_face_when_drawing")]
        public bool PaintTheFaceWhenDrawing { get; set; }

        [global::ProtoBuf.ProtoMember(7, Name = @"correction_by_scanner_correction_value")]
        public bool CorrectionByScannerCorrectionValue { get; set; }

    }

    /// <summary>
    /// One path: a header at field 1 plus a oneof of field 2 (LineSegment) or field 3
    /// (RhinestoneSegment). The union's case numbers are these field numbers, so they start at 2,
    /// not 1.
    /// </summary>
    [global::ProtoBuf.ProtoContract()]
    public class OriginalPathSection : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
          => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        /// <summary>
        /// A plain reference that stays null until it is set or read from input. It sits outside
        /// the oneof, so it is kept when the segment case changes.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, Name = @"path_header_section")]
        public PathHeaderSection PathHeaderSection { get; set; }

        /// <summary>
        /// Shared by LineSegment and RhinestoneSegment; setting either property clears the other.
        /// </summary>
        private global::ProtoBuf.DiscriminatedUnionObject __pbn__SegmentSection;
        [global::ProtoBuf.ProtoMember(2, Name = @"line_segment")]
        public LineSegmentSection LineSegment
        {
            get => __pbn__SegmentSection.Is(2) ? ((LineSegmentSection)__pbn__SegmentSection.Object) : null;
            set => __pbn__SegmentSection = new global::ProtoBuf.DiscriminatedUnionObject(2, value);
        }
        public bool ShouldSerializeLineSegment() => __pbn__SegmentSection.Is(2);
        public void ResetLineSegment() => global::ProtoBuf.DiscriminatedUnionObject.Reset(ref __pbn__SegmentSection, 2);

        [global::ProtoBuf.ProtoMember(3, Name = @"rhinestone_segment")]
        public RhinestoneSegmentSection RhinestoneSegment
        {
            get => __pbn__SegmentSection.Is(3) ? ((RhinestoneSegmentSection)__pbn__SegmentSection.Object) : null;
            set => __pbn__SegmentSection = new global::ProtoBuf.DiscriminatedUnionObject(3, value);
        }
        public bool ShouldSerializeRhinestoneSegment() => __pbn__SegmentSection.Is(3);
        public void ResetRhinestoneSegment() => global::ProtoBuf.DiscriminatedUnionObject.Reset(ref __pbn__SegmentSection, 3);

    }

    /// <summary>
    /// Six doubles of a 2D transform. A new instance has every entry 0, so M11 and M22 are 0, not
    /// 1, until they are set. A partly filled message likewise leaves the missing entries at 0.
    /// </summary>
    [global::ProtoBuf.ProtoContract()]
    public class MatrixTransform : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
          => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        [global::ProtoBuf.ProtoMember(1, Name = @"m11")]
        public double M11 { get; set; }

        [global::ProtoBuf.ProtoMember(2, Name = @"m12")]
        public double M12 { get; set; }

        [global::ProtoBuf.ProtoMember(3, Name = @"m21")]
        public double M21 { get; set; }

        [global::ProtoBuf.ProtoMember(4, Name = @"m22")]
        public double M22 { get; set; }

        /// <summary>
        /// offsetX and offsetY have no Name, so their schema names are the property names
        /// themselves. Their lowercase names are covered by the IDE1006 suppression at the top of
        /// the file.
        /// </summary>
        [global::ProtoBuf.ProtoMember(5)]
        public double offsetX { get; set; }

        [global::ProtoBuf.ProtoMember(6)]
        public double offsetY { get; set; }

    }

    /// <summary>
    /// Image content for a piece. Matrix is a reference and stays null when field 2 is absent, so a
    /// reader has to handle a missing transform.
    /// </summary>
    [global::ProtoBuf.ProtoContract()]
    public class ImageElement : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
          => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        [global::ProtoBuf.ProtoMember(1, Name = @"base64image"), global::System.ComponentModel.DefaultValue("")]
        public string Base64image { get; set; } = "";

        /// <summary>
        /// A null Matrix is not written, and a non-null one is written as a nested message.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, Name = @"matrix")]
        public MatrixTransform Matrix { get; set; }

        [global::ProtoBuf.ProtoMember(3, Name = @"dpi_aware")]
        public bool DpiAware { get; set; }

    }

    /// <summary>
    /// Windows-named and Mac-named font fields sit side by side with an int Os field, and this
    /// class does not choose between them.
    /// </summary>
    [global::ProtoBuf.ProtoContract()]
    public class TextHeaderSection : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
          => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        [global::ProtoBuf.ProtoMember(1, Name = @"text"), global::System.ComponentModel.DefaultValue("")]
        public string Text { get; set; } = "";

        [global::ProtoBuf.ProtoMember(2, Name = @"win_font_name"), global::System.ComponentModel.DefaultValue("")]
        public string WinFontName { get; set; } = "";

        [global::ProtoBuf.ProtoMember(3, Name = @"win_font_style")]
        public int WinFontStyle { get; set; }

        [global::ProtoBuf.ProtoMember(4, Name = @"win_font_weight")]
        public int WinFontWeight { get; set; }

        [global::ProtoBuf.ProtoMember(5, Name = @"width")]
        public double Width { get; set; }

        [global::ProtoBuf.ProtoMember(6, Name = @"height")]
        public double Height { get; set; }

        [global::ProtoBuf.ProtoMember(7, Name = @"win_font_size")]
        public double WinFontSize { get; set; }

        [global::ProtoBuf.ProtoMember(8, Name = @"letter_spacing")]
        public double LetterSpacing { get; set; }

        [global::ProtoBuf.ProtoMember(9, Name = @"letter_spacing_unit")]
        public int LetterSpacingUnit { get; set; }

        /// <summary>
        /// Numbering jumps from 9 to 12. Fields 10 and 11 in input are kept in the extension data.
        /// </summary>
        [global::ProtoBuf.ProtoMember(12, Name = @"os")]
        public int Os { get; set; }

        [global::ProtoBuf.ProtoMember(13, Name = @"mac_font_name"), global::System.ComponentModel.DefaultValue("")]
        public string MacFontName { get; set; } = "";

        [global::ProtoBuf.ProtoMember(14, Name = @"mac_font_weight")]
        public int MacFontWeight { get; set; }

        /// <summary>
        /// Read as ulong, so the full unsigned 64-bit range round-trips.
        /// </summary>
        [global::ProtoBuf.ProtoMember(15, Name = @"mac_font_trait_mask")]
        public ulong MacFontTraitMask { get; set; }

        [global::ProtoBuf.ProtoMember(16, Name = @"is_flip_horizontal")]
        public bool IsFlipHorizontal { get; set; }

        [global::ProtoBuf.ProtoMember(17, Name = @"is_flip_vertical")]
        public bool IsFlipVertical { get; set; }

        [global::ProtoBuf.ProtoMember(18, Name = @"mac_font_face_name"), global::System.ComponentModel.DefaultValue("")]
        public string MacFontFaceName { get; set; } = "";

        /// <summary>
        /// Like every double here, the scales are 0 on a new instance, not 1, until they are set or
        /// read.
        /// </summary>
        [global::ProtoBuf.ProtoMember(19, Name = @"scale_x")]
        public double ScaleX { get; set; }

        [global::ProtoBuf.ProtoMember(20, Name = @"scale_y")]
        public double ScaleY { get; set; }

        [global::ProtoBuf.ProtoMember(21, Name = @"fitting_origin")]
        public double FittingOrigin { get; set; }

        [global::ProtoBuf.ProtoMember(22, Name = @"fitting_horizontal_align")]
        public int FittingHorizontalAlign { get; set; }

        [global::ProtoBuf.ProtoMember(23, Name = @"fitting_vertical_align")]
        public int FittingVerticalAlign { get; set; }

        [global::ProtoBuf.ProtoMember(24, Name = @"fitting_direction")]
        public int FittingDirection { get; set; }

    }

    /// <summary>
    /// Header shared by both kinds of piece content. It sits outside PieceSection's image/path
    /// oneof, so it is kept whichever content is chosen.
    /// </summary>
    [global::ProtoBuf.ProtoContract()]
    public class OriginalPieceHeaderSection : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
          => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        /// <summary>
        /// Separate from Outline.LineType: here None is 0 and Line is 1, while Outline.LineType
        /// uses 0 for Line. A cast between the two therefore changes meaning; for example,
        /// Outline.LineType.Line cast to this type becomes None.
        /// </summary>
        [global::ProtoBuf.ProtoContract()]
        public enum LineType
        {
            [global::ProtoBuf.ProtoEnum(Name = @"NONE")]
            None = 0,
            [global::ProtoBuf.ProtoEnum(Name = @"LINE")]
            Line = 1,
            [global::ProtoBuf.ProtoEnum(Name = @"DASHED_LINE1_1")]
            DashedLine11 = 2,
            [global::ProtoBuf.ProtoEnum(Name = @"DASHED_LINE1_3")]
            DashedLine13 = 3,
            [global::ProtoBuf.ProtoEnum(Name = @"DASHED_LINE3_1")]
            DashedLine31 = 4,
            [global::ProtoBuf.ProtoEnum(Name = @"DASHED_LINE3_3")]
            DashedLine33 = 5,
            [global::ProtoBuf.ProtoEnum(Name = @"DASHED_LINE3_6")]
            DashedLine36 = 6,
            [global::ProtoBuf.ProtoEnum(Name = @"DASHED_LINE3_9")]
            DashedLine39 = 7,
            [global::ProtoBuf.ProtoEnum(Name = @"DASHED_LINE9_3")]
            DashedLine93 = 8,
            /// <summary>
            /// The underscored aliases share values 2 to 8 with the ProtoEnum names and never add
            /// wire values.
            /// </summary>
            DashedLine1_1 = DashedLine11, DashedLine1_3 = DashedLine13, DashedLine3_1 = DashedLine31, DashedLine3_3 = DashedLine33, DashedLine3_6 = DashedLine36, DashedLine3_9 = DashedLine39, DashedLine9_3 = DashedLine93,
        }

        [global::ProtoBuf.ProtoMember(1, Name = @"group_id")]
        public int GroupId { get; set; }

        [global::ProtoBuf.ProtoMember(2, Name = @"free_form_id")]
        public int FreeFormId { get; set; }

        [global::ProtoBuf.ProtoMember(3, Name = @"stroke_thickness")]
        public int StrokeThickness { get; set; }

        /// <summary>
        /// Colors are stored as long, so the full signed 64-bit range reads back as written.
        /// </summary>
        [global::ProtoBuf.ProtoMember(4, Name = @"stroke_color")]
        public long StrokeColor { get; set; }

        [global::ProtoBuf.ProtoMember(5, Name = @"fill_color")]
        public long FillColor { get; set; }

        [global::ProtoBuf.ProtoMember(6, Name = @"rotation_angle")]
        public double RotationAngle { get; set; }

        /// <summary>
        /// Snake-case member with no Name, so its schema name is line_type itself.
        /// </summary>
        [global::ProtoBuf.ProtoMember(7)]
        public OriginalPieceHeaderSection.LineType line_type { get; set; }

        [global::ProtoBuf.ProtoMember(8, Name = @"name"), global::System.ComponentModel.DefaultValue("")]
        public string Name { get; set; } = "";

        /// <summary>
        /// Null unless field 9 was set or read.
        /// </summary>
        [global::ProtoBuf.ProtoMember(9, Name = @"text_header")]
        public TextHeaderSection TextHeader { get; set; }

        [global::ProtoBuf.ProtoMember(10, Name = @"locked")]
        public bool Locked { get; set; }

        [global::ProtoBuf.ProtoMember(11, Name = @"visible")]
        public bool Visible { get; set; }

        [global::ProtoBuf.ProtoMember(12, Name = @"pierce")]
        public bool Pierce { get; set; }

        [global::ProtoBuf.ProtoMember(13, Name = @"pierce_spacing")]
        public double PierceSpacing { get; set; }

        [global::ProtoBuf.ProtoMember(14, Name = @"fill"), global::System.ComponentModel.DefaultValue("")]
        public string Fill { get; set; } = "";

    }

    /// <summary>
    /// One piece: a header at field 1 plus a oneof of field 2 (Image) or field 3 (Path).
    /// </summary>
    [global::ProtoBuf.ProtoContract()]
    public class PieceSection : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
          => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        /// <summary>
        /// A protobuf oneof cannot hold a repeated field directly, so the path list is wrapped in
        /// this class. Path refers to the wrapper, and the wrapper's Paths list is created along
        /// with it.
        /// </summary>
        [global::ProtoBuf.ProtoContract()]
        public class OriginalPathSectionList : global::ProtoBuf.IExtensible
        {
            private global::ProtoBuf.IExtension __pbn__extensionData;
            global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
              => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
            [global::ProtoBuf.ProtoMember(1, Name = @"paths")]
            public global::System.Collections.Generic.List<OriginalPathSection> Paths { get; } = new global::System.Collections.Generic.List<OriginalPathSection>();

        }

        [global::ProtoBuf.ProtoMember(1, Name = @"piece_header")]
        public OriginalPieceHeaderSection PieceHeader { get; set; }

        /// <summary>
        /// Shared by Image and Path. A new PieceSection has neither case, so both properties read
        /// null.
        /// </summary>
        private global::ProtoBuf.DiscriminatedUnionObject __pbn__section;
        [global::ProtoBuf.ProtoMember(2, Name = @"image")]
        public ImageElement Image
        {
            get => __pbn__section.Is(2) ? ((ImageElement)__pbn__section.Object) : null;
            set => __pbn__section = new global::ProtoBuf.DiscriminatedUnionObject(2, value);
        }
        public bool ShouldSerializeImage() => __pbn__section.Is(2);
        public void ResetImage() => global::ProtoBuf.DiscriminatedUnionObject.Reset(ref __pbn__section, 2);

        [global::ProtoBuf.ProtoMember(3, Name = @"path")]
        public PieceSection.OriginalPathSectionList Path
        {
            // Returns the wrapper object, so the paths are reached through Path.Paths. When Image
            // is the active case, Path is null.
            get => __pbn__section.Is(3) ? ((PieceSection.OriginalPathSectionList)__pbn__section.Object) : null;
            set => __pbn__section = new global::ProtoBuf.DiscriminatedUnionObject(3, value);
        }
        public bool ShouldSerializePath() => __pbn__section.Is(3);
        public void ResetPath() => global::ProtoBuf.DiscriminatedUnionObject.Reset(ref __pbn__section, 3);

    }

    /// <summary>
    /// Carries only an int count, stored as its own field. Nothing here derives it from the length
    /// of any list.
    /// </summary>
    [global::ProtoBuf.ProtoContract()]
    public class PieceTableHeader : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
          => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        [global::ProtoBuf.ProtoMember(1, Name = @"count")]
        public int Count { get; set; }

    }

    /// <summary>
    /// GroupId and ParentGroupId are plain ints, and a missing field reads as 0. This class
    /// resolves no link between them, or to OriginalPieceHeaderSection.GroupId.
    /// </summary>
    [global::ProtoBuf.ProtoContract()]
    public class Group : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
          => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        [global::ProtoBuf.ProtoMember(1, Name = @"group_id")]
        public int GroupId { get; set; }

        [global::ProtoBuf.ProtoMember(2, Name = @"parent_group_id")]
        public int ParentGroupId { get; set; }

        [global::ProtoBuf.ProtoMember(3, Name = @"name"), global::System.ComponentModel.DefaultValue("")]
        public string Name { get; set; } = "";

        [global::ProtoBuf.ProtoMember(4, Name = @"rotation_angle")]
        public double RotationAngle { get; set; }

        /// <summary>
        /// Named Lock here but Locked on OriginalPieceHeaderSection. Their schema names also
        /// differ, lock versus locked.
        /// </summary>
        [global::ProtoBuf.ProtoMember(5, Name = @"lock")]
        public bool Lock { get; set; }

        [global::ProtoBuf.ProtoMember(6, Name = @"visible")]
        public bool Visible { get; set; }

        [global::ProtoBuf.ProtoMember(7, Name = @"asset")]
        public bool Asset { get; set; }

    }

}

#pragma warning restore CS1591, CS0612, CS3021, IDE1006
