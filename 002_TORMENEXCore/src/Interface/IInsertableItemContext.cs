/*
 * A drop target's insertion position, plus its checks on a dragged item.
 */
namespace TORMENEX.Core.Interface
{
    public interface IInsertableItemContext
    {
        InsertionPosition InsertionPosition { get; set; }

        bool ShouldShowInsertionGuide(IInsertableItemContext orgContext);

        bool CanDrop(IInsertableItemContext orgContext);
    }
}
