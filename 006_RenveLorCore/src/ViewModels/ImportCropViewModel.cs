/*
 * Holds the same mat canvas collection it is given and exposes one command that ends text editing
 * by clearing IsEditing on every selected mat in it.
 */
using System.Collections.ObjectModel;
using TORMENEX.Core.DisplayObject;
using RenveLor.Core.Services;
using RenveLor.Core.Models;
using RenveLor.Core.DisplayObjects;
using TORMENEX.Core.Command;

namespace RenveLor.Core.ViewModels
{
	public class MatArrangeViewModel : MvvmCross.Core.ViewModels.MvxViewModel
	{
		public ObservableCollection<MatDisplayObject> MatCanvasList { get; set; }

		public MatArrangeViewModel(ObservableCollection<MatDisplayObject> matCanvasList)
		{
			MatCanvasList = matCanvasList;
		}
			
		/// <summary>
		/// Created on first read and then reused, so every binding gets the same command instance,
		/// whose can-execute check always returns true.
		/// </summary>
		private PropertyBindableCommand exitTextEdit;
		public PropertyBindableCommand ExitTextEdit
		{
			get { return exitTextEdit ?? (exitTextEdit = new PropertyBindableCommand(() =>
				{
                        foreach( MatDisplayObject Mat in MatCanvasList)
                        {
                            if( Mat.IsSelected ) Mat.IsEditing = false;
                        }

				}, () => true)); }
		}
	}
}
