/*
 * Translates between a combined mat type (area size plus orientation) and the separate area type
 * and direction values the UI works with, and decides which sizes and options to offer.
 * GetAvailableCanvasAreaType builds the size list from activation flags in CanvasAccessUtil and
 * capability checks on the ISupportFunctionService resolved through CDI, so that service must be
 * registered before the list is read. GetAreaTypeFromCanvasType and GetDirectionFromCanvasType
 * split a mat type, ConvertToCanvasMatType joins the parts back, and the mat-type overloads of the
 * availability checks go through the area-type split. Display strings follow the base unit
 * currently held by UnitManager. Image paths come from IImagePathService.
 */
using ScanCanvas;
using static ScanCanvas.Geometry.UnitConverter;
using System.Collections.Generic;
using Unit = ScanCanvas.Geometry.UnitConverter.Unit;
using RenveLor.Core.Services;
using RenveLor.Core.Utils;
using System;

namespace RenveLor.Core.Models
{
    public sealed class CanvasAreaSizeManager
    {
        //!< Default Rollfeeder standard mat is 36inch
        //36*5080/2=91440
        public const double DEFAULT_ROLLFEEDER_LENGTH_SC = 36.0 * 5080.0 / 2.0;

        // Singleton instance
        private static CanvasAreaSizeManager instance = new CanvasAreaSizeManager();
        /// <summary>
        /// Returns the object created by the static field initializer; nothing in this class
        /// replaces it.
        /// </summary>
        public static CanvasAreaSizeManager Instance
        {
            get
            {
                return instance;
            }
        }
        
        private CanvasAreaSizeManager()
        {
            // Fixed at construction in the order Portrait, Landscape; the private setter means
            // only this class can swap the list.
            DirectionCollection = new List<CanvasAreaDirection> { CanvasAreaDirection.Portrait, CanvasAreaDirection.Landscape };
            // Holds only the two inch sizes, unlike AreaTypeCollection, which can add optional
            // sizes.
            MatCanvasAreaTypeCollection = new List<CanvasAreaType> { CanvasAreaType.Inch12, CanvasAreaType.Inch24 };
        }

        // Type collection for CanvasAreaType in UI
        public List<CanvasAreaType> AreaTypeCollection
        {
            get
            {
                // Builds a new list on every read, so it reflects the current activation flags and
                // service support, and changes made to a returned list are not kept.
                return GetAvailableCanvasAreaType();
            }
        }

        // Type collection for CanvasAreaDirection in UI
        public List<CanvasAreaDirection> DirectionCollection
        {
            get; private set;
        }

        /// <summary>
        /// Set once in the constructor to the two inch sizes and not changed anywhere else in this
        /// class.
        /// </summary>
        public List<CanvasAreaType> MatCanvasAreaTypeCollection
        {
            get; private set;
        }

        /// <summary>
        /// Return all available CanvasAreaType
        /// </summary>
        /// <returns>A List of available CanvasAreaType</returns>
        public List<CanvasAreaType> GetAvailableCanvasAreaType()
        {
            // The two inch sizes are always present and always come first.
            List<CanvasAreaType> type = new List<CanvasAreaType>(){CanvasAreaType.Inch12,
                                                                   CanvasAreaType.Inch24};
            // && short-circuits, so the support service is only resolved when the activation flag
            // is on. Print-to-cut adds six sizes including Free.
            if (CanvasAccessUtil.ActivatedPrintToCut && CDI.Resolve<ISupportFunctionService>().IsPrintToCutSupported())
            {
                type.AddRange(new CanvasAreaType[]{ CanvasAreaType.A4,
                                                    CanvasAreaType.PostCard,
                                                    CanvasAreaType.Letter,
                                                    CanvasAreaType.A3,
                                                    CanvasAreaType.Ledger,
                                                    CanvasAreaType.Free
                                                  });
            }
            else if (CanvasAccessUtil.ActivatedVinylBlade && CDI.Resolve<ISupportFunctionService>().IsVinylBladeSupported())
            {
                type.Add(CanvasAreaType.Free);
            }

            // Independent of the two branches above and appended last. For example, with
            // print-to-cut off, vinyl blade active and supported, and roll feeder active and
            // supported, the result is Inch12, Inch24, Free, RollFeeder.
            if (CanvasAccessUtil.ActivatedRollFeeder && CDI.Resolve<ISupportFunctionService>().IsRollFeederSupported())
            {
                type.Add(CanvasAreaType.RollFeeder);
            }

            return type;
        }

        /// <summary>
        /// Convert from CanvasMatType to CanvasAreaType
        /// </summary>
        /// <param name="type">CanvasMatType which need to convert to CanvasAreaType</param>
        /// <returns>CanvasAreaType corespoding to CanvasMatType</returns>
        public CanvasAreaType GetAreaTypeFromCanvasType(CanvasMatType type)
        {
            // Each portrait/landscape pair collapses to one area type; Free has no orientation
            // variants.
            switch (type)
            {
                case CanvasMatType.Inch12Portrait:
                case CanvasMatType.Inch12Landscape:
                    return CanvasAreaType.Inch12;

                case CanvasMatType.Inch24Portrait:
                case CanvasMatType.Inch24Landscape:
                    return CanvasAreaType.Inch24;

                case CanvasMatType.A4Portrait:
                case CanvasMatType.A4Landscape:
                    return CanvasAreaType.A4;

                case CanvasMatType.LetterPortrait:
                case CanvasMatType.LetterLandscape:
                    return CanvasAreaType.Letter;

                case CanvasMatType.PostcardPortrait:
                case CanvasMatType.PostcardLandscape:
                    return CanvasAreaType.PostCard;

                case CanvasMatType.A3Portrait:
                case CanvasMatType.A3Landscape:
                    return CanvasAreaType.A3;

                case CanvasMatType.LedgerPortrait:
                case CanvasMatType.LedgerLandscape:
                    return CanvasAreaType.Ledger;
                case CanvasMatType.Free:
                    return CanvasAreaType.Free;
                case CanvasMatType.RollfeederPortrait:
                case CanvasMatType.RollfeederLandscape:
                    return CanvasAreaType.RollFeeder;

                default:
                    // Any value not listed falls back to Inch12, so an unmapped mat type is
                    // treated as the 12 inch mat rather than rejected.
                    return CanvasAreaType.Inch12;
            }
        }

        /// <summary>
        /// Convert from CanvasMatType to CanvasAreaDirection
        /// </summary>
        /// <param name="type">CanvasMatType which need to convert to CanvasAreaDirection</param>
        /// <returns>CanvasAreaDirection corespoding to CanvasMatType</returns>
        public CanvasAreaDirection GetDirectionFromCanvasType(CanvasMatType type)
        {
            // Free is not listed in either group, so it reaches the default and reports Portrait.
            switch (type)
            {
                case CanvasMatType.Inch12Portrait:
                case CanvasMatType.Inch24Portrait:
                case CanvasMatType.A4Portrait:
                case CanvasMatType.LetterPortrait:
                case CanvasMatType.PostcardPortrait:
                case CanvasMatType.RollfeederPortrait:
                case CanvasMatType.A3Portrait:
                case CanvasMatType.LedgerPortrait:
                    return CanvasAreaDirection.Portrait;

                case CanvasMatType.Inch12Landscape:
                case CanvasMatType.Inch24Landscape:
                case CanvasMatType.A4Landscape:
                case CanvasMatType.LetterLandscape:
                case CanvasMatType.PostcardLandscape:
                case CanvasMatType.RollfeederLandscape:
                case CanvasMatType.A3Landscape:
                case CanvasMatType.LedgerLandscape:
                    return CanvasAreaDirection.Landscape;

                default:
                    // Free and any unlisted value land here.
                    return CanvasAreaDirection.Portrait;
            }
        }

        /// <summary>
        /// Convert from CanvasAreaType, CanvasAreaDirection to CanvasMatType
        /// </summary>
        /// <param name="type">CanvasAreaType value</param>
        /// <param name="direction">CanvasAreaDirection value</param>
        /// <returns>CanvasMatType corepsoding to CanvasAreaType and CanvasAreaDirection</returns>
        public CanvasMatType ConvertToCanvasMatType(CanvasAreaType type, CanvasAreaDirection direction)
        {
            // Each ternary treats any direction other than Portrait as Landscape.
            switch (type)
            {
                case CanvasAreaType.Inch12:
                    return direction == CanvasAreaDirection.Portrait ? CanvasMatType.Inch12Portrait : CanvasMatType.Inch12Landscape;

                case CanvasAreaType.Inch24:
                    return direction == CanvasAreaDirection.Portrait ? CanvasMatType.Inch24Portrait : CanvasMatType.Inch24Landscape;

                case CanvasAreaType.A4:
                    return direction == CanvasAreaDirection.Portrait ? CanvasMatType.A4Portrait : CanvasMatType.A4Landscape;

                case CanvasAreaType.Letter:
                    return direction == CanvasAreaDirection.Portrait ? CanvasMatType.LetterPortrait : CanvasMatType.LetterLandscape;

                case CanvasAreaType.PostCard:
                    return direction == CanvasAreaDirection.Portrait ? CanvasMatType.PostcardPortrait : CanvasMatType.PostcardLandscape;

                case CanvasAreaType.A3:
                    return direction == CanvasAreaDirection.Portrait ? CanvasMatType.A3Portrait : CanvasMatType.A3Landscape;

                case CanvasAreaType.Ledger:
                    return direction == CanvasAreaDirection.Portrait ? CanvasMatType.LedgerPortrait : CanvasMatType.LedgerLandscape;

                case CanvasAreaType.Free:
                    // Free ignores the direction, so the round trip is lossy:
                    // ConvertToCanvasMatType(Free, Landscape) gives Free, and
                    // GetDirectionFromCanvasType(Free) then gives Portrait.
                    return CanvasMatType.Free;
                case CanvasAreaType.RollFeeder:
                    return direction == CanvasAreaDirection.Portrait ? CanvasMatType.RollfeederPortrait : CanvasMatType.RollfeederLandscape;

                default:
                    // Unknown area types fall back to the portrait 12 inch mat, which matches the
                    // defaults of the two split methods.
                    return CanvasMatType.Inch12Portrait;
            }
        }

        /// <summary>
        /// Check if the direction variable is availble
        /// </summary>
        /// <param name="type">CanvasMatType value</param>
        /// <returns>Boolean value indecating if the CanvasMatType can be available</returns>
        public bool IsDirectionAvailable(CanvasMatType type)
        {
            // Reduces the mat type to its area type first, so orientation plays no part in the
            // answer.
            return IsDirectionAvailable(GetAreaTypeFromCanvasType(type));
        }

        /// <summary>
        /// Check if the direction variable is availble
        /// </summary>
        /// <param name="type">CanvasAreaType value</param>
        /// <returns>Boolean value indecating if the CanvasAreaType can be available</returns>
        public bool IsDirectionAvailable(CanvasAreaType type)
        {
            // For the five paper sizes, the answer comes from the support service, which is
            // resolved on each call.
            if (type == CanvasAreaType.A4 || 
                type == CanvasAreaType.PostCard ||
                type == CanvasAreaType.Letter ||
                type == CanvasAreaType.A3 ||
                type == CanvasAreaType.Ledger)
            {
                return CDI.Resolve<ISupportFunctionService>().IsArtBoardLandscapeSupported();
            }

            if (type == CanvasAreaType.RollFeeder)
            {
                // Roll feeder always allows a direction choice, with no service check.
                return true;
            }

            // Inch12, Inch24, Free and any other value get no direction choice.
            return false;
        }

        /// <summary>
        /// Check if the PrintMark service is availble
        /// </summary>
        /// <param name="type">CanvasMatType value</param>
        /// <returns>Boolean value indecating if the CanvasMatType can be available</returns>
        public bool IsPrintMarkAvailable(CanvasMatType type)
        {
            // Goes through the area type, so both orientations of a size give the same answer.
            return IsPrintMarkAvailable(GetAreaTypeFromCanvasType(type));
        }

        /// <summary>
        /// Check if the PrintMark service is availble
        /// </summary>
        /// <param name="type">CanvasAreaType value</param>
        /// <returns>Boolean value indecating if the CanvasAreaType can be available</returns>
        public bool IsPrintMarkAvailable(CanvasAreaType type)
        {
            // The same five paper sizes as IsDirectionAvailable, but here the answer is true with
            // no service call.
            if (type == CanvasAreaType.A4 ||
                type == CanvasAreaType.PostCard ||
                type == CanvasAreaType.Letter ||
                type == CanvasAreaType.A3 ||
                type == CanvasAreaType.Ledger)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Get the canvas direction display string
        /// </summary>
        /// <param name="direction">CanvasAreaDirection value</param>
        /// <returns>Display string of canvas direction</returns>
        public string GetDirectionDisplayString(CanvasAreaDirection direction)
        {
            switch (direction)
            {
                case CanvasAreaDirection.Portrait:
                    return Resources.Strings.Resources.CANVAS_DIRECTION_PORTRAIT;

                case CanvasAreaDirection.Landscape:
                    return Resources.Strings.Resources.CANVAS_DIRECTION_LANDSCAPE;
            }

            // Reached only for a direction outside the two handled values.
            return "";
        }

        /// <summary>
        /// Get the canvas area size display string
        /// </summary>
        /// <param name="type">CanvasAreaType value</param>
        /// <returns>Size display string of canvas</returns>
        public string GetAreaTypeDisplayString(CanvasAreaType type)
        {
            // Only MM and Inch are handled. Any other base unit, or a type missing from the inner
            // switch, leaves the switch and returns an empty string at the end.
            switch (UnitManager.Instance.BaseUnit)
            {
                case Unit.MM:
                    {
                        switch (type)
                        {
                            case CanvasAreaType.Inch12:
                                return Resources.Strings.Resources.CANVAS_SIZE_MM_12_12;

                            case CanvasAreaType.Inch24:
                                return Resources.Strings.Resources.CANVAS_SIZE_MM_12_24;

                            case CanvasAreaType.A4:
                                return Resources.Strings.Resources.CANVAS_SIZE_MM_A4;

                            case CanvasAreaType.Letter:
                                return Resources.Strings.Resources.CANVAS_SIZE_MM_LETTER;

                            case CanvasAreaType.PostCard:
                                return Resources.Strings.Resources.CANVAS_SIZE_MM_POSTCARD;

                            case CanvasAreaType.A3:
                                return Resources.Strings.Resources.CANVAS_SIZE_MM_A3;

                            case CanvasAreaType.Ledger:
                                return Resources.Strings.Resources.CANVAS_SIZE_MM_LEDGER;

                            case CanvasAreaType.Free:
                                return Resources.Strings.Resources.CANVAS_SIZE_MM_FREE;

                            case CanvasAreaType.RollFeeder:
                                return Resources.Strings.Resources.CANVAS_SIZE_MM_ROLLFEEDER;
                        }
                    }
                    // Reached only when the inner switch matched no type.
                    break;

                case Unit.Inch:
                    {
                        switch (type)
                        {
                            case CanvasAreaType.Inch12:
                                return Resources.Strings.Resources.CANVAS_SIZE_INCH_12_12;

                            case CanvasAreaType.Inch24:
                                return Resources.Strings.Resources.CANVAS_SIZE_INCH_12_24;

                            case CanvasAreaType.A4:
                                return Resources.Strings.Resources.CANVAS_SIZE_INCH_A4;

                            case CanvasAreaType.Letter:
                                return Resources.Strings.Resources.CANVAS_SIZE_INCH_LETTER;

                            case CanvasAreaType.PostCard:
                                return Resources.Strings.Resources.CANVAS_SIZE_INCH_POSTCARD;

                            case CanvasAreaType.A3:
                                return Resources.Strings.Resources.CANVAS_SIZE_INCH_A3;

                            case CanvasAreaType.Ledger:
                                return Resources.Strings.Resources.CANVAS_SIZE_INCH_LEDGER;

                            case CanvasAreaType.Free:
                                return Resources.Strings.Resources.CANVAS_SIZE_INCH_FREE;

                            case CanvasAreaType.RollFeeder:
                                return Resources.Strings.Resources.CANVAS_SIZE_INCH_ROLLFEEDER;
                        }
                    }
                    break;
            }
           
            return "";
        }

        /// <summary>
        /// Get image path of direction button
        /// </summary>
        /// <param name="direction">CanvasAreaDirection value</param>
        /// <returns>Image path of direction button</returns>
        public string GetDirectionImagePath(CanvasAreaDirection direction)
        {
            // Resolved before the switch, so the service is looked up even when the direction
            // matches no case.
            IImagePathService imagePathService = CDI.Resolve<IImagePathService>();
            switch (direction)
            {
                case CanvasAreaDirection.Portrait:
                    return imagePathService.GetImagePath(ImageResourceTypes.ArtboardPortrait);

                case CanvasAreaDirection.Landscape:
                    return imagePathService.GetImagePath(ImageResourceTypes.ArtboardLanscape);
            }

            // Returned for a direction outside the two handled values.
            return "";
        }
    }
}
