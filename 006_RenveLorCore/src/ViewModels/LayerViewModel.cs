/*
 * Supplies the layer tree's selection rules and the command that ends editing of a layer name,
 * working on the layer tree of the given canvas view model. Both rules accept an item only when it
 * has the same parent as the first selected item or the range anchor.
 */
using System;
using RenveLor.Core.Services;
using TORMENEX.Core.Interface;
using System.Collections.Generic;
using MvvmCross.Core.ViewModels;
using TORMENEX.Core.Model;
using RenveLor.Core.Models;
using RenveLor.Core.Utils;
using RenveLor.Resources.Strings;
using TORMENEX.Core.Command;

namespace RenveLor.Core.ViewModels
{
	public class LayerViewModel : MvxViewModel
	{
		public CanvasViewModel CanvasViewModel { get; private set; }

		private IMessageDialogService dialogService;

		public LayerViewModel(CanvasViewModel canvasViewModel)
		{
			this.CanvasViewModel = canvasViewModel;
			this.dialogService = CDI.Resolve<IMessageDialogService>();
		}

		/// <summary>
		/// レイヤーツリーの単独選択、複数選択条件
		/// 第一引数には選択済みのコレクション、第二引数には選択対象になるアイテム
		/// 両方が同じ親を持っていればtrueになる
		/// </summary>
		/// <value>The control select condition.</value>
		public Func<IList<ITreeViewItemContext>, ITreeViewItemContext, bool> ControlSelectCondition
		{
			get
			{
				return ((selectItemList, item) =>
				{
					// With nothing selected yet, any item is accepted; otherwise only the first
					// selected item's parent is compared. For example, with siblings A and B
					// selected under P, an item under P passes and an item under Q returns false.
					if (selectItemList.Count == 0)
					{
						return true;
					}

					if (selectItemList[0].Parent == item.Parent)
					{
						return true;
					}
					/*変な動作防止*/
					item.IsSelected = true;

					return false;
				});
			}
		}

		/// <summary>
		/// レイヤーツリーの範囲選択条件
		/// 第一引数には最初に選択されているアイテム、第二引数には選択対象になるアイテム
		/// 両方が同じ親を持っていればtrueになる
		/// </summary>
		/// <value>The shift select condition.</value>
		public Func<ITreeViewItemContext, ITreeViewItemContext, bool> ShiftSelectCondition
		{
			get
			{
				return ((anchor, item) => anchor.Parent == item.Parent);
			}
		}

		#region Command

		/// <summary>
		/// レイヤー名を変更した時のエンターキー処理
		/// </summary>
		/// <value>The exit text edit command.</value>
		private PropertyBindableCommand exitTextEdit;
		public PropertyBindableCommand ExitTextEdit
		{
			get
			{
				return exitTextEdit ?? (exitTextEdit = new PropertyBindableCommand(
					() =>
					{
						// The edit is ended on the layer tree collection itself, and CanExecute
						// always returns true.
						this.CanvasViewModel.LayerTreeCollection.ExitTextEdit();
					},
					() =>
					{
						return true;
					}));
			}
		}

		#endregion

	}
}
