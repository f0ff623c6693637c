/*
 * Runs a two-step wizard dialog for adding a sticker. Templates are parsed from a CSV resource and
 * grouped into sorted categories. One template is selected, and the text and font properties then
 * read and write that selection's clone. Each step change updates the footer buttons and step
 * labels. Moving past step 2 records analytics, dismisses the dialog and hands the edited template
 * to the canvas view model.
 */
using RenveLor.Core.DisplayObjects;
using RenveLor.Core.DisplayObjects.Sticker;
using RenveLor.Core.Models;
using RenveLor.Core.Models.Sticker;
using RenveLor.Core.Services;
using RenveLor.Resources;
using RenveLor.Resources.Strings;
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.Collections.Generic;

namespace RenveLor.Core.ViewModels.Sticker
{
    public class StickerAddViewModel : WizardDialogViewModel
    {
        private IBaseDialogService dialogService;
        private IFontService fontService;
        /// <summary>
        /// Blocks nested writes to SelectedTemplate while its setter is changing IsSelected flags
        /// and raising notifications; any write made during that time is ignored.
        /// </summary>
        private bool isTemplateChanging = false;
        /// <summary>
        /// Holds the object returned by Clone() on the chosen item, not the collection item itself;
        /// Text and the font properties write to this object.
        /// </summary>
        private StickerTemplateDisplayObject selectedTemplate;
        private int step;
        private List<BaseDialogButton> commonButtonList;

        public StickerCanvasViewModel StickerCanvasViewModel { get; private set; }
        public ObservableCollection<StickerTemplateCategory> StickerTemplateCollection { get; private set; }

        public StickerAddViewModel(IBaseDialogService service, StickerCanvasViewModel viewModel)
        {
            StickerCanvasViewModel = viewModel;

            dialogService = service;

            fontService = CDI.Resolve<IFontService>();
            FontCollection = FontManager.GetSystemFontCollection();

            // Templates must be loaded before First() runs, and First() throws if there are no
            // categories or the first category has no templates.
            readStickerData();
            SelectedTemplate = StickerTemplateCollection.First().Templates.First();

            // Buttons must exist before Step is set, because the Step setter indexes
            // CommonButtonList and would hit a null list otherwise.
            createFooterButtons();
            Step = 1;
        }

        private void readStickerData()
        {
            // Splits the CSV on newlines, drops blank lines and skips the header row; each
            // remaining row becomes one template.
            var categoryData = from line in ContentsLoader.GetStickerCsvString().Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries).Skip(1)
                               select new StickerTemplateDisplayObject(line);

            // Groups templates by Category and orders the groups by key; templates keep their CSV
            // row order within a group. The query runs when the ObservableCollection constructor
            // enumerates it.
            var categories = from data in categoryData
                             group data by data.Category into categoryGroup
                             orderby categoryGroup.Key
                             select new StickerTemplateCategory(categoryGroup.Key, categoryGroup);

            StickerTemplateCollection = new ObservableCollection<StickerTemplateCategory>(categories);
        }

        public StickerTemplateDisplayObject SelectedTemplate
        {
            get
            {
                return selectedTemplate;
            }

            set
            {
                if (!isTemplateChanging)
                {
                    isTemplateChanging = true;
                    // A null write keeps the current selection: it finds the collection item equal
                    // to the stored clone and marks it selected again. First() throws if no item
                    // compares equal.
                    if (value == null)
                    {
                        if (selectedTemplate != null)
                        {
                            StickerTemplateCollection.SelectMany(cat => cat.Templates).First(data => selectedTemplate.Equals(data)).IsSelected = true;
                        }
                    }
                    else
                    {
                        // To de-select the previous template, de-select all first and then set the selected value.
                        foreach (var item in StickerTemplateCollection.SelectMany(cat => cat.Templates))
                        {
                            item.IsSelected = false;
                        }

                        value.IsSelected = true;
                        // The clone is stored only after the flags are set, so edits go to the
                        // clone while the catalogue item is only marked selected.
                        selectedTemplate = value.Clone();
                        // Refreshes every property at once, because Text, the font properties and
                        // FontStyleCollection all derive from the new selection.
                        RaiseAllPropertiesChanged();
                    }
                    isTemplateChanging = false;
                }
            }
        }

        public string Text
        {
            get
            {
                return SelectedTemplate?.Text;
            }

            set
            {
                SelectedTemplate.Text = value;
                RaisePropertyChanged(() => Text);
            }
        }

        public string OutputData
        {
            get
            {
                return selectedTemplate.OutputData;
            }

            set
            {
                if (selectedTemplate != null)
                {
                    selectedTemplate.OutputData = value;
                }
            }
        }

        public FontDisplayInfo SelectedFontFamily
        {
            get
            {
                return SelectedTemplate?.FontFamily;
            }

            set
            {
                if (value != null)
                {
                    if (SelectedTemplate?.FontFamily != value)
                    {
                        SelectedTemplate.FontFamily = value;
                        RaisePropertyChanged(() => SelectedFontFamily);
                        RaisePropertyChanged(() => FontStyleCollection);
                        // SelectedFontStyle still returns the previous family's typeface here, so
                        // the match is searched for in the new family's list.
                        SelectedFontStyle = getMatchTypeface(SelectedFontFamily.FontTypefaceInfoList, SelectedFontStyle);
                    }
                }
            }
        }

        public FontTypefaceInfo SelectedFontStyle
        {
            get
            {
                return SelectedTemplate?.FontStyle;
            }

            set
            {
                if (value != null)
                {
                    if (SelectedTemplate?.FontStyle != value)
                    {
                        SelectedTemplate.FontStyle = value;
                        RaisePropertyChanged(() => SelectedFontStyle);
                    }
                }
            }
        }

        public List<FontDisplayInfo> FontCollection { get; set; }

        public List<FontTypefaceInfo> FontStyleCollection
        {
            get
            {
                return SelectedFontFamily?.FontTypefaceInfoList;
            }
        }

        /// <summary>
        /// Searches in this order: a null previous typeface gives the service default; next, the
        /// first typeface with the same non-empty FaceName; next, the first with equal FontWeight
        /// and FontStyle; otherwise the default. For example, if previous "Bold Italic" has no
        /// FaceName match, a Bold weight with Italic style is chosen.
        /// </summary>
        private FontTypefaceInfo getMatchTypeface(List<FontTypefaceInfo> currentTypefaceCollection, FontTypefaceInfo prevTypeface)
        {
            if (prevTypeface == null)
            {
                return fontService.GetDefaultFontTypeface(currentTypefaceCollection);
            }

            if (!string.IsNullOrEmpty(prevTypeface.FaceName))
            {
                var sameFaceNameTypeface = currentTypefaceCollection.Where(p => p.FaceName == prevTypeface.FaceName).FirstOrDefault();

                if (sameFaceNameTypeface != null)
                {
                    return sameFaceNameTypeface;
                }
            }

            var sameFontStyleTypeface = currentTypefaceCollection.Where(p => p.FontWeight.Equals(prevTypeface.FontWeight) && p.FontStyle.Equals(prevTypeface.FontStyle)).FirstOrDefault();

            if (sameFontStyleTypeface != null)
            {
                return sameFontStyleTypeface;
            }

            return fontService.GetDefaultFontTypeface(currentTypefaceCollection);
        }

        public bool IsStep1
        {
            get
            {
                return Step == 1;
            }
        }

        public bool IsStep2
        {
            get
            {
                return Step == 2;
            }
        }

        public int Step
        {
            get
            {
                return step;
            }

            set
            {
                var rightButtonTitle = "";
                // Step 3 is the confirm step: it leaves the button title empty, and the dialog is
                // already dismissed when it runs.
                switch (value)
                {
                    case 1:
                        rightButtonTitle = Resources.Strings.Resources.BUTTON_TITLE_NEXT_WITH_ARROW;
                        break;
                    case 2:
                        rightButtonTitle = Resources.Strings.Resources.BUTTON_TITLE_OK;
                        break;
                    case 3:
                        // Analytics are recorded before the dialog closes and before the sticker
                        // is added, while the selection is still readable.
                        trackGAEvent();
                        dialogService.Dismiss();
                        StickerCanvasViewModel.AddSticker(SelectedTemplate);
                        break;
                }

                // Index 1 is Back and index 2 is Next or OK. Going from step 1 to 2 enables Back
                // and renames the right button to OK. Back stays disabled on step 1, so Step
                // cannot drop to 0 through the buttons.
                step = value;
                CommonButtonList[1].BaseDialogButtonIsEnabled = !IsStep1;
                CommonButtonList[2].BaseDialogButtonTitle = rightButtonTitle;

                RaisePropertyChanged(() => IsStep1);
                RaisePropertyChanged(() => IsStep2);
                RaisePropertyChanged(() => StepTitle);
                RaisePropertyChanged(() => StepDescription);
            }
        }

        private void trackGAEvent()
        {
            IGoogleAnalyticsService googleAnalyticsService = CDI.Resolve<IGoogleAnalyticsService>();

            // Sends three events, one each for the template file name, the font family source name
            // and the typeface display name, each with a value of 1.
            googleAnalyticsService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Sticker, GoogleAnalyticsConsts.GAAction_Frames, SelectedTemplate.GetTemplateFileName(), 1);
            googleAnalyticsService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Sticker, GoogleAnalyticsConsts.GAAction_Font, SelectedFontFamily.FontFamilySourceName, 1);
            googleAnalyticsService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Sticker, GoogleAnalyticsConsts.GAAction_Style, SelectedFontStyle.DisplayName, 1);
        }

        /// <summary>
        /// Returns null for any step other than 1 or 2.
        /// </summary>
        public override string StepTitle
        {
            get
            {
                switch (Step)
                {
                    case 1:
                        return Resources.Strings.Resources.LABEL_STICKER_STEP1_TITLE;
                    case 2:
                        return Resources.Strings.Resources.LABEL_STICKER_STEP2_TITLE;
                    default:
                        return null;
                }
            }
        }

        public override string StepDescription
        {
            get
            {
                switch (Step)
                {
                    case 1:
                        return Resources.Strings.Resources.LABEL_STICKER_STEP1_DESCRIPTION;
                    case 2:
                        return Resources.Strings.Resources.LABEL_STICKER_STEP2_DESCRIPTION;
                    default:
                        return null;
                }
            }
        }

        public override List<BaseDialogButton> CommonButtonList
        {
            get
            {
                return commonButtonList;
            }
        }

        /// <summary>
        /// The list order is fixed at Cancel, Back, Next, because the Step setter addresses the
        /// buttons by index. Back and Next only change Step by one, and the Step setter does all
        /// the updates.
        /// </summary>
        private void createFooterButtons()
        {
            commonButtonList = new List<BaseDialogButton>()
            {
                new BaseDialogButton(Resources.Strings.Resources.BUTTON_TITLE_CANCEL, () => dialogService.Dismiss(), BaseDialogButton.BaseDialogButtonStyleKind.Normal, true),
                new BaseDialogButton(Resources.Strings.Resources.BUTTON_TITLE_BACK_WITH_ARROW, () => Step -= 1, BaseDialogButton.BaseDialogButtonStyleKind.Normal, true),
                new BaseDialogButton(Resources.Strings.Resources.BUTTON_TITLE_NEXT_WITH_ARROW, () => Step += 1, BaseDialogButton.BaseDialogButtonStyleKind.Positive, true)
            };
        }
    }
}
