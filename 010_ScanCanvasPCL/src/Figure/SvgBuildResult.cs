/*
 * Holds the objects built from an SVG document, a flat list of the free forms found in them
 * (including forms nested in groups), and a build error mapped from the parse error. Each parse
 * error maps to the build error of the same name.
 */
using ScanCanvas.Figure.Svg;
using System.Linq;

namespace ScanCanvas.Figure
{
   public class SvgBuildResult
   {
      public enum SvgBuildError
      {
         None,

         /// <summary>
         /// 一部の属性がパースできない、不正な属性を含む（タグはパースできている）
         /// 例えば　width="0%" height="0%"のような場合
         /// </summary>
         XmlError,

         /// <summary>
         /// 一部のタグがパースできない、不正なタグを含む。
         /// </summary>
         TagWarn,

         /// <summary>
         /// SVGのX要素がパースできない。「&lt;svg」はあるが「&lt;/svg」タグが無い
         /// </summary>
         TagError,

         /// <summary>
         /// SVGのX要素がパースできない。「&lt;svg」がない
         /// </summary>
         NoElement,
      }

      public IScanCanvasObject[] ScanCanvasObjects { get; private set; }

      public IFreeForm[] FreeForms { get; private set; }

      /// <summary>
      /// A public field with no setter guard. If the parse error matches none of the switch cases,
      /// it stays at its default value, SvgBuildError.None.
      /// </summary>
      public SvgBuildError Error;

      public SvgBuildResult( IScanCanvasObject[] objects, SvgParseResult.SvgParseError error )
      {
         ScanCanvasObjects = objects;
         FreeForms = GetFreeForms( objects );

         switch ( error )
         {
            case SvgParseResult.SvgParseError.None:
               Error = SvgBuildError.None;
               break;
            case SvgParseResult.SvgParseError.XmlError:
               Error = SvgBuildError.XmlError;
               break;
            case SvgParseResult.SvgParseError.TagWarn:
               Error = SvgBuildError.TagWarn;
               break;
            case SvgParseResult.SvgParseError.TagError:
               Error = SvgBuildError.TagError;
               break;
            case SvgParseResult.SvgParseError.NoElement:
               Error = SvgBuildError.NoElement;
               break;
         }
      }

      private IFreeForm[] GetFreeForms( IScanCanvasObject[] objects )
      {
          // Each object is expanded through groups via Items.Items, and only IFreeForm instances
          // are kept, in the order that expansion yields them.
          return objects.SelectMany( o => o.ExpandGroup<IScanCanvasObject, IGroup>( g => g.Items.Items ).OfType<IFreeForm>() ).ToArray();
      }
   }
}
