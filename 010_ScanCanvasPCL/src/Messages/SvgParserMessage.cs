/*
 * Defines the notifications for SVG parsing problems: XML error, tag warning, tag error and no
 * elements. Each subclass only picks its id, from 800 to 803. The shared base passes 0 as the
 * payload and Normal as the type, so a message tells which kind of problem occurred but not where.
 */
namespace ScanCanvas.Messages
{
    /// <summary>
    /// <see cref="ScanCanvas.IO.SVGParser"/>からPostされるメッセージの抽象クラス
    /// </summary>
    public class SvgParserMessage_Base
        : SCMessageNotify
    {
        protected SvgParserMessage_Base(int id)
            : base(id, 0, MessageType.Normal)
        {
        }
    }

    /// <summary>
    /// XMLでエラーが発生した。
    /// </summary>
    public class SvgParserMessage_XmlError
        : SvgParserMessage_Base
    {
        public SvgParserMessage_XmlError()
            : base(SvgParserMessage.XML_ERROR)
        {
        }
    }

    /// <summary>
    /// タグで警告が発生した。
    /// </summary>
    public class SvgParserMessage_TagWarn
        : SvgParserMessage_Base
    {
        public SvgParserMessage_TagWarn()
            : base(SvgParserMessage.TAG_WARN)
        {
        }
    }

    /// <summary>
    /// タグでエラーが発生した。
    /// </summary>
    public class SvgParserMessage_TagError
        : SvgParserMessage_Base
    {
        public SvgParserMessage_TagError()
            : base(SvgParserMessage.TAG_ERROR)
        {
        }
    }

    /// <summary>
    /// 要素が0個だった
    /// </summary>
    public class SvgParserMessage_NoElement
        : SvgParserMessage_Base
    {
        public SvgParserMessage_NoElement()
            : base(SvgParserMessage.NO_ELEMENT)
        {
        }
    }

}
