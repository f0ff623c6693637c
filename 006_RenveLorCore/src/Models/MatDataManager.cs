/*
 * Keeps the ordered list of mats, hands each new mat the name check, and moves selected mats to a
 * drop position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using MvvmCross.Platform;
using MvvmCross.Platform.IoC;

namespace RenveLor.Core.Models
{
    public class MatDataManager
    {
        public List<MatData> MatDataList { get; set; }

        public MatDataManager()
        {
            MatDataList = new List<MatData>();
        }

        public MatData AddMatData(int matNo)
        {
            var matData = new MatData(matNo,CheckNameFunc);
            MatDataList.Add(matData);
            return matData;
        }

        public bool CheckNameFunc(string name)
        {
            var nameList = MatDataList.Select(m => m.Name);
            return !nameList.Contains(name);
        }

        public void DoDrop(int dstIdx)
        {
            var selected = MatDataList.Where(i => i.IsSelected).Reverse().ToList();
            // Selected mats ahead of the target shift it left once removed. For A,B,C,D with A and
            // C selected and target 4, the target becomes 2, and the reversed inserts at 2 give
            // B,D,A,C, keeping their order.
            dstIdx -= selected.Count(i => MatDataList.IndexOf(i) < dstIdx);

            foreach (var i in selected)
                MatDataList.Remove(i);

            foreach (var i in selected)
                MatDataList.Insert(dstIdx, i);
        }
    }
}
