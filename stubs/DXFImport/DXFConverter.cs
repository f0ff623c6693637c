// Stands in for the outside DXFImport library (DXF reader): reads DXF text (group code/value line pairs)
// into the entities of its ENTITIES section, INSERTs joined to their BLOCKS.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace DXFImport
{
    public class DXFConverter
    {
        private readonly List<int> codes = new List<int>();
        private readonly List<string> values = new List<string>();
        private readonly Dictionary<string, DXFBlock> blocks = new Dictionary<string, DXFBlock>();
        private readonly List<DXFInsert> inserts = new List<DXFInsert>();
        private int pos;

        public List<DXFEntity> Entities = new List<DXFEntity>();

        private int Code => codes[pos];
        private string Value => values[pos];
        private bool IsEnd => pos >= codes.Count;

        /// <exception cref="FormatException">the text is no DXF.</exception>
        public static DXFConverter Load(string dxf)
        {
            var converter = new DXFConverter();
            string[] lines = dxf.Replace("\r\n", "\n").Replace('\r', '\n').Split('\n');
            for (int i = 0; i + 1 < lines.Length; i += 2)
            {
                converter.codes.Add(int.Parse(lines[i].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture));
                converter.values.Add(lines[i + 1].Trim());
            }
            converter.Read();
            return converter;
        }

        private void Read()
        {
            while (!IsEnd)
            {
                if (Code == 0 && Value == "SECTION" && pos + 1 < codes.Count)
                {
                    pos++;
                    string name = Value;
                    pos++;
                    if (name == "ENTITIES") { ReadEntities(Entities, "ENDSEC"); }
                    else if (name == "BLOCKS") { ReadBlocks(); }
                }
                else
                {
                    pos++;
                }
            }
            foreach (DXFInsert insert in inserts)
            {
                blocks.TryGetValue(insert.BlockName, out insert.Block);
            }
        }

        private void ReadBlocks()
        {
            while (!IsEnd && !(Code == 0 && Value == "ENDSEC"))
            {
                if (Code == 0 && Value == "BLOCK")
                {
                    pos++;
                    var block = new DXFBlock();
                    ReadProperties(block);
                    ReadEntities(block.Entities, "ENDBLK");
                    blocks[block.Name] = block;
                }
                else
                {
                    pos++;
                }
            }
        }

        private void ReadEntities(List<DXFEntity> list, string end)
        {
            DXFPolyline polyline = null;
            while (!IsEnd && !(Code == 0 && (Value == end || Value == "ENDSEC")))
            {
                DXFEntity entity = CreateEntity(Value);
                pos++;
                ReadProperties(entity);
                var vertex = entity as DXFVertex;
                if (vertex != null)
                {
                    // spline frame control points are not on the line
                    if (polyline != null && (vertex.Flags & 16) == 0) { polyline.Vertexes.Add(vertex); }
                    continue;
                }
                polyline = entity is DXFLWPolyline ? null : entity as DXFPolyline;
                if (entity is DXFInsert) { inserts.Add(entity as DXFInsert); }
                if (entity != null) { list.Add(entity); }
            }
        }

        private void ReadProperties(DXFEntity entity)
        {
            while (!IsEnd && Code != 0)
            {
                entity?.ReadProperty(Code, Value);
                pos++;
            }
        }

        private static DXFEntity CreateEntity(string name)
        {
            switch (name)
            {
                case "LINE": return new DXFLine();
                case "CIRCLE": return new DXFCircle();
                case "ARC": return new DXFArc();
                case "ELLIPSE": return new DXFEllipse();
                case "POLYLINE": return new DXFPolyline();
                case "LWPOLYLINE": return new DXFLWPolyline();
                case "VERTEX": return new DXFVertex();
                case "SPLINE": return new DXFSpline();
                case "INSERT": return new DXFInsert();
                default: return null;
            }
        }
    }
}
