/*
 * Gives each image-trace processing type its picker title, body text and icon path. All three
 * overrides cast the model value to TraceProcType and branch only on COLOR_OPTION and
 * OUTLINE_OPTION. Every other value falls through to the EIT title, body and icon. The default
 * branch is therefore a real displayed choice, not an error case, and it also catches any type
 * added later.
 */
using TORMENEX.Core.DisplayObject;
using RenveLor.Core.Models;
using RenveLor.Core.Services;
using MvvmCross.Platform;
using System;
using System.Linq;
using static RenveLor.Core.Models.ImageTraceManager;

namespace RenveLor.Core.DisplayObjects
{
    public class TraceProcTypeDisplayObjectCreator<T> : PropertyDisplayObjectCreator<T>
    {
        protected override String GetDisplayName(T modelValue)
        {
            var value = this.Cast<TraceProcType>(modelValue);
            switch (value)
            {
                case TraceProcType.COLOR_OPTION:
                    return Resources.Strings.Resources.LABEL_IMAGE_TRACE_METHOD_COLOR_TITLE;
                case TraceProcType.OUTLINE_OPTION:
                    return Resources.Strings.Resources.LABEL_IMAGE_TRACE_METHOD_OUTLINE_TITLE;
                default:
                    return Resources.Strings.Resources.LABEL_IMAGE_TRACE_METHOD_EIT_TITLE;
            }
        }

        protected override String GetDisplayDescription(T modelValue)
        {
            var value = this.Cast<TraceProcType>(modelValue);
            switch (value)
            {
                case TraceProcType.COLOR_OPTION:
                    return Resources.Strings.Resources.LABEL_IMAGE_TRACE_METHOD_COLOR_BODY;
                case TraceProcType.OUTLINE_OPTION:
                    return Resources.Strings.Resources.LABEL_IMAGE_TRACE_METHOD_OUTLINE_BODY;
                default:
                    return Resources.Strings.Resources.LABEL_IMAGE_TRACE_METHOD_EIT_BODY;
            }
        }

        protected override String GetImagePath(T modelValue)
        {
            // Unlike the rhinestone creator, the icon comes from an IPathService resolved through
            // the MvvmCross Mvx locator. It is named by a relative path string rather than an enum
            // key, so renaming an image file means editing these three literals.
            var pathService = Mvx.Resolve<IPathService>();
            var value = this.Cast<TraceProcType>(modelValue);
            switch (value)
            {
                case TraceProcType.COLOR_OPTION: return pathService.GetImagePath("ImageTrace/btn_ic_imgtrace_color");
                case TraceProcType.OUTLINE_OPTION: return pathService.GetImagePath("ImageTrace/btn_ic_imgtrace_outline");
                default: return pathService.GetImagePath("ImageTrace/btn_ic_imgtrace_eit");
            }
        }
    }
}
