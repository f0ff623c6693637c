/*
 * Counts the rhinestones in the canvas's selected items, grouped by stone size, for a dialog.
 * Nothing is cached: every read of the collection, the total or the existence flag queries the
 * canvas manager again. When the rhinestone view model reports a change with no property name, all
 * properties here are raised as changed so that bound views read the counts again. The footer
 * holds one OK button that closes the dialog through the injected dialog service.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using RenveLor.Core.DisplayObjects;
using RenveLor.Core.Models;
using Strings = RenveLor.Resources.Strings.Resources;
using RenveLor.Core.Services;
using ScanCanvas.Rhinestone;

namespace RenveLor.Core.ViewModels
{
    public class RhinestoneCountDialogViewModel : BaseDialogViewModel
    {
        private CanvasViewModel canvasViewModel;
        private RhinestoneViewModel rhinestoneViewModel;
        private IBaseDialogService dialogService;
        private IGoogleAnalyticsService gaService;
        private List<BaseDialogButton> commonButtonList;

        public RhinestoneCountDialogViewModel(CanvasViewModel canvasViewModel, RhinestoneViewModel rhinestoneViewModel, IBaseDialogService service)
        {
            this.canvasViewModel = canvasViewModel;
            this.rhinestoneViewModel = rhinestoneViewModel;
            this.dialogService = service;

            gaService = CDI.Resolve<IGoogleAnalyticsService>();

            // This handler stays attached until the finalizer removes it.
            this.rhinestoneViewModel.PropertyChanged += RhinestoneViewModel_PropertyChanged;

            createFooterButtons();
        }

        ~RhinestoneCountDialogViewModel()
        {
            this.rhinestoneViewModel.PropertyChanged -= RhinestoneViewModel_PropertyChanged;
        }

        private void RhinestoneViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A null or empty name means that all properties changed. Changes to named properties
            // are ignored.
            if (String.IsNullOrEmpty(e.PropertyName))
            {
                this.RaiseAllPropertiesChanged();
            }
        }

        public ObservableCollection<RhinestoneCountInformation> RhinestoneCountCollection
        {
            get
            {
                // Sorting before grouping keeps the groups in ascending size, because GroupBy
                // keeps the order in which keys first appear. For example, sizes 3, 2, 3 give size
                // 2 with count 1, then size 3 with count 2.
                var rhinestones = new ObservableCollection<RhinestoneCountInformation>(
                    RhinestoneManager.RhinestoneFreeFormsInSelectedItems(canvasViewModel.CanvasManager)
                                                       .OrderBy(r => r.StoneSize)
                                                       .GroupBy(r => r.StoneSize)
                                                       .Select(g => new RhinestoneCountInformation(g.Key, Strings.LABEL_RHINESTONE_UNIT) { Count = g.Count() }));
                return rhinestones;
            }
        }

       public int TotalCount
        {
            // This builds the grouped collection again on each call. With no selected rhinestones,
            // the sum is 0.
            get { return RhinestoneCountCollection.Sum(r => r.Count); }
        }

        public bool ExistRhinestone
        {
            get { return TotalCount > 0; }
        }
        public override List<BaseDialogButton> CommonButtonList { get { return commonButtonList; } }

        private void createFooterButtons()
        {
            // The list is built once in the constructor, and CommonButtonList returns that same
            // list each time.
            commonButtonList = new List<BaseDialogButton>
                {
                    new BaseDialogButton(Strings.BUTTON_TITLE_OK,
                        () => { this.dialogService.Dismiss(); }, 
                        BaseDialogButton.BaseDialogButtonStyleKind.Positive, true)
                };
        }
    }
}
