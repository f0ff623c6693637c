/*
 * Groups sticker templates under one category and shows a localized label for it.
 */
using RenveLor.Core.Models;
using RenveLor.Core.Models.Sticker;
using RenveLor.Resources.Strings;
using System.Collections.Generic;
using System.Linq;

namespace RenveLor.Core.DisplayObjects.Sticker
{
    public class StickerTemplateCategory
    {
        /// <summary>
        /// Maps the category to a localized label from resources; any category without its own case
        /// gets the "other" label.
        /// </summary>
        public string Category
        {
            get
            {
                switch (this.CategoryType)
                {
                    case StickerCategory.Frame:
                        return Resources.Strings.Resources.LABEL_STICKER_CATEGORY_FRAME;
                    case StickerCategory.OnePoint:
                        return Resources.Strings.Resources.LABEL_STICKER_CATEGORY_ONEPOINT;
                    case StickerCategory.Border:
                        return Resources.Strings.Resources.LABEL_STICKER_CATEGORY_BORDER;
                    default:
                        return Resources.Strings.Resources.LABEL_STICKER_CATEGORY_OTHER;
                }
            }
        }
        public StickerCategory CategoryType { get; }
        public List<StickerTemplateDisplayObject> Templates { get; }

        public StickerTemplateCategory(StickerCategory category, IEnumerable<StickerTemplateDisplayObject> templates)
        {
            this.CategoryType = category;
            // ToList copies the templates into a new list, so later changes to the source sequence
            // do not reach this category; a null sequence throws.
            this.Templates = templates.ToList();
        }
    }
}
