/*
 * Declares the protobuf-net message tree for a saved cut file: a root holding a file header, a
 * cut-data header and a piece table, whose pieces each carry a list of path records with their own
 * segment data. Reading and writing follow the tag numbers in the ProtoMember attributes, nesting
 * one message inside another down to points and outlines. Every class implements IExtensible, so
 * fields with tags these classes do not declare are kept per object and can be written back out.
 * Each path record holds two unions, and setting one member of a union discards the other.
 * Repeated children live in get-only lists that callers fill in place.
 */
using ProtoBuf;
using System.Collections.Generic;
using System.ComponentModel;

namespace Fcmcore
{
    /// <summary>
    /// Root message with three section references, each null until assigned; a section missing from
    /// the input stays null after reading, so consumers must check before dereferencing.
    /// </summary>
    [ProtoContract()]
    public class SaveFcmData : IExtensible
    {
        /// <summary>
        /// Holds fields read from input whose tags this class does not declare; it stays null until
        /// Extensible.GetExtensionObject is asked to create it.
        /// </summary>
        private IExtension __pbn__extensionData;

        /// <summary>
        /// Explicit interface implementation, reachable only through an IExtensible reference;
        /// protobuf-net calls it, passing true when it has unknown data to store.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        }

        /// <summary>
        /// The number is the wire identity and Name only names the field in the schema, so renaming
        /// the C# property keeps existing files readable while changing the number does not.
        /// </summary>
        [ProtoMember(1, Name = "file_header")]
        public SaveFcmData.FileHeaderSection FileHeader { get; set; }

        [ProtoMember(2, Name = "cut_data_header")]
        public SaveFcmData.CutDataHeaderSection CutDataHeader { get; set; }

        [ProtoMember(3, Name = "piece_table_header")]
        public SaveFcmData.PieceTableHeaderSection PieceTableHeader { get; set; }

        [ProtoContract()]
        public class FileHeaderSection : IExtensible
        {
            private IExtension __pbn__extensionData;

            IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            {
                return Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
            }

            /// <summary>
            /// The initializer and DefaultValue("") agree, so a new object never holds null here
            /// and an absent field reads back as the empty string.
            /// </summary>
            [ProtoMember(1, Name = "format_identifier")]
            [System.ComponentModel.DefaultValue("")]
            public string FormatIdentifier { get; set; } = "";

            [ProtoMember(2, Name = "thumbnail_block_size_width")]
            public int ThumbnailBlockSizeWidth { get; set; }

            [ProtoMember(3, Name = "thumbnail_block_size_height")]
            public int ThumbnailBlockSizeHeight { get; set; }

            /// <summary>
            /// Null until assigned, unlike the string fields, which start as the empty string.
            /// </summary>
            [ProtoMember(4, Name = "thumbnail_bytes")]
            public byte[] ThumbnailBytes { get; set; }

            [ProtoMember(5, Name = "storage_machine_model_id")]
            [System.ComponentModel.DefaultValue("")]
            public string StorageMachineModelId { get; set; } = "";

            [ProtoMember(6, Name = "save_machine_ver")]
            public uint SaveMachineVer { get; set; }

            [ProtoMember(7, Name = "file_type")]
            public uint FileType { get; set; }
        }

        /// <summary>
        /// Cutting-area dimensions and alignment settings for the whole job.
        /// </summary>
        [ProtoContract()]
        public class CutDataHeaderSection : IExtensible
        {
            private IExtension __pbn__extensionData;

            IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            {
                return Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
            }

            [ProtoMember(1, Name = "cutting_mat_id")]
            public uint CuttingMatId { get; set; }

            [ProtoMember(2, Name = "cut_area_width")]
            public uint CutAreaWidth { get; set; }

            [ProtoMember(3, Name = "cut_area_height")]
            public uint CutAreaHeight { get; set; }

            [ProtoMember(4, Name = "align_mark_needed")]
            public bool AlignMarkNeeded { get; set; }

            [ProtoMember(5, Name = "align_flag")]
            public uint AlignFlag { get; set; }

            /// <summary>
            /// Stored independently of the four coordinate pairs below; nothing in this class keeps
            /// the count consistent with how many pairs are filled.
            /// </summary>
            [ProtoMember(6, Name = "align_mark_count")]
            public uint AlignMarkCount { get; set; }

            /// <summary>
            /// The four alignment marks are fixed fields, tags 7 to 14, rather than a repeated
            /// list, and they are signed, so negative coordinates can be stored.
            /// </summary>
            [ProtoMember(7, Name = "align_mark1_x")]
            public int AlignMark1X { get; set; }

            [ProtoMember(8, Name = "align_mark1_y")]
            public int AlignMark1Y { get; set; }

            [ProtoMember(9, Name = "align_mark2_x")]
            public int AlignMark2X { get; set; }

            [ProtoMember(10, Name = "align_mark2_y")]
            public int AlignMark2Y { get; set; }

            [ProtoMember(11, Name = "align_mark3_x")]
            public int AlignMark3X { get; set; }

            [ProtoMember(12, Name = "align_mark3_y")]
            public int AlignMark3Y { get; set; }

            [ProtoMember(13, Name = "align_mark4_x")]
            public int AlignMark4X { get; set; }

            [ProtoMember(14, Name = "align_mark4_y")]
            public int AlignMark4Y { get; set; }
        }

        [ProtoContract()]
        public class PieceTableHeaderSection : IExtensible
        {
            private IExtension __pbn__extensionData;

            IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            {
                return Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
            }

            /// <summary>
            /// Set by the caller; it is not derived from PieceHeaderSections.Count, so both must be
            /// kept in step by hand.
            /// </summary>
            [ProtoMember(1, Name = "total_number_of_piece_types")]
            public uint TotalNumberOfPieceTypes { get; set; }

            /// <summary>
            /// Get-only: deserialization adds entries to this existing list and callers use Add
            /// rather than assigning a new list, so the stored order of pieces is kept.
            /// </summary>
            [ProtoMember(2, Name = "piece_header_section")]
            public List<SaveFcmData.PieceTableHeaderSection.PieceHeaderSection> PieceHeaderSections { get; } = new List<SaveFcmData.PieceTableHeaderSection.PieceHeaderSection>();

            /// <summary>
            /// One piece: its size, six float values written as tags 3 to 8, and its paths.
            /// </summary>
            [ProtoContract()]
            public class PieceHeaderSection : IExtensible
            {
                private IExtension __pbn__extensionData;

                IExtension IExtensible.GetExtensionObject(bool createIfMissing)
                {
                    return Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
                }

                [ProtoMember(1, Name = "width")]
                public int Width { get; set; }

                [ProtoMember(2, Name = "height")]
                public int Height { get; set; }

                [ProtoMember(3, Name = "a11")]
                public float A11 { get; set; }

                [ProtoMember(4, Name = "a21")]
                public float A21 { get; set; }

                [ProtoMember(5, Name = "a12")]
                public float A12 { get; set; }

                [ProtoMember(6, Name = "a22")]
                public float A22 { get; set; }

                [ProtoMember(7, Name = "a13")]
                public float A13 { get; set; }

                [ProtoMember(8, Name = "a23")]
                public float A23 { get; set; }

                /// <summary>
                /// Like the piece count above, this is not computed from PathHeaderSections.Count;
                /// a writer sets both.
                /// </summary>
                [ProtoMember(9, Name = "path_count")]
                public uint PathCount { get; set; }

                [ProtoMember(10, Name = "is_roll_feeder")]
                public bool IsRollFeeder { get; set; }

                /// <summary>
                /// Repeated tag 11; filled in place like the piece list, preserving path order.
                /// </summary>
                [ProtoMember(11, Name = "path_header_section")]
                public List<SaveFcmData.PieceTableHeaderSection.PieceHeaderSection.PathHeaderSection> PathHeaderSections { get; } = new List<SaveFcmData.PieceTableHeaderSection.PieceHeaderSection.PathHeaderSection>();

                /// <summary>
                /// One path: which union member describes it (line or rhinestone), how it is
                /// processed, and the matching segment data in a second union.
                /// </summary>
                [ProtoContract()]
                public class PathHeaderSection : IExtensible
                {
                    private IExtension __pbn__extensionData;

                    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
                    {
                        return Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
                    }

                    /// <summary>
                    /// None is 0, the value a missing cut_draw_type field reads back as.
                    /// </summary>
                    [ProtoContract()]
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
                    }

                    /// <summary>
                    /// Two counts only; the segment data they describe lives in LineSegment, not
                    /// here.
                    /// </summary>
                    [ProtoContract()]
                    public class Line : IExtensible
                    {
                        private IExtension __pbn__extensionData;

                        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
                        {
                            return Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
                        }

                        [ProtoMember(1, Name = "line_count")]
                        public uint LineCount { get; set; }

                        [ProtoMember(2, Name = "point_count")]
                        public uint PointCount { get; set; }
                    }

                    /// <summary>
                    /// Point count for a rhinestone path; the points themselves go in
                    /// RhinestoneSegment.
                    /// </summary>
                    [ProtoContract()]
                    public class Rhinestone : IExtensible
                    {
                        private IExtension __pbn__extensionData;

                        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
                        {
                            return Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
                        }

                        [ProtoMember(1, Name = "point_count")]
                        public uint PointCount { get; set; }
                    }

                    /// <summary>
                    /// line and rhinestone share __pbn__LineType, with discriminators 1 and 2 equal
                    /// to their tags; the getter yields null unless this member is the active one.
                    /// For example, after setting line and then rhinestone, line returns null.
                    /// </summary>
                    [ProtoMember(1)]
                    public SaveFcmData.PieceTableHeaderSection.PieceHeaderSection.PathHeaderSection.Line line
                    {
                        get { return __pbn__LineType.Is(1) ? (SaveFcmData.PieceTableHeaderSection.PieceHeaderSection.PathHeaderSection.Line)__pbn__LineType.Object : null; }
                        // Assignment replaces the whole union, so whatever rhinestone held is
                        // dropped.
                        set { __pbn__LineType = new global::ProtoBuf.DiscriminatedUnionObject(1, value); }
                    }
                    /// <summary>
                    /// protobuf-net checks this ShouldSerialize method, so only the active member
                    /// of the union is written.
                    /// </summary>
                    public bool ShouldSerializeline() => __pbn__LineType.Is(1);
                    /// <summary>
                    /// Clears the union only while discriminator 1 is active; if rhinestone is set,
                    /// it stays untouched.
                    /// </summary>
                    public void Resetline() => global::ProtoBuf.DiscriminatedUnionObject.Reset(ref __pbn__LineType, 1);
                    /// <summary>
                    /// A default instance has discriminator 0, so a new path has neither line nor
                    /// rhinestone set.
                    /// </summary>
                    private global::ProtoBuf.DiscriminatedUnionObject __pbn__LineType;

                    [ProtoMember(2)]
                    public SaveFcmData.PieceTableHeaderSection.PieceHeaderSection.PathHeaderSection.Rhinestone rhinestone
                    {
                        get { return __pbn__LineType.Is(2) ? (SaveFcmData.PieceTableHeaderSection.PieceHeaderSection.PathHeaderSection.Rhinestone)__pbn__LineType.Object : null; }
                        set { __pbn__LineType = new global::ProtoBuf.DiscriminatedUnionObject(2, value); }
                    }
                    public bool ShouldSerializerhinestone() => __pbn__LineType.Is(2);
                    public void Resetrhinestone() => global::ProtoBuf.DiscriminatedUnionObject.Reset(ref __pbn__LineType, 2);

                    [ProtoMember(3, Name = "is_open")]
                    public bool IsOpen { get; set; }

                    /// <summary>
                    /// Declared without a Name, so the schema name comes from the property name as
                    /// written.
                    /// </summary>
                    [ProtoMember(4)]
                    public SaveFcmData.PieceTableHeaderSection.PieceHeaderSection.PathHeaderSection.CutDrawType cut_draw_type { get; set; }

                    [ProtoMember(5, Name = "paint_the_face_when_drawing")]
                    public bool PaintTheFaceWhenDrawing { get; set; }

                    [ProtoMember(6, Name = "need_adjust_position")]
                    public bool NeedAdjustPosition { get; set; }

                    /// <summary>
                    /// One path's outline geometry: whether it is closed, a start point, then an
                    /// ordered list of outlines.
                    /// </summary>
                    [ProtoContract()]
                    public class LineSegmentSection : IExtensible
                    {
                        private IExtension __pbn__extensionData;

                        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
                        {
                            return Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
                        }

                        [ProtoContract()]
                        public class Outline : IExtensible
                        {
                            private IExtension __pbn__extensionData;

                            IExtension IExtensible.GetExtensionObject(bool createIfMissing)
                            {
                                return Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
                            }

                            /// <summary>
                            /// Line is 0, so an outline whose control code is missing from the
                            /// input reads back as Line.
                            /// </summary>
                            [ProtoContract()]
                            public enum LineType
                            {

                                [global::ProtoBuf.ProtoEnum(Name = @"LINE")]
                                Line = 0,
                                [global::ProtoBuf.ProtoEnum(Name = @"BEZIER")]
                                Bezier = 1,
                            }

                            [ProtoMember(1, Name = "outline_control_code")]
                            public SaveFcmData.PieceTableHeaderSection.PieceHeaderSection.PathHeaderSection.LineSegmentSection.Outline.LineType OutlineControlCode { get; set; }

                            /// <summary>
                            /// Repeated tag 2 inside each outline, filled in place in stored order.
                            /// </summary>
                            [ProtoMember(2, Name = "line_or_bezier")]
                            public List<SegmentLineOrBezier> LineOrBeziers { get; } = new List<SegmentLineOrBezier>();
                        }

                        [ProtoMember(1, Name = "closed")]
                        public bool Closed { get; set; }

                        [ProtoMember(2, Name = "start_point_coordinates_x")]
                        public int StartPointCoordinatesX { get; set; }

                        [ProtoMember(3, Name = "start_point_coordinates_y")]
                        public int StartPointCoordinatesY { get; set; }

                        /// <summary>
                        /// Get-only like the other lists; outlines are appended in the order they
                        /// appear in the input.
                        /// </summary>
                        [ProtoMember(4, Name = "outline_list")]
                        public List<SaveFcmData.PieceTableHeaderSection.PieceHeaderSection.PathHeaderSection.LineSegmentSection.Outline> OutlineLists { get; } = new List<SaveFcmData.PieceTableHeaderSection.PieceHeaderSection.PathHeaderSection.LineSegmentSection.Outline>();
                    }

                    /// <summary>
                    /// One radius applies to every point in this segment's list.
                    /// </summary>
                    [ProtoContract()]
                    public class RhineStoneSegmentSection : IExtensible
                    {
                        private IExtension __pbn__extensionData;

                        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
                        {
                            return Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
                        }

                        [ProtoContract()]
                        public class Point : IExtensible
                        {
                            private IExtension __pbn__extensionData;

                            IExtension IExtensible.GetExtensionObject(bool createIfMissing)
                            {
                                return Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
                            }

                            [ProtoMember(1, Name = "x")]
                            public int X { get; set; }

                            [ProtoMember(2, Name = "y")]
                            public int Y { get; set; }
                        }

                        [ProtoMember(1, Name = "radius")]
                        public uint Radius { get; set; }

                        /// <summary>
                        /// Repeated tag 2; points keep their stored order and are added in place.
                        /// </summary>
                        [ProtoMember(2, Name = "point")]
                        public List<SaveFcmData.PieceTableHeaderSection.PieceHeaderSection.PathHeaderSection.RhineStoneSegmentSection.Point> Points { get; } = new List<SaveFcmData.PieceTableHeaderSection.PieceHeaderSection.PathHeaderSection.RhineStoneSegmentSection.Point>();
                    }

                    /// <summary>
                    /// Second union: LineSegment (discriminator 7) and RhinestoneSegment (8) share
                    /// __pbn__segment_section, independent of the line/rhinestone union, so nothing
                    /// here forces a line path to carry LineSegment.
                    /// </summary>
                    [ProtoMember(7, Name = "line_segment")]
                    public SaveFcmData.PieceTableHeaderSection.PieceHeaderSection.PathHeaderSection.LineSegmentSection LineSegment
                    {
                        get { return __pbn__segment_section.Is(7) ? (SaveFcmData.PieceTableHeaderSection.PieceHeaderSection.PathHeaderSection.LineSegmentSection)__pbn__segment_section.Object : null; }
                        // Setting this replaces any RhinestoneSegment already present.
                        set { __pbn__segment_section = new global::ProtoBuf.DiscriminatedUnionObject(7, value); }
                    }
                    /// <summary>
                    /// Lets protobuf-net write tag 7 only while it is the active segment member.
                    /// </summary>
                    public bool ShouldSerializeLineSegment() => __pbn__segment_section.Is(7);
                    /// <summary>
                    /// No effect unless discriminator 7 is the one currently held.
                    /// </summary>
                    public void ResetLineSegment() => global::ProtoBuf.DiscriminatedUnionObject.Reset(ref __pbn__segment_section, 7);

                    [ProtoMember(8, Name = "rhinestone_segment")]
                    public SaveFcmData.PieceTableHeaderSection.PieceHeaderSection.PathHeaderSection.RhineStoneSegmentSection RhinestoneSegment
                    {
                        get { return __pbn__segment_section.Is(8) ? (SaveFcmData.PieceTableHeaderSection.PieceHeaderSection.PathHeaderSection.RhineStoneSegmentSection)__pbn__segment_section.Object : null; }
                        // Setting this replaces any LineSegment already present.
                        set { __pbn__segment_section = new global::ProtoBuf.DiscriminatedUnionObject(8, value); }
                    }
                    public bool ShouldSerializeRhinestoneSegment() => __pbn__segment_section.Is(8);
                    public void ResetRhinestoneSegment() => global::ProtoBuf.DiscriminatedUnionObject.Reset(ref __pbn__segment_section, 8);
                    /// <summary>
                    /// Backing store for the segment union; a default instance holds neither
                    /// member, so both getters return null.
                    /// </summary>
                    private global::ProtoBuf.DiscriminatedUnionObject __pbn__segment_section;

                    /// <summary>
                    /// These four flags are separate fields from cut_draw_type, and nothing in this
                    /// class keeps them consistent with it.
                    /// </summary>
                    [ProtoMember(9, Name = "is_perforating")]
                    public bool IsPerforating { get; set; }

                    [ProtoMember(10, Name = "is_emboss")]
                    public bool IsEmboss { get; set; }

                    [ProtoMember(11, Name = "is_foil")]
                    public bool IsFoil { get; set; }

                    [ProtoMember(12, Name = "is_only_for_draw")]
                    public bool IsOnlyForDraw { get; set; }

                }
            }

        }

    }
}
