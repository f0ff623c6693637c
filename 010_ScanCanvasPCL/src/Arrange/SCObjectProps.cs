/*
 * Describes an object class by its asset and cut flags and a set of colors. The colors are stored
 * as a sorted list without duplicates, so comparisons can go element by element.
 */
using System;
using System.Collections.Generic;

namespace ScanCanvas.Arrange
{
    public class SCObjectProps
    {
        public bool IsAsset { get; private set; }
        public bool IsCut { get; private set; }
        public List<long> Colors { get; private set; }

        public bool ContainsColor(long color)
        {
            return Colors.IndexOf(color) > -1;
        }
        private List<long> GetColorList(params long[] colors)
        {
            List<long> l = new List<long>();
            foreach (long c in colors)
            {
                if (l.IndexOf(c) < 0)
                {
                    l.Add(c);
                }
            }
            l.Sort();
            return l;
        }
        /// <summary>
        /// Compares against another instance by passing its flags and colors to the overload below.
        /// </summary>
        public bool Equals(object obj)
        {
            SCObjectProps p = obj as SCObjectProps;
            if (p == null)
            {
                return false;
            }
            return Equals(p.IsAsset, p.IsCut, p.Colors.ToArray());
        }
        /// <summary>
        /// Matches when IsCut agrees and the distinct sorted colors equal Colors; if isAsset is
        /// true, more than one distinct color fails the match. Example: with Colors [1,3], the call
        /// (false, false, 3, 1, 3) matches.
        /// </summary>
        public bool Equals(bool isAsset, bool isCut, params long[] colors)
        {
            if (IsCut != isCut)
            {
                return false;
            }
            List<long> l = GetColorList(colors);
            if (isAsset && (l.Count > 1))
            {
                return false;
            }
            if (Colors.Count != l.Count)
            {
                return false;
            }
            bool ret = true;
            for (int i = 0; i < l.Count; i++)
            {
                ret &= Colors[i] == l[i];
            }
            return ret;
        }

        public SCObjectProps(bool isAsset, bool isCut, params long[] colors)
        {
            IsAsset = isAsset;
            IsCut = isCut;
            // Input colors (3,1,3) are stored as [1,3].
            List<long> l = new List<long>();
            foreach (long c in colors)
            {
                if (l.IndexOf(c) < 0)
                {
                    l.Add(c);
                }
            }
            l.Sort();
            Colors = l;
        }
    }
}
