/*
 * Declares the protobuf-net contract that deserializes .fcm data into a tree. The tree holds a
 * file header, a cut data header and a piece table whose pieces hold paths, and each path carries
 * either a line segment or a rhinestone segment. Only the ProtoMember numbers decide which wire
 * field fills which property, so C# names may differ from the schema names given in Name. Every
 * class implements IExtensible, so fields with no matching member are kept in extension data
 * instead of being dropped. A few get-only helpers derive bools from stored fields and are not
 * serialized.
 */
using ProtoBuf;
using System.Collections.Generic;

namespace Fcmcore
{
    /// <summary>
    /// read side of the .fcm data: the same fields as SaveFcmData, with the names the readers use
    /// </summary>
    [ProtoContract()]
    public class LoadFcmData : IExtensible
    {
        /// <summary>
        /// Holds fields read from the data that match no ProtoMember number here, so they survive a
        /// read and are written back if this object is serialized again.
        /// </summary>
        private IExtension __pbn__extensionData;

        /// <summary>
        /// protobuf-net calls this explicit implementation to reach that storage; with
        /// createIfMissing false it returns nothing if no unknown field was ever stored.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        }

        /// <summary>
        /// Field 1 of the root. It stays null after reading data that has no file header, so
        /// callers must check it before use.
        /// </summary>
        [ProtoMember(1, Name = "file_header")]
        public LoadFcmData.FileHeaderSection FileHeader { get; set; }

        /// <summary>
        /// Field 2; like FileHeader, it stays null when absent.
        /// </summary>
        [ProtoMember(2, Name = "cut_data_header")]
        public LoadFcmData.CutDataHeaderSection CutDataHeader { get; set; }

        /// <summary>
        /// Field 3, which holds the piece list; it also stays null when absent.
        /// </summary>
        [ProtoMember(3, Name = "piece_table_header")]
        public LoadFcmData.PieceTableHeaderSection PieceTableHeader { get; set; }

        [ProtoContract()]
        public class FileHeaderSection : IExtensible
        {
            private IExtension __pbn__extensionData;

            IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            {
                return Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
            }

            /// <summary>
            /// DefaultValue("") matches the initializer, so an absent field reads as an empty
            /// string rather than null, and an empty string is not written when serializing.
            /// </summary>
            [ProtoMember(1, Name = "format_identifier")]
            [System.ComponentModel.DefaultValue("")]
            public string FormatIdentifier { get; set; } = "";

            /// <summary>
            /// Thumbnail dimensions are signed ints and read as 0 when absent; reading does not
            /// check them against ThumbnailBytes.Length.
            /// </summary>
            [ProtoMember(2, Name = "thumbnail_block_size_width")]
            public int ThumbnailBlockSizeWidth { get; set; }

            [ProtoMember(3, Name = "thumbnail_block_size_height")]
            public int ThumbnailBlockSizeHeight { get; set; }

            /// <summary>
            /// Raw bytes; the property is null, not an empty array, when the field is absent.
            /// </summary>
            [ProtoMember(4, Name = "thumbnail_bytes")]
            public byte[] ThumbnailBytes { get; set; }

            [ProtoMember(5, Name = "storage_machine_model_id")]
            [System.ComponentModel.DefaultValue("")]
            public string StorageMachineModelId { get; set; } = "";

            /// <summary>
            /// Unsigned fields read as 0 when absent, the same as an explicit zero, so a stored 0
            /// and a missing value cannot be told apart.
            /// </summary>
            [ProtoMember(6, Name = "save_machine_ver")]
            public uint SaveMachineVer { get; set; }

            [ProtoMember(7, Name = "file_type")]
            public uint FileType { get; set; }

            /// <summary>
            /// Same empty-string default as FormatIdentifier.
            /// </summary>
            [ProtoMember(8, Name = "file_version")]
            [System.ComponentModel.DefaultValue("")]
            public string FileVersion { get; set; } = "";

            [ProtoMember(9, Name = "content_id")]
            public uint ContentId { get; set; }

            /// <summary>
            /// Name and credit fields are raw bytes; this contract applies no text encoding, so
            /// they must be decoded before display.
            /// </summary>
            [ProtoMember(10, Name = "short_name")]
            public byte[] ShortName { get; set; }

            [ProtoMember(11, Name = "long_name")]
            public byte[] LongName { get; set; }

            [ProtoMember(12, Name = "auther_name")]
            public byte[] AutherName { get; set; }

            [ProtoMember(13, Name = "copyright")]
            public byte[] Copyright { get; set; }
        }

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

            /// <summary>
            /// AlignMarkNeeded, AlignFlag and AlignMarkCount are separate fields that reading does
            /// not relate. A count of 2 still leaves the mark 3 and 4 coordinates at whatever the
            /// data holds, or 0 if absent.
            /// </summary>
            [ProtoMember(4, Name = "align_mark_needed")]
            public bool AlignMarkNeeded { get; set; }

            [ProtoMember(5, Name = "align_flag")]
            public uint AlignFlag { get; set; }

            [ProtoMember(6, Name = "align_mark_count")]
            public uint AlignMarkCount { get; set; }

            /// <summary>
            /// Coordinates are signed int32 without a ZigZag data format, so each negative value
            /// takes ten bytes on the wire but reads back unchanged.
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

            /// <summary>
            /// Unsigned width; the seam allowance bools on pieces and paths are separate fields
            /// read independently of it.
            /// </summary>
            [ProtoMember(15, Name = "seam_allowance_width")]
            public uint SeamAllowanceWidth { get; set; }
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
            /// Kept as stored rather than derived, so it can differ from PieceHeaderSections.Count
            /// after reading.
            /// </summary>
            [ProtoMember(1, Name = "total_number_of_piece_types")]
            public uint TotalNumberOfPieceTypes { get; set; }

            /// <summary>
            /// The list is get-only and created empty. protobuf-net appends each occurrence of
            /// field 2 to it in read order, so merging into an object that already has pieces adds
            /// to them rather than replacing them.
            /// </summary>
            [ProtoMember(2, Name = "piece_header_section")]
            public List<LoadFcmData.PieceTableHeaderSection.PieceHeaderSection> PieceHeaderSections { get; } = new List<LoadFcmData.PieceTableHeaderSection.PieceHeaderSection>();

            [ProtoContract()]
            public class PieceHeaderSection : IExtensible
            {
                private IExtension __pbn__extensionData;

                IExtension IExtensible.GetExtensionObject(bool createIfMissing)
                {
                    return Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
                }

                /// <summary>
                /// The C# name differs from the schema name width; only the number 1 matters when
                /// reading.
                /// </summary>
                [ProtoMember(1, Name = "width")]
                public int PieceWidthBeforeAffineTransformation { get; set; }

                [ProtoMember(2, Name = "height")]
                public int PieceHeightBeforeAffineTransformation { get; set; }

                /// <summary>
                /// Matrix entries occupy fields 3 to 8 in the order a11, a21, a12, a22, a13, a23,
                /// which is not row order, so match them by name. Absent floats read as 0, so a
                /// piece without these fields gets an all-zero matrix, not the identity.
                /// </summary>
                [ProtoMember(3, Name = "a11")]
                public float AffineTransformationMatrixA11 { get; set; }

                [ProtoMember(4, Name = "a21")]
                public float AffineTransformationMatrixA21 { get; set; }

                [ProtoMember(5, Name = "a12")]
                public float AffineTransformationMatrixA12 { get; set; }

                [ProtoMember(6, Name = "a22")]
                public float AffineTransformationMatrixA22 { get; set; }

                [ProtoMember(7, Name = "a13")]
                public float AffineTransformationMatrixA13 { get; set; }

                [ProtoMember(8, Name = "a23")]
                public float AffineTransformationMatrixA23 { get; set; }

                /// <summary>
                /// No property uses numbers 9 or 10, so such fields in the data are kept in the
                /// extension storage.
                /// </summary>
                [ProtoMember(11, Name = "path_header_section")]
                public List<LoadFcmData.PieceTableHeaderSection.PieceHeaderSection.PathHeaderSection> PathHeaderSections { get; } = new List<LoadFcmData.PieceTableHeaderSection.PieceHeaderSection.PathHeaderSection>();

                [ProtoMember(12, Name = "expansion_limit_value")]
                public int ExpansionLimitValue { get; set; }

                [ProtoMember(13, Name = "reduction_limit_value")]
                public int ReductionLimitValue { get; set; }

                /// <summary>
                /// These bools read as false when absent, so a prohibition that is not stored, such
                /// as ProhibitionOfEdit, reads as allowed.
                /// </summary>
                [ProtoMember(14, Name = "license_design")]
                public bool LicenseDesign { get; set; }

                [ProtoMember(15, Name = "seam_allowance")]
                public bool SeamAllowance { get; set; }

                [ProtoMember(16, Name = "prohibition_of_seam_allowance_setting")]
                public bool ProhibitionOfSeamAllowanceSetting { get; set; }

                [ProtoMember(17, Name = "no_aspect_ratio_change_prohibited")]
                public bool NoAspectRatioChangeProhibited { get; set; }

                [ProtoMember(18, Name = "judge_by_using_perfect_mask_at_auto_layout")]
                public bool JudgeByUsingPerfectMaskAtAutoLayout { get; set; }

                [ProtoMember(19, Name = "test_pattern")]
                public bool TestPattern { get; set; }

                [ProtoMember(20, Name = "prohibition_of_edit")]
                public bool ProhibitionOfEdit { get; set; }

                [ProtoMember(21, Name = "prohibition_of_tool")]
                public bool ProhibitionOfTool { get; set; }

                /// <summary>
                /// LabelInfo is a single unsigned field; PieceLabels is the separate repeated field
                /// 23, appended in read order.
                /// </summary>
                [ProtoMember(22, Name = "label_info")]
                public uint LabelInfo { get; set; }

                [ProtoMember(23, Name = "piece_labels")]
                public List<uint> PieceLabels { get; } = new List<uint>();

                /// <summary>
                /// Declares fields 3 to 14; fields 1 and 2 have no property, so data that carries
                /// them keeps them in the extension storage.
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
                    /// Wire values are the integers shown, and the ProtoEnum names affect only
                    /// schema output. None (0) is also the value when cut_draw_type is absent.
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
                    /// The schema name is is_open, so true follows that field;
                    /// LineSegmentSection.Closed is a separate field read independently.
                    /// </summary>
                    [ProtoMember(3, Name = "is_open")]
                    public bool OpenOrClosePath { get; set; }

                    /// <summary>
                    /// PathToCut and PathToDraw compare this value; None, Emboss, Foil and
                    /// Perforating make both of them false.
                    /// </summary>
                    [ProtoMember(4, Name = "cut_draw_type")]
                    public LoadFcmData.PieceTableHeaderSection.PieceHeaderSection.PathHeaderSection.CutDrawType cut_draw_type { get; set; }

                    [ProtoMember(5, Name = "paint_the_face_when_drawing")]
                    public bool PaintTheFaceWhenDrawing { get; set; }

                    /// <summary>
                    /// The C# name differs from the schema name need_adjust_position; only field
                    /// number 6 ties them together.
                    /// </summary>
                    [ProtoMember(6, Name = "need_adjust_position")]
                    public bool CorrectionByScannerCorrectionValue { get; set; }

                    [ProtoContract()]
                    public class LineSegmentSection : IExtensible
                    {
                        private IExtension __pbn__extensionData;

                        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
                        {
                            return Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
                        }

                        /// <summary>
                        /// One outline entry: a control code choosing line or Bezier, plus its
                        /// SegmentLineOrBezier items.
                        /// </summary>
                        [ProtoContract()]
                        public class Outline : IExtensible
                        {
                            private IExtension __pbn__extensionData;

                            IExtension IExtensible.GetExtensionObject(bool createIfMissing)
                            {
                                return Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
                            }

                            [ProtoContract()]
                            public enum LineType
                            {
                                [global::ProtoBuf.ProtoEnum(Name = @"LINE")]
                                Line = 0,
                                [global::ProtoBuf.ProtoEnum(Name = @"BEZIER")]
                                Bezier = 1,
                            }

                            /// <summary>
                            /// Line is 0, so an outline whose code is absent reads as Line and
                            /// IsLine is true.
                            /// </summary>
                            [ProtoMember(1, Name = "outline_control_code")]
                            public LoadFcmData.PieceTableHeaderSection.PieceHeaderSection.PathHeaderSection.LineSegmentSection.Outline.LineType OutlineControlCode { get; set; }

                            /// <summary>
                            /// Repeated field 2; the list is get-only, so items are appended to it
                            /// on read.
                            /// </summary>
                            [ProtoMember(2, Name = "line_or_bezier")]
                            public List<SegmentLineOrBezier> LineOrBeziers { get; } = new List<SegmentLineOrBezier>();

                            /// <summary>
                            /// Computed from OutlineControlCode and not serialized. Exactly one of
                            /// IsLine and IsBezier is true for the two defined values, and both are
                            /// false for any other integer.
                            /// </summary>
                            public bool IsLine => OutlineControlCode == LineType.Line;

                            public bool IsBezier => OutlineControlCode == LineType.Bezier;
                        }

                        /// <summary>
                        /// Closed reads as false and the signed start coordinates read as 0 when
                        /// absent.
                        /// </summary>
                        [ProtoMember(1, Name = "closed")]
                        public bool Closed { get; set; }

                        [ProtoMember(2, Name = "start_point_coordinates_x")]
                        public int StartPointCoordinatesX { get; set; }

                        [ProtoMember(3, Name = "start_point_coordinates_y")]
                        public int StartPointCoordinatesY { get; set; }

                        /// <summary>
                        /// Repeated field 4, filled in read order; an empty list after reading
                        /// means the data held no outline entries.
                        /// </summary>
                        [ProtoMember(4, Name = "outline_list")]
                        public List<LoadFcmData.PieceTableHeaderSection.PieceHeaderSection.PathHeaderSection.LineSegmentSection.Outline> OutlineLists { get; } = new List<LoadFcmData.PieceTableHeaderSection.PieceHeaderSection.PathHeaderSection.LineSegmentSection.Outline>();
                    }

                    /// <summary>
                    /// A single Radius field beside a list of points, plus attribute and count
                    /// fields.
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

                        [ProtoMember(2, Name = "point")]
                        public List<LoadFcmData.PieceTableHeaderSection.PieceHeaderSection.PathHeaderSection.RhineStoneSegmentSection.Point> Points { get; } = new List<LoadFcmData.PieceTableHeaderSection.PieceHeaderSection.PathHeaderSection.RhineStoneSegmentSection.Point>();

                        [ProtoMember(3, Name = "attribute")]
                        public uint Attribute { get; set; }

                        /// <summary>
                        /// Stored separately from Points.Count; reading does not compare the two.
                        /// </summary>
                        [ProtoMember(4, Name = "count")]
                        public uint Count { get; set; }
                    }

                    /// <summary>
                    /// Fields 7 and 8 form one union stored in __pbn__segment_section; this getter
                    /// returns the object only while the union holds tag 7 and returns null
                    /// otherwise.
                    /// </summary>
                    [ProtoMember(7, Name = "line_segment")]
                    public LoadFcmData.PieceTableHeaderSection.PieceHeaderSection.PathHeaderSection.LineSegmentSection LineSegment
                    {
                        get { return __pbn__segment_section.Is(7) ? (LoadFcmData.PieceTableHeaderSection.PieceHeaderSection.PathHeaderSection.LineSegmentSection)__pbn__segment_section.Object : null; }
                        // Setting replaces whatever the union held, including a rhinestone
                        // segment, so reading data that contains both 7 and 8 keeps only the one
                        // that came last.
                        set { __pbn__segment_section = new global::ProtoBuf.DiscriminatedUnionObject(7, value); }
                    }
                    /// <summary>
                    /// protobuf-net calls this to decide whether to write field 7, so only the
                    /// active union member is serialized.
                    /// </summary>
                    public bool ShouldSerializeLineSegment() => __pbn__segment_section.Is(7);

                    [ProtoMember(8, Name = "rhinestone_segment")]
                    public LoadFcmData.PieceTableHeaderSection.PieceHeaderSection.PathHeaderSection.RhineStoneSegmentSection RhinestoneSegment
                    {
                        get { return __pbn__segment_section.Is(8) ? (LoadFcmData.PieceTableHeaderSection.PieceHeaderSection.PathHeaderSection.RhineStoneSegmentSection)__pbn__segment_section.Object : null; }
                        // Same replace-on-set rule with tag 8: after LineSegment = x and then
                        // RhinestoneSegment = y, LineSegment reads null.
                        set { __pbn__segment_section = new global::ProtoBuf.DiscriminatedUnionObject(8, value); }
                    }
                    public bool ShouldSerializeRhinestoneSegment() => __pbn__segment_section.Is(8);
                    /// <summary>
                    /// Starts at tag 0, so both segment getters return null until one is set.
                    /// </summary>
                    private global::ProtoBuf.DiscriminatedUnionObject __pbn__segment_section;

                    /// <summary>
                    /// IsPerforating, IsEmboss and IsFoil are separate from cut_draw_type, and
                    /// reading does not keep them consistent with it; for example, Cut with
                    /// IsEmboss true is accepted.
                    /// </summary>
                    [ProtoMember(9, Name = "is_perforating")]
                    public bool IsPerforating { get; set; }

                    [ProtoMember(10, Name = "is_emboss")]
                    public bool IsEmboss { get; set; }

                    [ProtoMember(11, Name = "is_foil")]
                    public bool IsFoil { get; set; }

                    [ProtoMember(12, Name = "is_only_for_draw")]
                    public bool IsOnlyForDraw { get; set; }

                    [ProtoMember(13, Name = "target_seam_allowance")]
                    public bool TargetSeamAllowance { get; set; }

                    [ProtoMember(14, Name = "add_additional_line_at_draw")]
                    public bool AddAdditionalLineAtDraw { get; set; }

                    /// <summary>
                    /// These getters are not ProtoMembers, so they are never read or written;
                    /// PathToCut is true only for Cut (1).
                    /// </summary>
                    public bool PathToCut => cut_draw_type == CutDrawType.Cut;

                    public bool PathToDraw => cut_draw_type == CutDrawType.Draw;

                    /// <summary>
                    /// True only when the union holds tag 8 with a non-null value.
                    /// </summary>
                    public bool Rhinestone => RhinestoneSegment != null;
                }
            }
        }
    }
}
