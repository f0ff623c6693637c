/*
 * Represents one mat onto which free forms are collected and arranged. Forms are added to the
 * latest ObjectInMat in Objects, and a BoxArranger owned by the mat does the placement. The
 * arranger's progress events are raised again as ProcessedForm, with the mat as sender. Deploy
 * then copies the placed forms onto the canvas and groups forms that share an asset number into
 * rotated asset groups.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ScanCanvas.Figure;
using ScanCanvas.Group;
using ScanCanvas.Structures;
using ScanCanvas.Rhinestone;
using ScanCanvas.Misc;

namespace ScanCanvas.Arrange
{
    public class Mat : IMat
    {
        Arranger mArranger;

        public IList<IObjectInMat> Objects { get; private set; }
        /// <summary>
        /// The forms the arranger could not place, read straight from the arranger.
        /// </summary>
        public IList<FreeFormInfoOnMatList> Faileds { get { return mArranger.Faileds; } }
        public Rect Bounds { get; private set; }
        public SCObjectProps Props { get; private set; }
        public Arranger CurrentArranger { get { return mArranger; } }

        public event ArrangeProcessedFormEventHandler ProcessedForm;

        public Mat(IManager manager, Rect bounds, SCObjectProps props, TaskHelper task)
        {
            Objects = new List<IObjectInMat>();
            Bounds = bounds;
            Props = props;

            // The first object is created here so that Add always finds one at the end of Objects.
            CreateObject();

            mArranger = new BoxArranger(manager, this, 100, task);
            mArranger.ProgressedForm += Arranger_ProgressedForm;
        }

        private void Arranger_ProgressedForm(object sender, ArrangeProcessedFormEventArgs e)
        {
            ProcessedForm?.Invoke(this, e);
        }

        internal ObjectInMat CreateObject()
        {
            ObjectInMat obj = new ObjectInMat();
            Objects.Add(obj);
            return obj;
        }

        public bool Add(IFreeForm form, int assetNo, String assetName, double assetAngle)
        {
            // New forms always go to the last object. Returns false if that object is not an
            // ObjectInMat, or if the form is null or already present.
            ObjectInMat obj = (Objects[Objects.Count - 1] as ObjectInMat);
            if (obj == null)
            {
                return false;
            }
            return obj.AddFreeForm(form, assetNo, assetName, assetAngle, mArranger);
        }

        /// <summary>
        /// Builds a new entry from the info's form and asset data, so the info's position and
        /// offsets are not carried over. The result of the add is dropped.
        /// </summary>
        public void Add(FreeFormInfoOnMat info)
        {
            Add(info.Form, info.AssetNo, info.Name, info.AssetAngle);
        }
        /// <summary>
        /// Stops at the first object whose Remove reports success.
        /// </summary>
        public void Remove(FreeFormInfoOnMat info)
        {
            foreach (IObjectInMat mat in Objects)
            {
                if (mat.Remove(info))
                {
                    break;
                }
            }
        }

        public bool Arrange()
        {
            return mArranger.Arrange();
        }

        /// <summary>
        /// The key has no equality override, so Deploy finds keys by scanning for a matching Id
        /// rather than by dictionary lookup.
        /// </summary>
        internal class DeployAssetKey
        {
            public int Id { get; private set; }
            public String Name { get; private set; }
            public double Angle { get; private set; }

            public DeployAssetKey(int id, String name, double angle)
            {
                Id = id;
                Name = name;
                Angle = angle;
            }
        }
        public void Deploy(IManager manager)
        {
            Dictionary<DeployAssetKey, IList<IFreeForm>> assets = new Dictionary<DeployAssetKey, IList<IFreeForm>>();
            foreach (IObjectInMat mat in Objects)
            {
                foreach (FreeFormInfoOnMat info in mat.FreeForms)
                {
                    // A clone is deployed, not the arranged form itself. A form whose clone is
                    // null is skipped.
                    IFreeForm freeform = info.Form.Clone(manager, true)?.AsFreeForm();
                    if (freeform != null)
                    {
                        freeform.Name = info.Form.Name;
                        // The clone is placed at the form's centre (AdjustX/AdjustY) in sc units.
                        manager.CanvasManager.AddFreeForm(freeform, info.AdjustX, info.AdjustY, Geometry.UnitConverter.Unit.sc, null, true);
                        manager.MessageCenter.Post(new Messages.ArrangeMessage_DeployFigure(freeform));

                        int id = info.AssetNo;
                        // A negative asset number means a standalone form, which takes its own
                        // angle. All other forms are collected per asset id.
                        if (id < 0)
                        {
                            freeform.Angle = info.AssetAngle;
                        }
                        else
                        {
                            DeployAssetKey key = null;
                            foreach (DeployAssetKey k in assets.Keys)
                            {
                                if (k.Id == id)
                                {
                                    key = k;
                                    break;
                                }
                            }
                            if (key == null)
                            {
                                // The first info seen for an id supplies the group's name and
                                // angle.
                                key = new DeployAssetKey(id, info.Name, info.AssetAngle);
                                assets[key] = new List<IFreeForm>();
                            }
                            assets[key].Add(freeform);
                        }
                    }
                }
            }
            foreach (KeyValuePair<DeployAssetKey, IList<IFreeForm>> pair in assets)
            {
                IGroup assetGroup = manager.GroupManager.Create(pair.Key.Name, true, true, GroupType.Asset, null);
                foreach (IFreeForm freeform in pair.Value)
                {
                    assetGroup.Add(freeform);
                }
                // The group is rotated as a whole, and then its children's angles are reset.
                assetGroup.Rotate(pair.Key.Angle);
                assetGroup.ResetChildrenAngle();
                manager.MessageCenter.Post(new Messages.ArrangeMessage_DeployAsset(assetGroup));

            }
            manager.SelectionManager.Clear();
        }

    }
}
