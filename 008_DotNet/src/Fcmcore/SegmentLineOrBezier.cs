/*
 * Protobuf-net message types for one path segment. SegmentLine holds only an end point, and
 * SegmentBezier holds two control points and an end point, all as integers. SegmentLineOrBezier
 * holds at most one of the two in a shared discriminated-union field. Setting either property
 * replaces whatever the union held, and the ShouldSerialize methods let the serializer write only
 * the member that is currently set.
 */
using ProtoBuf;

namespace Fcmcore
{
    [ProtoContract()]
    public class SegmentLine : IExtensible
    {
        /// <summary>
        /// Keeps fields the reader did not recognise, so they survive a read and write round trip;
        /// GetExtensionObject hands this slot to protobuf-net.
        /// </summary>
        private IExtension __pbn__extensionData;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        }

        [ProtoMember(1, Name = "end_x")]
        public int EndX { get; set; }

        [ProtoMember(2, Name = "end_y")]
        public int EndY { get; set; }
    }

    [ProtoContract()]
    public class SegmentBezier : IExtensible
    {
        private IExtension __pbn__extensionData;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        }

        [ProtoMember(1, Name = "control1_x")]
        public int Control1X { get; set; }

        [ProtoMember(2, Name = "control1_y")]
        public int Control1Y { get; set; }

        [ProtoMember(3, Name = "control2_x")]
        public int Control2X { get; set; }

        [ProtoMember(4, Name = "control2_y")]
        public int Control2Y { get; set; }

        [ProtoMember(5, Name = "end_x")]
        public int EndX { get; set; }

        [ProtoMember(6, Name = "end_y")]
        public int EndY { get; set; }
    }

    [ProtoContract()]
    public class SegmentLineOrBezier : IExtensible
    {
        private IExtension __pbn__extensionData;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        }

        [ProtoMember(1, Name = "line")]
        public SegmentLine Line
        {
            // Returns null unless the union's discriminator is 1, so after Bezier is set this
            // reads null even though the union is not empty.
            get { return __pbn__segment.Is(1) ? (SegmentLine)__pbn__segment.Object : null; }
            set { __pbn__segment = new global::ProtoBuf.DiscriminatedUnionObject(1, value); }
        }
        public bool ShouldSerializeLine() => __pbn__segment.Is(1);
        /// <summary>
        /// Reset clears the union only when its discriminator is 1; if Bezier is the current
        /// member, it stays untouched.
        /// </summary>
        public void ResetLine() => global::ProtoBuf.DiscriminatedUnionObject.Reset(ref __pbn__segment, 1);

        [ProtoMember(2, Name = "bezier")]
        public SegmentBezier Bezier
        {
            get { return __pbn__segment.Is(2) ? (SegmentBezier)__pbn__segment.Object : null; }
            set { __pbn__segment = new global::ProtoBuf.DiscriminatedUnionObject(2, value); }
        }
        public bool ShouldSerializeBezier() => __pbn__segment.Is(2);
        public void ResetBezier() => global::ProtoBuf.DiscriminatedUnionObject.Reset(ref __pbn__segment, 2);
        /// <summary>
        /// Single storage for both Line and Bezier, with field number 1 or 2 as the discriminator,
        /// so assigning one always drops the other.
        /// </summary>
        private global::ProtoBuf.DiscriminatedUnionObject __pbn__segment;
    }
}
