/*
 * Converts the freeforms of a layer to and from piece tables, in both the XML form and the FCM
 * form. To write XML, a recursive walk collects freeforms and groups into separate lists. The
 * groups become one group section and each freeform becomes a piece section. To read, each piece
 * is added to the canvas through fcmxFile.Invoke inside a ZIndexSolver BeginUpdate/EndUpdate
 * bracket, and a Sort follows, so z-order is computed once after all additions. XML pieces create
 * the groups they reference from a group dictionary, and missing ancestors are created
 * recursively. An FCM piece with several freeforms gets a new asset group under the current edit
 * group.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Fcmxcore;
using Fcm = ScanCanvas.Fcm;
using SaveFcmData = Fcmcore.SaveFcmData;
using ScanCanvas.Group;

namespace ScanCanvas.Fcmx
{
	/// <summary>
	/// ピースセクション
	/// </summary>
	public class FcmxPieceTable
	{
		private readonly IManager manager;
		private readonly ILayer layer;

		/// <summary>
		/// ピースセクションの生成
		/// </summary>
		public FcmxPieceTable(IManager manager, ILayer layer)
		{
			this.manager = manager;
			this.layer = layer;
		}

		/// <summary>
		/// レイヤー内の全てのフリーフォームを取得
		/// </summary>
		private static void GetFreeForms(ILayer layer, List<IFreeForm> freeFormList, List<IGroup> groupList)
		{
			// Top-level items are walked in layer order, so both lists keep that order.
			foreach (var item in layer.Items.Items)
			{
				GetAllObjects(item, freeFormList, groupList);
			}
		}

		/// <summary>
		/// 再帰的にフリーフォームを全て取得
		/// </summary>
		private static void GetAllObjects(IScanCanvasObject obj, List<IFreeForm> freeFormList, List<IGroup> groupList)
		{
			// A freeform is a leaf, so recursion stops there. Objects that are neither a freeform
			// nor a group are skipped.
			IFreeForm freeForm = obj.AsFreeForm();
			if (freeForm != null)
			{
				freeFormList.Add(freeForm);
				return;
			}

			IGroup group = obj.AsGroup();
			if (group != null)
			{
				// The group is recorded before its children, so a parent group always comes before
				// its nested groups in groupList.
				groupList.Add(group);

				// グループの場合は再帰的に取得
				foreach (var item in group.Items.Items)
				{
					GetAllObjects(item, freeFormList, groupList);
				}
			}
		}

		/// <summary>
		/// XMLの生成
		/// </summary>
		public static PieceTable ToXml(IManager manager, ILayer layer)
		{
			var freeFormList = new List<IFreeForm>();
			var groupList = new List<IGroup>();
			GetFreeForms(layer, freeFormList, groupList);
			GroupSection groupSection = FcmxGroupSection.ToXml(manager, groupList);
			// Select is lazy, so the piece sections are built only when AddRange enumerates them.
			// PieceCount counts every freeform, including those nested inside groups.
			var pieceSections = freeFormList.Select(
						freeForm => FcmxPieceSection.ToXml(freeForm));

			// XML
			var pieceTable = new PieceTable()
			{
				PieceCount = freeFormList.Count,
				Group = groupSection
			};
			pieceTable.Pieces.AddRange(pieceSections);
			return pieceTable;
		}

		/// <summary>
		/// XMLから読み込み
		/// </summary>
		public static IList<IFreeForm> FromXml(IManager manager, FcmxFile fcmxFile, PieceTable pieceTable)
		{
			var freeFormList = new List<IFreeForm>();

			// The dictionary is keyed by group id. FindGroupById later reads it to create groups
			// on demand, after UpdateCollectableId has run on it.
			var groupDic = FcmxGroupSection.FromXml(pieceTable.Group);
			FcmxGroupSection.UpdateCollectableId(groupDic);

			//  グループに属するフリーフォームは下記処理を行う必要があるため後で行う
			var pathFittingFreeForms = new List<IFreeForm>();

			// EndUpdate and Sort sit in the finally block, so an exception part-way through still
			// closes the batch and re-sorts what was added.
			ZIndexSolver.BeginUpdate();
			try
			{
				// Zindexは逆順に追加する(最初に追加したオブジェクトが下になるように)
				var list = new List<PieceSection>(pieceTable.Pieces);
				// Pieces are copied to a new list first, so Reverse never reorders
				// pieceTable.Pieces itself.
				if (manager.TopIsFirst)
				{
					list.Reverse();
				}
				foreach (var pieceSection in list)
				{
					FcmxPieceSection fcmxPiece = FcmxPieceSection.FromXml(pieceSection, manager);
					freeFormList.Add(fcmxPiece.FreeForm);
					AddToCanvas(manager, fcmxFile, fcmxPiece.GroupId, fcmxPiece.FreeForm, groupDic);
					// GroupId 0 means no group: AddToCanvas adds the freeform directly. Grouped
					// freeforms are kept for UpdateFigurePoint once every piece and group exists.
					if (fcmxPiece.GroupId != 0)
					{
						pathFittingFreeForms.Add(fcmxPiece.FreeForm);
					}
				}
			}
			finally
			{
				ZIndexSolver.EndUpdate();
				ZIndexSolver.Sort(manager);
			}


			//  グループに属するフリーフォームは最後にUpdateFigurePointを呼ぶ
			foreach (IFreeForm freeForm in pathFittingFreeForms)
			{
				freeForm.UpdateFigurePoint();
			}

			// The list is in processing order, which is reversed when TopIsFirst.
			return freeFormList;
		}

		/// <summary>
		/// ピースの数を書き込む
		/// </summary>
		public static SaveFcmData.PieceTableHeaderSection ToFcm(List<FcmxPieceSectionData> pieceSectionData, bool needAdjustPosition, int totalNumberOfAllPieces)
		{
			// 使うピースの数
			var pieceTable = FcmxPieceTableHeader.ToFcm(totalNumberOfAllPieces);

			// The header count comes from totalNumberOfAllPieces, not from pieceSectionData.Count,
			// so callers must pass a consistent total.
			var pieceSections = pieceSectionData.Select(
						data => FcmxPieceSection.ToFcm(data, needAdjustPosition));
			pieceTable.PieceHeaderSections.AddRange(pieceSections);
			return pieceTable;
		}

		/// <summary>
		/// FCMから読み込み
		/// </summary>
		public static IList<IFreeForm> FromFcm(IManager manager, FcmxFile fcmxFile, Fcm.FcmPieceTable pieceTable, bool isRollFeeder)
		{
			var freeFormList = new List<IFreeForm>();
			var visibleObjects = new List<IScanCanvasObject>();
			ZIndexSolver.BeginUpdate();

			// オブジェクト追加して画面表示されてから、コレクトを行うためコレクト開始時点で現在のグループだけ取っておく
			IGroup parentGroup = manager.EditModeManager.EditMode.Group;
			// Id 0 marks "no edit group", which sends single-freeform pieces down the ungrouped
			// path of AddToCanvas.
			var currentGroupId = parentGroup == null ? 0 : parentGroup.Id;
			try
			{
				foreach (var pieceSection in pieceTable.Piece)
				{
					// FromFcm fills visibleObjects as a side effect. A null result skips the piece
					// entirely.
					FcmxPieceSection fcmxPiece = FcmxPieceSection.FromFcm(pieceSection, manager, visibleObjects, isRollFeeder);
					if (fcmxPiece == null)
					{
						continue;
					}

					var groupId = currentGroupId;

					// 複数のフリーフォームがある場合はグループにまとめる
					if (fcmxPiece.FreeFormList.Count > 1)
					{
						// Each multi-freeform piece gets its own group. For example, a piece with
						// 3 freeforms puts all 3 in one new group, while a 1-freeform piece uses
						// the current edit group, or none.
						groupId = CreateGroup(manager, fcmxFile, parentGroup).Id;
					}

					foreach (var freeForm in fcmxPiece.FreeFormList)
					{
						freeFormList.Add(freeForm);
						AddToCanvas(manager, fcmxFile, groupId, freeForm, null);
					}
				}
			}
			finally
			{
				ZIndexSolver.EndUpdate();
				ZIndexSolver.Sort(manager);
			}

			// Visibility is switched on only after every piece is added and sorted.
			ShowObjects(manager, fcmxFile, visibleObjects);
			return freeFormList;
		}

		/// <summary>
		/// The group is created inside Invoke. It nests under parentGroup, or under the selected
		/// layer when there is none. If no layer is selected, it is attached to nothing.
		/// </summary>
		private static IGroup CreateGroup(IManager manager, FcmxFile fcmxFile, IGroup parentGroup)
		{
			IGroup group = null;

			fcmxFile.Invoke(delegate
			{
				group = manager.GroupManager.Create("", true, true, GroupType.Asset, null);
				if (parentGroup == null)
				{
					var layer = manager.LayerManager.Selected;
					layer?.Add(group);
				}
				else
				{
					parentGroup.Add(group);
				}
			});

			return group;
		}

		/// <summary>
		/// 全てのオブジェクトを表示
		/// </summary>
		private static void ShowObjects(IManager manager, FcmxFile fcmxFile, List<IScanCanvasObject> visibleObjects)
		{
			// All objects are made visible in a single Invoke call.
			fcmxFile.Invoke(delegate
			{
				foreach (var obj in visibleObjects)
				{
					obj.Visible = true;
				}
			});
		}

		private static void AddToCanvas(IManager manager, FcmxFile fcmxFile, int groupId, IFreeForm freeForm, Dictionary<int, FcmxGroup> groupDic)
		{
			fcmxFile.Invoke(delegate
			{
				if (groupId == 0)
				{
					// グループでない場合は普通に追加
					manager.CanvasManager.AddFreeForm(freeForm, null, false, false, false);
				}
				else
				{
					// グループの場合は、先にすでに追加されているか調べて、
					// 追加されていない場合は上位から順にグループを作成
					IGroup group = manager.GroupManager.Find(groupId);
					if (group == null)
					{
						group = FindGroupById(manager, fcmxFile, groupDic, groupId);
					}
					manager.CanvasManager.AddFreeForm(freeForm, group, false, false, false);
					// A PathFittingGroup starts watching path changes after each freeform is added
					// to it.
					var unionGroup = group as PathFittingGroup;
					unionGroup?.WatchPathChanged();
				}
			});
		}

		/// <summary>
		/// Creates a group and, recursively, any missing parents. For example, with group 3 whose
		/// parent is 2, and 2 whose parent is -1: 3 is created, Find(2) fails, so the recursion
		/// creates 2 and adds it to the layer, and then 3 is added to 2.
		/// </summary>
		private static IGroup FindGroupById(IManager manager, FcmxFile fcmxFile, Dictionary<int, FcmxGroup> groupDic, int groupId)
		{
			IGroup group = manager.GroupManager.Find(groupId);
			if (group != null)
			{
				// すでに作成済み
				return group;
			}

			// With no data, null is returned, and the freeform is then added with a null group.
			if (!groupDic.ContainsKey(groupId))
			{
				// グループのデータがない。表示条件違い等によってグループができていない場合はスルーする
				return null;
			}

			// グループの作成
			var fcmxGroup = groupDic[groupId];
			group = fcmxGroup.CreateGroup(fcmxFile, manager.GroupManager);
			if (group == null)
			{
				return null;
			}

			// A parent id of -1 marks a top-level group, which goes straight onto the selected
			// layer.
			if (fcmxGroup.ParentGroupId == -1)
			{
				// 自分が上位グループのなら、自分をレイヤーに追加して終了
				var layer = manager.LayerManager.Selected;
				layer?.Add(group);
				return group;
			}

			// 親グループを探す
			IGroup parentGroup = manager.GroupManager.Find(fcmxGroup.ParentGroupId);
			// Find runs before recursing, so an ancestor shared by several groups is created only
			// once.
			if (parentGroup == null)
			{
				// 親グループがない場合は親グループを作成する
				parentGroup = FindGroupById(manager, fcmxFile, groupDic, fcmxGroup.ParentGroupId);
			}
			// If the parent cannot be built, the group is still returned but is left unattached.
			if (parentGroup != null)
			{
				// 自分を親グループに追加
				parentGroup.Add(group);
			}

			return group;
		}
	}
}
