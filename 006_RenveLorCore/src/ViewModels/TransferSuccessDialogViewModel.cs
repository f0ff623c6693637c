/*
 * Supplies the footer for a dialog confirming a successful transfer. The constructor stores the
 * dialog service and builds one positive OK button whose action calls Dismiss on that service, and
 * CommonButtonList returns that list.
 */
using System;
using RenveLor.Core.DisplayObjects;
using RenveLor.Core.Services;
using System.Collections.Generic;

namespace RenveLor.Core.ViewModels
{
    public class TransferSuccessDialogViewModel : BaseDialogViewModel
    {
        private IBaseDialogService dialogService;

        private List<BaseDialogButton> commonButtonList;

        public TransferSuccessDialogViewModel(IBaseDialogService service){
            dialogService = service;
            createFooterButtons ();

        }
        void createFooterButtons (){
            commonButtonList = new List<BaseDialogButton> {
                new BaseDialogButton (
                    Resources.Strings.Resources.BUTTON_TITLE_OK, new Action (() => {
                        // Reads dialogService when the button is pressed, not when the list is
                        // built.
                        dialogService.Dismiss();
                    }),
                    BaseDialogButton.BaseDialogButtonStyleKind.Positive
                    ,true
                    ),
            };
        }

        public override List<BaseDialogButton> CommonButtonList
        {
            get { return commonButtonList; }
        }
    }
}
