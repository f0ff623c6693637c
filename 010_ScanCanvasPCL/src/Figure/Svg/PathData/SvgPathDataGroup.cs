/*
 * Represents a container whose cleanup also collapses its own structure.
 */
namespace ScanCanvas.Figure.Svg.PathData
{
    public class SvgPathDataGroup : SvgPathDataContainer
    {
        public SvgPathDataGroup(ISvgPathData[] items) : base(items) { }

        /// <summary>
        /// 空白を除去する
        /// このグループに位置対象なパスがなければ空の配列を戻す
        /// グループの場合は再帰的に探索する
        /// </summary>
        /// <returns></returns>
        public override ISvgPathData[] RemoveBlank()
        {
            // After the children are cleaned, an empty group disappears and a group with one
            // survivor is replaced by that item alone. A group with more survivors is rebuilt as a
            // new group of the cleaned items.
            ISvgPathData[] datas = base.RemoveBlank();

            switch (datas.Length)
            {
                case 0: return new ISvgPathData[0];
                case 1: return new ISvgPathData[] { datas[0] };
                default: return new ISvgPathData[] { new SvgPathDataGroup(datas) };
            }
        }
    }
}
