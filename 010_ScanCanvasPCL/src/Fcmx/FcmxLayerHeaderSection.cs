/*
 * Immutable pair of the selected layer's id and the layer count, both fixed when the object is
 * built.
 */
namespace ScanCanvas.Fcmx
{
    public class FcmxLayerHeaderSection
    {
        public int SelectedLayerId { get; private set; }

        public int TotalNumberOfLayers { get; private set; }

        public FcmxLayerHeaderSection(int selectedLayerId, int totalNumberOfLayers)
        {
            SelectedLayerId = selectedLayerId;
            TotalNumberOfLayers = totalNumberOfLayers;
        }
    }
}
