/*
 * Supplies the text and footer button for a dialog that reports a failed transfer. The constructor
 * stores the dialog service and the fail type, then builds a single OK button whose action
 * dismisses the dialog through that service. TitleText and BodyText both compare the stored type
 * with __FAILED__RECEVIE to choose between receive-failure strings and generic transfer-failure
 * strings.
 */
using System;
using RenveLor.Core.DisplayObjects;
using RenveLor.Core.Services;
using System.Collections.Generic;

namespace RenveLor.Core.ViewModels
{
    using Resources = RenveLor.Resources.Strings.Resources;

    public class TransferFailDialogViewModel : BaseDialogViewModel
    {
        private IBaseDialogService dialogService;
        private TransferFailType failType;

        private List<BaseDialogButton> commonButtonList;

        public TransferFailDialogViewModel(IBaseDialogService service, TransferFailType type){
            dialogService = service;
            failType = type;
            // Runs after both fields are set, so CommonButtonList returns a ready list from
            // construction onward.
            createFooterButtons ();

        }
        
        void createFooterButtons (){
            commonButtonList = new List<BaseDialogButton> {
                new BaseDialogButton (
                    Resources.BUTTON_TITLE_OK, new Action (() => {
                        // The lambda reads dialogService when the button is pressed, not when the
                        // list is built.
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
            
        public String TitleText {
            get{ 
                // Only __FAILED__RECEVIE selects the receive wording; every other TransferFailType
                // value falls to the else branch.
                if (failType == TransferFailType.__FAILED__RECEVIE) {
                    return Resources.TEXT_RECEIVE_DATA_FAIL_BODY1;
                } else {
                    return Resources.TEXT_TRANSER_FAIL_BODY1;
                }
            }
        }

        public String BodyText {
            get {
                // Uses the same test as TitleText, so the title and body always come from the same
                // pair.
                if (failType == TransferFailType.__FAILED__RECEVIE) {
                    return Resources.TEXT_RECEIVE_DATA_FAIL_BODY2;
                } else {
                    return Resources.MESSAGE_BODY_N10012;
                }
            }
        }

        public String CanvasLinkText {
            get {
                return Resources.TITLE_SCANNCUTCANVAS;
            }
        }

        public String TransferGuideLinkText {
            get {
                return "";
            }
        }

        public bool ShouldEnableForTransferGuide {
            get {
                return false;
            }
        }

    }

}
