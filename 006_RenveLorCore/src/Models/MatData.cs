/*
 * Wraps a numbered mat around an optional manager object that stores its name. A name change is
 * applied only after an ownership check supplied by the owner. Assigning a manager gives an
 * unnamed one a default name, and equality and hashing rest on the mat number alone.
 */
using System;
using Action = System.Action;
using Unity;
using CYROVIA;

namespace RenveLor.Core.Models
{
    public class MatData
    {
        private ScanCanvas.IManager manager;
        private Func<string, bool> CheckNameFunc;
        public MatData(int matNo, Func<string, bool> checkNameFunc)
        {
            this.MatNo = matNo;
            this.CheckNameFunc = checkNameFunc;
        }
        public int MatNo { get; private set; }
        public string Name
        {
            get
            {
                return manager?.Name;
            }
            set
            {
                if (manager != null)
                {
                    if (manager.Name != value)
                    {
                        // A rejected name is dropped silently, so the old name stays.
                        if (CheckNameFunc(value))
                        {
                            manager.Name = value;
                        }
                    }
                }
            }
        }

        public ScanCanvas.IManager Manager
        {
            get
            {
                return manager;
            }
            set
            {
                this.manager = value;
                // This goes through the Name setter, so the default (Mat_1 for MatNo 0) is also
                // skipped if another mat already holds it.
                if (string.IsNullOrEmpty(Name))
                {
                    Name = $"Mat_{MatNo + 1}";
                }


            }
        }

        public bool IsSelected { get; set; } = false;
        
        public bool Equals(MatData other)
        {
            return this.MatNo == other.MatNo;
        }

        //GetHashCodeのオーバーライド
        public override int GetHashCode()
        {
            return this.MatNo.GetHashCode();
        }
    }
}
