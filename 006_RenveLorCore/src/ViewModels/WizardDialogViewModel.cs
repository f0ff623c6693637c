/*
 * Abstract base for wizard dialogs; each subclass supplies a title and description for its current
 * step.
 */
using RenveLor.Resources.Strings;
using RenveLor.Core.DisplayObjects;
using RenveLor.Core.Services;
using RenveLor.Core.Models;

namespace RenveLor.Core.ViewModels
{
    public abstract class WizardDialogViewModel : BaseDialogViewModel
    {
        public abstract string StepTitle { get; }
        public abstract string StepDescription { get; }
    }
}
