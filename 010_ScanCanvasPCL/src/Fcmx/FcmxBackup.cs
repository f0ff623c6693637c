/*
 * Snapshots the angle and figures of selected free forms and groups, including every object nested
 * in a group, and later writes them back. FcmxBackupObject records each object by Id while walking
 * groups recursively. Restore walks the same objects and removes each entry as it applies it, so
 * every object is restored at most once and a second Restore finds nothing left to apply.
 */
using ScanCanvas.Figure;
using System;
using System.Collections.Generic;

namespace ScanCanvas.Fcmx
{
    using System.Linq;

    public class RestoreData : IRestoreData
    {
        public PathSegmentCollections Figures { get; }

        public Tuple<double, double, double, double, double, double> Matrix{ get; }

        public RestoreData(PathSegmentCollections figures, Tuple<double, double, double, double, double, double> matrix)
        {
            Figures = figures;
            Matrix = matrix;
        }
    }

    public class FcmxBackupFreeForm
    {
        public double Angle { get; }
        
        public RestoreData RestoreData { get; }

        public FcmxBackupFreeForm(IFreeForm freeForm)
        {
            Angle = freeForm.Angle;
            this.RestoreData = new RestoreData(freeForm.Figure.Figures.Clone(), freeForm.Figure.GetMatrixValue());
        }
    }

    public class FcmxBackupGroup
    {
        public double Angle { get; }
        public IEnumerable<int> childrenId { get; }
        public FcmxBackupGroup(IGroup group)
        {
            this.Angle = group.Angle;
            // Select is deferred, so the ids are read from group.Items each time childrenId is
            // enumerated.
            this.childrenId = group.Items.Items.Select(obj=>obj.Id); 
        }
    }

    public class FcmxBackupObject
    {
        private Dictionary<int, FcmxBackupFreeForm> freeForms = new Dictionary<int, FcmxBackupFreeForm>();
        private Dictionary<int, FcmxBackupGroup> groups = new Dictionary<int, FcmxBackupGroup>();
        /// <summary>
        /// Holds the given objects and every nested child in visit order. Objects that are neither
        /// free forms nor groups stay listed, but Restore does nothing for them.
        /// </summary>
        private List<IScanCanvasObject> selectedObjects = new List<IScanCanvasObject>();

        public FcmxBackupObject(ICollection<IScanCanvasObject> objects)
        {
            foreach (var obj in objects)
            {
                Add(obj);
            }
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException when an Id is seen twice, for example for an
        /// object passed directly and also inside a selected group.
        /// </summary>
        private void Add(IScanCanvasObject obj)
        {
            selectedObjects.Add(obj);

            if (obj is IFreeForm freeForm)
            {
                freeForms.Add(freeForm.Id, new FcmxBackupFreeForm(freeForm));
                return;
            }

            if (obj is IGroup group)
            {
                groups.Add(group.Id, new FcmxBackupGroup(group));
                foreach (var childObj in group.Items.Items)
                {
                    Add(childObj);
                }
            }
        }

        public void Restore()
        {

            foreach (var obj in selectedObjects)
            {
                Restore(obj);
            }

        }

        private void Restore(IScanCanvasObject obj)
        {
            // Entries are removed before being applied, so a child already restored through its
            // group is skipped when selectedObjects reaches it.
            if (freeForms.ContainsKey(obj.Id))
            {
                var info = freeForms[obj.Id];
                freeForms.Remove(obj.Id);
                Restore(info, obj as IFreeForm);
                return;
            }
            if (groups.ContainsKey(obj.Id))
            {
                var info = groups[obj.Id];
                groups.Remove(obj.Id);
                Restore(info, obj as IGroup);
                return;
            }
        }

        private void Restore(FcmxBackupFreeForm freeFormInfo, IFreeForm freeForm)
        {
            freeForm.ChangeAngleAndFigures(freeFormInfo.Angle,freeFormInfo.RestoreData);
        }

        /// <summary>
        /// The group angle is set before its children, which are matched by Id among the group's
        /// current items. Children without a backup entry are left unchanged.
        /// </summary>
        private void Restore(FcmxBackupGroup groupInfo, IGroup group)
        {
            group.Angle = groupInfo.Angle;
            foreach (var childObj in group.Items.Items)
            {
                Restore(childObj);
            }
        }
    }
}
