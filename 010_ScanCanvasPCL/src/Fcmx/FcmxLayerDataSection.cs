/*
 * Writes one layer with its name, id, visibility, lock and piece table, and reads such a record
 * back by creating a layer and then filling it.
 */
using ScanCanvas.Fcm;

namespace ScanCanvas.Fcmx
{
    public class FcmxLayerDataSection
    {
        public static Fcmxcore.LayerDataSection ToXml(IManager manager, ILayer layer)
        {
            return new Fcmxcore.LayerDataSection()
            {
                Name = layer.Name,
                LayerId = layer.Id,
                Visible = layer.Visible,
                Locked = layer.Locked,
                PieceTable = FcmxPieceTable.ToXml(manager, layer)
            };
        }

        public static void FromXml(IManager manager, FcmxFile fcmxFile, Fcmxcore.LayerDataSection layerData)
        {
            string name = layerData.Name;
            int id = layerData.LayerId;
            bool visible = layerData.Visible;
            bool locked = layerData.Locked;

            ILayer layer = manager.LayerManager.Create(name);
            // Replaces the id that Create assigned with the saved one, so the stored
            // SelectedLayerId can match it.
            layer.ForceSetId(id);
            // This layer becomes the selected one before its piece table is read, and it stays
            // selected until the next layer record is read.
            manager.LayerManager.Selected = layer;
            layer.Visible = visible;
            layer.Locked = locked;
            FcmxPieceTable.FromXml(manager, fcmxFile, layerData.PieceTable);
        }

        /// <summary>
        /// The Fcm input has no layer record here, so its piece table is handed straight to
        /// FcmxPieceTable without creating a layer.
        /// </summary>
        public static void FromFcm(IManager manager, FcmxFile fcmxFile, FcmPieceTable pieceTable, bool isRollFeeder)
        {
            FcmxPieceTable.FromFcm(manager, fcmxFile, pieceTable, isRollFeeder);
        }
    }
}
