/*
 * Text field delegate that runs the action given at construction when editing ends; a null action
 * is ignored.
 */
using System;
using AppKit;
using Foundation;

namespace RenveLor.Mac.Views.Cell
{
    public class TextFieldDelegate : NSTextFieldDelegate
    {
        private Action onFinishEditing;

        public TextFieldDelegate(Action actFinish)
        {
            onFinishEditing = actFinish;
        }

        public override void EditingEnded(NSNotification notification)
        {
			onFinishEditing?.Invoke();
        }
    }
}
