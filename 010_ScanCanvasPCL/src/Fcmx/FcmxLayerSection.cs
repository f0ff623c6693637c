/*
 * Converts a manager's layers to and from the FCMX layer section, and hands each layer's own data
 * to FcmxLayerDataSection. ToXml saves the selected layer id and the layer count, then adds one
 * entry per layer in list order. FromXml loads every saved layer first and only then restores the
 * selection by id. FromFcm turns a whole FCM piece table into layer data with a single call.
 */
using ScanCanvas.Fcm;
using System.Linq;

namespace ScanCanvas.Fcmx
{
    public static class FcmxLayerSection
    {
        public static Fcmxcore.LayerSection ToXml(IManager manager)
        {
            var layerSection = new Fcmxcore.LayerSection()
            {
                SelectedLayerId = manager.LayerManager.Selected.Id,
                TotalNumberOfLayers = manager.LayerManager.Layers.Items.Count,
            };
            layerSection.Layers.AddRange(
                manager.LayerManager.Layers.Items.Select(layer => FcmxLayerDataSection.ToXml(manager, layer)));
            return layerSection;
        }

        public static void FromXml(IManager manager, FcmxFile fcmxFile, Fcmxcore.LayerSection layerSection)
        {
            int selectedLayerId = layerSection.SelectedLayerId;
            foreach (var layerData in layerSection.Layers)
            {
                FcmxLayerDataSection.FromXml(manager, fcmxFile, layerData);
            }
            // Selection comes after the loop so the saved id is looked up only once all saved
            // layers have been processed.
            manager.LayerManager.Selected = manager.LayerManager.Find(selectedLayerId);
        }

        internal static void FromFcm(IManager manager, FcmxFile fcmxFile, FcmPieceTable pieceTable, bool isRollFeeder)
        {
            // The whole piece table goes through one call, with no loop over layers here.
            FcmxLayerDataSection.FromFcm(manager, fcmxFile, pieceTable, isRollFeeder);
        }
    }
}
