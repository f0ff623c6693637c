/*
 * Collects the free forms to write to an FCM file from a layer, walking groups recursively. Plain
 * groups are flattened into their members, while asset groups and pierce shapes each become one
 * merged free form built through FreeFormBuilder. Every shape is filtered by visibility, lock,
 * image, guide line, cut area and alignment mark. The counters record why shapes were left out;
 * like FreeFormList, they keep growing across calls on the same instance.
 */
using System.Collections.Generic;
using System.Linq;
using ScanCanvas.Figure;
using ScanCanvas.Rhinestone;
using Color = ScanCanvas.Misc.Color;

namespace ScanCanvas.Fcmx
{
	/// <summary>
	/// FCMに書き出すフリーフォームをレイヤーから集める。
	/// アセットグループは1ピースにまとめ、綴外は点(石サイズ1)の並びにする。
	/// </summary>
	public class FcmxAssetParser
	{
		private readonly IManager manager;

		public List<IFreeForm> FreeFormList { get; } = new List<IFreeForm>();
		/// <summary>
		/// Each rejected shape adds one to the counter of the first test it fails, in
		/// IsOutputTarget's order; guide lines are rejected without being counted.
		/// </summary>
		public int InvisibleCount { get; private set; }
		public int LockedCount { get; private set; }
		public int ImageCount { get; private set; }
		public int OutOfAreaCount { get; private set; }
		public int OverlapMarkCount { get; private set; }

		public FcmxAssetParser(IManager manager)
		{
			this.manager = manager;
		}

		public void ParseAssetGroup(ILayer layer)
		{
			foreach (var obj in layer.Items.Items) {
				Parse(obj);
			}
		}

		private void Parse(IScanCanvasObject obj)
		{
			IGroup group = obj.AsGroup();
			if (group == null) {
				IFreeForm freeForm = obj.AsFreeForm();
				if (freeForm != null && IsOutputTarget(freeForm)) {
					// A pierce shape outside any asset group is still merged on its own, so it
					// goes out in the same merged form as an asset piece.
					FreeFormList.Add(freeForm.IsPierce ? Merge(new List<IFreeForm> { freeForm }) : freeForm);
				}
				return;
			}
			if (!group.IsAsset) {
				foreach (var item in group.Items.Items) {
					Parse(item);
				}
				return;
			}
			// An asset group yields one free form however deep its subgroups go; if every member
			// is filtered out, nothing is added.
			List<IFreeForm> freeForms = GetFreeForms(group).Where(IsOutputTarget).ToList();
			if (freeForms.Count > 0) {
				FreeFormList.Add(Merge(freeForms));
			}
		}

		private static IEnumerable<IFreeForm> GetFreeForms(IGroup group)
		{
			foreach (var item in group.Items.Items) {
				IGroup child = item.AsGroup();
				// Groups inside an asset are always descended into, asset or not. Items that are
				// neither group nor free form drop out at the null filter.
				IEnumerable<IFreeForm> freeForms = child == null ? new[] { item.AsFreeForm() } : GetFreeForms(child);
				foreach (var freeForm in freeForms.Where(f => f != null)) {
					yield return freeForm;
				}
			}
		}

		private bool IsOutputTarget(IFreeForm freeForm)
		{
			if (!freeForm.Visible) {
				InvisibleCount++;
				return false;
			}
			if (freeForm.Locked) {
				LockedCount++;
				return false;
			}
			if (freeForm.IsImage) {
				ImageCount++;
				return false;
			}
			if (freeForm.IsGuideLine) {
				return false;
			}
			// manager.CheckCutArea and CheckAlignMark are reached only for visible, unlocked,
			// non-image, non-guide shapes.
			if (!manager.CheckCutArea(freeForm)) {
				OutOfAreaCount++;
				return false;
			}
			if (!manager.CheckAlignMark(freeForm)) {
				OverlapMarkCount++;
				return false;
			}
			return true;
		}

		/// <summary>
		/// 線種・カット描画の種類をパスごとに持った1つのフリーフォームにする
		/// </summary>
		private IFreeForm Merge(List<IFreeForm> freeForms)
		{
			List<PathSegmentCollection> figures = freeForms.SelectMany(freeForm => {
				RhinestoneFreeForm rhinestone = freeForm as RhinestoneFreeForm;
				// Face painting is set only for shapes that are drawn rather than cut and whose
				// fill is not transparent.
				bool paintTheFaceWhenDrawing = freeForm.LineProp.CutDraw == LineProperty.CutDrawType.Draw && !Color.IsTransparence(freeForm.FillColor);
				// Each flattened figure keeps its source shape's cut or draw type, line type,
				// pierce flag and rhinestone data; non-rhinestone shapes pass a stone size of 0.
				// The cast requires every free form to be a BaseFreeForm.
				return FcmPathSegmentCollection.Create(((BaseFreeForm)freeForm).GetFlatten(false).Figures, freeForm.LineProp.CutDraw, freeForm.LineProp.Line,
					paintTheFaceWhenDrawing, rhinestone != null, freeForm.IsPierce, rhinestone?.StoneSize ?? 0, rhinestone != null);
			}).ToList();
			// All figures from all the given shapes go into one new free form of type FreeForm.
			return FreeFormBuilder.Build(manager, new PathSegmentCollections(figures), false, FreeFormType.FreeForm, 0);
		}
	}
}
