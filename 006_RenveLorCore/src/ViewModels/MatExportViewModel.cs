/*
 * Backs a dialog that exports the MatData list to .fcm files: it picks a save folder from settings
 * or the environment default, proposes a timestamp file name, and checks the name on every set.
 * The check result in ErrorMessage drives FileNameValid, which gates SaveFcmCommand. Saving stores
 * the folder in settings, asks ExportManager which files already exist, may ask before
 * overwriting, writes the files, then shows per-file errors or dismisses the dialog.
 */
using System;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using System.Collections.Generic;
using RenveLor.Core.Services;
using System.Linq;
using RenveLor.Resources.Strings;
using System.IO;
using RenveLor.Core.Models;
using System.Threading.Tasks;
using TORMENEX.Core.Command;

namespace RenveLor.Core.ViewModels
{
    using Resources = RenveLor.Resources.Strings.Resources;
	public class MatExportViewModel : BaseDialogViewModel
	{

		private IList<MatData> matDataList;
		private IBaseDialogService dialogService;
		private IMessageDialogService messageDialogService;

		private string defaultFileName;
		private string fileName;
		private string saveFolder;

		public override List<RenveLor.Core.DisplayObjects.BaseDialogButton> CommonButtonList
		{
			get { return new List<Core.DisplayObjects.BaseDialogButton>(); }
		}

		public MatExportViewModel(IBaseDialogService service, IList<MatData> matCanvasList)
		{
			dialogService = service;
			matDataList = matCanvasList;
			ErrorMessage = string.Empty;
			saveFolder = string.IsNullOrEmpty(ApplicationSettingManager.Instance.Setting.ExportFolder) ? CDI.Resolve<IApplicationEnvironmentService>().GetDefaultExportPath() : ApplicationSettingManager.Instance.Setting.ExportFolder;
			// The timestamp goes down to the minute with no seconds, so two exports in the same
			// minute get the same default name.
			defaultFileName = DateTime.Now.ToString("yyyy-MM-dd_HHmm");
			// Going through the setter runs the name check and notifies bindings; the setter also
			// creates SaveFcmCommand lazily and calls RaiseCanExecuteChanged on it.
			FileName = defaultFileName;
			messageDialogService = CDI.Resolve<IMessageDialogService>();
		}

		public string FileName
		{
			get { return fileName; }
			set
			{
				fileName = value;
				// Checks run in order: blank or whitespace first, then any character from the
				// platform's invalid file name set; otherwise the error is cleared.
				if (string.IsNullOrWhiteSpace(FileName))
				{
					ErrorMessage = "ファイル名を入力してください";
				}
				else if(FileName.IndexOfAny(Path.GetInvalidFileNameChars()) != -1)
				{
					ErrorMessage = "ファイル名には次の文字は使えません:   \\ / : * ? \" < > |";
				}
				else
				{
					ErrorMessage = string.Empty;
				}
				// ErrorMessage is a plain auto-property, so its change and the values derived from
				// it are announced here by hand.
				RaisePropertyChanged(() => FileName);
				RaisePropertyChanged(() => FileNameExample);
				RaisePropertyChanged(() => ErrorMessage);
				RaisePropertyChanged(() => FileNameValid);
				SaveFcmCommand.RaiseCanExecuteChanged();
			}
		}

		public bool FileNameValid
		{
			get
			{
				return string.IsNullOrEmpty(ErrorMessage);
			}
		}

		public string ErrorMessage {get; set;}

		public string FileNameExample
		{
			get
			{
				if (!string.IsNullOrWhiteSpace(FileName))
				{
					// With zero or one selected item the preview is the bare name, e.g.
					// report.fcm; with two or more, the placeholder _XX is inserted, e.g.
					// report_XX.fcm.
					return FileName + (matDataList.Count(m => m.IsSelected) <= 1 ? string.Empty : "_XX") + ".fcm";
				}
				else
				{
					return string.Empty;
				}
			}
		}

		public string SaveFolder
		{
			get { return saveFolder; }
			set
			{
				saveFolder = value;
				RaisePropertyChanged(()=>SaveFolder);
			}
		}

		private PropertyBindableCommand selectFolderCommand;

		public PropertyBindableCommand SelectFolderCommand
		{
			get
			{
				return selectFolderCommand ?? (selectFolderCommand = new PropertyBindableCommand(() =>
				{
					string folder = Mvx.Resolve<IFileDialogService>().ShowFolderBrowserDialog(saveFolder, "フォルダを選択");
					if (!string.IsNullOrEmpty(folder))
					{
						SaveFolder = folder;
					}
				}));
			}
		}

		private PropertyBindableCommand initSettingCommand;

		public PropertyBindableCommand InitSettingCommand
		{
			get
			{
				return initSettingCommand ?? (initSettingCommand = new PropertyBindableCommand(() =>
				{
					FileName = defaultFileName;
					SaveFolder = CDI.Resolve<IApplicationEnvironmentService>().GetDefaultExportPath();
				}));
			}
		}

		private PropertyBindableCommand saveFcmCommand;

		public PropertyBindableCommand SaveFcmCommand
		{
			get
			{
				// The second lambda lets the command run only while FileNameValid holds.
				return saveFcmCommand ?? (saveFcmCommand = new PropertyBindableCommand(() => 
				{
					// The folder goes into settings before the export, and the settings write runs
					// on a background task that saveFiles does not wait for.
					ApplicationSettingManager.Instance.Setting.ExportFolder = saveFolder;
					Task.Run(async () =>
					{
						await ApplicationSettingManager.Instance.SaveSettingAsync();
					});
					saveFiles();
				},
				()=> FileNameValid));
			}
		}

		private void saveFiles()
		{
			var existedList = ExportManager.Instance.CheckExistedFiles(matDataList, saveFolder, FileName);
			if(existedList.Count > 0)
			{
				// needSave starts false and only the save button callback sets it to true; unless
				// it is true after ShowMultiLine returns, the export stops here.
				bool needSave = false;
				var buttonList = new List<MessageDialogButton>
				{
					new MessageDialogButton(Resources.BUTTON_TITLE_FILE_SAVE, ()=> 
					{
						needSave = true;
					}, ButtonStyle.Postive),
					new MessageDialogButton(Resources.BUTTON_TITLE_CANCEL, ()=>
					{
						needSave = false;
					}, ButtonStyle.Normal)
				};
				messageDialogService.ShowMultiLine(new MessageData(MessageDialogType.Question, "同名のファイルが存在します。", "置き換えますか?", existedList.ToDictionary(s => s, s => string.Empty), buttonList));
				if (!needSave)
				{
					return;
				}
			}

			var errors = ExportManager.Instance.SaveFile(matDataList, saveFolder, FileName);
			if(errors.Count > 0)
			{
				// Each error key gets the message looked up for its error value plus a newline; on
				// failure the dialog is not dismissed.
				messageDialogService.ShowMultiLine(new MessageData(MessageDialogType.Error, Resources.MESSAGE_TITLE_ERROR, errors.ToDictionary(e => e.Key, e => CanvasWorkspaceError.Instance.GetMessage(e.Value) + Environment.NewLine), new List<ButtonType> { ButtonType.OK }));

			}
			else
			{
				dialogService.Dismiss();
			}

		}

	}
}
