/*
 * Keeps the elements defined in an SVG document keyed by "#id", so that xlink:href and url(#id)
 * references can be resolved to them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ScanCanvas.Structures;
using ScanCanvas.Misc;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.LinearAlgebra.Double;
using ScanCanvas.Figure.Svg.BasicShapes;

namespace ScanCanvas.Figure.Svg.DocumentStructure
{
    /// <summary>
    /// SVG文書中で定義される要素を管理するクラス
    /// </summary>
    public class SvgDefinitionList
    {
        /// <summary>
        /// パス要素の辞書
        /// </summary>
        private Dictionary<string, SvgVisualElement> defs = new Dictionary<string, SvgVisualElement>();

        /// <summary>
        /// A null or empty id is ignored and a missing "#" is added. The first element registered
        /// under an id wins, and later duplicates are dropped.
        /// </summary>
        public void Add(string id,SvgVisualElement tag)
        {
            if (string.IsNullOrEmpty(id)) { return; }
            string key = id.StartsWith("#") ? id : "#" + id;
            if (!this.defs.ContainsKey(key)) { this.defs.Add(key, tag); }
        }

        /// <summary>
        /// Contains and GetElement use the key as given without adding "#", so callers must
        /// normalize it first; GetElement throws for an unknown key, which is why callers check
        /// Contains beforehand.
        /// </summary>
        internal bool Contains(string href)
        {
            return this.defs.ContainsKey(href);
        }

        internal SvgVisualElement GetElement(string href)
        {
            return this.defs[href];
        }

        internal IEnumerable<string> GetIdNotContains(IEnumerable<string> id)
        {
            // The filter is deferred, so ids are tested against the dictionary only when the
            // result is enumerated.
            return id.Where(key => !this.Contains(key));
        }
    }
}
