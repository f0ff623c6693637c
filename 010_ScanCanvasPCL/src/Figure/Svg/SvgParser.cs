/*
 * Turns SVG text into a list of path data by making three passes over the root's child elements on
 * one parser instance. The static entry loads the XML, runs the passes, and maps the outcome to a
 * status code: XML failure, no output, or recorded tag errors. When a manager is given, it also
 * sends a matching message. Pass one stores elements found directly inside defs blocks and records
 * every xlink:href value. Pass two runs only when the definition list reports referenced ids it
 * lacks, and searches the whole tree for them. Pass three converts everything outside defs into
 * path data. The definitions, id sets, defs depth and error flag are shared across passes, so an
 * instance serves a single document.
 */
using ScanCanvas.Figure.Svg.BasicShapes;
using ScanCanvas.Figure.Svg.DataTypes;
using ScanCanvas.Figure.Svg.DocumentStructure;
using ScanCanvas.Figure.Svg.PathData;
using ScanCanvas.Figure.Svg.Pathing;
using ScanCanvas.Figure.Svg.Transforms;
using ScanCanvas.Messages;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace ScanCanvas.Figure.Svg
{
	public sealed class SvgParser
	{
		/// <summary>
		/// Tag names are matched as the root's default namespace plus a lowercase local name.
		/// </summary>
		private XNamespace xmlNamespace;
		private SvgPathDataList pathDataList = new SvgPathDataList();
		private SvgDefinitionList defs = new SvgDefinitionList();
		private HashSet<string> xlinkHrefId = new HashSet<string>();
		private HashSet<string> notFoundId = new HashSet<string>();
		/// <summary>
		/// Depth of nested defs blocks; AddDefs stores a tag only while it is above zero.
		/// </summary>
		private int inDefs = 0;
		private bool IsInDefs => inDefs > 0;
		/// <summary>
		/// Set when a top-level child throws, a text element yields nothing, or a symbol element is
		/// met; it decides between TagWarn and TagError.
		/// </summary>
		private bool hasError = false;

		/// <summary>
		/// True when no manager was passed; elements marked thumbnail="none" are then skipped.
		/// </summary>
		private bool thumnbailMode = false;

		private void BeginDefs() => inDefs++;
		/// <summary>
		/// Clamped so an unbalanced call can't drive the depth negative.
		/// </summary>
		private void EndDefs() { if (inDefs > 0) { inDefs--; } }

		/// <summary>
		/// Selects the side effects of a pass; None is used when an element is re-parsed only to
		/// store it as a definition.
		/// </summary>
		private enum ParseTask
		{
			None,
			ParseDefs,
			FindId,
			parseTags
		}

		private SvgParser()
		{
		}

		/// <summary>
		/// Outcomes are traced as follows: no paths and hasError gives TagError, no paths and no
		/// error gives NoElement, and paths with hasError gives TagWarn. Only XmlException is
		/// caught here; per-element exceptions are already absorbed in ParseAllTags.
		/// </summary>
		public static SvgParseResult ParseXml(string xml, IManager manager = null)
		{
			var pathDataList = new SvgPathDataList();
			var error = SvgParseResult.SvgParseError.None;
			try
			{
				// A fresh instance per call, because the passes accumulate state in its fields.
				var parser = new SvgParser { thumnbailMode = manager == null };
				using (var sr = new StringReader(xml))
				{
					var doc = XDocument.Load(XmlReader.Create(sr, Global.NativeOperator.GetXmlReaderSetting()));
					pathDataList = parser.ParseXml(manager, doc);
				}
				if (pathDataList.Count == 0 && parser.hasError)
				{
					manager?.MessageCenter.Send(new SvgParserMessage_TagError());
					error = SvgParseResult.SvgParseError.TagError;
				}
				else if (pathDataList.Count == 0 && !parser.hasError)
				{
					manager?.MessageCenter.Send(new SvgParserMessage_NoElement());
					error = SvgParseResult.SvgParseError.NoElement;
				}
				else if (parser.hasError)
				{
					manager?.MessageCenter.Send(new SvgParserMessage_TagWarn());
					error = SvgParseResult.SvgParseError.TagWarn;
				}
			}
			catch (XmlException)
			{
				manager?.MessageCenter.Send(new SvgParserMessage_XmlError());
				error = SvgParseResult.SvgParseError.XmlError;
			}
			return new SvgParseResult(pathDataList, error);
		}

		/// <summary>
		/// Returns the value of the first comment among the document's top-level nodes, or an empty
		/// string when there is none, so scale detection never receives null.
		/// </summary>
		private static string GetCommentNodeValue(XDocument doc)
		{
			var value = string.Empty;
			var node = doc.FirstNode;
			while (node != null)
			{
				if (node.NodeType == XmlNodeType.Comment) { return (node as XComment).Value; }
				node = node.NextNode;
			}
			return value;
		}

		public SvgPathDataList ParseXml(IManager manager, XDocument doc)
		{
			this.xmlNamespace = doc.Root.GetDefaultNamespace();
			var commentNodeValue = GetCommentNodeValue(doc);
			var transforms = new SvgTransformCollection();
			// The root's scale goes into this collection, which is copied into passes two and
			// three but not into the defs pass.
			ParseSvgElement(doc.Root, transforms, commentNodeValue);

			{
				var elProp = new SvgElementProperty();
				var trans = new SvgTransformCollection();
				// Pass one: defs contents are collected, and hrefs are recorded for every visited
				// element.
				ParseAllTags(doc, elProp, trans, ParseTask.ParseDefs);
			}

			{
				var notContainsIds = this.defs.GetIdNotContains(this.xlinkHrefId).ToList();
				if (notContainsIds.Count > 0)
				{
					// Replaces the set so that AddTagInDefs looks only for the ids still missing.
					this.notFoundId = new HashSet<string>(notContainsIds);

					var elProp = new SvgElementProperty();
					var trans = new SvgTransformCollection();
					trans.AddRange(transforms);
					ParseAllTags(doc, elProp, trans, ParseTask.FindId);
				}
			}

			{
				var elProp = new SvgElementProperty();
				var trans = new SvgTransformCollection();
				trans.AddRange(transforms);
				// Pass three: visible elements become path data; defs blocks are not descended.
				ParseAllTags(doc, elProp, trans, ParseTask.parseTags);
			}

			return this.pathDataList.RemoveBlank();
		}

		/// <summary>
		/// Only the root's direct children are iterated, and deeper elements are reached through
		/// group recursion. An exception sets hasError and skips just that child, so its siblings
		/// still parse.
		/// </summary>
		private void ParseAllTags(XDocument doc, SvgElementProperty elProp, SvgTransformCollection transforms, ParseTask parseTask)
		{
			var el = doc.Root.Elements();
			foreach (var element in el)
			{
				try
				{
					this.ParseElement(element, elProp, transforms, parseTask);
				}
				catch (Exception)
				{
					hasError = true;
				}
			}
		}

		/// <summary>
		/// A ratio of exactly 1.0 adds no transform.
		/// </summary>
		private static void ParseSvgElement(XElement svg, SvgTransformCollection transforms, string commentNode)
		{
			var scale = SvgScaleRatio.GetScaleRatio(svg, commentNode);
			if (scale != 1.0)
			{
				transforms.Add(new SvgScale(scale));
			}
		}

		#region XML형태의 SvgPathData

		public static SvgPathDataList ParsePathData(string pathData)
		{
			var defs = new SvgDefinitionList();
			return ParsePathData(pathData, defs);
		}

		/// <summary>
		/// Parses one element string as a path using the given definitions and no transforms;
		/// XElement.Parse throws on malformed XML.
		/// </summary>
		public static SvgPathDataList ParsePathData(string pathData, SvgDefinitionList defs)
		{
			var doc = XElement.Parse(pathData);
			var elProp = new SvgElementProperty();
			var transforms = new SvgTransformCollection();
			var tag = SvgPath.ParseElement(doc, elProp, transforms, defs);

			var pathDataList = new SvgPathDataList();
			var data = tag.Parse().RemoveBlank();
			if (data != null)
			{
				pathDataList.AddRange(data);
			}

			return pathDataList;
		}

		/// <summary>
		/// Passing null transforms makes the segment parser skip the transform step.
		/// </summary>
		public static PathSegmentCollections ParsePathDataDAttr(string d)
		{
			return SvgPathSegmentParser.Parse(d, null);
		}

		/// <summary>
		/// Note the argument order: strokeWidth, stroke, fill, which differs from this method's
		/// parameters.
		/// </summary>
		public static SvgPathData ParsePathDataDAttr(string d, long fill, long stroke, int strokeWidth)
		{
			return new SvgPathData(
				SvgPathSegmentParser.Parse(d, new SvgTransformCollection())
				, strokeWidth
				, stroke
				, fill
			);
		}
		#endregion

		private void ParseElement(XElement element, SvgElementProperty elementProperty, SvgTransformCollection transforms, ParseTask parseTask)
		{
			var tag = this.ParseTag(element, elementProperty, transforms, parseTask);
			if (tag != null)
			{
				if (parseTask == ParseTask.ParseDefs)
				{
					this.AddDefs(element, tag);
				}
				else if (parseTask == ParseTask.parseTags)
				{
					this.AddPathDataList(tag);
				}
				else if (parseTask == ParseTask.FindId)
				{
					AddTagInDefs(element, elementProperty, transforms, tag);
				}
			}

		}

		/// <summary>
		/// The finally block restores the depth even when a child throws, so later siblings are not
		/// treated as inside defs.
		/// </summary>
		private void ParseDefsTag(XElement element, SvgElementProperty elementProperty, SvgTransformCollection transforms, ParseTask parseTask)
		{
			this.BeginDefs();
			try
			{
				foreach (var child in element.Elements())
				{
					this.ParseElement(child, elementProperty, transforms, parseTask);
				}
			}
			finally
			{
				this.EndDefs();
			}
		}

		/// <summary>
		/// References are recorded with a leading '#', so the lookup prefixes the bare id.
		/// Transforms are cleared, so a definition found in the tree is stored without the
		/// transforms of the place where it was found. Returns true only when something was stored.
		/// </summary>
		private bool AddTagInDefs(XElement element, SvgElementProperty elementProperty, SvgTransformCollection transforms, SvgVisualElement tag)
		{
			var id = element.Attribute("id")?.Value;
			if (string.IsNullOrEmpty(id)) { return false; }

			if (this.notFoundId.Contains("#" + id) == false) { return false; }

			if (tag == null)
			{
				// Re-parsing with None avoids re-recording hrefs or recursing into this method
				// again.
				tag = this.ParseTag(element, elementProperty, transforms, ParseTask.None);
			}

			if (tag != null)
			{
				tag.Transforms.Clear();
				defs.Add(id, tag);
				this.notFoundId.Remove(id);
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// The pass-specific side effects run first, for every element visited, including nested
		/// children reached through groups.
		/// </summary>
		private SvgVisualElement ParseTag(XElement element, SvgElementProperty elementProperty, SvgTransformCollection transforms, ParseTask parseTask)
		{
			if (parseTask == ParseTask.ParseDefs)
			{
				var xlinkHref = SvgXlinkHrefAttribute.GetValue(element);
				if (xlinkHref != null)
				{
					this.xlinkHrefId.Add(xlinkHref);
				}
			}
			else if (parseTask == ParseTask.FindId)
			{
				AddTagInDefs(element, elementProperty, transforms, null);
			}

			if (thumnbailMode)
			{
				if (element.Attribute("thumbnail")?.Value == "none") { return null; }
			}

			// Lowercasing the whole expanded name lets mixed-case names such as linearGradient
			// match the lowercase literals below.
			var tagName = element.Name.ToString().ToLower();
			if (tagName == this.xmlNamespace + "path")
			{
				return SvgPath.ParseElement(element, elementProperty, transforms, this.defs);
			}
			else if (tagName == this.xmlNamespace + "circle")
			{
				return SvgCircle.ParseElement(element, elementProperty, transforms, this.defs);
			}
			else if (tagName == this.xmlNamespace + "line")
			{
				return SvgLine.ParseElement(element, elementProperty, transforms, this.defs);
			}
			else if (tagName == this.xmlNamespace + "polyline")
			{
				return SvgPolyline.ParseElement(element, elementProperty, transforms, this.defs);
			}
			else if (tagName == this.xmlNamespace + "polygon")
			{
				return SvgPolygon.ParseElement(element, elementProperty, transforms, this.defs);
			}
			else if (tagName == this.xmlNamespace + "rect")
			{
				return ParseRectElementTag(element, elementProperty, transforms, this.defs);
			}
			else if (tagName == this.xmlNamespace + "ellipse")
			{
				return SvgEllipse.ParseElement(element, elementProperty, transforms, this.defs);
			}
			else if (tagName == this.xmlNamespace + "image")
			{
				return SvgImage.ParseElement(element, elementProperty, transforms, this.defs);
			}
			else if (tagName == this.xmlNamespace + "g")
			{
				// The last argument distinguishes a group from the generic container that any
				// unlisted tag becomes.
				return this.ParseGroupElementTag(element, elementProperty, transforms, this.defs, parseTask, true);
			}
			else if (tagName == this.xmlNamespace + "use")
			{
				return SvgUse.ParseElement(element, elementProperty, transforms, this.defs);
			}
			else if (tagName == this.xmlNamespace + "text")
			{
				var tag = SvgText.ParseElement(element, elementProperty, transforms, this.defs);

				if (tag == null)
				{
					hasError = true;
					return null;
				}

				return tag;
			}
			else if (tagName == this.xmlNamespace + "symbol")
			{
				// Symbol elements are not converted; they only flag an error.
				hasError = true;
				return null;
			}
			else if (tagName == this.xmlNamespace + "defs")
			{
				// A defs block is descended only in pass one. In the other passes its contents are
				// skipped, and no container is returned for it.
				if (parseTask == ParseTask.ParseDefs)
				{
					this.ParseDefsTag(element, elementProperty, transforms, parseTask);
				}
				return null;
			}
			else if (tagName == this.xmlNamespace + "lineargradient")
			{
				return SvgLinearGradientTag.ParseElement(element, elementProperty, transforms, this.defs);
			}
			else
			{
				// Unknown tags still have their children parsed, wrapped in a plain container.
				return this.ParseGroupElementTag(element, elementProperty, transforms, this.defs, parseTask, false);
			}
		}

		/// <summary>
		/// The element's own transform gets the inherited transforms prepended through AddToFirst,
		/// and its properties are applied over the parent's. Children are parsed through ParseTag,
		/// not ParseElement, so they reach the output only inside this container. Null children are
		/// dropped.
		/// </summary>
		private SvgContainer ParseGroupElementTag(XElement element, SvgElementProperty elementProperty, SvgTransformCollection transforms, SvgDefinitionList defs, ParseTask parseTask, bool isGroup)
		{
			var el = elementProperty.Apply(element, defs);
			var transform = SvgTransformConverter.ConvertFrom(element.Attribute("transform")?.Value);
			transform.AddToFirst(transforms);

			var container = isGroup ? new SvgGroup(transform, el) : new SvgContainer(transform, el);

			foreach (var child in element.Elements())
			{
				var tag = this.ParseTag(child, el, transform, parseTask);
				if (tag != null)
				{
					container.TagList.Add(tag);
				}
			}
			return container;
		}

		private static SvgRectangle ParseRectElementTag(XElement element, SvgElementProperty elementProperty, SvgTransformCollection transforms, SvgDefinitionList defs)
		{
			return SvgRectangle.ParseElement(element, elementProperty, transforms, defs);
		}

		private void AddPathDataList(SvgVisualElement tag)
		{
			if (IsInDefs) { return; }
			var data = tag.Parse();
			if (data != null)
			{
				pathDataList.Add(data);
			}
		}

		/// <summary>
		/// Only direct children of a defs block pass the depth check. Each is keyed by its id
		/// attribute, which may be null.
		/// </summary>
		private void AddDefs(XElement element, SvgVisualElement tag)
		{
			if (!IsInDefs) { return; }
			defs.Add(element.Attribute("id")?.Value, tag);
		}
	}
}
