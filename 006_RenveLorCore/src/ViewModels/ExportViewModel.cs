/*
 * Backs the export dialog that saves the mat data list as FCM files in a chosen folder. The
 * FileName setter validates the name and notifies FileNameExample, FileNameValid and the save
 * command, so names must be set through it. Saving stores the folder in the settings and asks
 * before overwriting files that ExportManager reports as existing. It then shows per-file errors
 * or dismisses the dialog.
 */
using System;
using System.Collections.Generic;
using MvvmCross.Core.ViewModels;
using ScanCanvas.Fcmx;
using MvvmCross.Platform;
using System.Windows.Input;
using RenveLor.Core.DisplayObjects;
using MvvmCross.Plugins.Messenger;
using RenveLor.Core.Models;
using System.IO;
using RenveLor.Core.Services;
using PCLStorage;
using System.Linq;
using RenveLor.Resources.Strings;
using ScanCanvas;
using ScanCanvas.Figure;
using System.Threading.Tasks;
using TORMENEX.Core.Command;

namespace RenveLor.Core.ViewModels
{
	public class ExportViewModel : BaseDialogViewModel
	{
		private IList<MatData> matDataList;

		private IBaseDialogService dialogService;
		private IMessageDialogService messageDialogService;

		string defaultFileName;

		private string fileName;

		private string saveFolder;
		/// <summary>
		/// Returns a new empty list on every get, so the dialog shows no common buttons.
		/// </summary>
		public override List<BaseDialogButton> CommonButtonList
		{
			get
			{
				return new List<BaseDialogButton>();
			}
		}
		private PropertyBindableCommand selectFolderCommand;

		private PropertyBindableCommand initSettingCommand;

		private PropertyBindableCommand saveFcmCommand;
		/// <summary>
		/// The folder is the saved export setting, or the environment's default export path when
		/// that setting is null or empty. The default name is the construction time as
		/// year-month-day_hourminute.
		/// </summary>
		public ExportViewModel(IBaseDialogService service, IList<MatData> matCanvasList)
		{
			dialogService = service;
			matDataList = matCanvasList;
			ErrorMessage = string.Empty;
			saveFolder = string.IsNullOrEmpty(ApplicationSettingManager.Instance.Setting.ExportFolder) ? CDI.Resolve<IApplicationEnvironmentService>().GetDefaultExportPath()
						: ApplicationSettingManager.Instance.Setting.ExportFolder;
			defaultFileName = DateTime.Now.ToString("yyyy-MM-dd_HHmm");
			FileName = defaultFileName;
			messageDialogService = CDI.Resolve<IMessageDialogService>();
		}

		public string FileName
		{
			get { return fileName; }
			// Checks run in order: blank or whitespace first, then any character from
			// Path.GetInvalidFileNameChars. The first match sets the error; otherwise the error is
			// cleared.
			set
			{
				fileName = value;
				if (string.IsNullOrWhiteSpace(FileName))
				{
					ErrorMessage = "ファイル名を入力してください";
				}
				else if (FileName.IndexOfAny(Path.GetInvalidFileNameChars()) != -1)
				{
					ErrorMessage = "ファイル名には次の文字は使えません:   \\ / : * ? \" < > |";
				}
				else
				{
					ErrorMessage = string.Empty;
				}
				RaisePropertyChanged(() => FileName);
				RaisePropertyChanged(() => FileNameExample);
				RaisePropertyChanged(() => ErrorMessage);
				RaisePropertyChanged(() => FileNameValid);
				// Re-evaluates the save command's FileNameValid predicate, so save is enabled or
				// disabled as the name changes.
				SaveFcmCommand.RaiseCanExecuteChanged();
			}
		}

		public bool FileNameValid
		{
			get { return string.IsNullOrEmpty(ErrorMessage); }
		}

		public string ErrorMessage { get; set; }

		public string FileNameExample
		{
			get
			{
				// The _XX suffix appears only when more than one mat is selected, e.g. name scan
				// gives scan.fcm with zero or one selected and scan_XX.fcm with three.
				if (!string.IsNullOrWhiteSpace(FileName))
					return FileName + (matDataList.Count(m => m.IsSelected) <= 1 ? string.Empty : "_XX") + ".fcm";

				return string.Empty;
			}
		}

		public string SaveFolder {
			get { return saveFolder; }
			set
			{
				saveFolder = value;
				RaisePropertyChanged(() => SaveFolder);
			}
		}
		public PropertyBindableCommand SelectFolderCommand
		{
			get
			{
				return selectFolderCommand ??
					(selectFolderCommand = new PropertyBindableCommand(() =>
						{
							var fileSelector = Mvx.Resolve<IFileDialogService>();
							var dirPath = fileSelector.ShowFolderBrowserDialog(saveFolder, "フォルダを選択");
							// A null or empty result leaves the current folder unchanged.
							if (!string.IsNullOrEmpty(dirPath))
							{
								SaveFolder = dirPath;
							}
						}));
			}
		}

		public PropertyBindableCommand InitSettingCommand
		{
			get
			{
				return initSettingCommand ?? 
					(initSettingCommand = new PropertyBindableCommand(() => { 
						// Restores the timestamp taken at construction rather than a fresh one,
						// and the environment default folder rather than the saved setting.
						FileName = defaultFileName;
						SaveFolder = CDI.Resolve<IApplicationEnvironmentService>().GetDefaultExportPath();
					}));
			}
		}

		public PropertyBindableCommand SaveFcmCommand
		{
			get
			{
				return saveFcmCommand ??
					(saveFcmCommand = new PropertyBindableCommand(
						() =>
						{
							// The folder is stored before saving, so it is kept even if the
							// overwrite prompt is cancelled or the save reports errors. The
							// settings write is not awaited.
							ApplicationSettingManager.Instance.Setting.ExportFolder = saveFolder;
							Task.Run(async () => await ApplicationSettingManager.Instance.SaveSettingAsync());
							saveFiles();
						},
						() => { return FileNameValid; }
					));
			}
		}

		private void saveFiles()
		{
			List<string> duplicateNames = ExportManager.Instance.CheckExistedFiles(matDataList, saveFolder, FileName);
			if (duplicateNames.Count > 0)
			{
				// needSave stays false unless the save button's callback has run by the time
				// ShowMultiLine returns.
				bool needSave = false;
				List<MessageDialogButton> buttonList = new List<MessageDialogButton>()
				{
					new MessageDialogButton(RenveLor.Resources.Strings.Resources.BUTTON_TITLE_FILE_SAVE, () => {needSave = true;}, ButtonStyle.Postive),
					new MessageDialogButton(RenveLor.Resources.Strings.Resources.BUTTON_TITLE_CANCEL, () => { needSave = false;}),
				};
				//shows same name file exited message
				messageDialogService.ShowMultiLine(
					new MessageData(
						MessageDialogType.Question,
						"同名のファイルが存在します。",
						"置き換えますか?",
						duplicateNames.ToDictionary(s => s, s => string.Empty),
						buttonList
					)
				);
				if (!needSave) return;
			}
		
			// errResult pairs each key with an error code. A non-empty result shows each code's
			// message and keeps the dialog open.
			var errResult = ExportManager.Instance.SaveFile(matDataList, saveFolder, FileName);
			if (errResult.Count > 0)
			{
				messageDialogService.ShowMultiLine(new MessageData(
					MessageDialogType.Error,
					RenveLor.Resources.Strings.Resources.MESSAGE_TITLE_ERROR,
					errResult.ToDictionary(e => e.Key, e => CanvasWorkspaceError.Instance.GetMessage(e.Value) + Environment.NewLine),
						new List<ButtonType>() { ButtonType.OK })
				);
			}
			else
			{
				dialogService.Dismiss();
			}
		}
	}
}
